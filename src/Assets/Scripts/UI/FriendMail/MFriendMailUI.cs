/*
 * Shows pending friend requests from GManData.mFriendAskData as a scrolling list, one row per
 * request, built by cloning a template row from the prefab. Init labels the template, wires its
 * Add and Refuse buttons to this object, and builds rows if any requests exist. Show does not
 * display anything itself; it asks the server for friend-request data, and SetContent later fills
 * the rows, loads each row's monster picture in turn, and finally calls base.Show. The button
 * handlers store the clicked row's index in mSelectIndex, which the Send_ methods read once
 * RetrunBack invokes them by name.
 */
using UnityEngine;
using System.Collections;
using System.Timers;
using System;

public class MFriendMailUI : MBaseUI
{
    /// <summary>
    /// Indexed directly by a monster's EME value in SetContent, so that value must lie between 0
    /// and 5; slot 0 leaves the mark sprite name empty.
    /// </summary>
    private string[] mMarkEMEAy = { string.Empty, "MarkGreen", "MarkFire", "MarkWater", "MarkDark", "MarkLight" };

    /// <summary>
    /// Index into GManData.mFriendAskData of the row whose button was last clicked;
    /// Send_ReplyBeFriend_Msg and Send_RefuseBeFriend_Msg read it later.
    /// </summary>
    public int mSelectIndex;
    /// <summary>
    /// Slot 0 is the template row from the prefab and the others are its clones. BuildContent only
    /// ever grows this array, so it can hold more rows than there are current requests.
    /// </summary>
    private MItem[] mFiendItemAy;
    private MItem[] mMailItemAy;
    private UIDraggablePanel mDragPanel;
    private UILabel mFriendNum;
    /// <summary>
    /// Request count at the last BuildContent; rows at or beyond this index stay hidden after
    /// SetContent.
    /// </summary>
    private int mMaxCount;
    /// <summary>
    /// Parallel to mFiendItemAy: the "Soldier" child of each row that receives the monster picture.
    /// </summary>
    private GameObject[] mSoldierObjAy;

    /// <summary>
    /// Set by RefreshBtnEvent and cleared at the end of SetContent. While set, further refreshes
    /// are ignored, and SetContent skips registering the back button again.
    /// </summary>
    private bool mRebuilding = false;

    void Update()
    {
        if (mFiendItemAy == null)
        {
            return;
        }
        // Culling runs only while the panel's local y lies between 155 and 193 + 155 * (Count -
        // 5). With 8 requests the upper bound is 658. With 3 requests it is -117, so the check
        // never passes and rows are never culled.
        if (mDragPanel.transform.localPosition.y < 155)
        {
            return;
        }
        if (mDragPanel.transform.localPosition.y > (193 + 155 * (GManData.mFriendAskData.Count - 5)))
        {
            return;
        }
        for (int i = 0; i < mFiendItemAy.Length; i++)
        { 
            // A row outside the world-space band of about -0.87 to 1.02, or one whose MItem is
            // disabled, is deactivated. Any other row is reactivated.
            if ((mFiendItemAy[i].transform.position.y > 1.0189875f) || (mFiendItemAy[i].transform.position.y < -0.869942f) || !mFiendItemAy[i].enabled)
            {
                mFiendItemAy[i].gameObject.SetActive(false);
            }
            else
            {
                mFiendItemAy[i].gameObject.SetActive(true);
            }
        }
    }

    public void Init()
    {
        TextMesh aAddWord = this.GetComponent<TextMesh>("Frame/Frame_Friend/AddBtn/Word");
        TDynamicTextManager.Self.AddFont(aAddWord);
        aAddWord.text = TUITextManager.Self.GetUIText(200266);

        TextMesh aRefusetWord = this.GetComponent<TextMesh>("Frame/Frame_Friend/RefuseBtn/Word");
        TDynamicTextManager.Self.AddFont(aRefusetWord);
        aRefusetWord.text = TUITextManager.Self.GetUIText(200265);

        TextMesh aRankWord = this.GetComponent<TextMesh>("Frame/Frame_Friend/Word_Rank");
        TDynamicTextManager.Self.AddFont(aRankWord);
        aRankWord.text = TUITextManager.Self.GetUIText(200162).ToHtmlColor("#66ffFF") + ":".ToHtmlColor("#66ffFF");

        TextMesh aIDWord = this.GetComponent<TextMesh>("Frame/Frame_Friend/Word_Friend");
        TDynamicTextManager.Self.AddFont(aIDWord);
        aIDWord.text = TUITextManager.Self.GetUIText(200267).ToHtmlColor("#99CCff");
        aIDWord.gameObject.SetActive(false);

        UILabel aBaseWord = this.GetComponent<UILabel>("Word_Info_1");
        aBaseWord.text = TUITextManager.Self.GetUIText(10005);
        aBaseWord.gameObject.SetActive(false);

        UISprite aSpriteFriend = this.GetComponent<UISprite>("Frame/Frame_Friend/FriendIcon");
        aSpriteFriend.gameObject.SetActive(false);

        mFriendNum = this.GetComponent<UILabel>("Word_Info_2");
        mFriendNum.gameObject.SetActive(false);

        mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");

        // The mail row template is kept only as a component and hidden; this screen lists friend
        // requests only.
        mMailItemAy = new MItem[1];
        mMailItemAy[0] = this.AddComponent<MItem>("Frame/Frame_Mail");
        mMailItemAy[0].gameObject.SetActive(false);

        mFiendItemAy = new MItem[1];
        mFiendItemAy[0] = this.AddComponent<MItem>("Frame/Frame_Friend");
        mFiendItemAy[0].mIdx = 0;

        mSoldierObjAy = new GameObject[1];

        // The buttons send their message to this object, so AddBtnEvent and RefuseBtnEvent receive
        // the clicked button's GameObject and find the row through its parent.
        UIButtonMessage aAddBtn = mFiendItemAy[0].AddComponent<UIButtonMessage>("AddBtn");
        aAddBtn.target = gameObject;
        aAddBtn.trigger = UIButtonMessage.Trigger.OnClick;
        aAddBtn.functionName = "AddBtnEvent";

        UIButtonMessage aRefuseBtn = mFiendItemAy[0].AddComponent<UIButtonMessage>("RefuseBtn");
        aRefuseBtn.target = gameObject;
        aRefuseBtn.trigger = UIButtonMessage.Trigger.OnClick;
        aRefuseBtn.functionName = "RefuseBtnEvent";

        // With no requests, the template row is hidden and no clones are built.
        if (GManData.mFriendAskData.Count == 0)
        {
            this.FindChild("Frame/Frame_Friend").gameObject.SetActive(false);
        }
        else
        {
            BuildContent();
        }
    }

