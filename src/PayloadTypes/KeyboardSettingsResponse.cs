/*
 * Outbound keyboard settings payload and its parts. It holds one SettingList of key/value Setting
 * entries, and each entry has an enabled flag and its own error code. It also carries the reserved
 * GUID block used by the other payloads. A response holds a single list, unlike the request, which
 * holds several.
 */
using Evritra.VantageService.Utilities.SerializeUtil;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ThinkKeyboardAddin.PayloadTypes
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class KeyboardSettingsResponse : Serialization<KeyboardSettingsResponse>
    {
        [XmlElement("ReservedInformation")]
        [JsonProperty("reservedInformation")]
        public ReservedInformation ReservedInformation { get; set; }

        [XmlElement("SettingList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonProperty("settingList")]
        public SettingList List { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public sealed class SettingList : Serialization<SettingList>
    {
        /// <summary>
        /// Items starts empty so a response can be filled by adding settings directly.
        /// </summary>
        public SettingList()
        {
            this.Items = new List<Setting>();
        }

        [JsonProperty("setting")]
        [System.Xml.Serialization.XmlElementAttribute("Setting", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public List<Setting> Items { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public sealed class Setting
    {
        /// <summary>
        /// Key and Value start as empty strings rather than null, so a new setting still writes an
        /// empty Key attribute and empty text instead of leaving them out.
        /// </summary>
        public Setting()
        {
            Key = string.Empty;
            Value = string.Empty;
        }

        [JsonProperty("key")]
        [System.Xml.Serialization.XmlAttribute]
        public string Key { get; set; }

        /// <summary>
        /// In XML the key is the Key attribute and the value is the element's text, not a child
        /// element.
        /// </summary>
        [JsonProperty("value")]
        [System.Xml.Serialization.XmlText()]
        public string Value { get; set; }

        [JsonProperty("enabled")]
        [XmlAttribute]
        public XMLBoolean Enabled { get; set; }

        [JsonIgnore]
        [XmlAttribute("errorCode")]
        public string ErrorCodeDoNotUse { get; set; }

        /// <summary>
        /// Uses the same name-to-number mapping as CommonResponse.ErrorCode, but here the name is
        /// the errorCode attribute on each Setting, so every setting reports its own result.
        /// </summary>
        [JsonProperty("errorCode")]
        [XmlIgnore]
        public int? ErrorCode
        {
            get
            {
                if (ErrorCodeDoNotUse == null)
                    return null;
                else if (ErrorCodeDoNotUse.Equals(ErrorCodeType.Success.ToString()))
                    return 0;
                else if (ErrorCodeDoNotUse.Equals(ErrorCodeType.NoCapability.ToString()))
                    return 1;
                else if (ErrorCodeDoNotUse.Equals(ErrorCodeType.InvalidOption.ToString()))
                    return 2;
                else if (ErrorCodeDoNotUse.Equals(ErrorCodeType.Unknown.ToString()))
                    return 3;
                else
                    return null;
            }
            set
            {
                if (!value.HasValue)
                    ErrorCodeDoNotUse = null;
                else if (value == 0)
                    ErrorCodeDoNotUse = ErrorCodeType.Success.ToString();
                else if (value == 1)
                    ErrorCodeDoNotUse = ErrorCodeType.NoCapability.ToString();
                else if (value == 2)
                    ErrorCodeDoNotUse = ErrorCodeType.InvalidOption.ToString();
                else if (value == 3)
                    ErrorCodeDoNotUse = ErrorCodeType.Unknown.ToString();
                else
                    ErrorCodeDoNotUse = null;
            }
        }
    }

    internal class KeyboardXMLConstant
    {
        /// <summary>
        /// Tag names that match the XmlElement names used for SettingList and Setting.
        /// </summary>
        public const string TagSettingList = "SettingList";
        public const string TagSetting = "Setting";
    }

    /// <summary>
    /// The XmlRoot name applies only when this type is the document root. Nested in the payloads
    /// above, it is written as ReservedInformation, the name their XmlElement gives.
    /// </summary>
    [XmlRoot("ReserveInformation", Namespace = null)]
    public sealed class ReservedInformation
    {
        [XmlElement("GUID", Namespace = null)]
        public string GUID { get; set; }
    }
}
