/*
 * Loads the WarPrize bundle once as a singleton and prepares the MWarPrize list screen used by the
 * detail screen for mWarID. Init sets Self before the coroutine load completes, and Free needs a
 * finished load because it reads mUI. MWarPrize.Init runs last, after the screen is parented under
 * Anchor2D.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Bundle = UnityEngine.Object[];

public class TWarPrizeManager
{
    public static TWarPrizeManager Self;

    public MWarPrize mUI;

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
            yield break;
        Self = new TWarPrizeManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WarPrize, Self.WarPrizeFinishData));
    }
    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.WarPrize);
        Self.mUI.Free();
        Self = null;
    }
    IEnumerator WarPrizeFinishData(Bundle iBundle)
    {
        yield return true;
        var aMainObj = iBundle.Build("WarPrize", "WarPrize");
        mUI = aMainObj.AddComponent<MWarPrize>();
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        // The local position is fixed to (26.02863, 0, 0) and stored as mOrinPos, while HidePos
        // lies further along x.
        mUI.mOrinPos = mUI.transform.localPosition= new Vector3(26.02863f,0f,0f);
        mUI.HidePos = new Vector3(724.29f, 0f, 0f);
        mUI.Init();

    }
}
