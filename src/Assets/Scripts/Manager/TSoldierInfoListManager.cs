/*
 * Loads the soldier info list UI bundle once into a static singleton, builds and configures its
 * view in the load callback, and tears it down in Free. Free detaches the view, releases its atlas
 * and the bundle, frees the view, then clears Self.
 */
using System.Collections;
using UnityEngine;

public class TSoldierInfoListManager
{
    public static TSoldierInfoListManager Self;
    public MSoldierInfoList mUI;

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;

        Self = new TSoldierInfoListManager();
        // FinishData is the callback given here, and it is the only place mUI is assigned; Free
        // reads mUI.
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SoldierInfoList, Self.FinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;

        yield return true;

        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SoldierInfoList);
        Self.mUI.Free();
        Self = null;
    }

    IEnumerator FinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = Extension.Build(iBundle, "SoldierInfoList", "SoldierInfoList");
        mUI = aMainObj.AddComponent<MSoldierInfoList>();
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        // Undoing the 1000-unit shift applied before the atlas step means mOrinPos below records
        // the position as built, not the shifted one.
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0, 0);
        mUI.Init();
    }
}
