/*
 * Shows a popup with a found player's name, rank and portrait, and lets the user send that player
 * a friend request or cancel. Init must run first: it finds the child labels by path, fills in the
 * localized texts, hides the friend-count labels, routes the two buttons to OkBtnEvent and
 * CancelBtnEvent by method name, and creates the portrait holder and an empty MData.
 * ToFriendSearchEnd then draws the portrait if MData has an ID, shows the popup and turns on the
 * shared black frame. Both button handlers hide the popup and turn that frame off again.
 */
using System;
using System.Collections;
using UnityEngine;

public class MFriendSearchEndUI : MBaseUI
{
	public TextMesh mLvNum;

	public TextMesh mManIDText;

	public TextMesh mName;

	public TFMonsterData MData;

	/// <summary>
	/// Static, so all instances share one portrait holder, and each Init call replaces it with a
	/// new object.
	/// </summary>
	public static GameObject mRivalPic;

	public uint mManID;

	public void Init()
	{
		mName = GetComponent<TextMesh>("Frame/Word_PlayerName");
		TDynamicTextManager.Self.AddFont(mName);
		TextMesh component = GetComponent<TextMesh>("Word_ID_Num");
		// The "Word_ID_Num" child is destroyed here, so the popup has no ID number label.
		UnityEngine.Object.Destroy(component.gameObject);
		mLvNum = GetComponent<TextMesh>("Frame/Word_Rank_Num");
		TDynamicTextManager.Self.AddFont(mLvNum);
		TextMesh component2 = GetComponent<TextMesh>("Title_Word");
		component2.text = TUITextManager.Self.GetUIText(TUITextManager.Text.friend_search2).ToHtmlColor("#000000");
		TDynamicTextManager.Self.AddFont(component2);
		mManIDText = GetComponent<TextMesh>("Word_ID");
		TDynamicTextManager.Self.AddFont(component2);
		component2 = GetComponent<TextMesh>("Frame/Word_Rank");
		component2.text = (TUITextManager.Self.GetUIText(TUITextManager.Text.friend_search10) + ":").ToHtmlColor("#66ffff");
		TDynamicTextManager.Self.AddFont(component2);
		component2 = GetComponent<TextMesh>("Word");
		component2.text = TUITextManager.Self.GetUIText(TUITextManager.Text.friend_search3).ToHtmlColor("#990000");
		TDynamicTextManager.Self.AddFont(component2);
		component2 = GetComponent<TextMesh>("CancelBtn/Word");
		component2.text = TUITextManager.Self.GetUIText(TUITextManager.Text.common_cancel);
		TDynamicTextManager.Self.AddFont(component2);
		component2 = GetComponent<TextMesh>("OkBtn/Word");
		component2.text = TUITextManager.Self.GetUIText(TUITextManager.Text.credit_badge32);
		TDynamicTextManager.Self.AddFont(component2);
		// The friend label and its number get fonts but are then hidden.
		component2 = GetComponent<TextMesh>("Frame/Word_Friend");
		TDynamicTextManager.Self.AddFont(component2);
		component2.gameObject.SetActive(false);
		TextMesh component3 = GetComponent<TextMesh>("Frame/Word_Firend_Num");
		TDynamicTextManager.Self.AddFont(component3);
		component3.gameObject.SetActive(false);
		// UIButtonMessage calls the method whose name is in functionName on target, so renaming
		// OkBtnEvent or CancelBtnEvent breaks the button unless this string changes too.
		UIButtonMessage uIButtonMessage = AddComponent<UIButtonMessage>("OkBtn");
		uIButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
		uIButtonMessage.target = base.gameObject;
		uIButtonMessage.functionName = "OkBtnEvent";
		uIButtonMessage.LocalPostion(new Vector3(113.3688f, -154.8079f, 0f));
		uIButtonMessage.GetComponent<UIButtonOffset>().enabled = false;
		UIButtonMessage uIButtonMessage2 = AddComponent<UIButtonMessage>("CancelBtn");
		uIButtonMessage2.trigger = UIButtonMessage.Trigger.OnClick;
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "CancelBtnEvent";
		uIButtonMessage2.LocalPostion(new Vector3(-107.9996f, -154.8079f, 0f));
		uIButtonMessage2.GetComponent<UIButtonOffset>().enabled = false;
		// Empty holder under "Frame" that SetMonterPic later draws the rival portrait into.
		mRivalPic = new GameObject("Rival");
		FindChild("Frame").gameObject.transform.AddChild(mRivalPic);
		mRivalPic.LocalScale(Vector3.one);
		mRivalPic.LocalPostion(new Vector3(-202f, -8f, 0f));
		// MData starts with an ID of 0, so ToFriendSearchEnd skips the portrait until a caller
		// gives MData a non-zero ID.
		MData = new TFMonsterData(0, 0, 0, 0, 0, 0);
	}

	public void Free()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public IEnumerator ToFriendSearchEnd()
	{
		// The yield waits for the portrait to finish loading before Show, so the popup never
		// appears with a half-built picture; with ID 0 or no picture manager, it is shown without
		// one.
		if (MData.ID != 0 && TSoldierPicManager.Self != null)
		{
			yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mRivalPic, MData.ID, false, true, MData.LV));
		}
		Show();
		// The black frame belongs to the main UI manager, so both button handlers must turn it off
		// after hiding the popup.
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
		TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
	}

	public void OkBtnEvent()
	{
		// mManID is never set in this class, so a caller must fill it before the user presses Ok;
		// otherwise the request goes out for ID 0.
		GMsgFriend.Send_AddFriend_Msg(mManID, 0);
		UnShow();
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
	}

	public void CancelBtnEvent()
	{
		UnShow();
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
	}
}
