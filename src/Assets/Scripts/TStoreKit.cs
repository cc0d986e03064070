/*
 * Handles Google IAB purchases and redeems stored purchase codes through a web service. Init wires
 * the IAB events to static handlers, and most of them only move MJewelStoreUI's mAndroidBuyState
 * so the store UI can follow the flow. A successful purchase goes to that UI's ProcessPurchase. A
 * pending code lives in BuyCode.xml as a TBuyCode; ReSendCode signs it with an MD5 hash and starts
 * Poster, which posts it and acts on the numeric reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The serialized shape of BuyCode.xml: Code holds the pending purchase code, or is empty when none
/// is waiting.
/// </summary>
public struct TBuyCode
{
     public string Code;


     public TBuyCode(string iCode)
    {
        Code = iCode;
     }

}


public static class TStoreKitManager
{
    private const string mPath = "BuyCode.xml";
    /// <summary>
    /// Counts ReSendCode calls in a row; it is reset to 0 when a reply reaches the status parse or
    /// when the limit is hit.
    /// </summary>
    private static int mCount = 0; 
    //取得產品清單
    public static string mWWWStr = null;

    /// <summary>
    /// Call this once: each += adds another subscription, so a second call makes every handler run
    /// twice per event.
    /// </summary>
    public static void Init()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }
    public static void RequstPuductList()
    {

    }

    public static void Buy(int aIdx)
    {
    }

    public static void productListFail(string iFail)
    {
    }
    public static void BuyFail(string iFail)
    {
    }
    public static void BuyCancel(string iFail)
    {
    }
	
    /// <summary>
    /// Posts strParm as the raw request body and waits for the reply; every failure path closes the
    /// connect indicator it opens here.
    /// </summary>
    public static IEnumerator Poster(string strUrl, string strParm)
    {
        Debug.Log(strUrl);
        Debug.Log(strParm.ToByteArray());

        Debug.Log(strParm);




        TConnectManager.Self.Open(true, 3);
     
        WWW aWWW = new WWW(strUrl, strParm.ToByteArray());
        yield return aWWW;

        // On a transport error the stored code is kept, so the dialog's ReSendCode callback still
        // has something to post.
        if (aWWW.error != null && aWWW.error != string.Empty)//如果連線錯誤
        {
            TConnectManager.Self.Close();
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);

            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200063), TUITextManager.Self.GetUIText(100009), ReSendCode);

            if (aWWW.error == "couldn't connect to host") {
                Debug.Log(aWWW.error);
            }
            else {
                Debug.Log(aWWW.error);
          
            }
           
            yield break;
        }

        // Reached only when there is no transport error, so any server reply clears the stored
        // code, whatever status it carries.
        ClearCode();//先把Code訊息消除
        
        // An empty body, or one whose first character is '<', is shown as a failure with no retry
        // callback.
        if (aWWW.text == string.Empty || aWWW.text.Substring(0,1)=="<")//如果訊息長度為零
        {
            TConnectManager.Self.Close();
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), null);
            Debug.Log("訊息是空的");
            yield break;
        }
        try 
        {
            // A reply got through, so the retry count starts over.
            mCount = 0; 
            mWWWStr = aWWW.text;
            Debug.Log(mWWWStr);
            // The whole body is read as an integer status; for example, "2" goes to case 2.
            int _Kind = mWWWStr.ToInt();
            switch (_Kind)
            {
                case 0://Success
                    Debug.Log("Suscess0");
                    ClearCode();
                    // Unlike the other cases, success leaves TConnectManager open and mBlackFrame
                    // unchanged.
                    GMsgCommon.Send_GetPlayerData_Msg(15, 1); //Success
                    break;
                case 1:
                    Debug.Log("1: 購買資料有誤");
                    TConnectManager.Self.Close();
                    TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), null);
                    break;
                case 2: //此訂單已存在
                    Debug.Log("2: 此訂單已存在");
                    ClearCode();
                    // An existing order still sends the player-data request, with 2 in place of 1,
                    // before its message is shown.
                    GMsgCommon.Send_GetPlayerData_Msg(15,2); //此訂單已存在
                    TConnectManager.Self.Close();
                    TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200399), TUITextManager.Self.GetUIText(100009), null);
                    break;
                case 3:
                    Debug.Log("3: 伺服器維護中");
                    TConnectManager.Self.Close();
                    TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009),ReSendCode);
                    break;
                case 4://儲值失敗
                    Debug.Log("4: 儲值失敗");
                    TConnectManager.Self.Close();
                    TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), ReSendCode);
                    break;
                default:
                    TConnectManager.Self.Close();
                    TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), null);
                    break;
            }
        }
        catch (System.IO.IOException e) 
        {
            TConnectManager.Self.Close();
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), null);
            if (e.Source != null)
            {
                Debug.Log(e.Source);
            }
        }
    }

    /// <summary>
    /// Sends requests 19 and 17 only while EverMark lacks marks 1 and 2 respectively, then shows
    /// the completion message and closes the connect indicator.
    /// </summary>
    public static void BuyFinish()
    {
        //註冊紅利
        if (!GMark.Is(GManData.mPlayer.KeepData.EverMark, 1)){
            GMsgCommon.Send_GetPlayerData_Msg(19);
        }
        if (!GMark.Is(GManData.mPlayer.KeepData.EverMark, 2))
        {
            GMsgCommon.Send_GetPlayerData_Msg(17);
        }

       

        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200043), string.Empty, null);
        TConnectManager.Self.Close();


    }

    /// <summary>
    /// Read-modify-write of BuyCode.xml; afterwards CheckExistCode returns false and ReSendCode
    /// posts nothing.
    /// </summary>
    public static void ClearCode()
    {
        TBuyCode aTBuyCode = XmlSaveLoad<TBuyCode>.LoadXml(mPath);
        aTBuyCode.Code = string.Empty;
        XmlSaveLoad<TBuyCode>.SaveXML(mPath, aTBuyCode);
    }

    /// <summary>
    /// The first four calls in a row post. The fifth, if no reply reached the status parse in
    /// between, shows the give-up message and resets mCount. The count rises even when no code is
    /// stored.
    /// </summary>
    public static void ReSendCode()
    {

        if (mCount > 3)
        {
            MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200400), string.Empty, null);
            mCount = 0;
            return;
        }
        mCount++;
        Debug.Log("ReSendCode");
        TBuyCode aTBuyCode = XmlSaveLoad<TBuyCode>.LoadXml(mPath);
        // Returns without posting when no code is stored, whether Code is empty or null.
        if (aTBuyCode.Code == string.Empty || aTBuyCode.Code == null)
            return;
        string _Uid = GManData.mPlayer.ManID.ToString();
        // The server number is the last two decimal digits of ManID; for example, ManID 12345
        // gives "45".
        string _Sid = (GManData.mPlayer.ManID % 100).ToString();
        string _flow = GManData.mDBID.ToString();
        string _code = aTBuyCode.Code;
        string _off = "YOUR_STORE_HASH_SALT";
        Debug.Log(_Uid + "," + _Sid + "," + _flow + "," + _code);
        // The hash input is uid, server number, flow and code joined with no separators, followed
        // by _off.
        string HASH = (_Uid + _Sid + _flow + _code + _off).ToMD5();
        Debug.Log(HASH);
        // The body repeats the same values as form fields, with the hash lowercased; the code is
        // appended as is, not URL-encoded.
        MGameSys.Self.StartCoroutine(Poster(CSystem.WebServiceURL, "uid=" + GManData.mPlayer.ManID + "&serverno=" + GManData.mPlayer.ManID % 100 + "&flow=" + GManData.mDBID + "&hash=" + HASH.ToLower() + "&code=" + aTBuyCode.Code));
    }

    /// <summary>
    /// Returns true when a code is pending and then also shows a prompt whose callback is
    /// ReSendCode; otherwise it returns false and shows nothing.
    /// </summary>
    public static bool CheckExistCode()
    {
        TBuyCode aTBuyCode = XmlSaveLoad<TBuyCode>.LoadXml(mPath);
        if (aTBuyCode.Code == string.Empty || aTBuyCode.Code == null)
            return false;
        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200168), string.Empty, ReSendCode);
        return true;
    }

    /// <summary>
    /// aIdx indexes the filtered skus list built in queryInventorySucceededEvent, so it must be
    /// below that list's Count; purchaseFailedEvent closes the indicator opened here.
    /// </summary>
    public static void Buy_Android(int aIdx)
    {
        TConnectManager.Self.Open(true, 3);
       
        GoogleIAB.purchaseProduct(TJewelStoreManager.Self.mUI.skus[aIdx].productId);

}

    public static void billingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");
        TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.InitIABComplete;
    }

    public static void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
        TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.InitIABFail;
       
    }

    /// <summary>
    /// Keeps only SKUs whose productId is in CSystem.productIdentifier, in that array's order; for
    /// example, ids [A,B] with skus [B,C,A] give [A,B]. An id listed twice is added twice.
    /// </summary>
    public static void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("queryInventorySucceededEvent");
        TJewelStoreManager.Self.mUI.purchases = purchases;
        TJewelStoreManager.Self.mUI.skus = new List<GoogleSkuInfo>();
        string[] productIdentifier= CSystem.productIdentifier;
        for (int i = 0; i < productIdentifier.Length; i++ )
        {
            for (int j = 0; j < skus.Count; j++ )
            {
                if (productIdentifier[i] == skus[j].productId)
                {
                    TJewelStoreManager.Self.mUI.skus.Add(skus[j]);
                }
            }
        }
        // Set last, so the UI sees QueryComplete only after skus is filled.
        TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.QueryComplete;
    }

    public static void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
        TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.QueryFail;
    }

    /// <summary>
    /// Only logs the data and signature; no state changes here.
    /// </summary>
    public static void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    public static void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        // Hands the purchase to the store UI's coroutine with true as its second argument; the
        // connect indicator is not closed here.
        MGameSys.DoStartCoroutine(TJewelStoreManager.Self.mUI.ProcessPurchase(purchase, true));

    }

    public static void purchaseFailedEvent(string error)
    {
        Debug.Log("purchaseFailedEvent: " + error);
        TConnectManager.Self.Close();
        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), null);
    }

    public static void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.ComsumePurchaseComplete;
    }

    public static void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
        TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.ComsumePurchaseFail;
    }
}
