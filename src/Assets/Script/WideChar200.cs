using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// 固定長度的文字(200字): 與 string 互轉; XML 與 JSON 中是一般字串
/// </summary>
[JsonConverter(typeof(WideChar16.TJsonConverter))]
public struct WideChar200 : IXmlSerializable
{
	public const int cLength = 200;
	public char[] Text;

	public WideChar200(string iValue)
	{
		Text = WideChar16.ToText(iValue, cLength);
	}

	public static implicit operator WideChar200(string iValue)
	{
		return new WideChar200(iValue);
	}

	public static implicit operator string(WideChar200 iValue)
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
