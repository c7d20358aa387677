/*
 * Holds one unit of measure, read from or written to XML attributes name, testCircle and
 * defaultBillingUnits by XmlSerializer.
 */
using System.Xml.Serialization;

namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
    public class UnitOfMeasure
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
        [XmlAttribute(AttributeName = "testCircle")]
        public double TestCircle { get; set; }
        [XmlAttribute(AttributeName = "defaultBillingUnits")]
        public byte DefaultBillingUnits { get; set; }

        /// <summary>
        /// Returns only Name, so any list or binding shows the unit by its name.
        /// </summary>
        public override string ToString()
        {
            return (Name);
        }
    }
}
