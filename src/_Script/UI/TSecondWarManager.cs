using UnityEngine;
using System.Collections;

/// <summary>
/// 副關卡列表(SecondWar)介面管理
/// </summary>
public class TSecondWarManager
{
    public static TSecondWarManager Self;
    public MSecondWarUI mUI;

    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;
        Self = new TSecondWarManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SecondWar, Self.SecondWarFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SecondWar);
        Self.mUI.FreeUI();
        Self = null;
    }

    // 顯示該章的關卡列表
    public void Show(int[] iSecondWarAy, string iTitle, int iKindIdx)
    {
        mUI.Show(iSecondWarAy, iTitle, iKindIdx);
    }

    IEnumerator SecondWarFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("SecondWar", "SecondWar");
        mUI = aMainObj.AddComponent<MSecondWarUI>();
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0f, 0f);
        mUI.BulidUI();
    }
}
