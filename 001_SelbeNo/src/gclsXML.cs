/*
 * Builds XML text by appending raw pieces either to an in-memory buffer or, once a StreamWriter is
 * supplied, straight to that writer. Start opens a root element and records it as level 1, and
 * AddLevel and EndLevel push and pop element names on a small stack. The AddTag family writes
 * complete leaf elements whose text and attributes pass through entity escaping. Close writes the
 * end tags of every still-open level, innermost first, and closes any active writer; XMLString
 * then returns the buffered text. Callers that leave a tag open must add attributes and finish it
 * with EndTag.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace SelbeNo {
    public class gclsXML {

        /// <summary>
        /// Index 0 is never used; levels 1 to 20 hold the names of open elements, so more than 20
        /// open levels would index past the array.
        /// </summary>
        string[] strLevels=new string[21];  // Allow 20 inner levels and place it at level 1
        string sLastTag = string.Empty;
        const string sOpenTag = "<";
        const string sCloseTag = ">";
        const string sOpenEndTag = "</";

        StringBuilder strXML;
        int Levels;

        StreamWriter oFile;
        /// <summary>
        /// While true, Add writes to oFile and leaves the StringBuilder unchanged, so XMLString
        /// then holds none of that output.
        /// </summary>
        bool bFileActive;

        public StreamWriter File {
            set {
                this.oFile = value;
                bFileActive = true;
            }
        }
        public void Add(string value){        // Add string to buffer
            if(bFileActive){
                this.oFile.Write(value);
            }else{
                strXML.Append(value);
            }
        }
        public void CloseFile(){   // Close file if file is active
            if(bFileActive){
                this.oFile.Close();
                this.oFile = null;
                bFileActive = false;
            }
        }

        string OpenTag(string Tag){    // return completed tag
            // CloseTag() relies on this: AddTag evaluates OpenTag before CloseTag in the same
            // concatenation, so the closing tag matches the tag just opened.
            sLastTag = Tag;
            return sOpenTag + Tag + sCloseTag;
        }

        string CloseTag(){      // return last tag that is open
            return CloseTag(sLastTag);
        }
        string CloseTag(string Tag){     // return completed closing tag
            return sOpenEndTag + Tag + sCloseTag;
        }
        public  void EndTag(){    // End Open Tag
            EndTag(true);
        }
        public void EndTag(bool bClose){    // End Open Tag with CLose
            if (bClose) {
                // " />" self-closes a tag left open by StartTag or AddTag(name, true); " >" leaves
                // the element open for content, which the caller must close.
                Add(" />");
            } else {
                Add(" >");
            }
        }

        #region START
        public void Start(string File, string rootTag, bool bLeaveOpen){
            // The writer is set first so the root tag written by the next overload goes to the
            // file.
            this.File = new StreamWriter(File);
            Start(rootTag, bLeaveOpen);
        }
        public void Start(string File, string rootTag){
            Start(File, rootTag, false);
        }
        public void Start(StreamWriter File) {      // Start with a file
            Start(File, "Parameters", false);
        }
        public void Start(StreamWriter File, string rootTag) {      // Start with a file and tag
            Start(File, rootTag, false);
        }
        public void Start(StreamWriter File, string rootTag, bool bLeaveOpen) {      // Start with a file and tag
            this.File = File;
            Start(rootTag, bLeaveOpen);
        }
        public void Start(string rootTag, bool bLeaveOpen) {                     // Starts the string 
            strXML = new StringBuilder();
            Levels = 0;
            AddLevel(rootTag, bLeaveOpen);                                 // again move it up to level 1
        }
        public void Start(string rootTag) {                     // Starts 
            Start(rootTag, false);
        }
        public void Start() {                     // Starts Default Paratameters
            Start("Parameters", false);
        }
        #endregion
        public void AddParametersLevel() {
            AddLevel("Parameters", false);
        }
        public void AddLevel(string Level) {
            AddLevel(Level, false);
        }
        public void AddLevel(string Level, bool bLeaveOpen) {
            Levels++;
            strLevels[Levels] = Level;
            // A left-open level writes only "<Level" so attributes can follow; the caller must
            // then call EndTag(false) before adding content.
            if (bLeaveOpen){
                StartTag(Level);
            } else {
                Add(OpenTag(Level));
            }
        }
        public void EndLevel() {
            // Must be balanced with an earlier AddLevel or Start, since it reads strLevels at the
            // current count.
            Add(CloseTag(strLevels[Levels]));
            this.Levels--;
        }

        public void AddHandheld(){    // Add the Handheld name
            AddHandheld(false);
        }
        public void AddHandheld(bool asAttribute) {
            if (asAttribute) {
                AddAttribute("Handheld", gmdlUtility.DeviceUserName);
                return;
            }
            Add(OpenTag("Handheld") + gmdlUtility.DeviceUserName + CloseTag());
        }

        public void AddEmployee(){
            AddTag("Employee", GlobalInfo.Info.Employee);
        }

        public void AddDeviceInfo() {
            AddTag("System", "WinMobile");
            AddTag("Device", "D09");
            AddTag("Group", GlobalInfo.Info.FindInfoString("Group"));

        }

        public void AddTag(string TagName) {
            AddTag(TagName, false);
        }
        public void AddTag(string TagName, bool LeaveOpen){
            if (LeaveOpen) {
                Add(sOpenTag + TagName);
            } else {
                // A tag with no content is written self-closed, e.g. AddTag("StartAfter", "")
                // gives <StartAfter/>.
                Add(sOpenTag + TagName + "/>");
            }
        }
        public bool AddTagIfNotBlank(string TagName, string TagInfo) {
            // Unlike AddTag, a blank value writes nothing rather than an empty element; the return
            // value tells whether the tag was written.
            if (String.IsNullOrEmpty(TagInfo)) {
                return false;
            }
            AddTag(TagName, TagInfo);
            return true;
        }
        public void AddTag(string TagName, string TagInfo) {
            string Info = string.Empty;
            if (TagInfo != null) {
                Info = TagInfo;
            }
            if (string.IsNullOrEmpty(Info)) {
                AddTag(TagName);
            }else {
                Add(OpenTag(TagName) + EntityReplace(Info) + CloseTag());
            }
        }
        public void AddTag(string TagName, int TagInfo) {
            Add(OpenTag(TagName) + TagInfo.ToString() + CloseTag());
        }
        public void AddTag(string TagName, decimal TagInfo) {
            AddTag(TagName, TagInfo, 6);
        }
        public void AddTag(string TagName, decimal TagInfo, int Decimals) {
            // Decimals sets how many optional fraction digits the format allows. With 6, 12.5
            // gives "12.5" and 3 gives "3"; with 2, 1.234 gives "1.23". A value above 6 makes
            // Substring throw.
            Add(OpenTag(TagName) + TagInfo.ToString("#0." + "######".Substring(0, Decimals)) + CloseTag());
        }
        public void AddTag(string TagName, DateTime TagInfo) {
            Add(OpenTag(TagName) + TagInfo.ToString("yyyy-MM-dd") + CloseTag());
        }
        public void AddTagYN(string TagName, Boolean YN){
            string sAdd = "N";
            if(YN) sAdd="Y";
            AddTag(TagName, sAdd);
        }

        public void AddTagFilter(string TagName) {
            // Code A stands for all values and gets no FilterValue attribute, because AddAttribute
            // skips empty or null values.
            AddTagFilter(TagName, string.Empty, "A");   // All
        }
        public void AddTagFilterList(string TagName, string FilterValue) {
            if (String.IsNullOrEmpty(FilterValue)) {
                AddTagFilter(TagName);
            } else {
                AddTagFilter(TagName, FilterValue, "L");
            }
        }
        public void AddTagFilterSingle(string TagName, string FilterValue) {
            if (String.IsNullOrEmpty(FilterValue)) {
                AddTagFilter(TagName);
            } else {
                AddTagFilter(TagName, FilterValue, "S");
            }
        }
        public void AddTagFilter(string TagName, string FilterValue) {
            AddTagFilter(TagName, FilterValue, "L");    // List on default
        }
        /// <summary>
        /// Writes one self-closed element that carries the filter code and value as attributes.
        /// </summary>
        public void AddTagFilter(string TagName, string FilterValue, string Code){
            AddTag(TagName, true);
            AddAttribute("FilterType", Code);
            AddAttribute("FilterValue", FilterValue);
            EndTag(true);
        }

        public void Close() {
            // Closes from the innermost level out to the root and then the file; Levels itself is
            // left unchanged.
            for (int i = Levels; i >= 1; i--) {
                Add(CloseTag(strLevels[i]));
            }
            if (bFileActive) {
                CloseFile();
            }
        }
        public void AddCDATA(string cdata) {
            Add("<![CDATA[" + cdata + "]]>");
        }
        public void LineEnd() {
            Add(GlobalInfo.CrLf);
        }
        public void StartTag(string TagName) {
            Add("<" + TagName);
        }
        public void AddAttribute(string Name, string Info) {
            if (String.IsNullOrEmpty(Info)) {
                return;
            }
            Add(" " + Name + "=" + GlobalInfo.Quote + EntityReplace(Info) + GlobalInfo.Quote);
        }
        public void AddAttribute(string Name, int Info) {
            AddAttribute(Name, Info.ToString());
        }
        public void AddAttribute(string Name, decimal Info) {
            AddAttribute(Name, Info.ToString());
        }
        public void AddAttribute(string Name, DateTime Info) {
            AddAttribute(Name, Info.ToString());
        }

        public string XMLString {                // Once formed send this return
            get {
                return strXML.ToString();
            }
        }

        public void AddVersion() {
            Add("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
        }
        public void AddXSL(string xsl) {
            Add("<?xml-stylesheet type=\"text/xsl\" href=\"" + xsl + "\"?>");
        }

        public bool AddDate(string Name, DateTime Info) {
            // DateTime.MinValue marks an unset date, and the return value tells the caller whether
            // a tag was written.
            if (Info != DateTime.MinValue) {
                AddTag(Name, Info);
                return true;
            }
            return false;
        }

        public void AddTransactionDate(DateTime TransactionDate) {   // Use this Value if set else use current value
            if (!AddDate("TransactionDate", TransactionDate)) {
                // With no date given, the current date is written only when the date-to-use
                // setting is ePostDate; otherwise no TransactionDate tag is written at all.
                if (GlobalInfo.Info.GetDateToUse == gclsInfo.eDateToUse.ePostDate) {
                    AddTag("TransactionDate", DateTime.Now);
                }
            }
        }
        public void AddTransactionDate() {
            AddTransactionDate(DateTime.MinValue);
        }
        public void AddIgnoreWarnings(Boolean Ignore) {
            AddIgnoreWarnings(Ignore, true);
        }
        public void AddIgnoreWarnings(Boolean Ignore, Boolean WAllowed) {
            string sAdd = "N";
            // Ignore takes priority: (true, any) gives Y, (false, true) gives W and (false, false)
            // gives N.
            if (WAllowed) sAdd = "W";
            if (Ignore)  sAdd = "Y";
            AddTag("IgnoreWarnings", sAdd);
        }
        public void AddValidateOnly(Boolean ValidateOnly) {
            AddTagYN("ValidateOnly", ValidateOnly);
        }
        public void AddApplyIfEntireDocumentValid(Boolean ApplyIfEntireDocumentValid) {
            AddTagYN("ApplyIfEntireDocumentValid", ApplyIfEntireDocumentValid);
        }

        #region HELPER_ROUTINES
        string EntityReplace(string Info) {
            // Ampersands are replaced first so those introduced by the later entities are not
            // escaped again; for example, a<b & "c" becomes a&lt;b &amp; &quot;c&quot;.
            string Add = Info.Replace("&", "&amp;");    // & in the string leave in &amp;
            Add = Add.Replace("'", "&apos;");           // change 'ty to &apos;ty
            Add = Add.Replace("\"", "&quot;");           // change "ty to &quot;ty
            Add = Add.Replace("<", "&lt;");            // change "100 < 3" to "100 &lt; 3" must be not < 
            Add = Add.Replace(">", "&gt;");             // change "100 > 3" to "100 &gt; 3" must be not > 
            return Add;
        }
        public XmlDocument StringToXMLDoc(string XML) {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops loading from fetching external resources such as DTDs.
            doc.XmlResolver = null;
            doc.Load(new StringReader(XML));
            return doc;
        }
        #endregion
        public gclsXML(string RootTag) {
            // Opens the root element and writes the device user name as a Handheld element
            // straight after it.
            Start(RootTag);
            AddHandheld();
        }
        public gclsXML(string RootTag, bool IncludeHandheld) {
            Start(RootTag);
            if (IncludeHandheld) AddHandheld();
        }
        public gclsXML() {
            // Without a root, callers must call a Start overload before adding content, since
            // EndLevel and Close rely on the level stack.
            strXML = new StringBuilder();
            Levels = 0;
        }
    }
}
