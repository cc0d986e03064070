using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// 伺服器時間 (年月日時分秒)
/// </summary>
public struct TDateTime
{
	public int Year;
	public int Month;
	public int Day;
	public int Hour;
	public int Minute;
	public int Second;
	private double mSubSecond;  // 不足一秒的部分(每幀累加用)

	[XmlIgnore, JsonIgnore]
	public DateTime DotNETDateTime
	{
		get
		{
			return new DateTime(Math.Max(Year, 1), Math.Max(Month, 1), Math.Max(Day, 1), Hour, Minute, Second).AddSeconds(mSubSecond);
		}
		set
		{
			Year = value.Year;
			Month = value.Month;
			Day = value.Day;
			Hour = value.Hour;
			Minute = value.Minute;
			Second = value.Second;
			mSubSecond = (value.Ticks % TimeSpan.TicksPerSecond) / (double)TimeSpan.TicksPerSecond;
		}
	}

	public void AddSeconds(double iSec)
	{
		DotNETDateTime = DotNETDateTime.AddSeconds(iSec);
	}
}
