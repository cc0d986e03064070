/*
 * Loads formation records from the Formation bundle into mFormation, keyed by ID. GetFmtLvDataAry
 * flattens one level of a formation into a 28-byte array.
 */
using System.Collections;
using UnityEngine;

public class TFileFormation
{
	public static TFileFormation Self;

	public TSortMgr<TFileFormationDataC> mFormation;

	public TFileFormation()
	{
		Self = this;
	}

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TFileFormation();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Formation, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFileFormationDataC[] aDataAy = Extension.XmlToData<TFileFormationDataC[]>(iBundle, "SangoGemFormationC");
		GAssetDLoad.FreeBundle(CBundle.Formation);
		mFormation = new TSortMgr<TFileFormationDataC>();
		foreach (TFileFormationDataC aF in aDataAy)
		{
			if (mFormation.Add(aF.ID, aF) == -1)
			{
				Debug.Log("TFileFormationDataC ID " + aF.ID + " repeat");
			}
		}
	}

	public byte[] GetFmtLvDataAry(int aID, int aLv)
	{
		TFileFormationDataC tFileFormationDataC = mFormation.FindData(aID);
		byte[] array = new byte[28];
		// A level of 0 or less returns the array with every byte left at zero.
		if (aLv <= 0)
		{
			return array;
		}
		// Levels count from 1 and are clamped to the last SUB entry. For example, with 5 SUB
		// entries, level 9 becomes index 8 and then index 4.
		aLv--;
		if (aLv > tFileFormationDataC.SUB.GetUpperBound(0))
		{
			aLv = tFileFormationDataC.SUB.GetUpperBound(0);
		}
		TSubFormation tSubFormation = tFileFormationDataC.SUB[aLv];
		// Slots 1 to 11 take the first group of fields, and slots 17 to 27 take the matching
		// second group, each 16 places higher. So WOD goes to 1 and BWOD to 17, and SSHU goes to 7
		// and SHU to 23. Slots 0 and 12 to 16 stay zero.
		array[1] = tSubFormation.WOD;
		array[2] = tSubFormation.FIR;
		array[3] = tSubFormation.WTR;
		array[5] = tSubFormation.LGT;
		array[4] = tSubFormation.DRK;
		array[6] = tSubFormation.HET;
		array[11] = tSubFormation.RND;
		array[7] = tSubFormation.SSHU;
		array[8] = tSubFormation.SWEI;
		array[9] = tSubFormation.SWU;
		array[10] = tSubFormation.SOTHER;
		array[17] = tSubFormation.BWOD;
		array[18] = tSubFormation.BFIR;
		array[19] = tSubFormation.BWTR;
		array[21] = tSubFormation.BLGT;
		array[20] = tSubFormation.BDRK;
		array[22] = tSubFormation.BHET;
		array[27] = tSubFormation.BRND;
		array[23] = tSubFormation.SHU;
		array[24] = tSubFormation.WEI;
		array[25] = tSubFormation.WU;
		array[26] = tSubFormation.OTHER;
		return array;
	}
}
