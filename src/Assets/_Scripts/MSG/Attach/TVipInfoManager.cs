/*
 * Loads the VipInfo bundle once as a singleton and sets up its MVipInfoUI screen, inactive and
 * parented under Anchor2D. Self is created before the load finishes, so a second Init during
 * loading returns while mUI is still null. Free reads mUI, so it needs a finished load, and it
 * clears Self so Init can run again.
 */
using System;
using System.Collections;
using Bundle = UnityEngine.Object[];
using UnityEngine;

public class TVIPInfoManager
{
    public static TVIPInfoManager Self;

    public MVipInfoUI mUI;

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
            yield break;
        Self = new TVIPInfoManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.VipInfo, Self.VipInfoFinishData));
    }
    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.VipInfo);
        Self.mUI.Free();
        Self = null;
    }
    IEnumerator VipInfoFinishData(Bundle iBundle)
    {
        yield return true;
        var aMainObj = iBundle.Build("VipInfo", "VipInfo");
        mUI = aMainObj.AddComponent<MVipInfoUI>();
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        // mOrinPos is taken from the position left after parenting; no fixed position is set here.
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos =new Vector3(724.29f,0f,0f);
        mUI.Init();

    }


}
