/*
 * Shows the five boxes of one category, lets the player claim a box, and offers a paid reset of a
 * category's boxes. SetWarPrizeDetail labels BoxBtn_1 to BoxBtn_5 from TFilePushWar entries. It
 * gives the buttons global box IDs, 1 to 5 or 6 to 10, and redraws each sprite through SetBoxPic.
 * SetBoxPic compares an ID with TWarPrizeManager's mWarID and with PushMapTBoxMark bit ID-1, the
 * same bits MWarPrize counts and MWarPrizeEnd clears. A click sends the box ID to the server. The
 * reset path runs through ResetBoxBtnEvent, then OnResetBox, then Rcv_ResetBox, which sets the
 * category's five bits.
 */
using UnityEngine;

public class MWarPrizeDetail : MBaseUI

{
    //寶箱超連接事件陣列
    private UIButtonMessage[] mDetailBtnEventAy;
    //寶箱超連接事件陣列
    private MItem[] mDetailBtnAy;
    //下一層按鈕文字
    private string BackBtnText;
    /// <summary>
    /// Five buttons per category; the ID arithmetic in SetWarPrizeDetail and SetBoxPic depends on
    /// this value.
    /// </summary>
    private int mMaxCount = 5;

    // Use this for initialization
    public void Init()
    {
        mDetailBtnEventAy = new UIButtonMessage[mMaxCount];
        mDetailBtnAy = new MItem[mMaxCount];

        for (int i = 0; i < mMaxCount; i++)
        {
            mDetailBtnEventAy[i] = this.AddComponent<UIButtonMessage>("BoxBtn_" + (1 + i));
            mDetailBtnEventAy[i].trigger = UIButtonMessage.Trigger.OnClick;
            mDetailBtnEventAy[i].target = gameObject;
            mDetailBtnEventAy[i].functionName = "GetPrizeBtnEvent";
            mDetailBtnAy[i] = mDetailBtnEventAy[i].AddComponent<MItem>();
            // Initial IDs 1 to 5 match category 1 until SetWarPrizeDetail reassigns them.
            mDetailBtnAy[i].mID = 1 + i;
        }
        this.GetComponent<TextMesh>("Word").text = TUITextManager.Self.GetUIText(10257).ToHtmlColor("#000000");
    }
    // 釋放記憶體
    public void Free()
    {
        Destroy(gameObject);
    }
    // Menu切換
    public void WarPrizeToDetail()
    {
        TWarPrizeDetailManager.Self.mUI.gameObject.SetActive(true);
        TMainUIManger.Self.mUI.mNowUI = this;
        // BackBtnText stays null until SetWarPrizeDetail has run; the second handler registered
        // here opens the reset flow in ResetBoxBtnEvent.
        TMainUIManger.Self.BackBtn("DetailToWarPrize", gameObject, BackBtnText, "ResetBoxBtnEvent", gameObject, TUITextManager.Self.GetUIText(10019), 0);
    }
    //返回上一層
    public void DetailToWarPrize()
    {
        TWarPrizeManager.Self.mUI.gameObject.SetActive(true);
        TWarPrizeDetailManager.Self.mUI.gameObject.SetActive(false);
        // Passes the list object and the name of its ToWarPrizeInfo method, which reloads mWarID
        // from the data file.
        TMainUIManger.Self.mUI.RetrunBack(TWarPrizeManager.Self.mUI.gameObject, "ToWarPrizeInfo");
    }
    // 設定warPrizeDetail的值
    public void SetWarPrizeDetail(byte iKind)
    {
            switch (iKind)
            {
                case 1:
                    this.GetComponent<TextMesh>("BoxBtn_1/Word").text =
                        TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40001).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_2/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40101).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_3/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40201).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_4/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40301).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_5/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40401).MWarNameID)
                       + TUITextManager.Self.GetUIText(10257);
                    break;
                case 2:
                    this.GetComponent<TextMesh>("BoxBtn_1/Word").text =
                TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40501).MWarNameID)
                + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_2/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40601).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_3/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40701).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_4/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40801).MWarNameID)
                        + TUITextManager.Self.GetUIText(10257);
                    this.GetComponent<TextMesh>("BoxBtn_5/Word").text = TUITextManager.Self.GetUIText(TFilePushWar.Self.mData.FindData(40901).MWarNameID)
                       + TUITextManager.Self.GetUIText(10257);
                    break;
                default: Debug.Log("SetWarPrizeDetail Error");
                    break;
            }
            for (int i = 0; i < mMaxCount; i++)
            {
                // Category 1 gives IDs 1 to 5 and category 2 gives IDs 6 to 10.
                mDetailBtnAy[i].mID = (iKind - 1) * 5 + 1 + i;
                SetBoxPic(mDetailBtnAy[i].mID);
            }
            switch (iKind)
            {
                case 1: BackBtnText = TUITextManager.Self.GetUIText(10258); break;
                case 2: BackBtnText = TUITextManager.Self.GetUIText(10259); break;
                // The default cases only log, so the labels and BackBtnText keep their previous
                // values.
                default: Debug.Log("設定錯誤:" + iKind); break;
            }
        }
    //設定寶箱圖示
    public void SetBoxPic(int mId)
    {
        ushort aUnLockID = TWarPrizeManager.Self.mUI.mWarID;
        // Maps a global ID to its slot: ID 7 becomes 6, then 1, the second button; only IDs 1 to
        // 10 land inside the array.
        int aBoxKind = mId - 1;
        if (aBoxKind > mMaxCount - 1)
            aBoxKind -= mMaxCount;
        byte aBoxPic = 1;
        // The fifth slot of each category uses the second box sprite family.
        if (aBoxKind == 4)
            aBoxPic = 2;
        // The lock test uses the slot's assigned mID, while the claim test uses bit mId-1. For ID
        // 8, mWarID 7 gives _1; mWarID 9 with bit 7 set gives _2; otherwise _3.
        if (mDetailBtnAy[aBoxKind].mID > aUnLockID)
            mDetailBtnEventAy[aBoxKind].GetComponent<UISprite>("Box").spriteName = "Box_" + aBoxPic + "_1";
        else if (GManData.mPlayer.PushMapTBoxMark.Is(mId - 1))
            mDetailBtnEventAy[aBoxKind].GetComponent<UISprite>("Box").spriteName = "Box_" + aBoxPic + "_2";
        else
            mDetailBtnEventAy[aBoxKind].GetComponent<UISprite>("Box").spriteName = "Box_" + aBoxPic + "_3";
    }
    //選擇寶箱後開啟要求後台將獎勵寶箱獲得的物品
    public void GetPrizeBtnEvent(GameObject iObj)
    {
        if (iObj == null)
            return;
        MItem aItem = iObj.GetComponent<MItem>();
        // mID holds the global box ID, 1 to 10, as set by SetWarPrizeDetail.
        GMsgStore.Send_GetPrizeBox_Msg((byte)aItem.mID);
    }
    //重置寶箱按鈕事件
    public void ResetBoxBtnEvent()
    {
        // The limit is indexed by KeepData.VIP, which must be 0 to 10: VIP 0 allows 1 reset, VIP 6
        // allows 4, and VIP 8 to 10 allow 6.
        byte[] aResetBoxAy = { 1, 1, 2, 2, 3, 3, 4, 5, 6, 6, 6 };
        int aMaxResetBoxCount = aResetBoxAy[(int)(GManData.mPlayer.KeepData.VIP)];
        // Example: VIP 3 gives a limit of 2; with RFCTN 1 the residue is 1, and the two-button box
        // quotes a cost of 50.
        int aResidueCBox = aMaxResetBoxCount - GManData.mPlayer.RFCTN;
        if (GManData.mPlayer.RFCTN < aMaxResetBoxCount)
        {
            TInfoBoxData aBoxData;
            aBoxData.BoxType = eBoxType.TwoBtn;
            aBoxData.OkText = TUITextManager.Self.GetUIText(100001);
            aBoxData.CancelText = TUITextManager.Self.GetUIText(100002);
            aBoxData.TitleText = string.Empty;
            aBoxData.IsTitle = true;
            aBoxData.IsBlack = true;
            aBoxData.IsTextMiddle = false;
            aBoxData.ContentText = string.Empty;
            aBoxData.CancelEvent = OnMsgBoxOk;
            aBoxData.TitleText = TUITextManager.Self.GetUIText(10104);
            aBoxData.ContentText = string.Format(TUITextManager.Self.GetUIText(200141), GManData.mPlayer.RFCTN, aResidueCBox, GetResetBoxCost());
            // Only the OK button starts a purchase, through OnResetBox; cancelling calls
            // OnMsgBoxOk, which does nothing.
            aBoxData.OkEvent = OnResetBox;
            MInfoBox.Self.ShowBox(aBoxData);
        }
        else
        {
            // At or over the limit, a one-button notice with no handlers is shown, and the residue
            // passed is zero or negative.
            TInfoBoxData aBoxData;
            aBoxData.BoxType = eBoxType.OnlyBtn;
            aBoxData.OkText = TUITextManager.Self.GetUIText(100001);
            aBoxData.CancelText = TUITextManager.Self.GetUIText(100002);
            aBoxData.TitleText = string.Empty;
            aBoxData.IsTitle = true;
            aBoxData.IsBlack = true;
            aBoxData.IsTextMiddle = false;
            aBoxData.ContentText = string.Empty;
            aBoxData.CancelEvent = null;
            aBoxData.TitleText = TUITextManager.Self.GetUIText(10104);
            aBoxData.ContentText = string.Format(TUITextManager.Self.GetUIText(200359), GManData.mPlayer.RFCTN, aResidueCBox);
            aBoxData.OkEvent = null;
            MInfoBox.Self.ShowBox(aBoxData);
        }


    }
    //取得重置費用
    public int GetResetBoxCost()
    {
        int aCost;
        // Indexed by RFCTN; ResetBoxBtnEvent calls this only while RFCTN is below a limit of at
        // most 6, so the index stays within 0 to 5.
        ushort[] resetBoxCost = { 0, 50, 80, 120, 170, 230 };
        aCost = resetBoxCost[(int)(GManData.mPlayer.RFCTN)];
        return aCost;
    }
    //確定購買重置的箱子
    public void OnResetBox()
    {
        // Slot 0 holds ID 1 only while category 1 is shown, so store item 7 resets the first
        // category and item 8 the second.
        if (mDetailBtnAy[0].mID == 1)
            GMsgStore.Send_StoreBuy_Msg(7);
        else
            GMsgStore.Send_StoreBuy_Msg(8);
    }
    //不購買重置箱子
    public void OnMsgBoxOk()
    {
  
    }
    //購買重置箱子後顯示的效果
    public void Rcv_ResetBox(byte iKind)
    {
        // Kind 7 sets bits 0 to 4 and redraws IDs 1 to 5; kind 8 sets bits 5 to 9 and redraws IDs
        // 6 to 10; any other kind changes nothing.
        switch (iKind)
        {
            case 7:
                for (int i = 0; i < mMaxCount; i++)
                {
                    GMark.Is(ref GManData.mPlayer.PushMapTBoxMark, i, true);
                    SetBoxPic(i + 1);
                }
                break;
            case 8:
                for (int i = 0; i < mMaxCount; i++)
                {
                    GMark.Is(ref GManData.mPlayer.PushMapTBoxMark, i + mMaxCount, true);
                    SetBoxPic(i + 1 + mMaxCount);
                }
                break;

        }
    }
    //已開啟寶箱數量
    public void SetBoxNum()
    {
        // Counts set mark bits 0 to 4 into a local variable.
        int aUntakeCount = 0;
        for (int i = 0; i < mMaxCount; i++)
        {
            if (GManData.mPlayer.PushMapTBoxMark.Is(i))
                aUntakeCount++;

        }
    }

}
