/*
 * Loads the FriendSearchEnd asset bundle once, builds its popup with an MFriendSearchEndUI
 * attached, and keeps it in the static Self. Free undoes this in reverse order and clears Self, so
 * Init can load the popup again.
 */
using System;
using System.Collections;
using UnityEngine;

public class TFriendSearchEndManager
{
	public static TFriendSearchEndManager Self;
	public MFriendSearchEndUI mUI;

	public static IEnumerator Init()
	{
		yield return true;
		// A second Init call while Self exists returns without loading again.
		if (Self != null)
		{
			yield break;
		}
		// Self is assigned before the load starts, because the callback passed below is a method
		// on this instance.
		Self = new TFriendSearchEndManager();
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FriendSearchEnd, new GAssetDLoad.TOnAssetBundle(Self.FriendSearchEndFinishData)));
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
		yield return true;
		// The popup is detached, its atlases and bundle are freed, and then it is destroyed.
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.FriendSearchEnd);
		Self.mUI.Free();
		Self = null;
	}

	private IEnumerator FriendSearchEndFinishData(UnityEngine.Object[] iBundle)
	{
		yield return true;
		GameObject aMainObj = iBundle.Build("FriendSearchEnd", "FriendSearchEnd");
		mUI = aMainObj.AddComponent<MFriendSearchEndUI>();
		// The popup is moved 1000 units along x while its atlases are plugged back. It is then
		// hidden and moved back.
		mUI.transform.Translate(1000f, 0f, 0f);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
		mUI.gameObject.SetActive(false);
		mUI.transform.Translate(-1000f, 0f, 0f);
		MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
		mUI.LocalScale(Vector3.one);
		// The shown position and the hide position are the same vector.
		mUI.mOrinPos = (mUI.transform.localPosition = new Vector3(0.7407407f, -34.77804f, -150f));
		mUI.HidePos = new Vector3(0.7407407f, -34.77804f, -150f);
		mUI.Init();
	}
}
