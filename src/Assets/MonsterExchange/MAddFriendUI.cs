/*
 * Shows a popup offering to send a friend request to the player whose monster is held in the
 * static sMonsterData. Init must run first: it caches the text meshes, fills the fixed labels,
 * wires both buttons by method name and creates the monster picture holder. SetContent then reads
 * sMonsterData to fill the name, level, friend points and picture. Either button hides the popup
 * and sets mIsAddFriend on the clear-reward UI, but only OK sends the request.
 */
using UnityEngine;


public class MAddFriendUI : MBaseUI
{
    /// <summary>
    /// Static, so every instance shares it; it must be assigned before SetContent or OkBtnEvent,
    /// which both dereference it without a null check.
    /// </summary>
    public static TFMonsterInfoData sMonsterData;

    private UIButtonMessage mOkBtnEvent;
    private UIButtonMessage mCancelBtnEvent;

    private TextMesh mPlayerName;
    private GameObject mMonsterPic;

    private TextMesh mTitle;

    private TextMesh mPoint;

    private TextMesh mNowPoint;

    private TextMesh mRankNum;

    private TextMesh mTime;

    private TextMesh mNowFPointNum;

    public void Init()
    {
        Extension.LocalPostion( gameObject,new Vector3(23.75682f,-25.7188f,-24));
        mTime = this.GetComponent<TextMesh>("Word_Time");
        TDynamicTextManager.Self.AddFont(mTime);
        // The digit 5 is put in front of UI text 200030.
        mTime.text = "5" + TUITextManager.Self.GetUIText (200030);
        mRankNum = this.GetComponent<TextMesh>("Word_Rank_Num");
        TDynamicTextManager.Self.AddFont(mRankNum);
        mTitle = this.GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(mTitle);
        mTitle.text = TUITextManager.Self.GetUIText (TUITextManager.Text.friend_search2).ToHtmlColor ("#000000");
        TextMesh aTextMesh = this.GetComponent<TextMesh>("Word_1");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (200025);

        aTextMesh = this.GetComponent<TextMesh>("Word_2");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (TUITextManager.Text.friend_search3).ToHtmlColor ("#990000");

        aTextMesh = this.GetComponent<TextMesh>("Word_Login");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (200029);

        mPoint = this.GetComponent<TextMesh>("Word_Point_1");
        TDynamicTextManager.Self.AddFont(mPoint);
        mPoint.text = TUITextManager.Self.GetUIText (200027);

        mNowPoint = this.GetComponent<TextMesh>("Word_Point_2");
        TDynamicTextManager.Self.AddFont(mNowPoint);
        mNowPoint.text = TUITextManager.Self.GetUIText (200028);

        mNowFPointNum = this.GetComponent<TextMesh>("Word_Point_2_Num");
        TDynamicTextManager.Self.AddFont(mNowFPointNum);
        // Friend points are shown against a fixed 9999 written into the text, so FShip 120 reads
        // "120 / 9999"; SetContent writes it again so it stays current each time the popup is
        // filled.
        mNowFPointNum.text = GManData.mPlayer.FShip.ToString() + " / " + "9999";

        aTextMesh = this.GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (TUITextManager.Text.credit_badge32);

        aTextMesh = this.GetComponent<TextMesh>("CancelBtn/Word");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText (TUITextManager.Text.common_cancel);

        aTextMesh = this.GetComponent<TextMesh>("Word_Rank");
        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = (TUITextManager.Self.GetUIText (TUITextManager.Text.friend_search10) + ":").ToHtmlColor ("#66ffff");

        mOkBtnEvent = this.AddComponent<UIButtonMessage>("OkBtn");
        mOkBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mOkBtnEvent.target = gameObject;
        // UIButtonMessage calls the handler by this name on target, so renaming OkBtnEvent or
        // CancelBtnEvent would stop the clicks from reaching them.
        mOkBtnEvent.functionName = "OkBtnEvent";
        Extension.LocalPostion(mOkBtnEvent,new Vector3(82.55354f,-208.933f));
        // The press offset effect is turned off for both buttons.
        mOkBtnEvent.GetComponent<UIButtonOffset>().enabled = false;

        mCancelBtnEvent = this.AddComponent<UIButtonMessage>("CancelBtn");
        mCancelBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mCancelBtnEvent.target = gameObject;
        mCancelBtnEvent.functionName = "CancelBtnEvent";
        Extension.LocalPostion(mCancelBtnEvent,new Vector3(-131.6438f,-208.933f));
        mCancelBtnEvent.GetComponent<UIButtonOffset>().enabled = false;
        mPlayerName = this.GetComponent<TextMesh>("Word_PlayerName");
        TDynamicTextManager.Self.AddFont(mPlayerName);
        // An empty holder that SetContent later hands to SetMonterPic to draw the monster into.
        mMonsterPic = new GameObject("MonsterPic");
        this.AddChild(mMonsterPic);
        Extension.LocalScale(mMonsterPic,Vector3.one);
        Extension.LocalPostion(mMonsterPic,new Vector3(-208.9691f,86.31555f,1));
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    public void SetContent()
    {
        mPlayerName.text = sMonsterData.Friend.Name;

        mNowFPointNum.text = GManData.mPlayer.FShip.ToString() + " / " + "9999";

        mRankNum.text = sMonsterData.Friend.LV.ToString().ToHtmlColor("#66ffff");

        // The picture loads in a coroutine started through MGameSys, so it can finish after
        // SetContent returns.
        MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mMonsterPic, sMonsterData.FMonster.ID, false, true, sMonsterData.FMonster.LV));
    }

    private void OkBtnEvent()
    {
        // Sends the friend's ManID with the value 1 before the popup closes.
        GMsgFriend.Send_AddFriend_Msg(sMonsterData.Friend.ManID, 1);
        ToClearReward();
    }

    private void CancelBtnEvent()
    {
        ToClearReward();
    }

    private void ToClearReward()
    {
        // Only deactivates the popup; Free is what destroys it.
        gameObject.SetActive(false);
        // Set to true whether the player chose OK or Cancel.
        TClearRewardManager.Self.mUI.mIsAddFriend = true;
    }

}
