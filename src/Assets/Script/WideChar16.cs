using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// 固定長度的文字(16字): 與 string 互轉; XML 與 JSON 中是一般字串
/// </summary>
[JsonConverter(typeof(WideChar16.TJsonConverter))]
public struct WideChar16 : IXmlSerializable
{
	public const int cLength = 16;
	public char[] Text;

	public WideChar16(string iValue)
	{
		Text = ToText(iValue, cLength);
	}

	public static implicit operator WideChar16(string iValue)
	{
		return new WideChar16(iValue);
	}

	public static implicit operator string(WideChar16 iValue)
	{
		return iValue.ToString();
	}

	public static bool operator ==(WideChar16 iValue1, WideChar16 iValue2)
	{
		return iValue1.ToString() == iValue2.ToString();
	}

	public static bool operator !=(WideChar16 iValue1, WideChar16 iValue2)
	{
		return !(iValue1 == iValue2);
	}

	public override bool Equals(object iObj)
	{
		return iObj is WideChar16 && this == (WideChar16)iObj;
	}

	public override int GetHashCode()
	{
		return ToString().GetHashCode();
	}

	public override string ToString()
	{
		return ToString(Text);
	}

	XmlSchema IXmlSerializable.GetSchema() { return null; }
	void IXmlSerializable.ReadXml(XmlReader iReader) { Text = ToText(iReader.ReadElementContentAsString(), cLength); }
	void IXmlSerializable.WriteXml(XmlWriter iWriter) { iWriter.WriteString(ToString()); }

	// 字串轉為最多 iLength 字的字元陣列
	public static char[] ToText(string iValue, int iLength)
	{
		iValue = iValue ?? string.Empty;
		return iValue.Substring(0, Math.Min(iValue.Length, iLength)).ToCharArray();
	}

	// 字元陣列轉為字串 (到第一個 '\0' 為止)
	public static string ToString(char[] iText)
	{
		return iText == null ? string.Empty : new string(iText).Split('\0')[0];
	}

	// JSON 中寫成一般字串 (WideChar16/32/64/200 共用)
	public class TJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type iType) { return true; }

		public override void WriteJson(JsonWriter iWriter, object iValue, JsonSerializer iSerializer)
		{
			iWriter.WriteValue(iValue.ToString());
		}

		public override object ReadJson(JsonReader iReader, Type iType, object iValue, JsonSerializer iSerializer)
		{
			return Activator.CreateInstance(iType, (string)iReader.Value ?? string.Empty);
		}
	}
}
