/*
 * Loads equipment records from the Equip bundle into a table keyed by ID and turns an equipped
 * item into a 13-slot attribute array. GetEquipAttr adds the record's base value to a refinement
 * bonus chosen by the item's AddLv, then may apply a multiplier. It reads TWeaponRefineData.Self,
 * so that table must already be loaded.
 */
using System.Collections;
using UnityEngine;

public class TEquip
{
	public static TEquip Self;

	public TSortMgr<TFileEquipDataC> mData;

	public TEquip()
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
		Self = new TEquip();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Equip, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFileEquipDataC[] aDataAy = Extension.XmlToData<TFileEquipDataC[]>(iBundle, "SangoGemEquipItemC");
		GAssetDLoad.FreeBundle(CBundle.Equip);
		mData = new TSortMgr<TFileEquipDataC>();
		foreach (TFileEquipDataC aM in aDataAy)
		{
			if (mData.Add(aM.ID, aM) == -1)
			{
				Debug.Log("TFileEquipDataC ID " + aM.ID + " repeat");
			}
		}
	}

	public int[] GetEquipAttr(TPushFightEquip iItem)
	{
		// An ID of 0 returns an all-zero array without any lookup.
		if (iItem.ID == 0)
		{
			return new int[13];
		}
		TFileEquipDataC tFileEquipDataC = mData.FindData(iItem.ID);
		int[] array = new int[13];
		array[tFileEquipDataC.PKind] += tFileEquipDataC.AValue;
		TWeaponRefineStatusAdd tWeaponRefineStatusAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(iItem.AddLv);
		if (tFileEquipDataC.PKind <= tWeaponRefineStatusAdd.TotalBonus.Length)
		{
			// TotalBonus is indexed from 0 while PKind starts at 1. For example, PKind 3, AValue
			// 100 and TotalBonus[2] of 5 give slot 3 a total of 105.
			array[tFileEquipDataC.PKind] += tWeaponRefineStatusAdd.TotalBonus[tFileEquipDataC.PKind - 1];
		}
		if (GMark.Is(iItem.Mark, 1))
		{
			// When mark 1 is set, the slot total is scaled and floored. For example, a factor of
			// 1.5 would turn 105 into 157.
			array[tFileEquipDataC.PKind] = Mathf.FloorToInt((float)array[tFileEquipDataC.PKind] * PuzzleConst.FlashCardTimes);
		}
		return array;
	}
}