    public void Free()
    {
       Destroy(gameObject);
    }
    public void ToFriendMail()
    {
        // Registers this screen as the current UI before requesting data, because Show only sends
        // the request.
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
    }

    public void FriendMailToFriendMenu()
    {
        TFriendMenuManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendMenuManager.Self.mUI.gameObject, "ToFriendMenu");
    }

    /// <summary>
    /// Overridden so that opening the screen fetches fresh FRIENDASK data first; base.Show runs at
    /// the end of SetContent.
    /// </summary>
    public override void Show()
    {
        GMsgCommon.Send_GetPlayerData_Msg((ushort)TSubMsgCommonData.EGETPLAYERDATA.FRIENDASK);
    }

    /// <summary>
    /// Grows both arrays to the request count, clones the template for each empty slot, and places
    /// row i at y = -155 * i. For example, row 3 sits at -465. If the count is 0, both loops are
    /// skipped.
    /// </summary>
    private void BuildContent()
    {
        mMaxCount = GManData.mFriendAskData.Count;

        if (mFiendItemAy.Length < GManData.mFriendAskData.Count)
        {
            Array.Resize<MItem>(ref mFiendItemAy, mMaxCount);
            Array.Resize<GameObject>(ref mSoldierObjAy, mMaxCount);
        }

        // Starts at 1 because slot 0 is the template itself.
        for (int i = 1; i < mMaxCount; i++)
        {
            if (mFiendItemAy[i] == null)
            {
                mFiendItemAy[i] = GBuild.BuildGameObject(mFiendItemAy[0].gameObject).GetComponent<MItem>();
                mDragPanel.AddChild(mFiendItemAy[i].gameObject);
            }
        }
        for (int i = 0; i < mMaxCount; i++)
        {
            mFiendItemAy[i].LocalScale(Vector3.one);
            mFiendItemAy[i].LocalPostion(new Vector3(0, -155 * i));
            mFiendItemAy[i].mIdx = i;

            // A row keeps its "Soldier" holder across rebuilds, so the holder is created only the
            // first time and is looked up again afterwards.
            if (mFiendItemAy[i].FindChild("Soldier") == null)
            {
                mSoldierObjAy[i] = new GameObject("Soldier");
                mFiendItemAy[i].AddChild(mSoldierObjAy[i]);

                mSoldierObjAy[i].LocalScale(Vector3.one);
                mSoldierObjAy[i].LocalPostion(new Vector3(-228.2175f, -25.68539f, 0f));
            }
            else
            {
                mSoldierObjAy[i] = mFiendItemAy[i].FindChild("Soldier").gameObject;
            }
            
        }
    }

    /// <summary>
    /// Hides every existing row first, so rows beyond a smaller new count stay hidden.
    /// TConnectManager is opened with true at the start and with false once every row is filled.
    /// </summary>
    public IEnumerator SetContent()
    {
        TConnectManager.Self.Open(true, 1);

        for (int i = 0; i < mFiendItemAy.Length; i++)
        {
            mFiendItemAy[i].gameObject.SetActive(false);
        }

        BuildContent();

        for (int i = 0; i < mMaxCount; i++)
        {
            TextMesh aTextMesh = mFiendItemAy[i].GetComponent<TextMesh>("Word_PlayerName");
            TDynamicTextManager.Self.AddFont(aTextMesh);
            aTextMesh.gameObject.LocalPostion(new Vector3(-134.8885f, 35.33208f, 8.436882f));
            aTextMesh.text = GManData.mFriendAskData[i].Name.ToString();

            TextMesh aText = mFiendItemAy[i].GetComponent<TextMesh>("Word_Rank_Num");
            aText.text = GManData.mFriendAskData[i].LV.ToString().ToHtmlColor("#66ffFF");
            TDynamicTextManager.Self.AddFont(aText);

            aText = mFiendItemAy[i].GetComponent<TextMesh>("Word_Time");
            aText.text = (TUITextManager.Self.GetUIText(200268) + ":").ToHtmlColor("#FFFF99");
            TDynamicTextManager.Self.AddFont(aText);

            // Elapsed time since the requester was last active, shown in its largest whole unit.
            // For example, 30 hours gives TotalDays 1.25, so Days = 1 is shown. 90 minutes gives
            // TotalHours 1.5, so Hours = 1 is shown. Anything up to one minute is shown as 1 with
            // the minute text.
            TimeSpan aOnlineTime = GManData.mSeverTime.DotNETDateTime - GManData.mFriendAskData[i].LastT.DotNETDateTime;
            aText = mFiendItemAy[i].GetComponent<TextMesh>("Word_Time_Num");
            TDynamicTextManager.Self.AddFont(aText);
            if (aOnlineTime.TotalDays > 1)
            {
                aText.text = "<color=#FFFF99>" + aOnlineTime.Days + TUITextManager.Self.GetUIText(200164) + "</color>";
            }
            else if (aOnlineTime.TotalHours > 1)
            {
                aText.text = "<color=#FFFF99>" + aOnlineTime.Hours + TUITextManager.Self.GetUIText(200030) + "</color>";
            }
            else if (aOnlineTime.TotalMinutes > 1)
            {
                aText.text = "<color=#FFFF99>" + aOnlineTime.Minutes + TUITextManager.Self.GetUIText(200269) + "</color>";
            }
            else
            {
                aText.text = "<color=#FFFF99>" + 1 + TUITextManager.Self.GetUIText(200269) + "</color>";
            }

            UISprite aMarkPic = mFiendItemAy[i].GetComponent<UISprite>("Mark");
            
            int aMarkEme = TFileMonster.Self.mMonster.FindData(GManData.mFriendAskData[i].MID).EME;
            aMarkPic.spriteName = mMarkEMEAy[aMarkEme];

            // Waits for each row's monster picture before activating that row, so rows appear one
            // at a time.
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierObjAy[i], (int)GManData.mFriendAskData[i].MID, false, true, GManData.mFriendAskData[i].MLV));
            mFiendItemAy[i].gameObject.SetActive(true);
            
        }

        // Dragging is allowed only with 4 or more rows. With fewer rows the panel is reset to its
        // start position and locked.
        if (mMaxCount >= 4)
        {
            mDragPanel.enabled = true;
        }
        else
        {
            mDragPanel.ResetPosition();
            mDragPanel.enabled = false;
        }

        TConnectManager.Self.Open(false, 1);

        // The back and refresh buttons are registered only on a normal open, not after a refresh.
        if (mRebuilding == false)
        {
            TMainUIManger.Self.BackBtn("FriendMailToFriendMenu", gameObject, TUITextManager.Self.GetUIText(200171), "RefreshBtnEvent", gameObject, TUITextManager.Self.GetUIText(200430), 0);
        }
        mRebuilding = false;

        base.Show();
    }

    private void AddBtnEvent(GameObject iBtnObj)
    {
        // The button is a direct child of its row, so the parent carries the MItem whose mIdx was
        // set in BuildContent.
        MItem aItem = iBtnObj.transform.parent.GetComponent<MItem>();
        mSelectIndex = aItem.mIdx;
        UnShow(true);
        // Passes the name of the method to run, Send_ReplyBeFriend_Msg, to RetrunBack together
        // with this object.
        TMainUIManger.Self.mUI.RetrunBack(gameObject, "Send_ReplyBeFriend_Msg");
    }

    private void Send_ReplyBeFriend_Msg()
    {
        // Both send methods use the same message for the selected request; the second argument is
        // 1 on the add path and 2 on the refuse path.
        GMsgFriend.Send_ReplyBeFriend_Msg((uint)GManData.mFriendAskData[this.mSelectIndex].ManID, 1);
    }

    private void Send_RefuseBeFriend_Msg()
    {
        GMsgFriend.Send_ReplyBeFriend_Msg((uint)GManData.mFriendAskData[this.mSelectIndex].ManID, 2);
    }
    private void RefuseBtnEvent(GameObject iBtnObj)
    {
        MItem aItem = iBtnObj.transform.parent.GetComponent<MItem>();
        mSelectIndex = aItem.mIdx;
        UnShow(true);
        TMainUIManger.Self.mUI.RetrunBack(gameObject, "Send_RefuseBeFriend_Msg");
    }

    public void RefreshBtnEvent()
    {
        // Ignores repeat presses until SetContent clears mRebuilding.
        if (mRebuilding == true)
        {
            return;
        }

        mRebuilding = true;
        GMsgCommon.Send_GetPlayerData_Msg((ushort)TSubMsgCommonData.EGETPLAYERDATA.FRIENDLIST);
    }
}
