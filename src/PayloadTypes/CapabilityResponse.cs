namespace ThinkKeyboardAddin.PayloadTypes
{
    using Evritra.VantageService.Utilities.SerializeUtil;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class CapabilityResponse : Serialization<CapabilityResponse>
    {

        [JsonProperty("reservedInformation")]
        [XmlElement("ReservedInformation")]
        public ReservedInformation ReservedInformation { get; set; }

        [JsonProperty("capabilityList")]
        [XmlElement("CapabilityList", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public CapabilityList List { get; set; }
    }

    internal class CapabilityXMLConstant
    {
        public const string TagCapabilityList = "CapabilityList";
        public const string TagCapability = "Capability";
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CapabilityList
    {
        public CapabilityList()
        {
            this.Items = new List<Capability>();
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Capability", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public List<Capability> Items { get; set; }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Capability
    {

        [JsonProperty("key")]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key { get; set; }
        
        [JsonProperty("value")]
        [System.Xml.Serialization.XmlTextAttribute()]
        public string value { get; set; }

    }
}
