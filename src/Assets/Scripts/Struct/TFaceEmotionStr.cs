/*
 * Serializable ID with four string arrays; the constructor sizes them 13, 11, 10 and 10.
 */
using System;

[Serializable]
public struct TFaceEmotionStr
{
	public ushort ID;

	public string[] LB;

	public string[] MB;

	public string[] LG;

	public string[] MG;

	public TFaceEmotionStr(bool iSet)
	{
		ID = 0;
		LB = new string[13];
		MB = new string[11];
		LG = new string[10];
		MG = new string[10];
	}
}
