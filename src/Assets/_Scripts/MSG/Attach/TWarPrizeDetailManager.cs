/*
 * Loads the WarPrizeDetail bundle once as a singleton and prepares its MWarPrizeDetail screen,
 * which other screens reach through Self.mUI. Init sets Self before the coroutine load completes.
 * Free reads mUI, so it needs a finished load; it releases atlases and the bundle, destroys the
 * screen and clears Self.
 */
using System;
using System.Collections;
using UnityEngine;
using Bundle = UnityEngine.Object[];

public class TWarPrizeDetailManager
{
    public static TWarPrizeDetailManager Self;

    public MWarPrizeDetail mUI;

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
            yield break;
        Self = new TWarPrizeDetailManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WarPrizeDetail, Self.WarPrizeDetailFinishData));
    }
    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.WarPrizeDetail);
        Self.mUI.Free();
        Self = null;
    }
    IEnumerator WarPrizeDetailFinishData(Bundle iBundle)
    {
        yield return true;
        var aMainObj = iBundle.Build("WarPrizeDetail", "WarPrizeDetail");
        mUI = aMainObj.AddComponent<MWarPrizeDetail>();
        // This shift of 1000 units on x lasts while the atlases are attached and is undone before
        // parenting.
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        // The shown and hidden positions are the same vector.
        mUI.mOrinPos = mUI.transform.localPosition=new Vector3(26.02863f,-43.61211f,0f);
        mUI.HidePos = new Vector3(26.02863f, -43.61211f, 0f);
        mUI.Init();

    }
}
