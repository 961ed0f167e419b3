using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[DebuggerStepThrough]
[XmlRoot(ElementName = "Hello", Namespace = "http://tempuri.org/")]
public class HelloRequest
{
    public HelloRequest()
    {
    }
}

[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[XmlRoot(ElementName = "HelloResponse", Namespace = "http://tempuri.org/")]
[DebuggerStepThrough]
public class HelloResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string HelloResult;

    public HelloResponse()
    {
    }

    public HelloResponse(string HelloResult)
    {
        this.HelloResult = HelloResult;
    }
}

[DebuggerStepThrough]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[XmlRoot(ElementName = "Version", Namespace = "http://tempuri.org/")]
public class VersionRequest
{
    public VersionRequest()
    {
    }
}

[DebuggerStepThrough]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[XmlRoot(ElementName = "VersionResponse", Namespace = "http://tempuri.org/")]
public class VersionResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string VersionResult;

    public VersionResponse()
    {
    }

    public VersionResponse(string VersionResult)
    {
        this.VersionResult = VersionResult;
    }
}

[DebuggerStepThrough]
[XmlRoot(ElementName = "TestConnection", Namespace = "http://tempuri.org/")]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
public class TestConnectionRequest
{
    public TestConnectionRequest()
    {
    }
}

[DebuggerStepThrough]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[XmlRoot(ElementName = "TestConnectionResponse", Namespace = "http://tempuri.org/")]
public class TestConnectionResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string TestConnectionResult;

    public TestConnectionResponse()
    {
    }

    public TestConnectionResponse(string TestConnectionResult)
    {
        this.TestConnectionResult = TestConnectionResult;
    }
}

[XmlRoot(ElementName = "TestSQL", Namespace = "http://tempuri.org/")]
[DebuggerStepThrough]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
public class TestSQLRequest
{
    public TestSQLRequest()
    {
    }
}
