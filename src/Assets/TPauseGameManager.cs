/*
 * Creates the pause screen. Init runs BuildMgr, which makes the instance, and only then BuildUI.
 * That order is required because BuildUI is an instance method reached through Self.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPauseGameManager
{
    public static TPauseGameManager Self;

    public MPauseGameUI mUI;

    public static IEnumerator Init()
    {
        yield return true;
        yield return MGameSys.Self.StartCoroutine(BuildMgr());
        yield return MGameSys.Self.StartCoroutine(Self.BuildUI());
    }

    static IEnumerator BuildMgr()
    {
        yield return true;

        if (Self != null) yield break;
        Self = new TPauseGameManager();
    }

    public static IEnumerator Free()
    {
        if (Self == null) yield break;
        yield return true;

        Self.mUI.RemoveParent();

        Self.mUI.Free();
        Self = null;
    }

    IEnumerator BuildUI()
    {
        yield return true;

        GameObject aMainObj = GBuild.BuildPrefab("PauseGame/PauseGame");
        aMainObj.name = "PauseGame";

        mUI = aMainObj.AddComponent<MPauseGameUI>();

        mUI.transform.Translate(1000, 0, 0);
        // The prefab is left inactive, so the screen stays hidden until shown.
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);

        Extension.AddChild(MGameSys.Self.Anchor2D, mUI.gameObject);
        mUI.LocalScale(UnityEngine.Vector3.one);

        mUI.mOrinPos = mUI.transform.localPosition;

        // The shown and hidden positions are the same spot: its local position right after
        // parenting.
        mUI.HidePos = mUI.transform.localPosition;
        
        mUI.Init();

    }
}
