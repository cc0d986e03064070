/*
 * Keeps one shared list of player records in which MainID serves as the key. AddPlayer inserts a
 * record or overwrites the one with the same MainID, and RemovePlayer drops the first match. The
 * two setters rewrite a matching record's soldier and weapon fields. After the write, each setter
 * tells MNpcManager to change that soldier's mode, but only if an MNpcManager instance exists. An
 * unknown MainID makes the setters do nothing, and no notification is sent.
 */
using System.Collections.Generic;
public struct TPlayerData
{
    public uint MainID;
    public string Name;
    public ushort SoldierID;
    public ushort WeaponID;
    public bool FCard;

    public TPlayerData(uint iID, string iName, ushort iSoldierID, ushort iWeaponID, bool iFCard)
    {
        this.MainID = iID;
        this.Name = iName;
        this.SoldierID = iSoldierID;
        this.WeaponID = iWeaponID;
        this.FCard = iFCard;
    }
}
public static class GPlayersData
{
    /// <summary>
    /// AddPlayer keeps MainID unique by overwriting an existing entry, but the list is public, so
    /// code that adds to it directly bypasses that rule.
    /// </summary>
    public static List<TPlayerData> mPlayerAy;

    static GPlayersData()
    {
        mPlayerAy = new List<TPlayerData>();
    }

    /// <summary>
    /// Uses a linear search, so a known MainID is replaced at its current index (order kept) and a
    /// new one is appended at the end.
    /// </summary>
    public static void AddPlayer(TPlayerData iPlayer)
    {
        for (int i = 0; i < mPlayerAy.Count; i++)
        {
            if (mPlayerAy[i].MainID == iPlayer.MainID)
            {
                mPlayerAy[i] = iPlayer;
                return;
            }
        }
        mPlayerAy.Add(iPlayer);
    }

    public static void RemovePlayer(uint iMainID)
    {
        for (int i = 0; i < mPlayerAy.Count; i++)
        {
            if (mPlayerAy[i].MainID == iMainID)
            {
                mPlayerAy.RemoveAt(i);
                break;
            }
        }
    }
    public static void SetSoldierID(uint iMainID, ushort iSoldierID,ushort iWeaponID)
    {
        for (int i = 0; i < mPlayerAy.Count; i++)
        {
            if (mPlayerAy[i].MainID == iMainID)
            {
                // TPlayerData is a struct, so the indexer returns a copy; the copy is edited and
                // written back, because assigning mPlayerAy[i].SoldierID directly would not
                // compile.
                TPlayerData tmpData = mPlayerAy[i];
                tmpData.SoldierID = iSoldierID;
                tmpData.WeaponID = iWeaponID;
                mPlayerAy[i] = tmpData;
                if (MNpcManager.Self != null)
                {
                    MNpcManager.Self.ChangeSoldierMode(iMainID,iSoldierID, iWeaponID,tmpData.FCard);
                }
                return;
            }
        }
    }
    public static void SetWeaponID(uint iMainID, ushort iWeaponID)
    {
        for (int i = 0; i < mPlayerAy.Count; i++)
        {
            if (mPlayerAy[i].MainID == iMainID)
            {
                TPlayerData tmpData = mPlayerAy[i];
                tmpData.WeaponID = iWeaponID;
                mPlayerAy[i] = tmpData;
                if (MNpcManager.Self != null)
                {
                    // SoldierID and FCard are read from the entry just written back, so the
                    // manager receives the stored soldier together with the new weapon.
                    MNpcManager.Self.ChangeSoldierMode(iMainID, mPlayerAy[i].SoldierID, iWeaponID,mPlayerAy[i].FCard);
                }
                return;
            }
        }
    }
}
