namespace SelbeNo.Microsoft.Tools.ServiceModel
{
	using System;
	using System.Diagnostics;
	using System.CodeDom.Compiler;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Security;
	using System.Xml.Serialization;
	using System.ServiceModel.Description;

	/// <summary>
	/// This class is a CF client for WCF services.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	public class VelnoviaWCFLibraryClient : SelbeNo.Microsoft.Tools.ServiceModel.CFClientBase<IVelnoviaWCFLibrary>, IVelnoviaWCFLibrary
	{
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public VelnoviaWCFLibraryClient() : 
				this(CreateDefaultBinding(), EndpointAddress) {
		}
		
		/// <summary>
		/// Parameterized constructor.
		/// </summary>
		public VelnoviaWCFLibraryClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress) {
			// If protection levels are dictated by the binding, then there is nothing more to do
			this.addProtectionRequirements(binding);
		}
		
		#region IVelnoviaWCFLibrary Members
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Hello
		/// </summary>
		private HelloResponse Hello(HelloRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Hello";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/HelloResponse";
			info.ResponseIsWrapped = true;
			HelloResponse result = this.Invoke<HelloRequest, HelloResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Hello
		/// </summary>
		public string Hello() {
			HelloRequest request = new HelloRequest();
			HelloResponse result = this.Hello(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.HelloResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Version
		/// </summary>
		private VersionResponse Version(VersionRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Version";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/VersionResponse";
			info.ResponseIsWrapped = true;
			VersionResponse result = this.Invoke<VersionRequest, VersionResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Version
		/// </summary>
		public string Version() {
			VersionRequest request = new VersionRequest();
			VersionResponse result = this.Version(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.VersionResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.TestConnection
		/// </summary>
		private TestConnectionResponse TestConnection(TestConnectionRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/TestConnection";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/TestConnectionResponse";
			info.ResponseIsWrapped = true;
			TestConnectionResponse result = this.Invoke<TestConnectionRequest, TestConnectionResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.TestConnection
		/// </summary>
		public string TestConnection() {
			TestConnectionRequest request = new TestConnectionRequest();
			TestConnectionResponse result = this.TestConnection(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.TestConnectionResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.TestSQL
		/// </summary>
		private TestSQLResponse TestSQL(TestSQLRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/TestSQL";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/TestSQLResponse";
			info.ResponseIsWrapped = true;
			TestSQLResponse result = this.Invoke<TestSQLRequest, TestSQLResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.TestSQL
		/// </summary>
		public string TestSQL() {
			TestSQLRequest request = new TestSQLRequest();
			TestSQLResponse result = this.TestSQL(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.TestSQLResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.LogDetails
		/// </summary>
		private LogDetailsResponse LogDetails(LogDetailsRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/LogDetails";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/LogDetailsResponse";
			info.ResponseIsWrapped = true;
			LogDetailsResponse result = this.Invoke<LogDetailsRequest, LogDetailsResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.LogDetails
		/// </summary>
		public string LogDetails() {
			LogDetailsRequest request = new LogDetailsRequest();
			LogDetailsResponse result = this.LogDetails(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.LogDetailsResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.TransformedQuery
		/// </summary>
		private TransformedQueryResponse TransformedQuery(TransformedQueryRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/TransformedQuery";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/TransformedQueryResponse";
			info.ResponseIsWrapped = true;
			TransformedQueryResponse result = this.Invoke<TransformedQueryRequest, TransformedQueryResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.TransformedQuery
		/// </summary>
		public string TransformedQuery(string Type, string Information, string CSS) {
			TransformedQueryRequest request = new TransformedQueryRequest(Type, Information, CSS);
			TransformedQueryResponse result = this.TransformedQuery(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.TransformedQueryResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Scale
		/// </summary>
		private ScaleResponse Scale(ScaleRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Scale";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/ScaleResponse";
			info.ResponseIsWrapped = true;
			ScaleResponse result = this.Invoke<ScaleRequest, ScaleResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Scale
		/// </summary>
		public int Scale(string Scale1, decimal Weight) {
			ScaleRequest request = new ScaleRequest(Scale1, Weight);
			ScaleResponse result = this.Scale(request);
			
			// Return the value in the result
			if ((result == null)) {
				return 0;
			}
			return result.ScaleResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ClearScale
		/// </summary>
		private ClearScaleResponse ClearScale(ClearScaleRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/ClearScale";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/ClearScaleResponse";
			info.ResponseIsWrapped = true;
			ClearScaleResponse result = this.Invoke<ClearScaleRequest, ClearScaleResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ClearScale
		/// </summary>
		public void ClearScale(string Scale) {
			ClearScaleRequest request = new ClearScaleRequest(Scale);
			ClearScaleResponse result = this.ClearScale(request);
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Weight
		/// </summary>
		private WeightResponse Weight(WeightRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Weight";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/WeightResponse";
			info.ResponseIsWrapped = true;
			WeightResponse result = this.Invoke<WeightRequest, WeightResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Weight
		/// </summary>
		public decimal Weight(string Scale) {
			WeightRequest request = new WeightRequest(Scale);
			WeightResponse result = this.Weight(request);
			
			// Return the value in the result
			if ((result == null)) {
				return 0M;
			}
			return result.WeightResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.CheckTrigger
		/// </summary>
		private CheckTriggerResponse CheckTrigger(CheckTriggerRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/CheckTrigger";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/CheckTriggerResponse";
			info.ResponseIsWrapped = true;
			CheckTriggerResponse result = this.Invoke<CheckTriggerRequest, CheckTriggerResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.CheckTrigger
		/// </summary>
		public string CheckTrigger(string Code) {
			CheckTriggerRequest request = new CheckTriggerRequest(Code);
			CheckTriggerResponse result = this.CheckTrigger(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.CheckTriggerResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Logon
		/// </summary>
		private LogonResponse Logon(LogonRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Logon";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/LogonResponse";
			info.ResponseIsWrapped = true;
			LogonResponse result = this.Invoke<LogonRequest, LogonResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendLogon
		/// </summary>
		private ExtendedLogonResponse ExtendedLogon(ExtendedLogonRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendLogon";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendLogonResponse";
			info.ResponseIsWrapped = true;
			ExtendedLogonResponse result = this.Invoke<ExtendedLogonRequest, ExtendedLogonResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Logon
		/// </summary>
		public string Logon(string Operator, string OperatorPassword, string CompanyId, string CompanyPassword, Language LanguageCode, LogDetail LogLevel, Instance EncoreInstance, string XMLIn) {
			LogonRequest request = new LogonRequest(Operator, OperatorPassword, CompanyId, CompanyPassword, LanguageCode, LogLevel, EncoreInstance, XMLIn);
			LogonResponse result = this.Logon(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.LogonResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendLogon
		/// </summary>
		public string ExtendedLogon(string Operator, string OperatorPassword, string CompanyId, string CompanyPassword, Language LanguageCode, LogDetail LogLevel, Instance EncoreInstance, string XMLIn, string DeviceDetails) {
			ExtendedLogonRequest request = new ExtendedLogonRequest(Operator, OperatorPassword, CompanyId, CompanyPassword, LanguageCode, LogLevel, EncoreInstance, XMLIn, DeviceDetails);
			ExtendedLogonResponse result = this.ExtendedLogon(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.ExtendedLogonResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Logoff
		/// </summary>
		private LogoffResponse Logoff(LogoffRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Logoff";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/LogoffResponse";
			info.ResponseIsWrapped = true;
			LogoffResponse result = this.Invoke<LogoffRequest, LogoffResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Logoff
		/// </summary>
		public string Logoff(string UserId) {
			LogoffRequest request = new LogoffRequest(UserId);
			LogoffResponse result = this.Logoff(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.LogoffResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendedLogoff
		/// </summary>
		private ExtendedLogoffResponse ExtendedLogoff(ExtendedLogoffRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendedLogoff";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendedLogoffResponse";
			info.ResponseIsWrapped = true;
			ExtendedLogoffResponse result = this.Invoke<ExtendedLogoffRequest, ExtendedLogoffResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendedLogoff
		/// </summary>
		public string ExtendedLogoff(string UserId, string DeviceDetails) {
			ExtendedLogoffRequest request = new ExtendedLogoffRequest(UserId, DeviceDetails);
			ExtendedLogoffResponse result = this.ExtendedLogoff(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.ExtendedLogoffResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Query
		/// </summary>
		private QueryResponse Query(QueryRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Query";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/QueryResponse";
			info.ResponseIsWrapped = true;
			QueryResponse result = this.Invoke<QueryRequest, QueryResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Query
		/// </summary>
		public string Query(string UserId, string BusinessObject, string XMLIn) {
			QueryRequest request = new QueryRequest(UserId, BusinessObject, XMLIn);
			QueryResponse result = this.Query(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.QueryResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendedQuery
		/// </summary>
		private ExtendedQueryResponse ExtendedQuery(ExtendedQueryRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendedQuery";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendedQueryResponse";
			info.ResponseIsWrapped = true;
			ExtendedQueryResponse result = this.Invoke<ExtendedQueryRequest, ExtendedQueryResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendedQuery
		/// </summary>
		public string ExtendedQuery(string UserId, string BusinessObject, string XMLIn, string DeviceDetails) {
			ExtendedQueryRequest request = new ExtendedQueryRequest(UserId, BusinessObject, XMLIn, DeviceDetails);
			ExtendedQueryResponse result = this.ExtendedQuery(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.ExtendedQueryResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Fetch
		/// </summary>
		private FetchResponse Fetch(FetchRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Fetch";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/FetchResponse";
			info.ResponseIsWrapped = true;
			FetchResponse result = this.Invoke<FetchRequest, FetchResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Fetch
		/// </summary>
		public string Fetch(string UserId, string XMLIn) {
			FetchRequest request = new FetchRequest(UserId, XMLIn);
			FetchResponse result = this.Fetch(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.FetchResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Post
		/// </summary>
		private PostResponse Post(PostRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Post";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/PostResponse";
			info.ResponseIsWrapped = true;
			PostResponse result = this.Invoke<PostRequest, PostResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Post
		/// </summary>
		public string Post(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
			PostRequest request = new PostRequest(UserId, BusinessObject, XMLParameters, XMLIn);
			PostResponse result = this.Post(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.PostResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.ExtendedPost
		/// </summary>
		private ExtendedPostResponse ExtendedPost(ExtendedPostRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendedPost";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/ExtendedPostResponse";
			info.ResponseIsWrapped = true;
			ExtendedPostResponse result = this.Invoke<ExtendedPostRequest, ExtendedPostResponse>(info, request);
			return result;
		}

		public string ExtendedPost(string UserId, string BusinessObject, string XMLParameters, string XMLIn, string DeviceDetails)
		{
			ExtendedPostRequest request = new ExtendedPostRequest(UserId, BusinessObject, XMLParameters, XMLIn, DeviceDetails);
			ExtendedPostResponse result = this.ExtendedPost(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.ExtendedPostResult;
		}

        /// <summary>
        /// A wrapper method for IVelnoviaWCFLibrary.QueuePost
        /// </summary>
        private QueuePostResponse QueuePost(QueuePostRequest request)
        {
            CFInvokeInfo info = new CFInvokeInfo();
            info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/QueuePost";
            info.RequestIsWrapped = true;
            info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/QueuePostResponse";
            info.ResponseIsWrapped = true;
            QueuePostResponse result = this.Invoke<QueuePostRequest,
                    QueuePostResponse>(info, request);
            return result;
        }

        /// <summary>
        /// A wrapper method for IVelnoviaWCFLibrary.QueuePost
        /// </summary>
        public string QueuePost(string UserId, string BusinessObject, string XMLParameters, string XMLIn)
        {
            QueuePostRequest request = new QueuePostRequest(UserId,
                    BusinessObject, XMLParameters, XMLIn);
            QueuePostResponse result = this.QueuePost(request);

            // Return the value in the result
            if ((result == null))
            {
                return string.Empty;
            }
            return result.QueuePostResult;
        }

        /// <summary>
        /// A wrapper method for IVelnoviaWCFLibrary.QueueCheck
        /// </summary>
        private QueueCheckResponse QueueCheck(QueueCheckRequest request)
        {
            CFInvokeInfo info = new CFInvokeInfo();
            info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/QueueCheck";
            info.RequestIsWrapped = true;
            info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/QueueCheckResponse";
            info.ResponseIsWrapped = true;
            QueueCheckResponse result = this.Invoke<QueueCheckRequest,
                    QueueCheckResponse>(info, request);
            return result;
        }

        /// <summary>
        /// A wrapper method for IVelnoviaWCFLibrary.QueueCheck
        /// </summary>
        public string QueueCheck(string QueueID)
        {
            QueueCheckRequest request = new QueueCheckRequest(QueueID);
            QueueCheckResponse result = this.QueueCheck(request);

            // Return the value in the result
            if ((result == null))
            {
                return string.Empty;
            }
            return result.QueueCheckResult;
        }

		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Build
		/// </summary>
		private BuildResponse Build(BuildRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Build";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/BuildResponse";
			info.ResponseIsWrapped = true;
			BuildResponse result = this.Invoke<BuildRequest, BuildResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Build
		/// </summary>
		public string Build(string UserId, string BusinessObject, string XMLIn) {
			BuildRequest request = new BuildRequest(UserId, BusinessObject, XMLIn);
			BuildResponse result = this.Build(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.BuildResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Update
		/// </summary>
		private UpdateResponse Update(UpdateRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Update";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/UpdateResponse";
			info.ResponseIsWrapped = true;
			UpdateResponse result = this.Invoke<UpdateRequest, UpdateResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Update
		/// </summary>
		public string Update(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
			UpdateRequest request = new UpdateRequest(UserId, BusinessObject, XMLParameters, XMLIn);
			UpdateResponse result = this.Update(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.UpdateResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Add
		/// </summary>
		private AddResponse Add(AddRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/Add";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/AddResponse";
			info.ResponseIsWrapped = true;
			AddResponse result = this.Invoke<AddRequest, AddResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.Add
		/// </summary>
		public string Add(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
			AddRequest request = new AddRequest(UserId, BusinessObject, XMLParameters, XMLIn);
			AddResponse result = this.Add(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.AddResult;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.JSONData
		/// </summary>
		private JSONDataResponse JSONData(JSONDataRequest request) {
			CFInvokeInfo info = new CFInvokeInfo();
			info.Action = "http://tempuri.org/IVelnoviaWCFLibrary/JSONData";
			info.RequestIsWrapped = true;
			info.ReplyAction = "http://tempuri.org/IVelnoviaWCFLibrary/JSONDataResponse";
			info.ResponseIsWrapped = true;
			JSONDataResponse result = this.Invoke<JSONDataRequest, JSONDataResponse>(info, request);
			return result;
		}
		
		/// <summary>
		/// A wrapper method for IVelnoviaWCFLibrary.JSONData
		/// </summary>
		public string JSONData(string id) {
			JSONDataRequest request = new JSONDataRequest(id);
			JSONDataResponse result = this.JSONData(request);
			
			// Return the value in the result
			if ((result == null)) {
				return string.Empty;
			}
			return result.JSONDataResult;
		}
		
		#endregion
		
		/// <summary>
		/// <para> Create a default binding that should be used to connect to this service.</para>
		/// </summary>
		/// <returns>Default binding on basic http transport.</returns>
		public static System.ServiceModel.Channels.Binding CreateDefaultBinding() {
			CustomBinding result = new CustomBinding();
            result.Elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap11, System.Text.Encoding.UTF8));
			result.Elements.Add(new HttpTransportBindingElement());
			return result;
		}
			
		/// <summary>
		/// <para> Specify that a secure binding is being used and adapt the protection levels appropriately.</para>
		/// </summary>
		/// <param name="binding"></param>
		private void addProtectionRequirements(System.ServiceModel.Channels.Binding binding) {
			if (!IsSecureMessageBinding(binding)) {
				return;
			}
			ChannelProtectionRequirements requirements = new ChannelProtectionRequirements();
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Hello", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Hello", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Version", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Version", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestConnection", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestConnection", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestSQL", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestSQL", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogDetails", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogDetails", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TransformedQuery", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TransformedQuery", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Scale", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Scale", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Weight", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Weight", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Logon", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Logon", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Logoff", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Logoff", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Query", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Query", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Fetch", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Fetch", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Post", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Post", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/ExtendedPost", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/ExtendedPost", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Build", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Build", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Update", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Update", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Add", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/Add", requirements.IncomingEncryptionParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/JSONData", requirements.IncomingSignatureParts, true);
			ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/JSONData", requirements.IncomingEncryptionParts, true);
			if (ReferenceEquals(binding.MessageVersion.Addressing, AddressingVersion.None)) {
				ApplyProtection("*", requirements.OutgoingSignatureParts, true);
				ApplyProtection("*", requirements.OutgoingEncryptionParts, true);
			}
			else {
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/HelloResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/HelloResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/VersionResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/VersionResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestConnectionResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestConnectionResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestSQLResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TestSQLResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogDetailsResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogDetailsResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TransformedQueryResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/TransformedQueryResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/ScaleResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/ScaleResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/WeightResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/WeightResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogonResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogonResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogoffResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/LogoffResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/QueryResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/QueryResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/FetchResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/FetchResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/PostResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/PostResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/ExtendedPostResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/ExtendedPostResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/BuildResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/BuildResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/UpdateResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/UpdateResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/AddResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/AddResponse", requirements.OutgoingEncryptionParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/JSONDataResponse", requirements.OutgoingSignatureParts, true);
				ApplyProtection("http://tempuri.org/IVelnoviaWCFLibrary/JSONDataResponse", requirements.OutgoingEncryptionParts, true);
			}
			Parameters.Add(requirements);
		}
		
		public static System.ServiceModel.EndpointAddress EndpointAddress = new System.ServiceModel.EndpointAddress("http://localhost:1991/VelnoviaWCFService/soap");

    }
}
