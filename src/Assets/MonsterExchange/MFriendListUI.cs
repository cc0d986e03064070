/*
 * Shows a scrolling list of the player's friends from GManData.mFriendData, one row per friend.
 * Init sets up the template row "Frame/Frame" once, with its labels, Delete and Chat buttons and
 * an extra simulated-PVP button. BuildContent then builds the other rows from that template and
 * lays them out. RefreshList is a coroutine that fills each row's name, level, mark sprite and
 * monster picture, and shows each row only after its picture has loaded. Button handlers find
 * their row through the MItem on the button's parent, and use its mIdx to index mFriendData.
 * Update hides rows outside a fixed vertical band while the panel scrolls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MFriendListUI : MBaseUI
{
    /// <summary>
    /// Row components. Index 0 is the template, and entry i shows mFriendData[i] once BuildContent
    /// has run.
    /// </summary>
    private MItem[] tmpFrame;

    /// <summary>
    /// Indexed by the monster's EME value in RefreshList. Valid indices are 0 to 5, and 0 gives an
    /// empty sprite name.
    /// </summary>
    private readonly string[] mMarkEMEAy = new string[] {
        string.Empty,
        "MarkGreen",
        "MarkFire",
        "MarkWater",
        "MarkDark",
        "MarkLight",
    };

    private UIDraggablePanel mDragPanel;

    private float mRangeLimit;

    string mChatName;

    /// <summary>
    /// Number of rows in use, set by BuildContent from the friend count. It can be smaller than
    /// tmpFrame.Length, because the arrays only grow.
    /// </summary>
    private int mMaxCount = 0;

    /// <summary>
    /// Parallel to tmpFrame: entry i is row i's "Soldier" child, where the monster picture is
    /// drawn.
    /// </summary>
    GameObject[] mSoldierObjAy;

    /// <summary>
    /// Set by DelBtnEvent and read later by Send_DelFriend_Msg.
    /// </summary>
    public int mSelectIndex;

    /// <summary>
    /// mRebuilding blocks RefreshBtnEvent from sending again. mRebuilding2 makes a second
    /// RefreshList exit at once while one is running. RefreshList clears both only when it
    /// finishes.
    /// </summary>
    bool mRebuilding;
    bool mRebuilding2;

    private Vector3 mOriPos;

    /// <summary>
    /// Toggles rows only while the panel's local y is between 155 and 193 + 155 * (count - 5). With
    /// 8 friends that range is 155 to 658. With fewer than 5 friends the upper bound falls below
    /// 155, so no toggling happens. For example, 4 friends gives 38.
    /// </summary>
    private void Update()
    {
        if (tmpFrame == null)
        {
            return;
        }

        if (mDragPanel.transform.localPosition.y < 155)
        {
            return;
        }

        if (mDragPanel.transform.localPosition.y > (193 + 155 * (GManData.mFriendData.Count - 5)))
        {
            return;
        }

        for (int i = 0; i < tmpFrame.Length; i++)
        {
            // Rows whose world y lies outside the fixed band, or whose MItem is disabled, are
            // deactivated. All others are activated.
            if (tmpFrame[i].transform.position.y > 1.0043625f || tmpFrame[i].transform.position.y < -1.073932f || !(tmpFrame[i].enabled))
            {
                tmpFrame[i].gameObject.SetActive(false);
            }
            else
            {
                tmpFrame[i].gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Configures only tmpFrame[0]. It must run before BuildContent, which builds the other rows
    /// from this template.
    /// </summary>
    public void Init()
    {
        mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");

        // Both arrays start at length 1, holding only the template row.
        mSoldierObjAy = new GameObject[1];
        tmpFrame = new MItem[1];
        tmpFrame[0] = this.AddComponent<MItem>("Frame/Frame");
        tmpFrame[0].mIdx = 0;
        tmpFrame[0].gameObject.SetActive(false);

        Extension.FindChild(tmpFrame[0], "Word_PlayerTitle").gameObject.SetActive(false);
        Extension.FindChild(tmpFrame[0], "Word_Point").gameObject.SetActive(false);
        Extension.FindChild(tmpFrame[0], "Word_Point_Num").gameObject.SetActive(false);

        TextMesh aTextMesh = tmpFrame[0].GetComponent<TextMesh>("Word_Rank");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = (TUITextManager.Self.GetUIText (200162) + ":").ToHtmlColor ("#66ffFF");

        aTextMesh = tmpFrame[0].GetComponent<TextMesh>("ChatBtn/Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (200272);

        aTextMesh = tmpFrame[0].GetComponent<TextMesh>("DelBtn/Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (200270);

        this.GetComponent<UILabel>("Word_Info_1").text = TUITextManager.Self.GetUIText (200267);

        UIButtonMessage aBtnEvent = tmpFrame[0].AddComponent<UIButtonMessage>("DelBtn");
        aBtnEvent.target = gameObject;
        aBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        aBtnEvent.functionName = "DelBtnEvent";
        aBtnEvent.LocalPostion(new Vector3(-16.0f, -41.16032f, -22.0405f));
        aBtnEvent.GetComponent<BoxCollider>().size = new Vector3(120, 90, 1);
        aBtnEvent.GetComponent<UIButtonOffset>().enabled = false;
        UISlicedSprite tButton = aBtnEvent.GetComponent<UISlicedSprite>("Background");
        tButton.LocalScale(new Vector3(130, 80, 1));

        aBtnEvent = tmpFrame[0].AddComponent<UIButtonMessage>("ChatBtn");
        aBtnEvent.target = gameObject;
        aBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        aBtnEvent.functionName = "ToChatUIBtnEvent";
        aBtnEvent.LocalPostion(new Vector3(105, -41.16032f, -22.0405f));
        aBtnEvent.GetComponent<BoxCollider>().size = new Vector3(120, 90, 1);
        aBtnEvent.GetComponent<UIButtonOffset>().enabled = false;
        tButton = aBtnEvent.GetComponent<UISlicedSprite>("Background");
        tButton.LocalScale(new Vector3(130, 80, 1));

        // pvp按钮及模拟
        UIButtonMessage tPVPBtn = GBuild.BuildGameObject(aBtnEvent.gameObject).GetComponent<UIButtonMessage>();
        // This button is built from the chat button object just configured. It therefore gets its
        // own parent, name, handler, position, collider and label here.
        tPVPBtn.transform.parent = tmpFrame[0].transform;
        tPVPBtn.LocalScale(Vector3.one);
        tPVPBtn.gameObject.name = "SimulatePVPBtn";
        tPVPBtn.target = gameObject;
        tPVPBtn.trigger = UIButtonMessage.Trigger.OnClick;
        tPVPBtn.functionName = "SimulatePVPBtnEvent";
        tPVPBtn.LocalPostion(new Vector3(226, -41.16032f, -22.0405f));
        tPVPBtn.GetComponent<BoxCollider>().size = new Vector3(120, 90, 1);
        tPVPBtn.GetComponent<UIButtonOffset>().enabled = false;
        tButton = tPVPBtn.GetComponent<UISlicedSprite>("Background");
        tButton.LocalScale(new Vector3(130, 80, 1));

        aTextMesh = tPVPBtn.GetComponent<TextMesh>("Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(200441);


        // With no friends, the template row is hidden and BuildContent is skipped, so mMaxCount
        // stays 0.
        if (GManData.mFriendData.Count == 0)
        {
            this.FindChild("Frame/Frame").gameObject.SetActive(false);
            return;
        }
        BuildContent();
    }

    /// <summary>
    /// Grows both arrays to the friend count and builds missing rows from index 1 upward into the
    /// drag panel. It then places every used row at y = -155 * i and records mIdx. For example, 3
    /// friends give rows at 0, -155 and -310.
    /// </summary>
    private void BuildContent()
    {
        mMaxCount = GManData.mFriendData.Count;
        if (mMaxCount > tmpFrame.Length)
        {
            System.Array.Resize(ref tmpFrame, mMaxCount);

            System.Array.Resize(ref mSoldierObjAy, mMaxCount);
        }

        for (int i = 1; i < mMaxCount; i++)
        {
            if (tmpFrame[i] == null)
            {
                tmpFrame[i] = GBuild.BuildGameObject(tmpFrame[0].gameObject).GetComponent<MItem>();
                mDragPanel.AddChild(tmpFrame[i].gameObject);
            }
        }
        for (int i = 0; i < mMaxCount; i++)
        {
            tmpFrame[i].LocalPostion(new Vector3(0, -155 * i, 0));
            tmpFrame[i].LocalScale(Vector3.one);
            tmpFrame[i].mIdx = i;

            // Reuses an existing Soldier child, so repeated rebuilds do not stack holders on a
            // row.
            if (tmpFrame[i].FindChild("Soldier") == null)
            {
                mSoldierObjAy[i] = new GameObject("Soldier");
                tmpFrame[i].AddChild(mSoldierObjAy[i]);
                mSoldierObjAy[i].LocalScale(Vector3.one);
                mSoldierObjAy[i].LocalPostion(new Vector3(-228.2175f, -25.68539f, 0));
            }
            else
            {
                mSoldierObjAy[i] = tmpFrame[i].FindChild("Soldier").gameObject;
            }
        }
    }

    /// <summary>
    /// Hides every row, re-runs the layout, then fills and shows rows one at a time.
    /// </summary>
    public IEnumerator RefreshList()
    {
        if (mRebuilding2)
        {
            yield break;
        }
        mRebuilding2 = true;

        for (int i = 0; i < tmpFrame.Length; i++)
        {
            tmpFrame[i].gameObject.SetActive(false);
        }

        BuildContent();

        for (int i = 0; i < mMaxCount; i++)
        {
            TFMonsterData MData = GManData.mFriendData[i].FMonster;
            TFightFriendData FData = GManData.mFriendData[i].Friend;

            TextMesh aTextMesh = tmpFrame[i].GetComponent<TextMesh>("Word_PlayerName");
            TDynamicTextManager.Self.AddFont(aTextMesh);
            aTextMesh.text = FData.Name.ToString();
            // Stores the name on the row so ToChatUIBtnEvent can read it back.
            tmpFrame[i].mFuntionName = FData.Name.ToString();

            TextMesh aText = tmpFrame[i].GetComponent<TextMesh>("Word_Rank_Num");
            TDynamicTextManager.Self.AddFont(aText);
            aText.text = FData.LV.ToString().ToHtmlColor("#66ffFF");

            UISprite aMarkPic = tmpFrame[i].GetComponent<UISprite>("Mark");

            int aMarkEme = TFileMonster.Self.mMonster.FindData(MData.ID).EME;
            // The EME value comes from the monster table, looked up by the friend monster's ID.
            aMarkPic.spriteName = mMarkEMEAy[aMarkEme];

            Debug.Log(MData.Mark);
            // Waits for the picture coroutine to finish before the row is activated.
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSoldierObjAy[i], MData.ID, true, true, MData.LV, MData.Mark));
            tmpFrame[i].gameObject.SetActive(true);
        }

        // Shows the count as "used/max". For example, 3 friends with MaxFNum 20 shows "3/20".
        this.GetComponent<UILabel>("Word_Info_2").text = mMaxCount.ToString() + "/" + GManData.mPlayer.MaxFNum.ToString();

        // If bIsPVPFight is still set, this clears it and mPVPKind, resets the main UI buttons,
        // and hides NPCs when MNpcManager exists.
        if (GManData.bIsPVPFight)
        {
            GManData.bIsPVPFight = false;
            GManData.mPVPKind = 0;
            TMainUIManger.Self.mUI.RightTopThreeBtn(false);
            TMainUIManger.Self.mUI.SwitchAllBtn(true);
            //隐藏所有 怪守护npc
            if (MNpcManager.Self != null)
            {
                MNpcManager.Self.Visible(false);
            }
        }

        // With fewer than 4 friends, the panel snaps back to its start and dragging is disabled
        // when the contents fit.
        if (GManData.mFriendData.Count < 4)
        {
            mDragPanel.ResetPosition();
            mDragPanel.disableDragIfFits = true;
        }
        else
        {
            mDragPanel.disableDragIfFits = false;
        }
        mRebuilding = false;
        mRebuilding2 = false;
    }

    /// <summary>
    /// Does not rebuild the list itself. It sends GetPlayerData_Msg(5) and ignores further clicks
    /// until RefreshList clears mRebuilding.
    /// </summary>
    public void RefreshBtnEvent()
    {
        if (mRebuilding)
        {
            return;
        }

        mRebuilding = true;
        GMsgCommon.Send_GetPlayerData_Msg(5);
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Records the clicked row's index and hides the list. It then gives RetrunBack this object and
    /// the method name "Send_DelFriend_Msg", so that method is reached only by name.
    /// </summary>
    private void DelBtnEvent(GameObject iBtnObj)
    {
        MItem tMItem = iBtnObj.transform.parent.GetComponent<MItem>();
        mSelectIndex = tMItem.mIdx;

        UnShow(true);
        TMainUIManger.Self.mUI.RetrunBack(gameObject, "Send_DelFriend_Msg");
    }

    /// <summary>
    /// Reads mFriendData at the index saved at click time. The list therefore needs to keep the
    /// same order until this runs.
    /// </summary>
    private void Send_DelFriend_Msg()
    {
        TFMonsterInfoData tInfo = GManData.mFriendData[mSelectIndex];

        GMsgFriend.Send_DelFriend_Msg(tInfo.Friend.ManID);
    }

    /// <summary>
    /// Makes this the current UI and requests player data with 3. The back button calls
    /// FriendListToFriendMenu, and the second button calls RefreshBtnEvent on this object.
    /// </summary>
    public void ToFriendList()
    {
        TMainUIManger.Self.mUI.mNowUI = this;

        GMsgCommon.Send_GetPlayerData_Msg(3);
        TMainUIManger.Self.BackBtn("FriendListToFriendMenu", gameObject, TUITextManager.Self.GetUIText (10056), "RefreshBtnEvent", gameObject, TUITextManager.Self.GetUIText (200430), 0);
        Show();
    }

    /// <summary>
    /// Activates the friend menu before hiding this list, then hands the menu to RetrunBack with
    /// "ToFriendMenu".
    /// </summary>
    public void FriendListToFriendMenu()
    {
        TFriendMenuManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendMenuManager.Self.mUI.gameObject, "ToFriendMenu");
    }

    /// <summary>
    /// Copies the row's stored name while dropping '\0' characters. If TChatMgr has not been
    /// created, it builds the chat first; otherwise it opens the private chat directly.
    /// </summary>
    private void ToChatUIBtnEvent(GameObject iObj)
    {
        if (iObj == null)
        {
            return;
        }

        char[] tNameAy = iObj.transform.parent.gameObject.GetComponent<MItem>().mFuntionName.ToCharArray();
        mChatName = string.Empty;
        for (int i = 0; i < tNameAy.Length; i++)
        {
            if (tNameAy[i] != 0)
            {
                mChatName += tNameAy[i];
            }
        }

        if (TChatMgr.Self == null)
        {
            MGameSys.DoStartCoroutine(BuildChatUI());
        }
        else
        {
            OpenChatUI(mChatName);
        }
    }

    /// <summary>
    /// Reads mChatName only after TChatMgr.Init finishes. A second chat click during init therefore
    /// changes which name is opened.
    /// </summary>
    private IEnumerator BuildChatUI()
    {
        TConnectManager.Self.Open(true, 1);
        yield return MGameSys.DoStartCoroutine(TChatMgr.Init());
        TConnectManager.Self.Open(false, 1);
        OpenChatUI(mChatName);
    }

    private void OpenChatUI(string iName)
    {
        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Chat);
        MGameSys.Self.mChatRoot.SetActive(true);
        MGameSys.Self.SetInfoBox();
        TChatMgr.Self.mChatUI.gameObject.SetActive(true);
        TChatMgr.Self.mChatUI.OpenPrivateChatUI(iName);
    }

    /// <summary>
    /// Sets mPVPKind to 2, records the player and friend names on GMsgWar, and sends the simulate
    /// message with the friend's ManID.
    /// </summary>
    private void SimulatePVPBtnEvent(GameObject iObj)
    {
        GManData.mPVPKind = 2;
        MItem tMItem = iObj.transform.parent.GetComponent<MItem>();
        GMsgWar.mLeftName = GManData.mPlayer.Name;
        TFMonsterInfoData tInfo = GManData.mFriendData[tMItem.mIdx];
        GMsgWar.mRightName = tInfo.Friend.Name;

        TFMonsterInfoData tFriendData = GManData.mFriendData[tMItem.mIdx];

        GMsgFriend.Send_SimulatePVP_Msg(tFriendData.Friend.ManID);
    }
}
