/*
 * Reply payload carrying only an optional reserved GUID and an error code. XML carries the code as
 * its ErrorCodeType name, while JSON carries it as a number.
 */
namespace ThinkKeyboardAddin.PayloadTypes
{
    using Evritra.VantageService.Utilities.SerializeUtil;
    using Newtonsoft.Json;
    using System;
    using System.Xml.Serialization;

    [XmlRoot("CommonResponse", Namespace = null)]
    public sealed class CommonResponse : Serialization<CommonResponse>
    {
        [JsonProperty("reservedInformation")]
        [XmlElement("ReservedInformation")]
        public ReservedInformation ReservedInformation { get; set; }

        /// <summary>
        /// Backing text for the XML ErrorCode element; it is hidden from JSON so the code is not
        /// emitted twice.
        /// </summary>
        [JsonIgnore]
        [XmlElement("ErrorCode")]
        public string ErrorCodeDoNotUse { get; set; }

        /// <summary>
        /// Translates between the name and a fixed number: Success 0, NoCapability 1, InvalidOption
        /// 2, Unknown 3. Setting 2 stores "InvalidOption". Any other number becomes null. Matching
        /// is case-sensitive, so a stored "success" or any unlisted name also reads back as null.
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
}
