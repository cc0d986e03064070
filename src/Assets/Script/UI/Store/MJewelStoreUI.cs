/*
 * Builds and drives the jewel top-up page. Init sizes every per-pack array from the Google SKU
 * list when Google IAB is on and skus is filled, otherwise from the built-in five-entry table. It
 * then wires the template row and the banner buttons, BuildContent clones the template row,
 * SetContent fills the labels, and CloseBanner and CloseFirstRefill lay the rows out from player
 * marks. A row click reads the row's MItem id and passes it to SendBuyJewelMsg, which hands index
 * id - 1 to TStoreKitManager. ProcessPurchase posts a finished Google purchase to the web service,
 * records the outcome in mAndroidBuyState, consumes the product on codes 0 and 2, and asks the
 * game server to refresh the gem count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商店 UI
/// </summary>
public class MJewelStoreUI : MBaseUI
{

    /// <summary>
    /// One click relay per pack row. Index 0 is the template row taken from the prefab, and the
    /// others are clones made by BuildContent.
    /// </summary>
    UIButtonMessage[] mBuyJewelBtnEventAy;
    private UIDraggablePanel mDragPanel;
    private TextMesh[] mPriceAy;
    private TextMesh[] mCountAy;
    private MItem[] mJewelBtnAy;
    private UIButtonMessage mBannerBtnEvent;

    public bool isInit;
    /// <summary>
    /// Outcome of the latest ProcessPurchase run, set on success and on most failure paths.
    /// </summary>
    public eAndroidBuyState mAndroidBuyState;
    public List<GooglePurchase> purchases;
    /// <summary>
    /// When Google IAB is on and this list is non-empty before Init runs, it replaces the built-in
    /// table with one row per SKU, in list order.
    /// </summary>
    public List<GoogleSkuInfo> skus;
    public int ConnectCntAndroid;

    /// <summary>
    /// Row count. It stays 5 unless Init replaces it with the SKU count, and every per-row array is
    /// sized from it.
    /// </summary>
    private int mMaxCount = 5;
    #region 寶石資料

    /// <summary>
    /// 寶石個數的表
    /// </summary>
    /// 最大個數
    TJewelData[] mJewelDataAy = new TJewelData[] {
        new TJewelData(64 , "60" , "鑽石" , 1),
        new TJewelData(336 , "300" , "鑽石", 2),
        new TJewelData(540 , "450" , "鑽石", 3),
        new TJewelData(958 , "750" , "鑽石", 4),
        new TJewelData(4000 , "2990" , "鑽石", 5)};

    #endregion

    /// <summary>
    /// Call once after the prefab is built. In Google IAB mode each SKU title must contain '('
    /// because the display name is the text before it, and Substring throws when IndexOf returns
    /// -1.
    /// </summary>
    public void Init()
    {
        isInit = true;
        this.GetComponent<BoxCollider>("Frame/Frame/BuyBtn").enabled = false;
       
        if (CSystem.cUseGoogleIAB && skus != null && skus.Count != 0)
        {
            mMaxCount = skus.Count;
            mJewelDataAy = new TJewelData[mMaxCount];
      
            for (int i = 0; i < mMaxCount; i++)
            {
                // A title like "Pack A (Game)" gives the name "Pack A " with its trailing space
                // kept. Count is 0 in this mode, and the id is the 1-based list position.
                mJewelDataAy[i] = new TJewelData(0, skus[i].price, skus[i].title.Substring(0, skus[i].title.IndexOf("(")), (byte)(i + 1));
            }
        }
        mBuyJewelBtnEventAy = new UIButtonMessage[mMaxCount];
        mJewelBtnAy = new MItem[mMaxCount];
        mPriceAy = new TextMesh[mMaxCount];
        mCountAy = new TextMesh[mMaxCount];

        #region 設定Button
        //放置寶石商店Button
        //綁定Event
        mBuyJewelBtnEventAy[0] = this.AddComponent<UIButtonMessage>("Frame/Frame");
        mBuyJewelBtnEventAy[0].trigger = UIButtonMessage.Trigger.OnClick;
        mBuyJewelBtnEventAy[0].target = this.gameObject;
        mBuyJewelBtnEventAy[0].functionName = "BuyJewelBtnEvent";
        //丟入ID
        mJewelBtnAy[0] = mBuyJewelBtnEventAy[0].AddComponent<MItem>();
        // Row ids are 1-based, and SendBuyJewelMsg subtracts one to get the SKU index.
        mJewelBtnAy[0].mID = 1;
        //擴大UiButton
        var aBoxCollider = mBuyJewelBtnEventAy[0].GetComponent<BoxCollider>();
        aBoxCollider.size = new Vector3(650f, 130f, 1f);

        // The template's inner BuyBtn collider is switched off, so clicks land on the enlarged row
        // collider and BuyJewelBtnEvent receives the row object that carries the MItem.
        mBuyJewelBtnEventAy[0].GetComponent<UIButtonOffset>("BuyBtn").enabled = false;
        mBuyJewelBtnEventAy[0].GetComponent<BoxCollider>("BuyBtn").enabled = false;

        mBannerBtnEvent = this.AddComponent<UIButtonMessage>("Frame/Frame_Banner/OkBtn");
        mBannerBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mBannerBtnEvent.target = this.gameObject;
        mBannerBtnEvent.functionName = "BannerBtnEvent";
        mBannerBtnEvent.GetComponent<UIButtonOffset>().enabled = false;

        //擴大UiButton
        var aBoxCollider2 = mBannerBtnEvent.transform.parent.GetComponent<BoxCollider>();
        aBoxCollider2.size = new Vector3(650f, 350f, 1f);
        // 設定字
        TextMesh aWord = mBannerBtnEvent.GetComponent<TextMesh>("Word");
        aWord.text = TUITextManager.Self.GetUIText(200315);
        TDynamicTextManager.Self.AddFont(aWord);
        this.GetComponent<UISlicedSprite>("Frame/Frame_Banner/Banner").spriteName = "Banner_2";

        #endregion

        #region 設定後面的page
        // The order matters: the clones must exist before SetContent fills them, and CloseBanner
        // uses mDragPanel, which is assigned on the next line.
        BuildContent();
        SetContent();
        SetWordPosition();
        mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");
        mDragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -534.952f, 700, 560);
        CloseBanner();
        CloseFirstRefill();
        #endregion
    }
    /// <summary>
    /// 釋放
    /// </summary>
    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 商店回寶石商店
    /// </summary>
    public void StoreToJewelStore()
    {
        this.Show();
        TStoreKitManager.CheckExistCode();
        TMainUIManger.Self.mUI.mNowUI = this;
        // The back button calls JewelStoreToStore on this object by name, so renaming that method
        // breaks the way back to the store.
        TMainUIManger.Self.BackBtn("JewelStoreToStore", this.gameObject, TUITextManager.Self.GetUIText(10178));
    }

    /// <summary>
    /// 寶石商店退回商店
    /// </summary>
    public void JewelStoreToStore()
    {
        TStoreManager.Self.mUI.gameObject.SetActive(true);
        this.UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TStoreManager.Self.mUI.gameObject, "ToStore");
    }

    /// <summary>
    /// 寶石商店按下儲值寶石事件
    /// </summary>
    public void BuyJewelBtnEvent(GameObject iObj)
    {
        if (iObj == null)
        {
            return;
        }
        // The id was set by Init for row 0 and by BuildContent for the clones, and it ranges from
        // 1 to mMaxCount.
        int aKind = iObj.GetComponent<MItem>().mID;
        SendBuyJewelMsg(aKind);
    }

    public void SendBuyJewelMsg(int iKind)
    {
        if (CSystem.cUseGoogleIAB)
        {
            // Turns the 1-based row id into a 0-based SKU index, so row id 3 buys SKU 2. Without
            // Google IAB nothing is sent.
            TStoreKitManager.Buy_Android(iKind - 1);
        }
    }

    /// <summary>
    /// 處理購買
    /// </summary>
    public IEnumerator ProcessPurchase(GooglePurchase purchase, bool iNotify)
    {
        string aSignature = purchase.signature;
        string aJson = purchase.originalJson;
        var aKey = "YOUR_PURCHASE_HASH_KEY";
        var aUid = GManData.mPlayer.ManID.ToString();
        // For ManID 12345, uid is "12345" and serverno is "45", the last two digits.
        var aServerno = (GManData.mPlayer.ManID % 100).ToString();
        var aFlow = GManData.mDBID.ToString();
     
        // The hash is the lowercase MD5 hex of uid, serverno, flow, signature and key joined with
        // no separators. The signature is hashed before '+' is replaced.
        string aHash = (aUid + aServerno + aFlow + aSignature + aKey).ToMD5().ToLower();
       
        var aUrl = CSystem.WebServiceURL;
        TBuyCode aData = new TBuyCode("uid=" + aUid + "&serverno=" + aServerno + "&flow=" + aFlow + "&signature="
            + aSignature.Replace("+", "_") + "&message=" + aJson + "&hash=" + aHash);
        // The form body is sent as bytes. Each '+' in the signature becomes '_', and message
        // carries the raw purchase JSON without escaping.
        WWW aWWW = new WWW(aUrl, ("uid=" + aUid + "&serverno=" + aServerno +
            "&flow=" + aFlow + "&signature=" + aSignature.Replace("+", "_") + "&message=" + aJson + "&hash=" + aHash).ToByteArray());
        yield return aWWW;

        // On a transport error, the state and the message box change only when iNotify is true.
        // Otherwise the coroutine just logs the error and ends.
        if (aWWW.error != null && aWWW.error != string.Empty)
        {
            if (iNotify)
            {
                mAndroidBuyState = eAndroidBuyState.ProcessPurchaseFail;
                TConnectManager.Self.Close();
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200400), TUITextManager.Self.GetUIText(100009));
            }

            if (aWWW.error == "couldn't connect to host")
            {
                Debug.Log(aWWW.error);
            }
            else
            {
                Debug.Log(aWWW.error);
            }

            yield break;
        }

        // An empty reply, or one starting with '<', counts as a server error. When iNotify is
        // false this branch sets no state and the coroutine ends.
        if (aWWW.text == string.Empty || aWWW.text.Substring(0, 1) == "<")
        {
            if (iNotify)
            {
                mAndroidBuyState = eAndroidBuyState.ProcessPurchaseFail;
                TConnectManager.Self.Close();
                MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009));
                Debug.Log("訊息是空的");
                yield break;           
            }            
        }
        else
        {
            string aResult = aWWW.text;
            switch (aResult)
            {
                // Code 0 is success. The gem count is requested with flag 1 when notifying and
                // flag 2 for silent runs, then the product is consumed so it can be bought again.
                case "0":
                    Debug.Log("Suscess0");
                    if (iNotify)
                    {
                        TConnectManager.Self.Close();
                        GMsgCommon.Send_GetPlayerData_Msg((ushort)eBaseGetPlayerCmd.GetGemCount, (byte)1);
                    }
                    else
                    {
                        GMsgCommon.Send_GetPlayerData_Msg((ushort)eBaseGetPlayerCmd.GetGemCount, (byte)2);
                    }
                    mAndroidBuyState = eAndroidBuyState.ProcessPurchaseComplete;
                    GoogleIAB.consumeProduct(purchase.productId);
                    yield break;

            case "1":
                Debug.Log("1: 購買資料有誤");
                mAndroidBuyState = eAndroidBuyState.ProcessPurchaseFail;
                if (iNotify)
                {
                    TConnectManager.Self.Close();
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009));
                }
                yield break;

            // Code 2 means the order already exists. It is still treated as complete and consumed,
            // and the gem count is refreshed with flag 2.
            case "2":
                Debug.Log("2: 此訂單已存在");
                if (iNotify)
                {
                    TConnectManager.Self.Close();
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200399), TUITextManager.Self.GetUIText(100009));
                }
                mAndroidBuyState = eAndroidBuyState.ProcessPurchaseComplete;
                GoogleIAB.consumeProduct(purchase.productId);
                GMsgCommon.Send_GetPlayerData_Msg((ushort)eBaseGetPlayerCmd.GetGemCount, (byte)2);
                yield break;

            case "3":
                Debug.Log("3: 伺服器維護中");
                mAndroidBuyState = eAndroidBuyState.ProcessPurchaseFail;
                if (iNotify)
                {
                    TConnectManager.Self.Close();
                    // Codes 3 and 4 also pass TStoreKitManager.ReSendCode to the message box,
                    // which other failures do not.
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), TStoreKitManager.ReSendCode);
                }
                yield break;

            case "4":
                Debug.Log("4: 儲值失敗");
                mAndroidBuyState = eAndroidBuyState.ProcessPurchaseFail;
                if (iNotify)
                {
                    TConnectManager.Self.Close();
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009), TStoreKitManager.ReSendCode);
                }
                yield break;

            }
            // Any other reply sets the fail state, shows the raw reply in front of the failure
            // text when notifying, and still refreshes the gem count.
            mAndroidBuyState = eAndroidBuyState.ProcessPurchaseFail;
            if (iNotify)
            {
                TConnectManager.Self.Close();
                MInfoBox.Self.ShowMessage(aResult + TUITextManager.Self.GetUIText(200058), TUITextManager.Self.GetUIText(100009));
            }

            GMsgCommon.Send_GetPlayerData_Msg((ushort)eBaseGetPlayerCmd.GetGemCount, (byte)2);
        }
    }

    //MoreFullJewel
    private void BannerBtnEvent()
    {
        // The banner buys row id 1, which is SKU index 0, the same pack as the template row.
        SendBuyJewelMsg(1);
    }

    /// <summary>
    /// 蓋出殘影，供複製(Build)
    /// </summary>
    private void BuildContent()
    {
        // The loop starts at 1 because index 0 is the template. Each clone shares the template's
        // parent, is reset to unit scale, and gets id i + 1.
        for (int i = 1; i < mMaxCount; i++)
        {
            mBuyJewelBtnEventAy[i] = GBuild.BuildGameObject(mBuyJewelBtnEventAy[0].gameObject).GetComponent<UIButtonMessage>();
            mBuyJewelBtnEventAy[i].transform.parent = mBuyJewelBtnEventAy[0].transform.parent.transform;
            mBuyJewelBtnEventAy[i].LocalScale(Vector3.one);

            mJewelBtnAy[i] = mBuyJewelBtnEventAy[i].GetComponent<MItem>();
            mJewelBtnAy[i].mID = i + 1;
        }
    }

    

    /// <summary>
    /// 設定内容
    /// </summary>
    private void SetContent()
    {
        for (int i = 0; i < mMaxCount; i++)
        {
            mPriceAy[i] = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("Word_CoinsNum");
            TDynamicTextManager.Self.AddFont(mPriceAy[i]);
            mPriceAy[i].text = string.Empty;

            #region 設定數量

            mCountAy[i] = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("Word_JewelNum");
            TDynamicTextManager.Self.AddFont(mCountAy[i]);
            //字的顏色
            mCountAy[i].text = mJewelDataAy[i].Count.ToString().ToHtmlColor("#FFFF99");
            mCountAy[i].gameObject.SetActive(false);
           
            // These three arrays are rebuilt on each pass, and only slot i is used.
            TextMesh[] JewelWord = new TextMesh[mMaxCount];          
            TextMesh[] JewelWord2 = new TextMesh[mMaxCount];
            TextMesh[] JewelWord3 = new TextMesh[mMaxCount];

            JewelWord[i] = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("Word_Jewel");
            TDynamicTextManager.Self.AddFont(JewelWord[i]);
            JewelWord2[i] = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("Word_Prize");
            TDynamicTextManager.Self.AddFont(JewelWord2[i]);
            JewelWord3[i] = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("BuyBtn/Word");
            TDynamicTextManager.Self.AddFont(JewelWord3[i]);
            JewelWord[i].text = mJewelDataAy[i].Name.ToHtmlColor("#FFFF99");
            // The price label is UI text 200146, then "$", then the price string as given. The SKU
            // price already carries its own format.
            JewelWord2[i].text = TUITextManager.Self.GetUIText(200146) + "$" + mJewelDataAy[i].Price;
            JewelWord3[i].text = TUITextManager.Self.GetUIText(200147);
            //調整點選範圍
            mBuyJewelBtnEventAy[i].GetComponent<BoxCollider>().size = new Vector3(620, 130, 1);

            TextMesh aGetText = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("Word_Label_1");
            aGetText.text = TUITextManager.Self.GetUIText(200317).ToHtmlColor("#FFFF00");
            TDynamicTextManager.Self.AddFont(aGetText);

            aGetText = mBuyJewelBtnEventAy[i].GetComponent<TextMesh>("Word_Label_2");
            aGetText.text = TUITextManager.Self.GetUIText(200318).ToHtmlColor("#FFFF00");
            TDynamicTextManager.Self.AddFont(aGetText);

            #endregion
        }
    }

    /// <summary>
    /// 位置轉換
    /// </summary>
    private void SetWordPosition()
    {
        for (int i = 0; i < mMaxCount; i++)
        {
            mBuyJewelBtnEventAy[i].GetComponent<UISprite>("Pic").LocalPostion(new Vector3(-284.596f, 47.56834f, -40f));
        }
    }
    /// <summary>
    /// 關閉首購廣告之首購儲值(MoreFull)
    /// </summary>
    public void CloseBanner()
    {
        // Mark 2 unset hides the template row, puts the banner at y -421.3353, and stacks rows 1..
        // at -651.3353, -781.3353 and so on, 130 apart.
        if (GMark.Is(GManData.mPlayer.KeepData.EverMark, 2) == false)
        {//沒看過廣告
            mBuyJewelBtnEventAy[0].gameObject.SetActive(false);
            mBannerBtnEvent.transform.parent.localPosition = new Vector3(0, -421.3353f, 0);

            for (int i = 1; i < mMaxCount; i++)
            {
                mBuyJewelBtnEventAy[i].LocalPostion(new Vector3(0, -651.3353f - 130 * (i - 1), 0));
            }
        }
        else
        {//看過廣告了
            // Mark 2 set hides the banner and stacks every row from y -281 (-281, -411, -541,
            // ...), then resets the drag panel so the list starts at the top.
            this.mBannerBtnEvent.transform.parent.gameObject.SetActive(false);
            mBuyJewelBtnEventAy[0].gameObject.SetActive(true);

            for (int i = 0; i < mMaxCount; i++)
            {
                mBuyJewelBtnEventAy[i].LocalPostion(new Vector3(0, -281f - 130 * i, 0));
            }
            mDragPanel.ResetPosition();
        }
    }

    /// <summary>
    /// 把字調成沒有"特"的
    /// </summary>
    public void CloseFirstRefill()
    {
        // When mark 1 is set, every row loses its two labels and their texts and switches to the
        // plain BigBtn frame.
        if (GMark.Is(GManData.mPlayer.KeepData.EverMark, 1) == true)
        { //看過廣告
            for (int i = 0; i < mMaxCount; i++)
            {
                mBuyJewelBtnEventAy[i].FindChild("Label_1").gameObject.SetActive(false);
                mBuyJewelBtnEventAy[i].FindChild("Label_2").gameObject.SetActive(false);
                mBuyJewelBtnEventAy[i].FindChild("Word_Label_1").gameObject.SetActive(false);
                mBuyJewelBtnEventAy[i].FindChild("Word_Label_2").gameObject.SetActive(false);
                mBuyJewelBtnEventAy[i].GetComponent<UISlicedSprite>("WoodFrame").spriteName = "BigBtn";
            }
        }

    }

    /// <summary>
    ///android pay
    /// </summary>
    public void Resend_Android(GooglePurchase purchase, bool iNotify)
    {
        // Goes through TJewelStoreManager.Self.mUI rather than this, so the manager must already
        // be loaded.
        MGameSys.DoStartCoroutine(TJewelStoreManager.Self.mUI.ProcessPurchase(purchase, iNotify));
    }

    public enum eAndroidBuyState
    {
        Start,
        InitIABComplete,
        InitIABFail,
        QueryComplete ,
        QueryFail ,
        ResendComfirmed ,
        ProcessPurchaseComplete ,
        ProcessPurchaseFail ,
        ComsumePurchaseComplete,
        ComsumePurchaseFail ,
    }
}
