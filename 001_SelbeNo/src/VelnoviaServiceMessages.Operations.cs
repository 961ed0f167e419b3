/*
 * Defines the XML message bodies of a service's operations, one request class and one response
 * class each, for XmlSerializer to write and read as SOAP body elements. XmlRoot sets each root
 * element name, and every element shares one namespace, so the root name alone tells operations
 * apart. Order numbers fix the child sequence on the wire, and once any serialized member of a
 * class uses Order, all of them must. String fields are nullable, so a null is written as an
 * explicit nil element instead of being dropped.
 */
using System.Xml.Serialization;

/// <summary>
/// A reply with a single string result; when the element is nil, TestSQLResult deserializes to
/// null.
/// </summary>
[XmlRoot(ElementName = "TestSQLResponse", Namespace = "http://tempuri.org/")]
public class TestSQLResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string TestSQLResult;
}

/// <summary>
/// Has no fields, so it serializes to an empty LogDetails element. The compiler-supplied
/// parameterless constructor is enough for XmlSerializer here.
/// </summary>
[XmlRoot(ElementName = "LogDetails", Namespace = "http://tempuri.org/")]
public class LogDetailsRequest
{
}

/// <summary>
/// Like every response class here, it holds one public field and relies on the implicit
/// constructor, which XmlSerializer uses to create it before filling the field.
/// </summary>
[XmlRoot(ElementName = "LogDetailsResponse", Namespace = "http://tempuri.org/")]
public class LogDetailsResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string LogDetailsResult;
}

/// <summary>
/// XmlRoot, not the class name, sets the element that is written. Renaming the class leaves the
/// message unchanged, but editing ElementName changes it.
/// </summary>
[XmlRoot(ElementName = "TransformedQuery", Namespace = "http://tempuri.org/")]
public class TransformedQueryRequest
{
    /// <summary>
    /// Orders 0, 1 and 2 give the child sequence Type, Information, CSS. Swapping the numbers
    /// reorders the XML children without touching the field declarations.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Type;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string Information;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string CSS;

    /// <summary>
    /// XmlSerializer needs this constructor, because declaring the three-argument one removes the
    /// implicit parameterless constructor.
    /// </summary>
    public TransformedQueryRequest()
    {
    }

    /// <summary>
    /// The parameters share the field names, so the body qualifies each field with this. Without
    /// it, each parameter would be assigned to itself and the fields would stay null.
    /// </summary>
    public TransformedQueryRequest(string Type, string Information, string CSS)
    {
        this.Type = Type;
        this.Information = Information;
        this.CSS = CSS;
    }
}

[XmlRoot(ElementName = "TransformedQueryResponse", Namespace = "http://tempuri.org/")]
public class TransformedQueryResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string TransformedQueryResult;
}

[XmlRoot(ElementName = "Scale", Namespace = "http://tempuri.org/")]
public class ScaleRequest
{
    /// <summary>
    /// No ElementName is given, so the element is named after the field, Scale1, even though the
    /// root element is Scale.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Scale1;

    /// <summary>
    /// decimal is a value type, so this element is always written. An unset Weight goes out as 0
    /// rather than being omitted.
    /// </summary>
    [XmlElement(Namespace = "http://tempuri.org/", Order = 1)]
    public decimal Weight;

    public ScaleRequest()
    {
    }

    /// <summary>
    /// Arguments follow Order: Scale1 first, then Weight.
    /// </summary>
    public ScaleRequest(string Scale1, decimal Weight)
    {
        this.Scale1 = Scale1;
        this.Weight = Weight;
    }
}

[XmlRoot(ElementName = "ScaleResponse", Namespace = "http://tempuri.org/")]
public class ScaleResponse
{
    /// <summary>
    /// If the reply lacks this element, ScaleResult keeps its default of 0, so a zero cannot be
    /// told apart from an absent value.
    /// </summary>
    [XmlElement(Namespace = "http://tempuri.org/", Order = 0)]
    public int ScaleResult;
}

[XmlRoot(ElementName = "ClearScale", Namespace = "http://tempuri.org/")]
public class ClearScaleRequest
{
    /// <summary>
    /// Only the scale name is sent, as the single child element Scale.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Scale;

    public ClearScaleRequest()
    {
    }

    public ClearScaleRequest(string Scale)
    {
        this.Scale = Scale;
    }
}

/// <summary>
/// With no fields, deserializing the reply yields an empty object, so a caller gets nothing from it
/// beyond the call returning.
/// </summary>
[XmlRoot(ElementName = "ClearScaleResponse", Namespace = "http://tempuri.org/")]
public class ClearScaleResponse
{
}

