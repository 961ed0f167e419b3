using System.Web.Services;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System;
using System.ServiceModel;


/// <remarks/>
[Serializable]
[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/Encore")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("NetCFSvcUtil", "3.5.0.0")]
public enum LogDetail { 
	
	/// <remarks/>
	ldNoDebug,
	
	/// <remarks/>
	ldDebug,
}

/// <remarks/>
[Serializable]	
[XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Encore")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("NetCFSvcUtil", "3.5.0.0")]
public enum Language {
	
	/// <remarks/>
	AUTO,
	
	/// <remarks/>
	ENGLISH_US,
	
	/// <remarks/>
	FRENCH_CANADIAN,
	
	/// <remarks/>
	DANISH,
	
	/// <remarks/>
	DUTCH,
	
	/// <remarks/>
	ENGLISH,
	
	/// <remarks/>
	FINNISH,
	
	/// <remarks/>
	FRENCH,
	
	/// <remarks/>
	GERMAN,
	
	/// <remarks/>
	ITALIAN,
	
	/// <remarks/>
	NORWEGIAN,
	
	/// <remarks/>
	PORTUGUESE,
	
	/// <remarks/>
	SPANISH,
	
	/// <remarks/>
	SWEDISH,
}

/// <remarks/>
[Serializable]
[XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/Encore")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("NetCFSvcUtil", "3.5.0.0")]
public enum Instance {
	
	/// <remarks/>
	EncoreInstance_0,
	
	/// <remarks/>
	EncoreInstance_1,
	
	/// <remarks/>
	EncoreInstance_2,
	
	/// <remarks/>
	EncoreInstance_3,
	
	/// <remarks/>
	EncoreInstance_4,
	
	/// <remarks/>
	EncoreInstance_5,
	
	/// <remarks/>
	EncoreInstance_6,
	
	/// <remarks/>
	EncoreInstance_7,
	
	/// <remarks/>
	EncoreInstance_8,
	
	/// <remarks/>
	EncoreInstance_9,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public interface IVelnoviaWCFLibrary {

	/// <remarks/>
	string Hello();
	
	/// <remarks/>
	string Version();
	
	/// <remarks/>
	string TestConnection();

	/// <remarks/>
	string TestSQL();

	/// <remarks/>
	string LogDetails();

	/// <remarks/>
	string TransformedQuery(string Type, string Information, string CSS);
	
	/// <remarks/>
	int Scale(string Scale1, decimal Weight);
	
	/// <remarks/>
	void ClearScale(string Scale1);
	
	/// <remarks/>
	decimal Weight(string Scale);
	
	/// <remarks/>
	string Logon(string Operator, string OperatorPassword, 
									 string CompanyId, string CompanyPassword, 
									 Language LanguageCode, LogDetail LogLevel, 
									 Instance EncoreInstance, string XMLIn);

	/// <remarks/>
	string Logoff(string UserId);
	
	/// <remarks/>
	string Query(string UserId, string BusinessObject, string XMLIn);
	
	/// <remarks/>
	string Fetch(string UserId, string XMLIn);
	
	/// <remarks/>
	string Post(string UserId, string BusinessObject, string XMLParameters, string XMLIn);
	
	/// <remarks/>
	string ExtendedPost(string UserId, string BusinessObject, string XMLParameters, string XMLIn, string DeviceDetails);
	
	/// <remarks/>
	string QueuePost(string UserId, string BusinessObject, string XMLParameters, string XMLIn);
	
	/// <remarks/>
	string QueueCheck(string requestId);
	
	/// <remarks/>
	string Build(string UserId, string BusinessObject, string XMLIn);
	
	/// <remarks/>
	string Update(string UserId, string BusinessObject, string XMLParameters, string XMLIn);
	
	/// <remarks/>
	string Add(string UserId, string BusinessObject, string XMLParameters, string XMLIn);
	
	/// <remarks/>
	string JSONData(string id);
}
