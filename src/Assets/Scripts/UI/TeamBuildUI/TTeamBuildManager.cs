/*
 * Singleton that loads the team-building bundle, builds the screen and attaches MTeamBuildUI to
 * it, and later tears it down. Init does nothing when already loaded, and Free does nothing when
 * not loaded.
 */
using System.Collections;
using UnityEngine;

public class TTeamBuildManager
{
    public static TTeamBuildManager Self;
    public MTeamBuildUI mUI;

    /// <summary>
    /// 加載資源
    /// </summary>
    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;
        Self = new TTeamBuildManager();

        // TeamBuildFinishData creates mUI, so the screen exists only after this wait.
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.TeamBuild, Self.TeamBuildFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.TeamBuild);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator TeamBuildFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = Extension.Build(iBundle, "TeamBuild", "TeamBuild");

        mUI = aMainObj.AddComponent<MTeamBuildUI>();
        // Moved 1000 along x while the atlases are plugged back, then moved back, so the final
        // position is unchanged.
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        // The position under Anchor2D becomes the shown position, next to a fixed hidden position.
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0, 0);

        mUI.Init();
    }
}
