/*
 * Loads the MMos table from its asset bundle into mMMon, a TSortMgr keyed by ID, held on the
 * static Self. Init returns at once if Self is already set. Otherwise it creates the instance and
 * waits on GAssetDLoad.LoadAsset, which passes the loaded objects to FinishMMon. Free clears Self.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFileMMos
{
    public static TFileMMos Self;
    public TSortMgr<TFileMMonDataC> mMMon;

    public TFileMMos()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileMMos();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.MMos, Self.FinishMMon));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator FinishMMon(UnityEngine.Object[] iBundle)
    {
        var aMMonAy = Extension.XmlToData<TFileMMonDataC[]>(iBundle, "SangoGemMMosC");
        GAssetDLoad.FreeBundle(CBundle.MMos);
        mMMon = new TSortMgr<TFileMMonDataC>();
        foreach (var aM in aMMonAy)
        {
            // Add returning -1 marks a repeated ID, and the log line is the only reaction to it.
            if (mMMon.Add(aM.ID, aM) == -1)
                Debug.Log("mMMos ID " + aM.ID + " repeat");
        }
        yield return true;
    }
}