[XmlRoot(ElementName = "Weight", Namespace = "http://tempuri.org/")]
public class WeightRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Scale;

    public WeightRequest()
    {
    }

    /// <summary>
    /// The scale name goes in; the reading comes back in WeightResponse.WeightResult.
    /// </summary>
    public WeightRequest(string Scale)
    {
        this.Scale = Scale;
    }
}

[XmlRoot(ElementName = "WeightResponse", Namespace = "http://tempuri.org/")]
public class WeightResponse
{
    /// <summary>
    /// decimal holds base-ten fractions exactly, so a weight such as 12.345 round-trips without
    /// binary rounding.
    /// </summary>
    [XmlElement(Namespace = "http://tempuri.org/", Order = 0)]
    public decimal WeightResult;
}

[XmlRoot(ElementName = "CheckTrigger", Namespace = "http://tempuri.org/")]
public class CheckTriggerRequest
{
    /// <summary>
    /// Code is sent as a string; the reply's CheckTriggerResult is also a string.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Code;

    public CheckTriggerRequest()
    {
    }

    public CheckTriggerRequest(string Code)
    {
        this.Code = Code;
    }
}

[XmlRoot(ElementName = "CheckTriggerResponse", Namespace = "http://tempuri.org/")]
public class CheckTriggerResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string CheckTriggerResult;
}

/// <summary>
/// Carries the same eight values in the same order as utilitiesclass.Logon, but under a different
/// XML namespace, so the two messages are not interchangeable.
/// </summary>
[XmlRoot(ElementName = "Logon", Namespace = "http://tempuri.org/")]
public class LogonRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Operator;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string OperatorPassword;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string CompanyId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string CompanyPassword;

    /// <summary>
    /// Orders 4 to 6 place these three values between the password fields and XMLIn. The serializer
    /// follows the numbers, not the declaration order.
    /// </summary>
    [XmlElement(Namespace = "http://tempuri.org/", Order = 4)]
    public Language LanguageCode;

    [XmlElement(Namespace = "http://tempuri.org/", Order = 5)]
    public LogDetail LogLevel;

    [XmlElement(Namespace = "http://tempuri.org/", Order = 6)]
    public Instance EncoreInstance;

    /// <summary>
    /// Any markup placed in this string is escaped and sent as character data, not nested as child
    /// elements.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 7)]
    public string XMLIn;

    public LogonRequest()
    {
    }

    /// <summary>
    /// Argument order matches Orders 0 through 7, so positional construction lines up with the wire
    /// sequence.
    /// </summary>
    public LogonRequest(string Operator, string OperatorPassword, string CompanyId, string CompanyPassword, Language LanguageCode, LogDetail LogLevel, Instance EncoreInstance, string XMLIn)
    {
        this.Operator = Operator;
        this.OperatorPassword = OperatorPassword;
        this.CompanyId = CompanyId;
        this.CompanyPassword = CompanyPassword;
        this.LanguageCode = LanguageCode;
        this.LogLevel = LogLevel;
        this.EncoreInstance = EncoreInstance;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "LogonResponse", Namespace = "http://tempuri.org/")]
public class LogonResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string LogonResult;
}

/// <summary>
/// The root element is ExtendLogon, while the class and its response field say Extended. Only the
/// XmlRoot value reaches the wire.
/// </summary>
[XmlRoot(ElementName = "ExtendLogon", Namespace = "http://tempuri.org/")]
public class ExtendedLogonRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string Operator;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string OperatorPassword;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string CompanyId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string CompanyPassword;

    [XmlElement(Namespace = "http://tempuri.org/", Order = 4)]
    public Language LanguageCode;

    [XmlElement(Namespace = "http://tempuri.org/", Order = 5)]
    public LogDetail LogLevel;

    [XmlElement(Namespace = "http://tempuri.org/", Order = 6)]
    public Instance EncoreInstance;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 7)]
    public string XMLIn;

    /// <summary>
    /// DeviceDetails at Order 8 is the only addition over LogonRequest, so every earlier element
    /// keeps its position.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 8)]
    public string DeviceDetails;

    public ExtendedLogonRequest()
    {
    }

    public ExtendedLogonRequest(string Operator, string OperatorPassword, string CompanyId, string CompanyPassword, Language LanguageCode, LogDetail LogLevel, Instance EncoreInstance, string XMLIn, string DeviceDetails)
    {
        this.Operator = Operator;
        this.OperatorPassword = OperatorPassword;
        this.CompanyId = CompanyId;
        this.CompanyPassword = CompanyPassword;
        this.LanguageCode = LanguageCode;
        this.LogLevel = LogLevel;
        this.EncoreInstance = EncoreInstance;
        this.XMLIn = XMLIn;
        this.DeviceDetails = DeviceDetails;
    }
}

