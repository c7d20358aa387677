/*
 * Describes one meter type for XML serialization. Its settings are written as attributes of the
 * meter element, and each unit of measure as a repeated unit child element.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
	public class MeterModel
	{
		public MeterModel()
		{
			// Starting with an empty list means deserialized unit elements are added to it, and
			// Units is not null on a freshly built instance.
			this.Units = new List<UnitOfMeasure>();
		}

		public ulong DisplayModel { get; set; }

		/// <summary>
		/// The value is held as a number but written as uppercase hex with no prefix. For example,
		/// 255 becomes "FF" and parsing "1A" gives 26. A "0x" prefix or non-hex text makes Parse
		/// throw.
		/// </summary>
		[XmlAttribute(AttributeName = "displayModel")]
		public string DisplayModelString
		{
			get { return DisplayModel.ToString("X"); }
			set
			{
				DisplayModel = ulong.Parse(value, NumberStyles.AllowHexSpecifier);
			}
		}

		[XmlAttribute(AttributeName = "disableReverseFlow")]
		public bool DisableReverseFlow { get; set; }

		[XmlAttribute(AttributeName = "gallonsPerPulse")]
		public double GallonsPerPulse { get; set; }

		[XmlAttribute(AttributeName = "leakAlarmQuantity")]
		public int LeakAlarmQuantity { get; set; }

		[XmlAttribute(AttributeName = "meterTypeModel")]
		public int MeterTypeModel { get; set; }

		[XmlAttribute(AttributeName = "minFlow")]
		public double MinFlow { get; set; }

		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }

		[XmlAttribute(AttributeName = "noUsageAlarmQuantity")]
		public int NoUsageAlarmQuantity { get; set; }

		[XmlAttribute(AttributeName = "reverseAlarmQuantity")]
		public int ReverseAlarmQuantity { get; set; }

		[XmlAttribute(AttributeName = "twentyMilliampSetpoint")]
		public int TwentyMilliampSetpoint { get; set; }

		[XmlElement(ElementName="unit")]
		public List<UnitOfMeasure> Units { get; set; }
	}
}
