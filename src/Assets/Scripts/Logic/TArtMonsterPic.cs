/*
 * Loads the monster-picture bundle once and maps each record's SoldierBody string to its
 * TArtMonsterPicData in mDataAy. Parsing leaves the bundle loaded; Free releases it and clears
 * Self, and does nothing if Init never ran.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TArtMonsterPic
{
	public static TArtMonsterPic Self;

	public Dictionary<string, TArtMonsterPicData> mDataAy;

	public TArtMonsterPic()
	{
		Self = this;
		mDataAy = new Dictionary<string, TArtMonsterPicData>();
	}

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TArtMonsterPic();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.ArtMonsterPic, Self.FinishBundleData));
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
		yield return true;
		GAssetDLoad.FreeBundle(CBundle.ArtMonsterPic);
		Self = null;
	}

	private IEnumerator FinishBundleData(Object[] iBundle)
	{
		yield return true;
		TArtMonsterPicData[] array = Extension.XmlToData<TArtMonsterPicData[]>(iBundle, "SangoGemArtMonsterPic");
		for (int i = 0; i < array.Length; i++)
		{
			// Duplicate SoldierBody values make Dictionary.Add throw.
			mDataAy.Add(array[i].SoldierBody, array[i]);
		}
	}
}
