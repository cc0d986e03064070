/*
 * Friend hub with three entries: friend requests, search and friend list. Init removes dragging,
 * clones the request entry twice for search and list, points each entry's click at a navigation
 * method, and lets the UIGrid lay them out. Each navigation method activates the target screen,
 * hides this one, and passes the target's entry method name to RetrunBack. SetFriendNum shows the
 * pending-request count as a badge on the request entry.
 */
using UnityEngine;
using System;

public class MFriendMenuUI : MBaseUI
{
    GameObject mMainFrame;

    GameObject mFriendReply;
    GameObject mFriendSearch;
    GameObject mFriendList;

    UIButtonMessage mFriendSearchBtnEvent;
    UIButtonMessage mFriendListBtnEvent;
    UIButtonMessage mFriendReplyBtnEvent;
    UISlicedSprite mNumberFrame;
    UILabel mFriendNum;

    public void Init()
    {
        mMainFrame = gameObject.FindChild("Frame").gameObject;

        // The menu is static, so the draggable panel component is removed from the frame and the
        // drag contents component from the entry.
        UnityEngine.Object.Destroy(mMainFrame.GetComponent<UIDraggablePanel>());

        mFriendReply = gameObject.FindChild("Frame/Frame").gameObject;

        UnityEngine.Object.Destroy(mFriendReply.GetComponent<UIDragPanelContents>());
        // The NumFrame sprite and Word_Num label form the request-count badge that SetFriendNum
        // toggles.
        mNumberFrame = mFriendReply.GetComponent<UISlicedSprite>("NumFrame");

        mFriendNum = mFriendReply.GetComponent<UILabel>("Word_Num");

        mFriendNum.LocalPostion(new Vector3(268.3767f, -2.011108f, -66.20788f));
        mFriendNum.pivot = UIWidget.Pivot.Center;

        // Each clone copies the whole request entry, including its badge, so the badge objects are
        // hidden on the clones below.
        mFriendSearch = GBuild.BuildGameObject(mFriendReply);
        mFriendSearch.name = "Frame2";
        mMainFrame.AddChild(mFriendSearch);
        mFriendSearch.transform.localScale = Vector3.one;
        mFriendSearchBtnEvent = mFriendSearch.AddComponent<UIButtonMessage>();
        mFriendSearchBtnEvent.target = gameObject;
        mFriendSearchBtnEvent.functionName = "FriendMenuToFriendSearch";
        TextMesh aSearchWordTextMesh = mFriendSearch.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
        TDynamicTextManager.Self.AddFont(aSearchWordTextMesh);
        aSearchWordTextMesh.text = TUITextManager.Self.GetUIText(200172).ToHtmlColor("#ffff99");
        mFriendSearch.FindChild("NumFrame").gameObject.SetActive(false);
        mFriendSearch.FindChild("Word_Num").gameObject.SetActive(false);

        mFriendList = GBuild.BuildGameObject(mFriendReply);
        mFriendList.name = "Frame3";
        mMainFrame.AddChild(mFriendList);
        mFriendList.transform.localScale = Vector3.one;
        mFriendListBtnEvent = mFriendList.AddComponent<UIButtonMessage>();
        mFriendListBtnEvent.target = gameObject;
        mFriendListBtnEvent.functionName = "FriendMenuToFriendList";
        aSearchWordTextMesh = mFriendList.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
        TDynamicTextManager.Self.AddFont(aSearchWordTextMesh);
        aSearchWordTextMesh.text = TUITextManager.Self.GetUIText(200170).ToHtmlColor("#ffff99");
        mFriendList.FindChild("NumFrame").gameObject.SetActive(false);
        mFriendList.FindChild("Word_Num").gameObject.SetActive(false);

        // The original entry becomes the request entry, so only it keeps the badge that
        // mNumberFrame and mFriendNum point to.
        mFriendReplyBtnEvent = this.AddComponent<UIButtonMessage>("Frame/Frame");
        mFriendReplyBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mFriendReplyBtnEvent.target = gameObject;
        mFriendReplyBtnEvent.functionName = "FriendMenuToFriendMail";

        TextMesh mailWordText = this.GetComponent<TextMesh>("Frame/Frame/Word_TitleName");
        TDynamicTextManager.Self.AddFont(mailWordText);
        mailWordText.text = TUITextManager.Self.GetUIText(200171).ToHtmlColor("#ffff99");
        // The badge starts hidden; SetFriendNum shows it when requests exist.
        this.GetComponent<UISprite>("Frame/Frame/NumFrame").gameObject.SetActive(false);
        this.GetComponent<UILabel>("Frame/Frame/Word_Num").gameObject.SetActive(false);
        // Asks the grid to re-lay out its children now that the two clones have been added.
        mMainFrame.GetComponent<UIGrid>().repositionNow = true;
    }

    public void Free()
    {
        Destroy(gameObject);
    }

    public void ToFriendMenu()
    {
        // The badge count is refreshed on every entry, from GManData.mFriendAskData as it stands
        // at that moment.
        SetFriendNum();
        Show();
        TMainUIManger.Self.mUI.mNowUI = this;
        TMainUIManger.Self.BackBtn("ToLobby", gameObject, TUITextManager.Self.GetUIText(10056));
    }
    public void ToLobby()
    {
        UnShow();
        // Hands control back to the main UI object by passing its "ToLobby" method name.
        TMainUIManger.Self.mUI.RetrunBack(TMainUIManger.Self.mUI.gameObject, "ToLobby");
    }

    public void FriendMenuToFriendMail()
    {
        TFriendMailManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendMailManager.Self.mUI.gameObject, "ToFriendMail");
    }
    public void FriendMenuToFriendSearch()
    {
        TFriendSearchManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendSearchManager.Self.mUI.gameObject, "ToFriendSearch");
    }

    public void FriendMenuToFriendList()
    {
        TFriendListManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TFriendListManager.Self.mUI.gameObject, "ToFriendList");
    }

    public void SetFriendNum()
    {
        // With zero requests, both badge parts are hidden. Otherwise, the count is written and
        // both parts are shown.
        if (GManData.mFriendAskData.Count == 0)
        {
            mNumberFrame.gameObject.SetActive(false);
            mFriendNum.gameObject.SetActive(false);
        }
        else
        {
            mNumberFrame.gameObject.SetActive(true);
            mFriendNum.text = GManData.mFriendAskData.Count.ToString();
            mFriendNum.gameObject.SetActive(true);
        }
    }
}
