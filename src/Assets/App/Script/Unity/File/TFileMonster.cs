/*
 * Loads monster records from their bundle into mMonster, keyed by ID, and tells which attack
 * animation a monster uses. Init skips loading when Self is set. FinishMonster waits one frame,
 * parses the XML asset, frees the bundle and fills the table. GetSpAtk needs that load to be done,
 * and for armed monsters it also needs a loaded TEquip table.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TFileMonster
{
    public static TFileMonster Self;
    public TSortMgr<TFileMonsterDataC> mMonster;

    public TFileMonster()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileMonster();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Monster, Self.FinishMonster));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator FinishMonster(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aMonsterAy = Extension.XmlToData<TFileMonsterDataC[]>(iBundle, "SangoGemMonsterC");
        GAssetDLoad.FreeBundle(CBundle.Monster);
        mMonster = new TSortMgr<TFileMonsterDataC>();
        foreach (var aM in aMonsterAy)
        {
            if (mMonster.Add(aM.ID, aM) == -1)
                Debug.Log("TFileMonsterDataC ID " + aM.ID + " repeat");
        }
    }

   
    /// <summary>
    /// Returns the monster's own AKA when its WID is 0. Otherwise it takes AtkAnim from the TEquip
    /// record whose key is the monster's WID.
    /// </summary>
    public byte GetSpAtk(int aNpcID)
    {
        var aMonsterData = mMonster.FindData(aNpcID);
        if (aMonsterData.WID == 0)
            return aMonsterData.AKA;
        else
            return TEquip.Self.mData.FindData(aMonsterData.WID).AtkAnim;
    }
}
