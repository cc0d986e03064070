/*
 * Loads the data bundle once and maps each TNGUI_BundleDataType record by its PA string in
 * mNGUIDataAy. The bundle stays loaded after parsing; Free releases it and clears Self, and skips
 * everything if Init never ran.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TDataManger
{
	public static TDataManger Self;

	public Dictionary<string, TNGUI_BundleDataType> mNGUIDataAy;

	public TDataManger()
	{
		Self = this;
		mNGUIDataAy = new Dictionary<string, TNGUI_BundleDataType>();
	}

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TDataManger();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Data, Self.FinishBundleData));
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
		yield return true;
		GAssetDLoad.FreeBundle(CBundle.Data);
		Self = null;
	}

	private IEnumerator FinishBundleData(Object[] iBundle)
	{
		yield return true;
		TNGUI_BundleDataType[] array = Extension.XmlToData<TNGUI_BundleDataType[]>(iBundle, "BundlePath_SangoGemC");
		for (int i = 0; i < array.Length; i++)
		{
			// A repeated PA value makes Dictionary.Add throw.
			mNGUIDataAy.Add(array[i].PA, array[i]);
		}
	}
}