[XmlRoot(ElementName = "ExtendLogonResponse", Namespace = "http://tempuri.org/")]
public class ExtendedLogonResponse
{
    /// <summary>
    /// No ElementName is given, so this serializes as ExtendedLogonResult inside an
    /// ExtendLogonResponse root. A reply named any other way leaves the field null.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string ExtendedLogonResult;
}

[XmlRoot(ElementName = "Logoff", Namespace = "http://tempuri.org/")]
public class LogoffRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    public LogoffRequest()
    {
    }

    public LogoffRequest(string UserId)
    {
        // UserId is the lone child element of Logoff.
        this.UserId = UserId;
    }
}

[XmlRoot(ElementName = "LogoffResponse", Namespace = "http://tempuri.org/")]
public class LogoffResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string LogoffResult;
}

/// <summary>
/// This root spells out Extended, unlike ExtendLogon, so the extended messages follow no single
/// naming pattern. Each name has to be copied exactly from its XmlRoot.
/// </summary>
[XmlRoot(ElementName = "ExtendedLogoff", Namespace = "http://tempuri.org/")]
public class ExtendedLogoffRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    /// <summary>
    /// DeviceDetails is appended at Order 1, after UserId, the same append-at-end pattern as the
    /// other extended requests.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string DeviceDetails;

    public ExtendedLogoffRequest()
    {
    }

    public ExtendedLogoffRequest(string UserId, string DeviceDetails)
    {
        this.UserId = UserId;
        this.DeviceDetails = DeviceDetails;
    }
}

[XmlRoot(ElementName = "ExtendedLogoffResponse", Namespace = "http://tempuri.org/")]
public class ExtendedLogoffResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string ExtendedLogoffResult;
}

/// <summary>
/// Children are UserId, BusinessObject and XMLIn, at Orders 0 to 2.
/// </summary>
[XmlRoot(ElementName = "Query", Namespace = "http://tempuri.org/")]
public class QueryRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLIn;

    public QueryRequest()
    {
    }

    public QueryRequest(string UserId, string BusinessObject, string XMLIn)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "QueryResponse", Namespace = "http://tempuri.org/")]
public class QueryResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string QueryResult;
}

[XmlRoot(ElementName = "ExtendedQuery", Namespace = "http://tempuri.org/")]
public class ExtendedQueryRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLIn;

    /// <summary>
    /// DeviceDetails at Order 3 is the only difference from QueryRequest.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string DeviceDetails;

    public ExtendedQueryRequest()
    {
    }

    public ExtendedQueryRequest(string UserId, string BusinessObject, string XMLIn, string DeviceDetails)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLIn = XMLIn;
        this.DeviceDetails = DeviceDetails;
    }
}

[XmlRoot(ElementName = "ExtendedQueryResponse", Namespace = "http://tempuri.org/")]
public class ExtendedQueryResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string ExtendedQueryResult;
}

/// <summary>
/// Has no BusinessObject element: only UserId and XMLIn, at Orders 0 and 1.
/// </summary>
[XmlRoot(ElementName = "Fetch", Namespace = "http://tempuri.org/")]
public class FetchRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string XMLIn;

    public FetchRequest()
    {
    }

    public FetchRequest(string UserId, string XMLIn)
    {
        this.UserId = UserId;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "FetchResponse", Namespace = "http://tempuri.org/")]
public class FetchResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string FetchResult;
}

/// <summary>
/// Post, QueuePost, Update and Add share the four-field layout UserId, BusinessObject,
/// XMLParameters, XMLIn, so only the root name tells these messages apart.
/// </summary>
[XmlRoot(ElementName = "Post", Namespace = "http://tempuri.org/")]
public class PostRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    /// <summary>
    /// XMLParameters comes before XMLIn at Order 2, and the constructor takes them in that same
    /// order. Swapping the two arguments puts each value in the wrong element.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLParameters;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string XMLIn;

    public PostRequest()
    {
    }

    public PostRequest(string UserId, string BusinessObject, string XMLParameters, string XMLIn)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLParameters = XMLParameters;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "PostResponse", Namespace = "http://tempuri.org/")]
