/*
 * Loads the friend-selection bundle once, builds its root object, adds an MFriendSelect component,
 * parents it under the 2D anchor and calls its Init. Free releases the UI, its atlases and the
 * bundle. Both coroutines are guarded by the static Self, so a second Init does nothing until Free
 * clears Self.
 */
using UnityEngine;
using System.Collections;

public class TFriendSelectManager
{
    public static TFriendSelectManager Self;
    public MFriendSelect mUI;

    // Use this for initialization
    public static IEnumerator Init()
    {
        if(Self == null)
        {
            Self = new TFriendSelectManager();
            yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FriendSelect, Self.FriendHelpFinishData));
        }
    }

    static public IEnumerator Free()
    {
        if (Self != null)
        {
            Self.mUI.RemoveParent();
            GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
            GAssetDLoad.FreeBundle(CBundle.FriendSelect);
            Self.mUI.Free();
            Self = null;
        } 
        yield break;
    }

    IEnumerator FriendHelpFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("FriendSelect", "FriendSelect");
        mUI = aMainObj.AddComponent<MFriendSelect>();
        // The object is shifted 1000 units along x while its atlases are plugged back. It is
        // shifted back by the same amount before being hidden, so its final local position, kept
        // in mOrinPos, is unaffected.
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0f, 0);
        mUI.Init();
    }
}
