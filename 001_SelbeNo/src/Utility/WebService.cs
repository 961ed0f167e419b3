namespace SelbeNo.Utility {
    using System.Windows.Forms;
    using System.Web.Services;
    using System.Xml.Serialization;
    using System.Data.SqlClient;
    using System.Xml;
    using System.ServiceModel;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace=
                            "http://www.syspro.com/ns/utilities/")]
    public enum LogDetail {

        /// <remarks/>
        ldNoDebug,

        /// <remarks/>
        ldDebug,
    }

    /// <remarks/>

    [System.Xml.Serialization.XmlTypeAttribute(Namespace=
                            "http://www.syspro.com/ns/utilities/")]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace=
                            "http://www.syspro.com/ns/utilities/")]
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

        /// <remarks/>
        EncoreInstanceTostring_10,
    }
}
