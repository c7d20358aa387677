using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
	/// <summary>
	/// XML-serialized description of one meter; its name is an attribute and each of its models is
	/// a repeated "model" element.
	/// </summary>
	public class Meter
	{
		public Meter()
		{
			// Models starts empty rather than null, so the blank meter put at the head of the list
			// as the "nothing selected" entry can still be searched.
			this.Models = new List<MeterModel>();
		}

		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }

		[XmlElement(ElementName = "model")]
		public List<MeterModel> Models { get; set; }
	}
}
