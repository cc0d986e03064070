/*
 * Loads interface strings into mTextData, keyed by ID, and returns the one for the current
 * language. The nested Text class names a few IDs for callers. The private constructor starts with
 * an empty table, so GetUIText returns an empty string for every ID until FinishUIText replaces
 * that table.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TUITextManager
{
    // 介面文字編號
    public static class Text
    {
        public const int friend_search2 = 200024;   // 搜尋好友標題
        public const int friend_search3 = 200026;
        public const int friend_search10 = 200162;  // 等級
        public const int common_cancel = 200173;    // 取消
        public const int credit_badge32 = 200014;   // 確定
    }
    public static TUITextManager Self;
    private TSortMgr<TUITextData> mTextData;
    private TUITextManager()
    {
        mTextData = new TSortMgr<TUITextData>();
    }

    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;
        Self = new TUITextManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.UIText, Self.FinishUIText));
    }

    public static IEnumerator Free()
    {
        yield return true;
        Self = null;
    }

    IEnumerator FinishUIText(UnityEngine.Object[] iBundle)
    {
        yield return true;
        var aDataAy = Extension.XmlToData<TUITextData[]>(iBundle, "SangoGemUIText");
        GAssetDLoad.FreeBundle(CBundle.UIText);
        mTextData = new TSortMgr<TUITextData>();
        foreach (var aF in aDataAy)
        {
            if (mTextData.Add(aF.ID, aF) == -1)
                Debug.Log("TUITextData ID " + aF.ID + " repeat");
        }

    }

    public string GetUIText(int iID)
    {
        TUITextData aData;
        if (mTextData.IsHave(iID))
        {
            aData = mTextData.FindData(iID);
        }
        else
        {
            return string.Empty;
        }
        string aReturnString = string.Empty;
        // CSystem.cLanguage picks the column. TW and any unlisted language read UIText_TW, SC
        // reads UIText_SC, and HK reads UIText_EN.
        switch (CSystem.cLanguage)
        {
            case "TW":
                aReturnString = aData.UIText_TW;
                break;
            case "HK":
                aReturnString = aData.UIText_EN;
                break;
            case "SC":
                aReturnString = aData.UIText_SC;
                break;
            default:
                aReturnString = aData.UIText_TW;
                break;
        }
        // Turns each backslash followed by n in the stored text into a real line break, so text
        // stored as A\nB with a literal backslash shows as two lines.
        aReturnString = aReturnString.Replace("\\n", "\n");
        return aReturnString;
    }




}
