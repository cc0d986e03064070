/*
 * Loads the define-parameter bundle once and stores its XML records as the plain array mDataAy,
 * with no keying. The bundle is released right after parsing, and mDataAy stays null until Finish
 * runs. Free only clears Self.
 */
using System.Collections;
using UnityEngine;

public class TDefineParmMgr
{
	public static TDefineParmMgr Self;

	public TDefineParamData[] mDataAy;

	public TDefineParmMgr()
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
		Self = new TDefineParmMgr();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemDefineParm, Self.Finish));
	}

	public static IEnumerator Free()
	{
		yield return true;
		Self = null;
	}

	private IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		mDataAy = Extension.XmlToData<TDefineParamData[]>(iBundle, "SangoGemDefineParm");
		GAssetDLoad.FreeBundle(CBundle.SangoGemDefineParm);
	}
}
