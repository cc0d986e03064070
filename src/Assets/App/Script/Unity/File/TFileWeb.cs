/*
 * Loads per-entry web settings into mDataAy, indexed by position. It answers whether an entry is
 * enabled for the current build region and which address to open. IsOpen maps
 * DefineCenter.sDefineKind to a TW, HK or SC flag. GetWebUrl picks an address by CSystem.cLanguage
 * and, for some entries, appends signed query parameters.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class TFileWeb
{
    public static TFileWeb Self;
    public TWebSeverData[] mDataAy;
    public TFileWeb()
    {
        Self = this;
    }

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;
        Self = new TFileWeb();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SangoGemWeb, Self.Finish));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator Finish(UnityEngine.Object[] iBundle)
    {
        yield return true;
        mDataAy = Extension.XmlToData<TWebSeverData[]>(iBundle, "SangoGemWeb");
        GAssetDLoad.FreeBundle(CBundle.SangoGemWeb);
    }

    /// <summary>
    /// Each listed build kind reads one region flag, and only the value 1 counts as open. Any build
    /// kind not listed is closed. iKind is used directly as an array index.
    /// </summary>
    public bool IsOpen(int iKind)
    {
        bool aIsOpen = false;
        switch (DefineCenter.sDefineKind)
        {
            case eDefineKind.Puzle_IOS_Debug:
            case eDefineKind.Puzle_IOS_TW:
            case eDefineKind.Puzle_IOS_TWFinal:
            case eDefineKind.Puzle_Android_TWMyCard:
            case eDefineKind.Puzzle_Android_TWGooglePlay:
            case eDefineKind.Puzle_Android_Debug:
            case eDefineKind.Puzle_Android_TWMyCardEast:
                if (mDataAy[iKind].IsTWOpen == 1)
                    aIsOpen = true;
                else
                    aIsOpen = false;
                break;
            case eDefineKind.Puzle_IOS_HK:
            case eDefineKind.Puzle_IOS_HKFinal:
            case eDefineKind.Puzle_Android_HKMyCardFull:
            case eDefineKind.Puzle_Android_HKMyCard:
            case eDefineKind.Puzle_Android_HKGoogle:
                if (mDataAy[iKind].IsHKOpen == 1)
                    aIsOpen = true;
                else
                    aIsOpen = false;
                break;
            case eDefineKind.Puzle_IOS_SC:
            case eDefineKind.Puzle_Android_SC:
                if (mDataAy[iKind].IsSCOpen == 1)
                    aIsOpen = true;
                else
                    aIsOpen = false;
                break;
            default:
                aIsOpen = false;
                break;
        }
        return aIsOpen;
    }


    /// <summary>
    /// 取得網址
    /// </summary>
    public string GetWebUrl(int iKind)
    {
        string aWebUrl = string.Empty;
        switch (CSystem.cLanguage)
        {
            case "TW":
                aWebUrl= mDataAy[iKind].TW;
                break;
            case "HK":
                aWebUrl = mDataAy[iKind].HK;
                break;
            case "SC":
                aWebUrl = mDataAy[iKind].SC;
                break;
            default:
                aWebUrl = mDataAy[iKind].TW;
                break;
        }

        // Entries 2, 4 and 5 return the bare address without logging. Entries 0, 1 and 3 get query
        // parameters. Any other index is logged and returned unchanged.
        if ((iKind==2) || (iKind==4) || (iKind == 5))
        {
            return aWebUrl;
        }
        else if ((iKind == 0) || (iKind == 1) || (iKind == 3))
        {
            string aType = "pad";
            string aTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            string aOS = "android";
            // A GSystem.ViewSize above 7.3 reports pad, and anything else reports phone.
            if (GSystem.ViewSize > 7.3)
                aType = "pad";
            else
                aType = "phone";

            // The MD5 input interleaves fields with pieces of the local timestamp, in this order:
            // ManID, year (characters 0 to 3), device type, month (4 to 5), the os string, then
            // day (6 to 7). The lower-case digest goes in checksum and the full timestamp goes in
            // ts, so both must come from the same aTime.
            var aChecksum = Extension.ToMD5(GManData.mPlayer.ManID + aTime.Substring(0, 4) + aType + aTime.Substring(4, 2) + aOS + aTime.Substring(6, 2)).ToLower();

            aWebUrl = aWebUrl + "?os=" + aOS + "&device=" + aType + "&ID=" + GManData.mPlayer.ManID + "&checksum=" + aChecksum + "&ts=" + aTime;
        }


        Debug.Log(aWebUrl);
        return aWebUrl;
    }
}
