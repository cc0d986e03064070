/*
 * Loads the FriendHelp asset bundle once into a static singleton that holds the MFriendHelpUI
 * built from it, and a second Init while Self exists does nothing. Free undoes this in reverse: it
 * detaches the UI, releases the atlas and bundle, frees the UI and clears Self.
 */
using UnityEngine;
using System.Collections;

public class TFriendHelpManager
{
	public static TFriendHelpManager Self;
    public MFriendHelpUI mUI;

	public static IEnumerator Init()
	{
        if (Self != null)
        {
            yield break;
        }
        Self = new TFriendHelpManager();

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FriendHelp, Self.FriendHelpFinishData));
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.FriendHelp);
        Self.mUI.Free();
        Self = null;
	}

    IEnumerator FriendHelpFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("FriendHelp", "FriendHelp");

        mUI = aMainObj.AddComponent<MFriendHelpUI>();
        // The UI sits 1000 units aside while its atlases are plugged back, then returns hidden
        // under Anchor2D before Init.
        mUI.transform.Translate(1000, 0, 0);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0, 0);
        mUI.Init();
    }
}
