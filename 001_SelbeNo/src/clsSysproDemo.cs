using System;
using System.IO;

namespace SelbeNo
{
    /// <summary>
    /// Demo back end: logon always succeeds and each request returns the text of a stored sample
    /// file instead of calling a server.
    /// </summary>
    public class clsSysproDemo : clsSysproBase
    {
        /// <summary>
        ///  Gets or sets the server.
        /// </summary>
        /// <value>The server.</value>
        public override string Server
        {
            get { return sServer; }
            set { sServer = value; }
        }

        /// <summary>
        /// Logons this instance.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        public override bool Logon()
        {
            sErrorString = string.Empty;
            // Fixed user ID so code that checks for a non-empty ID after logon behaves as with a
            // real session.
            sUserID = "1234567890";
            bLogon = true;
            return bLogon;
        }

        /// <summary>
        /// Logoffs this instance.
        /// </summary>
        public override void Logoff()
        {
            bLogon = false;
            sUserID = string.Empty;
        }

        /// <summary>
        /// Reads the demo.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <returns>System.Object.</returns>
        private object ReadDemo(string BO)
        {
            string sResult = string.Empty;
            try
            {
                // Each business object answers from "Demo_<BO>.xml" in the working directory.
                using (StreamReader sr = new StreamReader("Demo_" + BO + ".xml"))
                {
                    sResult = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch { };
            return sResult;
        }

        /// <summary>
        /// Does the query.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoQuery(string BO, string XMLIn)
        {
            // A file read answers from "Demo_<BO>_<FileName>.xml" when there is one, so each
            // document a demo answer names reads back as itself; a plate query likewise from
            // "Demo_<BO>_<Plate>.xml".
            string file = System.Text.RegularExpressions.Regex.Match(XMLIn ?? string.Empty, "<(?:FileName|Plate)>([^<]+)</").Groups[1].Value;
            sQueryResult = ReadDemo(file.Length > 0 && File.Exists("Demo_" + BO + "_" + file + ".xml") ? BO + "_" + file : BO).ToString();
            return sQueryResult;
        }

        /// <summary>
        /// Does the query registration check.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoQueryRegCheck(string BO, string XMLIn)
        {
            string sResult = ReadDemo(BO).ToString();
            return sResult;
        }

        /// <summary>
        /// Does the fetch.
        /// </summary>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoFetch(string XMLIn)
        {
            // Returns whatever the last DoQuery stored, so a fetch only gives data after a query
            // has run in this instance.
            return sQueryResult;
        }

        /// <summary>
        /// Does the post.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLParameters">The XML parameters.</param>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoPost(string BO, string XMLParameters, string XMLIn)
        {
            // A post two modes make with different requests (EDIGCX) answers from
            // "Demo_<BO>_<request>.xml" when there is one.
            string request = System.Text.RegularExpressions.Regex.Match(XMLParameters ?? string.Empty, "<([A-Za-z][^ />]*)").Groups[1].Value;
            sPostResult = ReadDemo(request.Length > 0 && File.Exists("Demo_" + BO + "_" + request + ".xml") ? BO + "_" + request : BO).ToString();
            return sPostResult;
        }

        /// <summary>
        /// Does the queued post.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLParameters">The XML parameters.</param>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoQueuedPost(string BO, string XMLParameters, string XMLIn)
        {
            sPostResult = ReadDemo(BO).ToString();
            return sPostResult;
        }

        /// <summary>
        /// Does the queued check.
        /// </summary>
        /// <param name="QueueID">The queue ID.</param>
        /// <returns>System.String.</returns>
        public override string DoQueuedCheck(string QueueID)
        {
            // A queued check always reports an empty result in demo mode.
            sPostResult = string.Empty;
            return sPostResult;
        }

        /// <summary>
        /// Does the build.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLParameters">The XML parameters.</param>
        /// <returns>System.String.</returns>
        public override string DoBuild(string BO, string XMLParameters)
        {
            sBuildResult = ReadDemo(BO).ToString();
            return sBuildResult;
        }

        /// <summary>
        /// Does the update.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLParameters">The XML parameters.</param>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoUpdate(string BO, string XMLParameters, string XMLIn)
        {
            sUpdateResult = ReadDemo(BO).ToString();
            return sUpdateResult;
        }

        /// <summary>
        /// Does the add.
        /// </summary>
        /// <param name="BO">The bo.</param>
        /// <param name="XMLParameters">The XML parameters.</param>
        /// <param name="XMLIn">The XML in.</param>
        /// <returns>System.String.</returns>
        public override string DoAdd(string BO, string XMLParameters, string XMLIn)
        {
            sAddResult = ReadDemo(BO).ToString();
            return sAddResult;
        }

        /// <summary>
        /// Checks for exception.
        /// </summary>
        /// <param name="Info">The info.</param>
        /// <returns>System.String.</returns>
        private string CheckForException(string Info)
        {
            if (Info == null)
            {
                return String.Empty;
            }
            else if (Info.StartsWith("<exception>"))
            {
                // Strips the 11-character opening tag and a 12-character closing tag; e.g.
                // "<exception>Bad</exception>" (26 chars) gives Substring(11, 3) = "Bad". Input
                // shorter than 23 characters throws.
                sErrorString = Info.Substring(11, Info.Length - 23);
                return String.Empty;
            }
            else
            {
                return Info;
            }
        }
    }
}
