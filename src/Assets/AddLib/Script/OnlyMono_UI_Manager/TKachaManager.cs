/*
 * Singleton that loads the Kacha_2 bundle, builds and initializes an MKachaUI from it, and frees
 * it again. Init waits one frame before checking Self.
 */
using UnityEngine;
using System.Collections;

public class TKachaManager
{
	public static TKachaManager Self = null;

	public MKachaUI mUI;
	
	public static IEnumerator Init()
	{
		yield return true;

		if(Self != null)
		{
			yield break;
		}

		Self = new TKachaManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Kacha_2, Self.KachaFinishData));
	}

	public static IEnumerator Free()
    {
		if(Self == null)
			yield break;
		yield return true;

		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.Kacha_2);
		Self.mUI.Free();
		Self = null;
	}

	IEnumerator KachaFinishData(Object[] iBundle)
	{
		yield return true;

		GameObject aMainObj = iBundle.Build("Kacha_2", "Kacha_2");
		mUI = aMainObj.AddComponent<MKachaUI>();
		// The UI is moved 1000 units right and activated only while atlases are plugged back, then
		// deactivated and moved back.
		mUI.transform.Translate(1000,0,0);
        mUI.gameObject.SetActive(true);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
		mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000,0,0);

		MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
		mUI.LocalScale(Vector3.one);

		// mOrinPos is read after reparenting under Anchor2D, while HidePos is fixed at x 724.29.
		mUI.mOrinPos = mUI.transform.localPosition;
		mUI.HidePos = new Vector3(724.29f,0f,0f);

		// Init runs last, after parenting, so MKachaUI's cached fields exist before anything calls
		// ToKacha.
		mUI.Init();
	}
}