public class PostResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string PostResult;
}

[XmlRoot(ElementName = "ExtendedPost", Namespace = "http://tempuri.org/")]
public class ExtendedPostRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLParameters;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string XMLIn;

    /// <summary>
    /// DeviceDetails at Order 4 follows the four Post fields, which keep their positions.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 4)]
    public string DeviceDetails;

    public ExtendedPostRequest()
    {
    }

    public ExtendedPostRequest(string UserId, string BusinessObject, string XMLParameters, string XMLIn, string DeviceDetails)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLParameters = XMLParameters;
        this.XMLIn = XMLIn;
        this.DeviceDetails = DeviceDetails;
    }
}

[XmlRoot(ElementName = "ExtendedPostResponse", Namespace = "http://tempuri.org/")]
public class ExtendedPostResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string ExtendedPostResult;
}

[XmlRoot(ElementName = "QueuePost", Namespace = "http://tempuri.org/")]
public class QueuePostRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLParameters;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string XMLIn;

    public QueuePostRequest()
    {
    }

    public QueuePostRequest(string UserId, string BusinessObject, string XMLParameters, string XMLIn)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLParameters = XMLParameters;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "QueuePostResponse", Namespace = "http://tempuri.org/")]
public class QueuePostResponse
{
    /// <summary>
    /// The queue result comes back as a plain string.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string QueuePostResult;
}

[XmlRoot(ElementName = "QueueCheck", Namespace = "http://tempuri.org/")]
public class QueueCheckRequest
{
    /// <summary>
    /// With no ElementName given, the element is spelled QueueID exactly, in the field's casing.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string QueueID;

    public QueueCheckRequest()
    {
    }

    public QueueCheckRequest(string QueueID)
    {
        this.QueueID = QueueID;
    }
}

[XmlRoot(ElementName = "QueueCheckResponse", Namespace = "http://tempuri.org/")]
public class QueueCheckResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string QueueCheckResult;
}

/// <summary>
/// Same three fields and order as QueryRequest, under the root Build.
/// </summary>
[XmlRoot(ElementName = "Build", Namespace = "http://tempuri.org/")]
public class BuildRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLIn;

    public BuildRequest()
    {
    }

    public BuildRequest(string UserId, string BusinessObject, string XMLIn)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "BuildResponse", Namespace = "http://tempuri.org/")]
public class BuildResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string BuildResult;
}

[XmlRoot(ElementName = "Update", Namespace = "http://tempuri.org/")]
public class UpdateRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLParameters;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string XMLIn;

    public UpdateRequest()
    {
    }

    /// <summary>
    /// Arguments follow Orders 0 to 3, matching the other four-field requests.
    /// </summary>
    public UpdateRequest(string UserId, string BusinessObject, string XMLParameters, string XMLIn)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLParameters = XMLParameters;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "UpdateResponse", Namespace = "http://tempuri.org/")]
public class UpdateResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UpdateResult;
}

[XmlRoot(ElementName = "Add", Namespace = "http://tempuri.org/")]
public class AddRequest
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string UserId;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 1)]
    public string BusinessObject;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 2)]
    public string XMLParameters;

    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 3)]
    public string XMLIn;

    public AddRequest()
    {
    }

    /// <summary>
    /// Same argument order as UpdateRequest; only the root element Add differs.
    /// </summary>
    public AddRequest(string UserId, string BusinessObject, string XMLParameters, string XMLIn)
    {
        this.UserId = UserId;
        this.BusinessObject = BusinessObject;
        this.XMLParameters = XMLParameters;
        this.XMLIn = XMLIn;
    }
}

[XmlRoot(ElementName = "AddResponse", Namespace = "http://tempuri.org/")]
public class AddResponse
{
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string AddResult;
}

[XmlRoot(ElementName = "JSONData", Namespace = "http://tempuri.org/")]
public class JSONDataRequest
{
    /// <summary>
    /// Element names follow field casing exactly, so the child element is written as lower-case id.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string id;

    public JSONDataRequest()
    {
    }

    public JSONDataRequest(string id)
    {
        this.id = id;
    }
}

[XmlRoot(ElementName = "JSONDataResponse", Namespace = "http://tempuri.org/")]
public class JSONDataResponse
{
    /// <summary>
    /// The result is typed string, so the reply's content arrives as text for the caller to parse.
    /// A nil element yields null.
    /// </summary>
    [XmlElement(IsNullable = true, Namespace = "http://tempuri.org/", Order = 0)]
    public string JSONDataResult;
}
