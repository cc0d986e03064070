/*
 * Loads the PVP team-build bundle, builds its root object with an MPVPTeamBuild component, and
 * parks that object hidden under the 2D anchor. Free undoes this. Init and Free both key off the
 * static Self, so Free only works after the load callback has set mUI.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 組隊介面管理類
/// </summary>
public class TPVPTeamBuildManager
{
    /// <summary>
    /// 類對象
    /// </summary>
    public static TPVPTeamBuildManager Self;

    public MPVPTeamBuild mUI;

    /// <summary>
    /// 類初始化
    /// </summary>
    public static IEnumerator Init()
    {
        // A second Init while Self exists returns at once, so the bundle is loaded only once per
        // lifetime of Self.
        if (Self != null) yield break;
        Self = new TPVPTeamBuildManager();
        // Self is assigned before the load starts so the callback can store mUI on it.
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.PVPTeamBuild, Self.PVPTeamBuildFinishData));
    }

    /// <summary>
    /// 類釋放
    /// </summary>
    public static IEnumerator Free()
    {
        if (Self == null) yield break;

        // The object is detached before its atlases and bundle are released. Self is cleared last
        // so a later Init can run again.
        Self.mUI.RemoveParent();

        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.PVPTeamBuild);

        Self.mUI.Free();

        Self = null;
    }

    private IEnumerator PVPTeamBuildFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = iBundle.Build("PVPTeamBuild", "PVPTeamBuild");

        mUI = aMainObj.AddComponent<MPVPTeamBuild>();
        // The object is shifted 1000 on x while its atlases are plugged back, then shifted back by
        // the same amount, so its net position is unchanged.
        mUI.transform.Translate(1000, 0, 0);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));

        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        // mOrinPos records the position after parenting and scaling.
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0, 0);

        mUI.Init();
    }
}
