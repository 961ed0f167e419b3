/*
 * Parses an XML string into one shared XmlDocument and walks it by element names. All state is
 * held in static fields, so every caller sees the same document, position and error message. Load
 * replaces the document and puts CurrentLevel at its top. FindLevel reloads, then steps down up to
 * three named levels with NextLevel and wraps the children of the level reached in cLevel. MyNodes
 * and MyLevel let that child list be enumerated with foreach, handing out each node as a MyNode
 * that reads its text as a string, Int32 or decimal. GetXMLTagString and GetXMLTagDecimal search
 * the whole document, whatever CurrentLevel is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Xml;

using System.Windows.Forms;

namespace SelbeNo {
    public class ParseXML {
        static string xmlString = string.Empty;

        public static string XML {
            get { return xmlString; }
            // Assigning new text clears CurrentLevel, so Load or FindLevel must run before
            // NextLevel, which reads CurrentLevel's children.
            set { xmlString = value; CurrentLevel = null; }
        }

        public static XmlNode CurrentLevel;

        public static string ErrorMessage;

        public static MyNodes cLevel;

        public static void ResetToRoot() {
            CurrentLevel = xmlDoc;
        }
        public static bool Load() {
            return Load(null);
        }
        public static bool Load(string XML) {
            // A null argument reuses the string already held, which is how the parameterless
            // overload and FindLevel reparse the current text.
            if (XML != null) xmlString = XML;

            // Set before any check so an empty string fails with this message; a parse error
            // replaces it with the exception text.
            ErrorMessage = "Invalid Information";

            if (xmlString.Length == 0) return false;

            try {
                // The new document is assigned before parsing, so after a parse failure xmlDoc no
                // longer holds the previous document.
                xmlDoc = new XmlDocument();
                xmlDoc.Load(new StringReader(xmlString));
            } catch (Exception e) {
                ErrorMessage = e.Message;
                return false;
            }
            CurrentLevel = xmlDoc;
            return true;
        }
        public static bool FindLevel(string RootName) {
            return FindLevel(RootName, string.Empty, string.Empty);
        }
        public static bool FindLevel(string RootName, string Level1Name) {
            return FindLevel(RootName, Level1Name, string.Empty);
        }

        public static bool FindLevel(string RootName, string Level1Name, string Level2Name) {
            // Reloading resets CurrentLevel to the document node, so each search starts from the
            // top.
            if (!Load()) return false;

            //  XMLDocument
            //    \ RootName
            //      \ Level1Name
            //        \ Level2Name
            //          NODES *** FOR THIS LEVEL ***

            bool bFound = NextLevel(RootName);
            // Empty names stop the descent. Example: FindLevel("A", "B", "C") with no B under A
            // leaves CurrentLevel at A, so cLevel holds A's children and false is returned.
            if (bFound && Level1Name.Length > 0) bFound = NextLevel(Level1Name);
            if (bFound && Level2Name.Length > 0) bFound = NextLevel(Level2Name);

            cLevel = new MyNodes(CurrentLevel.ChildNodes);


            return bFound;

        }
        /// <summary>
        /// Takes the first direct child whose Name matches exactly and is case-sensitive; on no
        /// match CurrentLevel stays where it was.
        /// </summary>
        public static bool NextLevel(string NodeName) {
            XmlNode Node = null;
            foreach (XmlNode cNode in CurrentLevel.ChildNodes) {
                Node = cNode;
                if (Node.Name == NodeName) {
                    CurrentLevel = Node;
                    return true;
                }
            }
            return false;
        }

        public static string GetXMLTagString(string Tag) {
            // Searches all elements of the document in document order, not just CurrentLevel; only
            // the first match's text is used.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(Tag);
            if (nodeList.Count == 0) return string.Empty;
            return nodeList.Item(0).InnerText;
        }
     
        public static decimal GetXMLTagDecimal(string Tag) {
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(Tag);
            if (nodeList.Count == 0) return 0;

            string Info = nodeList.Item(0).InnerText;

            // An absent tag and text that GlobalInfo.TryParseDecimal rejects both give 0, so a
            // caller cannot tell 0 from missing.
            if (GlobalInfo.TryParseDecimal(Info)) {
                return Convert.ToDecimal(Info);
            }

            return 0;
        }

        public static XmlDocument xmlDoc;
        
    }

    /// <summary>
    /// Read view over one XmlNode; every property reads the node live rather than a stored copy.
    /// </summary>
    public class MyNode {
        XmlNode _Node;
        public MyNode() { }
        public MyNode(XmlNode Node) {
            _Node = Node;
        }
        public string Name {
            get { return _Node.Name; }
        }
        public string sInfo {
            get {return _Node.InnerText; }
        }
        public Int32 iInfo {
            // Empty text gives 0; non-numeric text makes Convert.ToInt32 throw FormatException,
            // and parsing follows the current culture.
            get { if (string.IsNullOrEmpty(_Node.InnerText)) {
                    return 0;
                }
                return Convert.ToInt32(_Node.InnerText); }
        }
        public decimal dInfo {
            get {
                if (string.IsNullOrEmpty(_Node.InnerText)) {
                    return 0;
                }
                return Convert.ToDecimal(_Node.InnerText);
            }
        }
        public XmlNodeList ChildNodes {
            get { return _Node.ChildNodes; }
        }
        /// <summary>
        /// Lets an XmlNode be cast straight to MyNode, which MyLevel.Current relies on.
        /// </summary>
        public static implicit operator MyNode(XmlNode Node) {
            MyNode m = new MyNode(Node);
            return m;
        }
    }
    public class MyNodes : IEnumerable {
        XmlNodeList _NodeList;
        public MyNodes(XmlNodeList NodeList) {
            _NodeList = NodeList;
        }
        /// <summary>
        /// Each foreach gets a fresh enumerator positioned before the first node.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return new MyLevel(_NodeList);
        }
        public MyNode Item(int index) {
            MyNode Node = new MyNode(_NodeList.Item(index));
            return Node;
        }
        public int Count {
            get { return _NodeList.Count; }
        }
    }
    public class MyLevel : IEnumerator {
        XmlNodeList _NodeList;

        public MyLevel(XmlNodeList NodeList) {
            _NodeList = NodeList;
        }

        // Enumerators are positioned before the first element
        // until the first MoveNext() call.
        int position = -1;

        public bool MoveNext() {
            // With Count 3, the calls at positions 0, 1 and 2 return true and the fourth returns
            // false.
            position++;
            return (position < _NodeList.Count);
        }

        public void Reset() {
            position = -1;
        }

        public object Current {
            get {
                MyNode Node = null;
                try {
                    Node = null;
                    Node = (MyNode)_NodeList[position];
                } catch  {
                    throw new InvalidOperationException();
                }
                return Node;
            }
        }
    
    }
}
