/*
 * Serializable ID and array; the constructor gives four zeroed entries.
 */
using System;

[Serializable]
public struct TActFace
{
	public ushort ID;

	public ushort[] FactTimeAy;

	public TActFace(bool iSet)
	{
		ID = 0;
		FactTimeAy = new ushort[4];
	}
}
