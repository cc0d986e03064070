/*
 * Loads skill records from the Skill bundle into mSkill, keyed by ID. Init creates the single
 * instance and loads only while Self is null. Finish parses after one frame, frees the bundle and
 * indexes each record.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFileSkill
{
    public static TFileSkill Self;
    public TSortMgr<TFileSkillDataC> mSkill;

    public TFileSkill()
    {
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileSkill();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Skill, Self.Finish));
    }

    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TFileSkillDataC[]>(iBundle, "SangoGemSkillC");
        GAssetDLoad.FreeBundle(CBundle.Skill);
        mSkill = new TSortMgr<TFileSkillDataC>();
        foreach (var aData in aDataAy)
        {
            // A duplicate ID makes Add return -1, and that case is only logged.
            if (mSkill.Add(aData.ID, aData) == -1)
                Debug.Log("TFileSkill ID " + aData.ID + " repeat");
        }
        aDataAy = null;
    }
}
