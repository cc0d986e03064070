using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// 固定長度的文字(32字): 與 string 互轉; XML 與 JSON 中是一般字串
/// </summary>
[JsonConverter(typeof(WideChar16.TJsonConverter))]
public struct WideChar32 : IXmlSerializable
{
	public const int cLength = 32;
	public char[] Text;

	public WideChar32(string iValue)
	{
		Text = WideChar16.ToText(iValue, cLength);
	}

	public static implicit operator WideChar32(string iValue)
	{
		return new WideChar32(iValue);
	}

	public static implicit operator string(WideChar32 iValue)
	{
		return iValue.ToString();
	}

	public override string ToString()
	{
		return WideChar16.ToString(Text);
	}

	XmlSchema IXmlSerializable.GetSchema() { return null; }
	void IXmlSerializable.ReadXml(XmlReader iReader) { Text = WideChar16.ToText(iReader.ReadElementContentAsString(), cLength); }
	void IXmlSerializable.WriteXml(XmlWriter iWriter) { iWriter.WriteString(ToString()); }
}
