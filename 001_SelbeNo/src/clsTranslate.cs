/*
 * Translates user-interface text through a Translate table of (Code, Original, Translated) rows,
 * choosing the language code from three sources. Database must be set first, because it supplies
 * the command used by every lookup, creates the table when it is absent and applies the stored
 * employee language. Translate strips a trailing colon and can record each new text in
 * TranslationList.txt. It then looks up a program-qualified key before the bare text and falls
 * back to the input unchanged. TranslateForm applies this to a form's direct child controls,
 * keeping the untranslated text in each control's Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlServerCe;

namespace SelbeNo
{
    /***************************************************************************
     * Class: clsTranslate
     ***************************************************************************/
    public class clsTranslate
    {
        #region DECLARATIONS
        // Private Declarations
        private gclsDatabase db;
        private SqlCeCommand cmd;
        private string hhLang = string.Empty;
        private string empLang = string.Empty;
        private string iniLang = string.Empty;
        /// <summary>
        /// Code used in every lookup; it stays empty until one of the language setters fills it,
        /// and while it is empty Translate returns its input untouched.
        /// </summary>
        private string Lang = string.Empty;
        /// <summary>
        /// Texts already in TranslationList.txt or appended during this run; null until the first
        /// Translate call with Save set, when it is loaded from the file.
        /// </summary>
        private List<string> TextList;
        #endregion
        #region PROPERTIES
        /// <summary>
        /// When true, Translate records each distinct trimmed text, without its trailing colon, in
        /// TranslationList.txt under the system directory.
        /// </summary>
        public bool Save = false;
        /***************************************************************************
         * Property: Language
         ***************************************************************************/
        public string Language
        {
            get { return Lang; }
            set { Lang = value; }
        }

        /***************************************************************************
         * Property: HandheldLanguage
         ***************************************************************************/
        public string HandheldLanguage
        {
            get { return hhLang; }
            set
            {
                // The handheld language only becomes active when nothing has set Lang yet, so
                // setting it later does not override an employee or INI choice.
                hhLang = value;
                if (Lang.Length == 0)
                {
                    Lang = hhLang;
                }
            }
        }

        /***************************************************************************
         * Property: EmployeeLanguage
         ***************************************************************************/
        public string EmployeeLanguage
        {
            get { return empLang; }
            set
            {
                empLang = value;
                // An INI language, once set, takes precedence and is not replaced here. Otherwise
                // a non-empty employee language wins, and an empty one falls back to the handheld
                // language.
                if (iniLang.Length == 0)
                {
                    if (empLang.Length > 0)
                    {
                        Lang = empLang;
                    }
                    else
                    {
                        Lang = hhLang;
                    }
                }
            }
        }

        /***************************************************************************
         * Property: INILanguage
         ***************************************************************************/
        public string INILanguage
        {
            get { return iniLang; }
            set
            {
                // Always replaces the active language, even with an empty string, which switches
                // translation off.
                iniLang = value;
                Lang = value;
            }
        }
        #endregion
        #region METHODS
        /***************************************************************************
         * Function: Quote
         ***************************************************************************/
        private static string Quote(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null stays null and concatenates as empty text.
            return (value == null) ? null : value.Replace("'", "''");
        }
        /***************************************************************************
         * Function: Translate
         ***************************************************************************/
        public string Translate(string Original)
        {
            string rtnValue = string.Empty;
            object Translated;


            if (Lang.Length == 0)
            {
                return (rtnValue + Original);
            }
            // Example: "Qty :" gives temp "Qty" and Lead ":", and a translation "Menge" is
            // returned as "Menge:". Only one trailing colon is removed.
            string temp = Original.Trim();
            string Lead = string.Empty;
            if (temp.EndsWith(":"))
            {
                Lead = ":";
                temp = temp.Substring(0, temp.Length - 1).Trim();
            }
            if (Save == true)
            {
                string FileName = gmdlMain.SystemDir + "TranslationList.txt";
                // The list file is read once per instance; after that, membership is checked in
                // memory, so each new text is appended to the file only once.
                if (TextList == null)
                {
                    TextList = new List<string>();
                    if (File.Exists(FileName))
                    {
                        using ( var sr = new StreamReader(FileName)) {
                            string s = sr.ReadLine();
                            while (s != null) {
                                TextList.Add(s);
                                s = sr.ReadLine();
                            }
                        }
                    }
                }
                if (TextList.Contains(temp) == false)
                {
                    using ( var sw = new StreamWriter(FileName, true) ) { 
                        sw.WriteLine(temp);
                        sw.Close();
                    }
                    TextList.Add(temp);
                }
            }
            // The first lookup keys the text by program: the program value's string without its
            // first character, a slash, then the text. Exceptions from each lookup are swallowed,
            // so a failed query just moves on to the next step.
            try
            {
                // Try specific first
                Translated = gmdlUtility.ExecuteScalerLocked(cmd, "SELECT Translated FROM Translate WHERE Code='" + Quote(Lang) + "' and Original='" + Quote(GlobalInfo.gblProgram.ToString().Substring(1) + "/" + temp) + "'");
                if (Translated != null)
                {
                    // A match is returned with the stripped colon added back.
                    return (rtnValue + Translated.ToString() + Lead);
                }
            }
            catch
            {
            }
            // The second lookup uses the bare text, shared by every program.
            try
            {
                // Try generic second
                Translated = gmdlUtility.ExecuteScalerLocked(cmd, "SELECT Translated FROM Translate WHERE Code='" + Quote(Lang) + "' and Original='" + Quote(temp) + "'");
                if (Translated != null)
                {
                    return (rtnValue + Translated.ToString() + Lead);
                }
            }
            catch
            {
            }
            // With no match the untrimmed original is returned, including any colon and
            // surrounding spaces.
            return (rtnValue + Original);
        }
        /***************************************************************************
         * Sub: TranslateForm
         ***************************************************************************/
        public void TranslateForm(Form Form)
        {
            try
            {
                // Only the form's direct child controls are visited; controls inside panels or
                // other containers are not.
                foreach (Control item in Form.Controls)
                {
                    if (item.Text != null)
                    {
                        // The first pass stores the source text in Tag and every later pass
                        // translates from Tag, so a repeat call after a language change starts
                        // from the original text rather than an already translated one.
                        if (item.Tag == null)
                        {
                            item.Tag = item.Text;
                        }
                        // Uses the shared GlobalInfo.Translation instance, so its language
                        // settings decide the result. An exception ends the loop and leaves the
                        // remaining controls untranslated.
                        item.Text = GlobalInfo.Translation.Translate(item.Tag.ToString());
                    }
                }
            }
            catch
            {
                // Something Went Wrong
            }
        }
        /***************************************************************************
         * Function: Clear
         ***************************************************************************/
        public void Clear()
        {
        }
        /***************************************************************************
         * Function: Add
         ***************************************************************************/
        public bool Add(string Language, string Original, string Translated)
        {
            // Insert Record 'INSERT INTO table_name (column1, column2) values (value1, value2)'
            string strSQL = "INSERT INTO Translate (Code, Original, Translated) ";
            strSQL = strSQL + "values ('" + Quote(Language) + "', '" + Quote(Original) + "', '" + Quote(Translated) + "')";
            cmd.CommandText = strSQL;
            // The result is converted with Convert.ToBoolean, so a numeric result counts as true
            // when it is non-zero.
            return Convert.ToBoolean(db.ExecuteNonQuery(strSQL));
        }
        /***************************************************************************
         * Function: CreateTable
         ***************************************************************************/
        public bool CreateTable()
        {
            // Original holds at most 30 characters, and that limit includes the program prefix and
            // slash used by Translate's first lookup.
            string tblStringHandhelds = "CREATE TABLE Translate (Code nvarchar (20), Original nvarchar(30), Translated nvarchar(30))";
            return (Convert.ToBoolean(db.ExecuteNonQuery(tblStringHandhelds)));
        }
        /***************************************************************************
         * Function: ClearTable
         ***************************************************************************/
        public bool ClearTable()
        {
            // Removes every translation for all language codes.
            return Convert.ToBoolean(db.ExecuteNonQuery("DELETE FROM Translate"));
        }
        /***************************************************************************
         * Property: Database
         ***************************************************************************/
        public gclsDatabase Database
        {
            set
            {
                db = value;
                // Translate's queries run on this command, so Translate and Add cannot be used
                // before this property is set.
                cmd = db.Command;
                if (!db.TableExists("Translate"))
                {
                    CreateTable();
                }
                // Reads the stored employee language from the universal settings, defaulting to
                // empty, so the precedence rules in EmployeeLanguage are reapplied whenever a
                // database is attached.
                EmployeeLanguage = GlobalInfo.Info.FindInfoString("EmployeeLanguage", string.Empty, gclsInfo.eProgram.eUniversal);
            }
        }
        #endregion
    }
}
