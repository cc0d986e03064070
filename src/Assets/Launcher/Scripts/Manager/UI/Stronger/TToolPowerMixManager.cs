/*
 * Keeps one instance that owns the refine panel. Init loads the PowerMixPro bundle; its callback
 * builds the panel, adds MToolPowerMixUI, plugs atlases, parents it under the 2D anchor, sets its
 * shown and hidden positions, runs Init and leaves it inactive. Free detaches the panel, frees its
 * atlases and bundle, destroys it and clears Self.
 */
using UnityEngine;
using System.Collections;


public class TToolPowerMixManager 
{
    public static TToolPowerMixManager Self;

    //UI Control
    public MToolPowerMixUI mUI;

    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;

        Self = new TToolPowerMixManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.PowerMixPro, Self.ToolPowerMixManagerFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.PowerMixPro);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator ToolPowerMixManagerFinishData(Object[] iBundle)
    {
        // Yielding a non-null value makes Unity resume this coroutine one frame later, before the
        // panel is built.
        yield return true;

        GameObject tObj = iBundle.Build("PowerMixPro", "PowerMixPro");
        mUI = tObj.AddComponent<MToolPowerMixUI>();
        // The start x of 1000 matches HidePos, so the panel sits aside until shown.
        tObj.transform.Translate(1000, 0, 0);
        tObj.SetActive(true);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(tObj));
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        mUI.mOrinPos = new Vector3(0, 0, 100);
        mUI.HidePos = new Vector3(1000, 0, 100);

        mUI.Init();

        tObj.SetActive(false);
    }
}
