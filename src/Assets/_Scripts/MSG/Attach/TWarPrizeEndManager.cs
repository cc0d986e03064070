using System;
using System.Collections;
using UnityEngine;
using Bundle = UnityEngine.Object[];

public class TWarPrizeEndManager
{
    public static TWarPrizeEndManager Self;

    public MWarPrizeEnd mUI;

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
            yield break;
        Self = new TWarPrizeEndManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WarPrizeEnd, Self.WarPrizeEndFinishData));
    }
    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.WarPrizeEnd);
        Self.mUI.Free();
        Self = null;
    }
    IEnumerator WarPrizeEndFinishData(Bundle iBundle)
    {
        yield return true;
        var aMainObj = iBundle.Build("WarPrizeEnd", "WarPrizeEnd");
        mUI = aMainObj.AddComponent<MWarPrizeEnd>();
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.Init();
    }
}
