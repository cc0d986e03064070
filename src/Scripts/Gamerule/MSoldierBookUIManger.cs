/*
 * Keeps a single soldier book UI: Init loads its asset bundle once and sets up the UI, and Free
 * unloads the bundle and destroys the UI.
 */
using System.Collections;
using UnityEngine;

public class TSoldierBookManager
{
	public static TSoldierBookManager Self;

	public MSoldierBookUI mUI;

	public static IEnumerator Init()
	{
		yield return true;
		// A second Init call does nothing while an instance exists.
		if (Self != null)
		{
			yield break;
		}
		Self = new TSoldierBookManager();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SoldierBook, Self.SoldierBookFinishData));
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
		yield return true;
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.SoldierBook);
		Self.mUI.Free();
		Self = null;
	}

	private IEnumerator SoldierBookFinishData(Object[] iBundle)
	{
		yield return true;
		GameObject aMainObj = Extension.Build(iBundle, "SoldierBook", "SoldierBook");
		mUI = aMainObj.AddComponent<MSoldierBookUI>();
		((Component)mUI).transform.Translate(1000f, 0f, 0f);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
		mUI.gameObject.SetActive(false);
		((Component)mUI).transform.Translate(-1000f, 0f, 0f);
		MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
		mUI.LocalScale(Vector3.one);
		mUI.mOrinPos = ((Component)mUI).transform.localPosition;
		// Init runs last because it needs the UI under its final parent.
		mUI.HidePos = new Vector3(724.29f, 0f, 0f);
		mUI.Init();
	}
}
