/*
 * Builds a monster record from a saved item, copying its ID, level and mark bytes and filling
 * three equipment slots, each either empty or taken from the player's equipment list.
 */
using UnityEngine;

public struct TFMonsterData {
    public int ID;
    public byte LV;
    public TFMonsterEquipData[] EDataAy;
    public byte FWP;
    public byte EMK;
    public byte Mark;
    public TFMonsterData(int iID, byte iLV, byte iNSkillLv, byte iHPLv, byte iRHPLv, byte iATKLv) {
        ID = iID;
        LV = iLV;
        EDataAy = new TFMonsterEquipData[3];
        EMK = 0;
        FWP = 0;
        Mark = 0;
    }
    public TFMonsterData(TSaveItem iValue) {
        ID = iValue.ID;
        LV = iValue.Lv;
        EDataAy = new TFMonsterEquipData[3];
        for (int i = 0; i < EDataAy.Length; i++) {
            // Saved index 0 marks an empty slot; any other index n reads EItemAy[n-1], so saved 1
            // maps to the first item.
            if (iValue.EquipAy[i] == 0) {
                EDataAy[i] = new TFMonsterEquipData();
            } else {
                EDataAy[i] = GManData.mPlayer.EItemAy[iValue.EquipAy[i]-1];
            }
        }
        Mark = iValue.Mark;
        EMK = iValue.EMK;
        FWP = iValue.FWP;
    }
    /// <summary>
    /// Lets a TSaveItem be assigned wherever a TFMonsterData is expected, running the slot lookup
    /// above.
    /// </summary>
    public static implicit operator TFMonsterData(TSaveItem iValue) {
        return new TFMonsterData(iValue);
    }
}

public struct TFMonsterEquipData {
    public ushort ID;
    public byte AddLv;
    public byte SLv;
    public byte Mark;
    public TFMonsterEquipData(TSaveEItem iValue) {
        ID = iValue.ID;
        AddLv = iValue.AddLv;
        SLv = iValue.SLv;
        Mark = iValue.Mark;
    }
    /// <summary>
    /// Lets a TSaveEItem be assigned directly to a TFMonsterEquipData, copying its four fields.
    /// </summary>
    public static implicit operator TFMonsterEquipData(TSaveEItem iValue) {
        return new TFMonsterEquipData(iValue);
    }
}
