/*
 * Owns the single buy-point panel, kept in the static Self. Init creates Self and starts loading
 * the MyCardList bundle. When the bundle arrives, MyCardListFinishData builds the MBuyPointUI
 * object, restores its atlases and parents it, inactive, under the 2D anchor. Free undoes these
 * steps and clears Self.
 */
using System;
using System.Collections;
using UnityEngine;

public class TBuyPointManager
{

    public static TBuyPointManager Self;

    public MBuyPointUI mUI;
    public TBuyPointManager()
    {
    }

    public static IEnumerator Init()
    {
        // Self is assigned before loading finishes, so a second Init during the load also returns
        // here and nothing is loaded twice.
        if (Self != null)
        {
            yield break;
        }
        Self = new TBuyPointManager();
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.LoadAsset(CBundle.MyCardList, new GAssetDLoad.TOnAssetBundle(Self.MyCardListFinishData)));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.MyCardList);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator MyCardListFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        GameObject aObj = iBundle.Build("MyCardList", "MyCardList");
        this.mUI = aObj.AddComponent<MBuyPointUI>();
        // This shift of +1000 on x and the -1000 below cancel out, so the object is back where
        // Build placed it before it is reparented.
        this.mUI.transform.Translate(1000f, 0f, 0f);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));
        this.mUI.gameObject.SetActive(false);
        this.mUI.transform.Translate(-1000f, 0f, 0f);
        MGameSys.Self.Anchor2D.AddChild(this.mUI.gameObject);
        this.mUI.LocalScale(Vector3.one);
        this.mUI.mOrinPos = this.mUI.transform.localPosition;
        this.mUI.HidePos = new Vector3(724.29f, 0f, 0f);
        this.mUI.Init();
    }
}
