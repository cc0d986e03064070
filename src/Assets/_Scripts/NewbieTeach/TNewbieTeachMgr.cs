/*
 * Keeps one instance that loads the HowToPlay bundle and builds an MNewbieTeachUI panel from it.
 * The panel is placed under the 2D anchor, hidden, and left at unit scale. Free detaches the
 * panel, releases the bundle and clears the instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TNewbieTeachMgr
{
    public static TNewbieTeachMgr Self = null;
    public MNewbieTeachUI mUI = null;

     public TNewbieTeachMgr()
     {

     }

    public static IEnumerator Init()
     {
        yield return true;
        if (Self != null)
            yield break;
        Self = new TNewbieTeachMgr();

        yield return  MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.HowToPlay, Self.TeachFinishData));
     }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mUI.RemoveParent();
        GAssetDLoad.FreeBundle(CBundle.HowToPlay);
        Self.mUI.Free();
        Self = null;
    }

    IEnumerator TeachFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = (GameObject)iBundle.Build("HowToPlay", "HowToPlay");

        mUI = aMainObj.AddComponent<MNewbieTeachUI>();

        mUI.transform.Translate(1000f, 0f, 0f);
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000f, 0f, 0f);

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        // The panel's own Init is started as a coroutine and is not waited for, so this method can
        // finish before it does.
        MGameSys.Self.StartCoroutine(mUI.Init());
    }
}
