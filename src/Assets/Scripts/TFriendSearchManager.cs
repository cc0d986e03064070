/*
 * Loads the FriendSearch asset bundle once, builds its window with an MFriendSearchUI attached,
 * and keeps it in the static Self. Free undoes this in reverse order and clears Self.
 */
using System;
using System.Collections;
using UnityEngine;

public class TFriendSearchManager
{
	public static TFriendSearchManager Self;
	public MFriendSearchUI mUI;

	public static IEnumerator Init()
	{
		yield return true;
		// Repeat Init calls return early while Self exists.
		if (Self != null)
		{
			yield break;
		}
		Self = new TFriendSearchManager();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FriendSearch, new GAssetDLoad.TOnAssetBundle(Self.FriendSearchFinishData)));
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
		yield return true;
		// Free runs in this order: detach, free atlases, free the bundle, destroy the window, then
		// clear Self.
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.FriendSearch);
		Self.mUI.Free();
		Self = null;
	}

	private IEnumerator FriendSearchFinishData(UnityEngine.Object[] iBundle)
	{
		yield return true;
		GameObject aMainObj = iBundle.Build("FriendSearch", "FriendSearch");
		mUI = aMainObj.AddComponent<MFriendSearchUI>();
		mUI.transform.Translate(1000f, 0f, 0f);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
		mUI.gameObject.SetActive(false);
		mUI.transform.Translate(-1000f, 0f, 0f);
		MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
		mUI.LocalScale(Vector3.one);
		// mOrinPos keeps whatever local position the window has after being reparented. HidePos is
		// a fixed vector.
		mUI.mOrinPos = mUI.transform.localPosition;
		mUI.HidePos = new Vector3(0.7407407f, -34.77804f, -24f);
		mUI.Init();
	}
}
