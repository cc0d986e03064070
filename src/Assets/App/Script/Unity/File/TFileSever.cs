/*
 * Loads the SangoGemSever asset into mDataAy, a plain array kept in the order the XML lists it,
 * with no key lookup. Init starts the load once, while Self is null. Finish parses after one frame
 * and frees the bundle, and Free clears Self.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFileSever
{

    public static TFileSever Self;
    public TSeverData[] mDataAy;

    public TFileSever()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileSever();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemSever, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        mDataAy = Extension.XmlToData<TSeverData[]>(iBundle, "SangoGemSever");
        GAssetDLoad.FreeBundle(CBundle.SangoGemSever);
    }

}
