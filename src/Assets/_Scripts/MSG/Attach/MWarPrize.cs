/*
 * Builds a vertical list of prize-box category buttons and shows how many boxes in each category
 * can be claimed. Init takes the template button at Frame/Frame, clones it for the remaining
 * slots, then sets each title and click area. ToWarPrizeInfo makes this the current screen and
 * loads mWarID from TFilePushWar for the player's NPID2. SetBoxNum reads the player's
 * PushMapTBoxMark bits against mWarID. A click passes the button's MItem.mID to
 * TWarPrizeDetailManager's screen and hides this one.
 */
using UnityEngine;

public class MWarPrize : MBaseUI

{
    // warPrizeBtnEvent陣列
    private UIButtonMessage[] mWarPrizeBtnEventAy;
    // 滑動視窗
    private UIDraggablePanel mDragPanel;
    // warPrizeBtn Item陣列
    private MItem[] mWarPrizeBtnAy;
    // 寶箱最大數量
    private int mMaxCount = 2;
    // 當前所有寶箱數量
    public byte mWarID;

    // Use this for initialization
    public void Init()
    {
        // Fetched first because BuildContent parents the cloned buttons under this panel; it is
        // disabled here, so dragging stays off unless something enables it again.
        mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");
        mDragPanel.enabled = false;
        //滑動視窗設為false
        //寶箱初始化
        mWarPrizeBtnEventAy = new UIButtonMessage[mMaxCount];
        mWarPrizeBtnAy = new MItem[mMaxCount];
        //戰慄試煉初始化
        mWarPrizeBtnEventAy[0] = this.AddComponent<UIButtonMessage>("Frame/Frame");
        mWarPrizeBtnEventAy[0].trigger = UIButtonMessage.Trigger.OnClick;
        mWarPrizeBtnEventAy[0].target = gameObject;
        mWarPrizeBtnEventAy[0].functionName = "WarPrizeDetailBtnEvent";
        // The MItem is added to the template before BuildContent clones it, so each clone already
        // carries one; the loop then overwrites its mID.
        mWarPrizeBtnAy[0] = mWarPrizeBtnEventAy[0].AddComponent<MItem>();
        mWarPrizeBtnAy[0].mID = 1;
        BuildContent();
        SetContent();
    }
    // 釋放記憶體
    public void Free()
    {
        Destroy(gameObject);
    }
    // Menu切換
    public void ToWarPrizeInfo()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
        TMainUIManger.Self.BackBtn("WarPrizeToLobby", gameObject, TUITextManager.Self.GetUIText(10066));
        // mWarID is compared with 1-based box numbers here in SetBoxNum and in
        // MWarPrizeDetail.SetBoxPic.
        mWarID = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID2).CBox;
        //顯示數量
        SetBoxNum(false);
    }
    //返回主大廳
    public void WarPrizeToLobby()
    {
        TMainUIManger.Self.mUI.ToLobby();
    }
    //建立UI內容
    void BuildContent()
    {
        
            // Starts at 1 because index 0 is the template; with mMaxCount 2, one clone is made,
            // placed 130 units below the template and given mID 2.
            for (int i = 1; i < mMaxCount; i++)
            {
                mWarPrizeBtnEventAy[i] = GBuild.BuildGameObject(mWarPrizeBtnEventAy[0].gameObject).GetComponent<UIButtonMessage>();
                mDragPanel.AddChild(mWarPrizeBtnEventAy[i].gameObject);
                mWarPrizeBtnEventAy[i].LocalScale(Vector3.one);
                mWarPrizeBtnEventAy[i].LocalPostion(new Vector3(0, -130 * i, 0));
                mWarPrizeBtnAy[i] = mWarPrizeBtnEventAy[i].GetComponent<MItem>();
                mWarPrizeBtnAy[i].mID = i + 1;
            }
    }
    //設定元件順序
    void SetContent()
    {
        mWarPrizeBtnEventAy[0].GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10258).ToHtmlColor("#ffff99");
            // Indexes slot 1 directly, so mMaxCount must stay at least 2.
            mWarPrizeBtnEventAy[1].GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(10259).ToHtmlColor("#ffff99");
      for (int i = 0; i < mMaxCount; i++)
        {
            mWarPrizeBtnEventAy[i].GetComponent<BoxCollider>().size = new Vector3(620f, 115f, 1f);
        }
    }
    //讀取寶箱詳細資料
    public void WarPrizeDetailBtnEvent(GameObject iObj)
    {
        if (iObj == null)
            return;
        MItem aItem = iObj.GetComponent<MItem>();
        // SetWarPrizeDetail must run before WarPrizeToDetail, because it sets the back-button text
        // that WarPrizeToDetail passes on.
        TWarPrizeDetailManager.Self.mUI.SetWarPrizeDetail((byte)aItem.mID);
        TWarPrizeDetailManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TWarPrizeDetailManager.Self.mUI.WarPrizeToDetail();
    }
    // 顯示寶箱數量
    public void SetBoxNum(bool iValue)
    {
            int aBoxCount;
            for (int i = 0; i < mMaxCount; i++)
            {
                aBoxCount = 0;
                mWarPrizeBtnEventAy[i].FindChild("NumFrame").gameObject.SetActive(iValue);
                mWarPrizeBtnEventAy[i].FindChild("Word_Num").gameObject.SetActive(iValue);
                if (!iValue)
                    continue;
                // Each slot covers five mark bits: for slot 1, j 2 tests bit 7 and counts it only
                // if box number 8 is within mWarID.
                for (int j = 0; j < 5; j++)
                {
                    // 數量顯示
                    if (GManData.mPlayer.PushMapTBoxMark.Is(j+i*5) && i * 5 + j + 1 <= mWarID)
                        aBoxCount++;
                }
                if (aBoxCount > 99)
                    mWarPrizeBtnEventAy[i].GetComponent<UILabel>("Word_Num").text = "N";
                else if (aBoxCount > 0)
                    mWarPrizeBtnEventAy[i].GetComponent<UILabel>("Word_Num").text = aBoxCount.ToString();
                else
                {
                    // With nothing to count, both count objects stay hidden even when iValue is
                    // true.
                    mWarPrizeBtnEventAy[i].FindChild("NumFrame").gameObject.SetActive(false);
                    mWarPrizeBtnEventAy[i].FindChild("Word_Num").gameObject.SetActive(false);
                }
            }
    }

}
