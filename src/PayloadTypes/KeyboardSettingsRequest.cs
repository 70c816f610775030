/*
 * Inbound keyboard settings payload: a reserved GUID block plus any number of setting lists,
 * serializable to XML or JSON through the Serialization base.
 */
using Evritra.VantageService.Utilities.SerializeUtil;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ThinkKeyboardAddin.PayloadTypes
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class KeyboardSettingsRequest : Serialization<KeyboardSettingsRequest>
    {
        public KeyboardSettingsRequest()
        {
            // Starts with an empty list so code can add to or loop over it without a null check.
            this.List = new List<SettingList>();
        }

        [JsonProperty("reservedInformation")]
        [XmlElement("ReservedInformation")]
        public ReservedInformation ReservedInformation { get; set; }

        /// <summary>
        /// XmlElement is placed on a List, so each SettingList element appears directly under the
        /// root with no wrapping element.
        /// </summary>
        [JsonProperty("settingList")]
        [System.Xml.Serialization.XmlElementAttribute("SettingList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public List<SettingList> List { get; set; }
    }
}
