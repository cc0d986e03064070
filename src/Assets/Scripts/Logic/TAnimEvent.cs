/*
 * Loads the anim-event bundle once and fills mDataAy, a dictionary from each record's string ID to
 * its TFileAnimEvent. Self is set before the load, so a repeated Init returns early even while the
 * dictionary is still empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TAnimEvent
{
	public static TAnimEvent Self;

	public Dictionary<string, TFileAnimEvent> mDataAy;

	public TAnimEvent()
	{
		Self = this;
		mDataAy = new Dictionary<string, TFileAnimEvent>();
	}

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TAnimEvent();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemAnimEvent, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		TFileAnimEvent[] array = Extension.XmlToData<TFileAnimEvent[]>(iBundle, "SangoGemAnimEvent");
		GAssetDLoad.FreeBundle(CBundle.SangoGemAnimEvent);
		for (int i = 0; i < array.Length; i++)
		{
			// A repeated ID makes Dictionary.Add throw.
			mDataAy.Add(array[i].ID, array[i]);
		}
	}
}
