/*
 * Models an XML configuration of custom forms for XmlSerializer: a CustomForms root holds
 * CustomForm entries, and each form holds a list of Field entries. Each boolean flag is ignored by
 * the serializer and written through a paired string property as "Yes" or "No".
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelbeNo
{
    [XmlRootAttribute("CustomForms")]
    public class CustomForms
    {
        /// <summary>
        /// Forms are repeated CustomForm elements directly under the root, with no wrapper element.
        /// </summary>
        [XmlElementAttribute("CustomForm")]
        public List<CustomForm> Forms { get; set; }
    }

    public class CustomForm
    {
        public string Title { get; set; }
        
        public string Function { get; set; }
        
        [XmlIgnoreAttribute]
        public bool AutoPost { get; set; }

        [XmlElementAttribute("AutoPost")]
        public string AutoPostText
        {
            get { return (this.AutoPost ? "Yes" : "No"); }
            set
            {
                // The check trims and ignores case, so " YES " gives true, while null, "true" or
                // "1" give false.
                this.AutoPost = ((value == null) ? false : (value.Trim().ToLower() == "yes"));
            }
        }

        /// <summary>
        /// Unlike Forms, fields sit inside a Fields wrapper element.
        /// </summary>
        [XmlArrayAttribute("Fields")]
        [XmlArrayItemAttribute("Field")]
        public List<Field> Fields { get; set; }

        public CustomForm()
        {
            this.AutoPost = false;
        }
    }

    public class Field
    {
        public string Name { get; set; }

        public string Prompt { get; set; }

        [XmlIgnoreAttribute]
        public bool Required { get; set; }

        [XmlElementAttribute("Required")]
        public string RequiredText
        {
            get { return (this.Required ? "Yes" : "No"); }
            set
            {
                this.Required = ((value == null) ? false : (value.Trim().ToLower() == "yes"));
            }
        }

        [XmlIgnoreAttribute]
        public bool Sticky { get; set; }

        [XmlElementAttribute("Sticky")]
        public string StickyText
        {
            get { return (this.Sticky ? "Yes" : "No"); }
            set
            {
                // Parsed the same way as AutoPostText.
                this.Sticky = ((value == null) ? false : (value.Trim().ToLower() == "yes"));
            }
        }

        public Field()
        {
            this.Required = false;
            
            this.Sticky = false;
        }
    }
}
