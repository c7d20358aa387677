using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalvaVo.FieldSoftware.LCDRegister.Model {
    /// <summary>
    /// Meter programming items defined for the application
    /// </summary>
    [XmlRoot(ElementName = "programmingParameters")]
    public class ProgrammingParameters {
        /// <summary>
        /// Starts with an empty list so Meters is not null when the XML holds no meter elements.
        /// </summary>
        public ProgrammingParameters() {
            Meters = new List<Meter>();
        }

        /// <summary>
        /// Meters that can be programmed
        /// </summary>
        [XmlElement(ElementName = "meter")]
        public List<Meter> Meters { get; set; }
    }
}
