// Stand-in for the ERP's web services, a host this machine lacks: one small server on 127.0.0.1 that
// speaks their SOAP 1.1 (document/literal) and hands each call to Erp:
//   the WCF service      actions http://tempuri.org/IVelnoviaWCFLibrary/<op>, errors in-band as <exception>text</exception>
//   the ASMX services    actions http://www.syspro.com/ns/<utilities|query|transaction|setup>/<op>, errors as SOAP faults
//   the LTM service      actions http://tempuri.org/<op>, errors in-band in its NewDataSet reply
// Any path is accepted, so .../VelnoviaWCFService/SOAP, .../SYSPROWebServices/query.asmx and
// .../LTMSolomon.asmx all reach it. GET on any path returns the posts and updates received so far.
// Usage: mono SysproServer.exe [port]   (default port 1991)
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

static class Program
{
    const string WcfActions = "http://tempuri.org/IVelnoviaWCFLibrary/";
    const string LtmNamespace = "http://tempuri.org/";
    const string AsmxActions = "http://www.syspro.com/ns/";

    static readonly Erp erp = new Erp();

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1991;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("SysproServer (stand-in) listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    static void Handle(HttpListenerContext context)
    {
        string reply;
        int status = 200;
        try
        {
            if (context.Request.HttpMethod == "GET")
                reply = erp.Received();
            else
                reply = Envelope(Soap(context.Request));
        }
        catch (Exception e)
        {
            // ASP.NET style: the ERP's message follows "--->", which is the part the client shows.
            status = 500;
            reply = Envelope("<s:Fault><faultcode>s:Server</faultcode><faultstring>"
                + SecurityElement.Escape("Server was unable to process request. ---> " + e.Message)
                + "</faultstring><faultactor>" + SecurityElement.Escape(context.Request.Url.ToString()) + "</faultactor><detail /></s:Fault>");
        }
        byte[] bytes = Encoding.UTF8.GetBytes(reply);
        context.Response.StatusCode = status;
        context.Response.KeepAlive = false;
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string Envelope(string body)
    {
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?><s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>"
            + body + "</s:Body></s:Envelope>";
    }

    /// <summary>Runs one SOAP request and returns the reply's body content.</summary>
    static string Soap(HttpListenerRequest request)
    {
        string action = (request.Headers["SOAPAction"] ?? "").Trim('"');
        var doc = new XmlDocument();
        doc.Load(request.InputStream);
        XmlElement body = FirstElement(doc.DocumentElement, "Body");
        XmlElement first = FirstElement(body, null);
        string op = action.Substring(action.LastIndexOf('/') + 1);
        string ns = action.Substring(0, action.LastIndexOf('/') + 1);
        // Wrapped requests carry the parameters inside an element named after the operation;
        // bare ones put each parameter straight in the body.
        XmlElement parameters = first != null && first.LocalName == op ? first : body;
        // Parameters are matched by local name alone, ignoring their namespace, and one that is
        // absent reads as an empty string; a real ASMX or WCF endpoint binds only elements in its
        // own namespace and leaves an absent string parameter null.
        Func<string, string> p = name =>
        {
            foreach (XmlNode n in parameters.ChildNodes)
                if (n.LocalName == name) return n.InnerText;
            return "";
        };

        if (ns == WcfActions)
        {
            string result;
            try { result = Wcf(op, p); }
            catch (ErpException e) { result = "<exception>" + e.Message + "</exception>"; }
            return op == "ClearScale" ? "<ClearScaleResponse xmlns=\"" + LtmNamespace + "\" />" : Wrapped(op, LtmNamespace, result);
        }
        if (ns == LtmNamespace)
        {
            string result = erp.Ltm(op, p);
            if (result == null) throw new Exception("Unknown LTM operation " + op);
            return Wrapped(op, ns, result);
        }
        if (ns.StartsWith(AsmxActions))
        {
            string service = ns.Substring(AsmxActions.Length).TrimEnd('/');
            string result = Asmx(service, op, p);
            // setup uses the wrapped style, the other three services the bare one.
            return service == "setup" ? Wrapped(op, ns, result) : "<" + op + "Result xmlns=\"" + ns + "\">" + SecurityElement.Escape(result) + "</" + op + "Result>";
        }
        throw new Exception("Unknown SOAP action " + action);
    }

    static string Wcf(string op, Func<string, string> p)
    {
        switch (op)
        {
            // The version is a fixed text here, whereas the real service reports the version that
            // is installed.
            case "Version": return "2.6";
            case "Logon": return erp.Logon(p("Operator"), p("OperatorPassword"), p("CompanyId"), p("CompanyPassword"));
            case "Logoff": return erp.Logoff(p("UserId"));
            case "Query": return erp.Query(p("UserId"), p("BusinessObject"), p("XMLIn"));
            case "Fetch": return erp.Fetch(p("UserId"), p("XMLIn"));
            case "Post":
            case "ExtendedPost": return erp.Post(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
            case "QueuePost": return erp.QueuePost(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
            case "QueueCheck": return erp.QueueCheck(p("QueueID"));
            case "Build": return erp.Build(p("UserId"), p("BusinessObject"), p("XMLIn"));
            case "Update": return erp.Update(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
            case "Add": return erp.Add(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
            case "Weight": return erp.Weight(p("Scale")).ToString(System.Globalization.CultureInfo.InvariantCulture);
            case "Scale": return erp.Scale(p("Scale1"), decimal.Parse(p("Weight"), System.Globalization.CultureInfo.InvariantCulture)).ToString();
            case "ClearScale": erp.ClearScale(p("Scale")); return "";
            case "CheckTrigger": return erp.CheckTrigger(p("Code"));
        }
        throw new Exception("Unknown operation " + op);
    }

    static string Asmx(string service, string op, Func<string, string> p)
    {
        switch (service + "/" + op)
        {
            case "utilities/Logon": return erp.Logon(p("Operator"), p("OperatorPassword"), p("CompanyId"), p("CompanyPassword"));
            case "utilities/Logoff": return erp.Logoff(p("UserId"));
            case "query/Query": return erp.Query(p("UserId"), p("BusinessObject"), p("XMLIn"));
            case "query/Fetch": return erp.Fetch(p("UserId"), p("XMLIn"));
            case "transaction/Post": return erp.Post(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
            case "transaction/Build": return erp.Build(p("UserId"), p("BusinessObject"), p("XMLIn"));
            case "setup/Update": return erp.Update(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
            case "setup/Add": return erp.Add(p("UserId"), p("BusinessObject"), p("XMLParameters"), p("XMLIn"));
        }
        throw new Exception("Unknown operation " + service + "/" + op);
    }

    static string Wrapped(string op, string ns, string result)
    {
        return "<" + op + "Response xmlns=\"" + ns + "\"><" + op + "Result>" + SecurityElement.Escape(result) + "</" + op + "Result></" + op + "Response>";
    }

    static XmlElement FirstElement(XmlElement parent, string localName)
    {
        foreach (XmlNode n in parent.ChildNodes)
            if (n is XmlElement && (localName == null || n.LocalName == localName)) return (XmlElement)n;
        return null;
    }
}
