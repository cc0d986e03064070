/*
 * Keeps one instance that loads the FriendMail asset bundle and owns the MFriendMailUI built from
 * it. Init creates Self only when it is null, and FriendMailFinishData builds, parents and
 * initialises the UI once the bundle is loaded. Free releases the atlases and the bundle, destroys
 * the UI and clears Self, so Init can run again.
 */
using System.Collections;

using UnityEngine;

public class TFriendMailManager
{
    public static TFriendMailManager Self;

    public MFriendMailUI mUI;

    public static IEnumerator Init()
    {
        // Yields one frame before the null check; a second Init call while Self is set ends
        // immediately.
        yield return true;

        if (Self != null)
        {
            yield break;
        }
        Self = new TFriendMailManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FriendMail, Self.FriendMailFinishData));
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
        GAssetDLoad.FreeBundle(CBundle.FriendMail);

        Self.mUI.Free();
        Self = null;
    }

    IEnumerator FriendMailFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("FriendMail", "FriendMail");

        this.mUI = aMainObj.AddComponent<MFriendMailUI>();
        // Shifted 1000 units while the atlases are plugged back, then shifted back before
        // parenting.
        this.mUI.transform.Translate(1000, 0, 0);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));

        this.mUI.gameObject.SetActive(false);
        this.mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(this.mUI.gameObject);
        this.mUI.LocalScale(Vector3.one);
        // The shown position is recorded only after parenting and scaling, so it is in Anchor2D's
        // local space.
        this.mUI.mOrinPos = this.mUI.transform.localPosition;
        this.mUI.HidePos = new Vector3(724.29f, 0, 0);

        // Init runs last, with the object inactive and parented, so its child lookups find the
        // prefab hierarchy.
        this.mUI.Init();
    }
}
