/*
 * Shows the player's equipment slots as a scrollable five-column grid of icons and decides what a
 * tap on one does. Entry methods set the mode and start ShowProcss, which grows the icon objects
 * in BuildContent, fills them from GManData.mPlayer.EItemAy in SetAllContent or SetSingleContent,
 * sorts them with SortActive and then shows the panel. In the All mode a tap opens the
 * TSoldierInfoManager panel or, with multi-select on, toggles up to ten items for a mass decompose
 * whose material yield UpdatePanelInfo totals. In the Weapon, Armor and Props modes a tap sends an
 * equip message for the soldier given to SetSoldier, and SetDataChangeFinish writes that change
 * into the local player data. mToolAy, mEItemAy and mDragUI.mDragContentAy are kept index-aligned
 * with EItemAy, so index i means the same slot in all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MToolList: MBaseUI
{
	/// <summary>
	/// Extra slots added to mMaxEItemNum when BuildContent sizes the drag collider.
	/// </summary>
	private const int cMoreCount = 11;
	private UIGrid mGrid;
	private MDragUI mDragUI;
	/// <summary>
	/// One entry per EItemAy slot at the same index, holding the icon object, its click handler and
	/// equip flags; BuildContent grows it and nothing shrinks it.
	/// </summary>
	public TToolData[] mToolAy;
	private UIPanel mPanel;
	private UILabel mEquipWord;
	private UILabel mEquipWordNum;
	/// <summary>
	/// All lists every item; Weapon, Armor and Props show one Kind and keep the first grid cell for
	/// the remove button.
	/// </summary>
	private eShowTool mListState;
	/// <summary>
	/// Index into GManData.mPlayer.ItemAy of the soldier whose equipment is being changed.
	/// </summary>
	private int mNowSoldierItemIdx;
	/// <summary>
	/// Slot of the last tapped icon; the remove button sets it to -1, which SetDataChangeFinish
	/// reads as an unequip.
	/// </summary>
	private int mSelectIdx;
	private UIButtonMessage mSortBtn;
	private UIButtonMessage mAddBtn;
	private UIButtonMessage mRemoveBtn;
	/// <summary>
	/// Grid child with only a collider, which BuildContent sizes to the whole slot area so that a
	/// drag started between icons still scrolls the panel.
	/// </summary>
	private GameObject mDragObj;
	private BoxCollider mDragBox;
	private bool mMultiSelect;
	/// <summary>
	/// mToolAy indices picked for mass decompose, in tap order; the order gives each icon its
	/// number label.
	/// </summary>
	public List<int> mSelectedList;
	/// <summary>
	/// Five material totals for the current picks, rebuilt from zero by UpdatePanelInfo.
	/// </summary>
	public int[] mMaterialGet;
	/// <summary>
	/// Copy of each EItemAy slot as last drawn; comparing against it with IsIdentical lets the
	/// Set*Content passes skip slots that have not changed.
	/// </summary>
	public TSaveEItem[] mEItemAy;
	/// <summary>
	/// Kept across shows, so reopening the list reuses the last chosen sort.
	/// </summary>
	public eSortTool mSortType;

	public MToolList() : base()
	{
	}
	#region 初始化
	/// <summary>
	/// Has to run before any other member, since it creates the buttons, grid and drag objects the
	/// rest relies on. SetMultiSelect(false) near the end needs mPanel, mDragUI and both labels
	/// fetched first, and TToolListManager.Self.mPanelUI to exist.
	/// </summary>
	public void Init()
	{
		mDragObj = new GameObject("Drag");
		mAddBtn = this.AddComponent<UIButtonMessage>("AddBtn");
		mAddBtn.GetComponent<UIButtonOffset>().enabled = false;
		TextMesh aWordText = mAddBtn.GetComponent<TextMesh>("Word");
		TDynamicTextManager.Self.AddFont(aWordText);
		aWordText.text = TUITextManager.Self.GetUIText(10240);
		mRemoveBtn = this.AddComponent<UIButtonMessage>("RemoveBtn");
		mRemoveBtn.GetComponent<UIButtonOffset>().enabled = false;
		TextMesh bWordText = mRemoveBtn.GetComponent<TextMesh>("Word");
		TDynamicTextManager.Self.AddFont(bWordText);
		bWordText.text = TUITextManager.Self.GetUIText(10239);
		mEquipWord = this.GetComponent<UILabel>("Word_Info_1");
		mEquipWord.text = TUITextManager.Self.GetUIText(10029);
		mEquipWordNum = this.GetComponent<UILabel>("Word_Info_2");
		mGrid = this.GetComponent<UIGrid>("Frame");
		// The grid component is switched off, so icon positions come only from the explicit
		// LocalPostion calls made later.
		mGrid.enabled = false;
		mDragUI = this.AddComponent<MDragUI>();
		mDragUI.mDragContentAy = new UIDragPanelContents[0];
		mDragUI.mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");
		mPanel = this.GetComponent<UIPanel>("Frame");
		// Same clip range that SetMultiSelect(false) restores.
		mPanel.clipRange = new Vector4(251.4832f, -230.5747f, 650, 600);
		mPanel.clipping = UIDrawCall.Clipping.AlphaClip;
		mToolAy = new TToolData[0];
		mGrid.AddChild(mAddBtn.gameObject);
		mGrid.AddChild(mRemoveBtn.gameObject);
		mRemoveBtn.transform.localPosition = new Vector3(1.677673f, 5.123245f, -158.3568f);
		// The remove button shares ChoiceOneEvent with the item icons; its MItem.mIsRemove flag is
		// how the handler tells them apart.
		mRemoveBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mRemoveBtn.target = this.gameObject;
		mRemoveBtn.functionName = "ChoiceOneEvent";
		MItem aMItem = mRemoveBtn.AddComponent<MItem>();
		aMItem.mIsRemove = true;
		mAddBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mAddBtn.target = this.gameObject;
		// The add button opens ShowInfoBox, the prompt for buying more slots.
		mAddBtn.functionName = "ShowInfoBox";
		// Giving the buttons UIDragPanelContents lets a drag that starts on them scroll the list
		// too.
		mRemoveBtn.AddComponent<UIDragPanelContents>().draggablePanel = mDragUI.mDragPanel;
		mAddBtn.AddComponent<UIDragPanelContents>().draggablePanel = mDragUI.mDragPanel;
		mGrid.AddChild(mDragObj);
		mDragObj.LocalScale(Vector3.one);
		mDragObj.LocalPostion(new Vector3(254.0796f, 53.7415f, 20.50666f));
		mDragBox = mDragObj.AddComponent<BoxCollider>();
		mDragObj.AddComponent<UIDragPanelContents>().draggablePanel = mDragUI.mDragPanel;
		this.SetMultiSelect(false);
		mSelectedList = new List<int>();
		// Five entries, matching the five-material loops in UpdatePanelInfo.
		mMaterialGet = new int[5];
		mEItemAy = new TSaveEItem[0];
		mSortType = eSortTool.Basic;
	}
	#endregion
	/// <summary>
	/// Re-attaches the add and remove buttons through this object's own AddChild instead of the
	/// grid Init used.
	/// </summary>
	public void ReSet()
	{
		this.AddChild(mAddBtn.gameObject);
		this.AddChild(mRemoveBtn.gameObject);
	}
	#region 释放
	public void Free()
	{
		GameObject.Destroy(this.gameObject);
	}
	#endregion
	/// <summary>
	/// Multi-select shows the manager's selection panel, cuts the visible list height from 600 to
	/// 470 and moves its centre up by 52. The drag range gets the same values so the scroll limits
	/// match the clip area. It also hides the info frame and the two count labels, and turning it
	/// off undoes each of these.
	/// </summary>
	public void SetMultiSelect(bool ibool)
	{
		if (ibool)
		{
			mMultiSelect = true;
			TToolListManager.Self.mPanelUI.gameObject.SetActive(true);
			mPanel.clipRange = new Vector4(251.4832f, -178.5747f, 650, 470);
			mDragUI.mDragPanelRang = new Vector4(251.4832f, -178.5747f, 650, 470);
			Transform infoFrame = this.FindChild("InfoFrame");
			infoFrame.gameObject.SetActive(false);
			mEquipWord.gameObject.SetActive(false);
			mEquipWordNum.gameObject.SetActive(false);
		}
		else
		{
			mMultiSelect = false;
			TToolListManager.Self.mPanelUI.gameObject.SetActive(false);
			mPanel.clipRange = new Vector4(251.4832f, -230.5747f, 650, 600);
			mDragUI.mDragPanelRang = new Vector4(251.4832f, -230.5747f, 650, 600);
			Transform infoFrame = this.FindChild("InfoFrame");
			infoFrame.gameObject.SetActive(true);
			mEquipWord.gameObject.SetActive(true);
			mEquipWordNum.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Entry from the soldier menu with multi-select off, using whatever mListState was last set.
	/// The TConnectManager.Open(true, 1) here is closed by Open(false, 1) at the end of ShowProcss.
	/// </summary>
	public void SoldierMenuToToolList()
	{
		TConnectManager.Self.Open(true, 1);
		TMainUIManger.Self.mUI.mNowUI = this;
		this.SetMultiSelect(false);
		MGameSys.DoStartCoroutine(ShowProcss());
	}
	/// <summary>
	/// Forces the All mode with multi-select on and drops earlier picks, and wires the panel's
	/// clear and ok buttons by method name to ClearMultiSelection and MassDecompose.
	/// </summary>
	public void SoldierMenuToToolList_MassDecompose()
	{
		TConnectManager.Self.Open(true, 1);
		TMainUIManger.Self.mUI.mNowUI = this;
		this.SetMultiSelect(true);
		TToolListManager.Self.mPanelUI.SetClearBtnEvent(this.gameObject, "ClearMultiSelection");
		TToolListManager.Self.mPanelUI.SetOkBtnEvent(this.gameObject, "MassDecompose");
		mSelectedList.Clear();
		UpdatePanelInfo();
		this.SetState(eShowTool.All);
		MGameSys.DoStartCoroutine(ShowProcss());
	}
	/// <summary>
	/// Leaves for the soldier menu, handing RetrunBack the target object and the method name it
	/// should call.
	/// </summary>
	public void ToolListToSoldierMenu()
	{
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
		TSoldierMenuManager.Self.mObj.SetActive(true);
		this.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierMenuManager.Self.mObj, "ToSoldierMenu");
	}
	/// <summary>
	/// Leaves for the soldier tool screen, first closing the TSoldierInfoManager panel if it is
	/// open.
	/// </summary>
	public void ToolListToSoldierTool()
	{
		if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
			TSoldierInfoManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		TSoldierToolManager.Self.mUI.gameObject.SetActive(true);
		this.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierToolManager.Self.mUI.gameObject, "SoldierListToSoldierTool");
	}
	#region 建造
	/// <summary>
	/// Waits one frame, then grows the three slot-aligned arrays to EItemAy.Length when the player
	/// has more slots than before. Existing icon objects are reused, and only entries whose Obj is
	/// still null get a new object.
	/// </summary>
	private IEnumerator BuildContent()
	{
		yield return true;
		if (mToolAy.Length < GManData.mPlayer.EItemAy.Length)
		{
			Array.Resize(ref mToolAy, GManData.mPlayer.EItemAy.Length);
			Array.Resize(ref mDragUI.mDragContentAy, GManData.mPlayer.EItemAy.Length);
			Array.Resize(ref mEItemAy, GManData.mPlayer.EItemAy.Length);
		}
		for (int i = 0; i < mToolAy.Length; i ++)
		{
			if (mToolAy[i].Obj != null)
				continue;
			mToolAy[i].Obj = new GameObject("Tool"+i);
			mDragUI.mDragPanel.AddChild(mToolAy[i].Obj);
			mToolAy[i].Obj.LocalScale(Vector3.one);
			// Five columns 128 apart and rows 115 apart; e.g. i = 7 lands in column 2, row 1 at
			// (268, -125). The Set*Content passes and SortActive move the icons again later.
			mToolAy[i].Obj.LocalPostion(new Vector3(12+(i%5)*128, -10-115*(i/5), 0));
			mDragUI.mDragContentAy[i] = mToolAy[i].Obj.AddComponent<UIDragPanelContents>();
			mDragUI.mDragContentAy[i].draggablePanel = mDragUI.mDragPanel;
			mToolAy[i].Obj.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			mToolAy[i].BtnEvent = mToolAy[i].Obj.AddComponent<UIButtonMessage>();
			mToolAy[i].BtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
			mToolAy[i].BtnEvent.target = this.gameObject;
			mToolAy[i].BtnEvent.functionName = "ChoiceOneEvent";
			// mIdx links a click back to this slot index in ChoiceOneEvent.
			mToolAy[i].Obj.AddComponent<MItem>().mIdx = i;
			mToolAy[i].Obj.GetComponent<MItem>().mIsChosen = false;
			mToolAy[i].Obj.GetComponent<MItem>().mIsRemove = false;
		}
		// Integer arithmetic: with mMaxEItemNum 50, (50 + 11) / 5 = 12 rows, so the collider is
		// 1500 high and its centre sits at 12 * -125 / 2 = -750, spanning downward from the grid
		// top.
		mDragBox.size = new Vector3(800, (GManData.mMaxEItemNum+cMoreCount)/5*125, 1);
		mDragBox.center = new Vector3(0, (GManData.mMaxEItemNum+cMoreCount)/5*-125/2, 0);
		mDragUI.AutoSet();
	}
	#endregion
	#region 設定Content
	/// <summary>
	/// The first pass redraws only the slots that differ from the mEItemAy cache. The second sets
	/// visibility and the use label on every slot, so a slot skipped by the first pass is still
	/// shown or hidden correctly. The third packs the visible icons into consecutive cells in slot
	/// order.
	/// </summary>
	private IEnumerator SetAllContent()
	{
		int aLen = 0;
		int aCount = 0;
		mRemoveBtn.gameObject.SetActive(false);
		mAddBtn.gameObject.SetActive(true);
		if (GManData.mMaxEItemNum >= GManData.mNowEItemNum)
			aLen = GManData.mMaxEItemNum;
		else
			aLen = GManData.mNowEItemNum;
		for (int i = 0; i < mDragUI.mDragContentAy.Length; i ++)
		{
			mDragUI.mDragContentAy[i].enabled = true;
			mDragUI.mDragContentAy[i].gameObject.SetActive(true);
		}
		for (int i = 0; i < GManData.mPlayer.EItemAy.Length; i ++)
		{
			// Slot unchanged since the last draw, so its picture is already current.
			if (IsIdentical(GManData.mPlayer.EItemAy[i], mEItemAy[i]))
				continue;
			mEItemAy[i] = GManData.mPlayer.EItemAy[i];
			if (GManData.mPlayer.EItemAy[i].ID != 0)
			{
				yield return MGameSys.DoStartCoroutine(SetEquip(i, i));
			}
			else
			{
				mToolAy[i].Obj.SetActive(false);
			}
		}
		for (int i = 0; i < GManData.mPlayer.EItemAy.Length; i ++)
		{
			if (GManData.mPlayer.EItemAy[i].ID == 0)
			{
				mDragUI.mDragContentAy[i].enabled = false;
				mToolAy[i].Obj.SetActive(false);
				mToolAy[i].Show = false;
			}
			else
			{
				// Mark bit 0 is the bit SetDataChangeFinish sets on equip; in this mode such items
				// only get text 100003 on their label and stay usable and undimmed.
				if (GMark.Is(GManData.mPlayer.EItemAy[i].Mark, 0))
				{
					SetUseState(i, TUITextManager.Self.GetUIText(100003), true, false);
				}
				else
				{
					SetUseState(i, string.Empty, true, false);
				}
				mDragUI.mDragContentAy[i].enabled = true;
				mToolAy[i].Obj.SetActive(true);
				mToolAy[i].Show = true;
			}
		}
		aCount = 0;
		for (int i = 0; i < GManData.mPlayer.EItemAy.Length; i ++)
		{
			if (!mToolAy[i].Show)
			{
				mDragUI.mDragContentAy[i].enabled = false;
				mToolAy[i].Obj.SetActive(false);
				continue;
			}
			// aCount counts visible icons only, so empty slots leave no gaps in the grid.
			mToolAy[i].Obj.LocalPostion(new Vector3(12+aCount%5*128, -10-115*(aCount/5), 0));
			mDragUI.mDragContentAy[i].enabled = true;
			mToolAy[i].Obj.SetActive(true);
			aCount ++;
		}
		// The add button takes the cell after the last visible icon; e.g. with 7 icons it sits in
		// column 2, row 1.
		mAddBtn.LocalPostion(new Vector3(0+129.2f*(aCount%5), -2.444504f-115.244f*(aCount/5), -50));
		// The +1 counts the add button's own cell.
		DragState(GManData.mNowEItemNum+1);
	}
	#endregion
	/// <summary>
	/// Steps the sort through Basic, Attack, HitPoint, Regen, Star and back to Basic, giving the
	/// right button the same label ShowProcss uses for the new mode, then re-sorts. Any other value
	/// falls back to Basic.
	/// </summary>
	public void SortBtnEvent()
	{
		switch (mSortType)
		{
		case eSortTool.Basic:
			TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10034), 0);
			mSortType = eSortTool.Attack;
			SortActive();
			break;
		case eSortTool.Attack:
			TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10033), 0);
			mSortType = eSortTool.HitPoint;
			SortActive();
			break;
		case eSortTool.HitPoint:
			TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10035), 0);
			mSortType = eSortTool.Regen;
			SortActive();
			break;
		case eSortTool.Regen:
			TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200467), 0);
			mSortType = eSortTool.Star;
			SortActive();
			break;
		case eSortTool.Star:
			TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200466), 0);
			mSortType = eSortTool.Basic;
			SortActive();
			break;
		default :
			TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200466), 0);
			mSortType = eSortTool.Basic;
			SortActive();
			break;
		}
	}
	/// <summary>
	/// Sorts only the shown entries into a separate list and moves their icons into cells in that
	/// order; mToolAy itself is never reordered, so slot indices stay valid. In the filtered modes
	/// each cell shifts by one because cell 0 belongs to the remove button; e.g. the first sorted
	/// item goes to cell 1 at (140, -10).
	/// </summary>
	private void SortActive()
	{
		List<TToolData> aDatas = new List<TToolData>();
		for (int i = 0; i < mToolAy.Length; i ++)
		{
			if (mToolAy[i].Show)
				aDatas.Add(mToolAy[i]);
		}
		
		switch (mSortType)
		{
		case eSortTool.Basic:
			aDatas.Sort(CompareByType);
			break;
		case eSortTool.Attack:
			aDatas.Sort(CompareByAttack);
			break;
		case eSortTool.HitPoint:
			aDatas.Sort(CompareByHitPoint);
			break;
		case eSortTool.Regen:
			aDatas.Sort(CompareByRegen);
			break;
		case eSortTool.Star:
			aDatas.Sort(CompareByStar);
			break;
		default:
			aDatas.Sort(CompareByType);
			break;
		}
		if (mListState == eShowTool.All)
		{
			for (int i = 0; i < aDatas.Count; i ++)
				aDatas[i].Obj.LocalPostion(new Vector3(12+(i%5)*128, -10-115*(i/5), 0));
		}
		else
		{
			for (int i = 0; i < aDatas.Count; i ++)
				aDatas[i].Obj.LocalPostion(new Vector3(12+((i+1)%5)*128, -10-115*((i+1)/5), 0));
		}
	}
	#region 排序
	/// <summary>
	/// Orders by Kind, then AKind ascending, then higher StarLv first, then Status ascending; the
	/// last check returns 1 when the first item's No is larger.
	/// </summary>
	private int CompareByType(TToolData iTool1, TToolData iTool2)
	{
		TFileEquipDataC aData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool1.EItemIdx].ID);
		TFileEquipDataC aData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool2.EItemIdx].ID);
		if (aData1.Kind > aData2.Kind)
			return 1;
		else if (aData1.Kind < aData2.Kind)
			return -1;
		if (aData1.AKind > aData2.AKind)
			return 1;
		else if (aData1.AKind < aData2.AKind)
			return -1;
		if (aData1.StarLv < aData2.StarLv)
			return 1;
		else if (aData1.StarLv > aData2.StarLv)
			return -1;
		if (aData1.Status > aData2.Status)
			return 1;
		else if (aData1.Status < aData2.Status)
			return -1;
		if (GManData.mPlayer.EItemAy[iTool1.EItemIdx].No > GManData.mPlayer.EItemAy[iTool2.EItemIdx].No)
			return 1;
		return 0;
	}
	/// <summary>
	/// Kind 1 items score Puzzle.CalcToolStats, Kind 2 items -1 and every other Kind -2, and the
	/// higher score sorts first. E.g. a Kind 1 item scoring 40 comes before a Kind 2 item, which
	/// comes before a Kind 3 item. Equal scores fall back to the No check.
	/// </summary>
	private int CompareByAttack(TToolData iTool1, TToolData iTool2)
	{
		TSaveEItem aEItem1 = GManData.mPlayer.EItemAy[iTool1.EItemIdx];
		TSaveEItem aEItem2 = GManData.mPlayer.EItemAy[iTool2.EItemIdx];
		TFileEquipDataC aData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool1.EItemIdx].ID);
		TFileEquipDataC aData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool2.EItemIdx].ID);
		TWeaponRefineStatusAdd aAdd1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem1.AddLv);
		TWeaponRefineStatusAdd aAdd2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem2.AddLv);

		int aValue1;
		int aValue2;
		if (aData1.Kind == 1)
			aValue1 = Puzzle.CalcToolStats(aData1, aAdd1, aEItem1);
		else if (aData1.Kind == 2)
			aValue1 = -1;
		else
			aValue1 = -2;
		if (aData2.Kind == 1)
			aValue2 = Puzzle.CalcToolStats(aData2, aAdd2, aEItem2);
		else if (aData2.Kind == 2)
			aValue2 = -1;
		else
			aValue2 = -2;
		if (aValue1 > aValue2)
			return -1;
		else if (aValue1 < aValue2)
			return 1;

		if (aEItem1.No > aEItem2.No)
			return 1;
		return 0;
	}
	/// <summary>
	/// Same scheme as CompareByAttack, with Kind 2 scored by its stat, Kind 3 at -1 and every other
	/// Kind at -2.
	/// </summary>
	private int CompareByHitPoint(TToolData iTool1, TToolData iTool2)
	{
		TSaveEItem aEItem1 = GManData.mPlayer.EItemAy[iTool1.EItemIdx];
		TSaveEItem aEItem2 = GManData.mPlayer.EItemAy[iTool2.EItemIdx];
		TFileEquipDataC aData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool1.EItemIdx].ID);
		TFileEquipDataC aData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool2.EItemIdx].ID);
		TWeaponRefineStatusAdd aAdd1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem1.AddLv);
		TWeaponRefineStatusAdd aAdd2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem2.AddLv);
		int aValue1;
		int aValue2;
		if (aData1.Kind == 2)
			aValue1 = Puzzle.CalcToolStats(aData1, aAdd1, aEItem1);
		else if (aData1.Kind == 3)
			aValue1 = -1;
		else
			aValue1 = -2;
		if (aData2.Kind == 2)
			aValue2 = Puzzle.CalcToolStats(aData2, aAdd2, aEItem2);
		else if (aData2.Kind == 3)
			aValue2 = -1;
		else
			aValue2 = -2;
		if (aValue1 > aValue2)
			return -1;
		else if (aValue1 < aValue2)
			return 1;
		
		if (aEItem1.No > aEItem2.No)
			return 1;
		return 0;
	}
	/// <summary>
	/// Same scheme as CompareByAttack, with Kind 3 scored by its stat, Kind 1 at -1 and every other
	/// Kind at -2.
	/// </summary>
	private int CompareByRegen(TToolData iTool1, TToolData iTool2)
	{
		TSaveEItem aEItem1 = GManData.mPlayer.EItemAy[iTool1.EItemIdx];
		TSaveEItem aEItem2 = GManData.mPlayer.EItemAy[iTool2.EItemIdx];
		TFileEquipDataC aData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool1.EItemIdx].ID);
		TFileEquipDataC aData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool2.EItemIdx].ID);
		TWeaponRefineStatusAdd aAdd1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem1.AddLv);
		TWeaponRefineStatusAdd aAdd2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem2.AddLv);
		int aValue1;
		int aValue2;
		if (aData1.Kind == 3)
			aValue1 = Puzzle.CalcToolStats(aData1, aAdd1, aEItem1);
		else if (aData1.Kind == 1)
			aValue1 = -1;
		else
			aValue1 = -2;
		if (aData2.Kind == 3)
			aValue2 = Puzzle.CalcToolStats(aData2, aAdd2, aEItem2);
		else if (aData2.Kind == 1)
			aValue2 = -1;
		else
			aValue2 = -2;
		if (aValue1 > aValue2)
			return -1;
		else if (aValue1 < aValue2)
			return 1;
		
		if (aEItem1.No > aEItem2.No)
			return 1;
		return 0;
	}
	/// <summary>
	/// Higher StarLv first, then lower Kind, then the No check.
	/// </summary>
	private int CompareByStar(TToolData iTool1, TToolData iTool2)
	{
		TSaveEItem aEItem1 = GManData.mPlayer.EItemAy[iTool1.EItemIdx];
		TSaveEItem aEItem2 = GManData.mPlayer.EItemAy[iTool2.EItemIdx];
		TFileEquipDataC aData1 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool1.EItemIdx].ID);
		TFileEquipDataC aData2 = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[iTool2.EItemIdx].ID);
		TWeaponRefineStatusAdd aAdd1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem1.AddLv);
		TWeaponRefineStatusAdd aAdd2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aEItem2.AddLv);
		if (aData1.StarLv > aData2.StarLv)
			return -1;
		else if (aData1.StarLv < aData2.StarLv)
			return 1;
		if (aData1.Kind > aData2.Kind)
			return 1;
		else if (aData1.Kind < aData2.Kind)
			return -1;
		if (aEItem1.No > aEItem2.No)
			return 1;
		return 0;
	}
	private void Swap(ref TToolData iData1, ref TToolData iData2)
	{
		TToolData aData = iData1;
		iData1 = iData2;
		iData2 = aData;
	}
	#endregion
	#region 顯示流程
	/// <summary>
	/// Display pipeline shared by every entry method. It builds the icons, fills them for the
	/// current mode, sorts and wires the back and sort buttons. ShowNow then caps the active icons,
	/// the panel opens with ShowFinish as its callback, and the TConnectManager call made by the
	/// entry method is closed.
	/// </summary>
	private IEnumerator ShowProcss()
	{
		yield return MGameSys.DoStartCoroutine(BuildContent());
		if (mListState == eShowTool.All)
		{
			yield return MGameSys.DoStartCoroutine(SetAllContent());
			SortActive();
			// The back button calls ToolListToSoldierMenu on this object by name.
			TMainUIManger.Self.BackBtn("ToolListToSoldierMenu", this.gameObject, TUITextManager.Self.GetUIText(10029));
			switch (mSortType)
			{
			case eSortTool.Basic:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200466), 0);
				break;
			case eSortTool.Attack:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10034), 0);
				break;
			case eSortTool.HitPoint:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10033), 0);
				break;
			case eSortTool.Regen:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10035), 0);
				break;
			case eSortTool.Star:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200467), 0);
				break;
			default:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200466), 0);
				mSortType = eSortTool.Basic;
				break;
			}
		}
		else
		{
			yield return MGameSys.DoStartCoroutine(SetSingleContent());
			// While GameMark bit 1 is unset, the filtered list keeps slot order and is not sorted.
			if (GMark.Is(GManData.mPlayer.GameMark, 1))
			{
				SortActive();
			}
			TMainUIManger.Self.BackBtn("ToolListToSoldierTool", this.gameObject, TUITextManager.Self.GetUIText(10029));
			switch (mSortType)
			{
			case eSortTool.Basic:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200466), 0);
				break;
			case eSortTool.Attack:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10034), 0);
				break;
			case eSortTool.HitPoint:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10033), 0);
				break;
			case eSortTool.Regen:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(10035), 0);
				break;
			case eSortTool.Star:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200467), 0);
				break;
			default:
				TMainUIManger.Self.mUI.SetRightBtn(this.gameObject, "SortBtnEvent", TUITextManager.Self.GetUIText(200466), 0);
				mSortType = eSortTool.Basic;
				break;
			}
		}
		ShowNow();
		Show(this.gameObject, "ShowFinish");
		TConnectManager.Self.Open(false, 1);
	}
	/// <summary>
	/// Redraws in the All layout without the rest of the show steps; UpdatePanelInfo runs first
	/// against the current picks.
	/// </summary>
	public IEnumerator ReSetContent()
	{
		UpdatePanelInfo();
		yield return MGameSys.DoStartCoroutine(BuildContent());
		yield return MGameSys.DoStartCoroutine(SetAllContent());
	}
	/// <summary>
	/// Shows only the Kind that matches mListState and decides for each item whether the soldier at
	/// mNowSoldierItemIdx can equip it.
	/// </summary>
	private IEnumerator SetSingleContent()
	{
		mAddBtn.gameObject.SetActive(false);
		mRemoveBtn.gameObject.SetActive(true);
		for (int i = 0; i < mDragUI.mDragContentAy.Length; i ++)
		{
			mDragUI.mDragContentAy[i].enabled = true;
			mDragUI.mDragContentAy[i].gameObject.SetActive(true);
			// Every slot starts usable and not marked for takeoff on each pass; the checks below
			// then turn off the ones that fail.
			mToolAy[i].IsTakeoff = false;
			mToolAy[i].IsUse = true;
		}
		if (mListState == eShowTool.Weapon)
		{
			// mKind 0, 1 and 2 match Kind - 1 for Weapon, Armor and Props, and index the soldier's
			// EquipAy.
			mRemoveBtn.GetComponent<MItem>().mKind = 0;
		}
		else if (mListState == eShowTool.Armor)
		{
			mRemoveBtn.GetComponent<MItem>().mKind = 1;
		}
		else if (mListState == eShowTool.Props)
		{
			mRemoveBtn.GetComponent<MItem>().mKind = 2;
		}
		int aLen = GManData.mPlayer.EItemAy.Length;
		TSaveItem aItem = GManData.mPlayer.ItemAy[mNowSoldierItemIdx];
		int aID = aItem.ID;
		TFileMonsterDataC aMonsterData = TFileMonster.Self.mMonster.FindData(aID);
		for (int i = 0; i < aLen; i ++)
		{
			if (IsIdentical(GManData.mPlayer.EItemAy[i], mEItemAy[i]))
				continue;
			mEItemAy[i] = GManData.mPlayer.EItemAy[i];
			if (GManData.mPlayer.EItemAy[i].ID == 0)
			{
				mToolAy[i].Obj.SetActive(false);
			}
			else
			{
				yield return MGameSys.DoStartCoroutine(SetEquip(i, i));
			}
		}
		for (int i = 0; i < aLen; i ++)
		{
			if (GManData.mPlayer.EItemAy[i].ID == 0)
			{
				mDragUI.mDragContentAy[i].enabled = false;
				mToolAy[i].Obj.SetActive(false);
				mToolAy[i].Show = false;
			}
			else
			{
				TFileEquipDataC aData = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[i].ID);
				// The table's Kind starts at 1; stored here from 0 so it can index EquipAy
				// directly.
				mToolAy[i].Kind = (byte)(aData.Kind- 1);
				if (mListState == eShowTool.Weapon && aData.Kind == 1)
				{
					// While GameMark bit 1 is unset, slot 0 stays fully opaque and skips the
					// checks below, keeping the usable state set at the top.
					if (i == 0 && !GMark.Is(GManData.mPlayer.GameMark, 1))
					{
						mToolAy[i].Obj.GetComponent<UISprite>("SoldierFrame/Soldier").alpha = 1;
					}
					else if (GMark.Is(GManData.mPlayer.EItemAy[i].Mark, 0))
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100003), false, true);
					}
					else if (!GMark.Is(aItem.EMK, aData.AKind-1))
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100006), false, true);
					}
					else if (aMonsterData.STAR < aData.StarLv)
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100007), false, true);
					}
					else
						SetUseState(i, string.Empty, true, false);
					mDragUI.mDragContentAy[i].enabled = true;
					mToolAy[i].Obj.SetActive(true);
					mToolAy[i].Show = true;
				}
				else if (mListState == eShowTool.Armor && aData.Kind == 2)
				{
					// Armor and props skip the EMK check and test only the equipped mark and star
					// level.
					if (GMark.Is(GManData.mPlayer.EItemAy[i].Mark, 0))
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100003), false, true);
					}
					else if (aMonsterData.STAR < aData.StarLv)
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100007), false, true);
					}
					else
						SetUseState(i, string.Empty, true, false);
					mDragUI.mDragContentAy[i].enabled = true;
					mToolAy[i].Obj.SetActive(true);
					mToolAy[i].Show = true;
				}
				else if (mListState == eShowTool.Props && aData.Kind == 3)
				{
					if (GMark.Is(GManData.mPlayer.EItemAy[i].Mark, 0))
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100003), false, true);
					}
					else if (aMonsterData.STAR < aData.StarLv)
					{
						SetUseState(i, TUITextManager.Self.GetUIText(100007), false, true);
					}
					else
						SetUseState(i, string.Empty, true, false);
					mDragUI.mDragContentAy[i].enabled = true;
					mToolAy[i].Obj.SetActive(true);
					mToolAy[i].Show = true;
				}
				else
				{
					mDragUI.mDragContentAy[i].enabled = false;
					mToolAy[i].Obj.SetActive(false);
					mToolAy[i].Show = false;
				}
			}
		}
		// Starts at 1 because cell 0 holds the remove button.
		int aCount = 1;
		for (int i = 0; i < mToolAy.Length; i ++)
		{
			if (!mToolAy[i].Show)
			{
				mDragUI.mDragContentAy[i].enabled = false;
				mToolAy[i].Obj.SetActive(false);
				continue;
			}
			mToolAy[i].Obj.LocalPostion(new Vector3(12+aCount%5*128, -10-115*(aCount/5), 0));
			mDragUI.mDragContentAy[i].enabled = true;
			mToolAy[i].Obj.SetActive(true);
			aCount ++;
		}
		// aCount ends one past the last cell used, i.e. the visible icons plus the remove button.
		DragState(aCount);
	}
	#endregion
	/// <summary>
	/// Up to 25 cells (five full rows) need no scrolling, so dragging is turned off. The lower
	/// scroll limit adds 120 for each row beyond five; e.g. 31 cells make 7 rows and a limit of
	/// mUpLimit + 240, while 30 cells make 6 rows and mUpLimit + 120.
	/// </summary>
	private void DragState(int aMaxNum)
	{
		if (aMaxNum <= 25)
			mDragUI.mDragPanel.enabled = false;
		else
			mDragUI.mDragPanel.enabled = true;
		if (aMaxNum%5 != 0)	
			mDragUI.mDownLimit = mDragUI.mUpLimit+120*(aMaxNum/5+1-5);
		else 
			mDragUI.mDownLimit = mDragUI.mUpLimit+120*(aMaxNum/5-5);
		mEquipWordNum.text = GManData.mNowEItemNum+"/"+GManData.mMaxEItemNum;
		mPanel.Refresh();
	}
	#region 裝備設定
	/// <summary>
	/// Records which EItemAy slot the icon shows before waiting for the picture, since the
	/// comparers and tap handlers reach the item through EItemIdx. Both callers pass the same index
	/// twice.
	/// </summary>
	private IEnumerator SetEquip(int iToolIdx, int iEItemIdx)
	{
		mToolAy[iToolIdx].EItemIdx = (ushort)iEItemIdx;
		yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mToolAy[iToolIdx].Obj, 
		                                                                           GManData.mPlayer.EItemAy[iEItemIdx].ID, true, true, 
		                                                                           GManData.mPlayer.EItemAy[iEItemIdx].AddLv,
		                                                                           GManData.mPlayer.EItemAy[iEItemIdx].Mark));
		mDragUI.mDragContentAy[iToolIdx].enabled = true;
		mDragUI.mDragContentAy[iToolIdx].gameObject.SetActive(true);
	}
	#endregion
	/// <summary>
	/// Writes the label under the icon and the IsUse flag that ChoiceOneEvent checks before acting
	/// on a tap. An empty string blanks the text, but the label stays active.
	/// </summary>
	private void SetUseState(int iIdx, string iUseName, bool iIsUse)
	{
		UILabel aLabel = mToolAy[iIdx].Obj.GetComponent<UILabel>("SoldierFrame/USE");
		mToolAy[iIdx].IsUse = iIsUse;
		aLabel.text = iUseName;
		aLabel.gameObject.SetActive(true);
	}
	/// <summary>
	/// iDarken sets the icon alpha to 100/255, about 0.39; otherwise the icon is fully opaque.
	/// </summary>
	private void SetUseState(int iIdx, string iUseName, bool iIsUse, bool iDarken)
	{
		SetUseState(iIdx, iUseName, iIsUse);
		if (iDarken)
		{
			mToolAy[iIdx].Obj.GetComponent<UISprite>("SoldierFrame/Soldier").alpha = 100f/255;
		}
		else
		{
			mToolAy[iIdx].Obj.GetComponent<UISprite>("SoldierFrame/Soldier").alpha = 1;
		}
	}
	#region 按鈕
	/// <summary>
	/// Handles taps on both item icons and the remove button, telling them apart by
	/// MItem.mIsRemove.
	/// </summary>
	private void ChoiceOneEvent(GameObject iObj)
	{
		int aIdx = iObj.GetComponent<MItem>().mIdx;
		bool aIsRemove = iObj.GetComponent<MItem>().mIsRemove;
		mSelectIdx = aIdx;
		// While GameMark bit 1 is unset, a tap only advances the guide step and applies the change
		// locally through SetDataChangeFinish, without sending an equip message.
		if (!GMark.Is(GManData.mPlayer.GameMark, 1))
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_10;
			this.SetDataChangeFinish();
			return;
		}
		byte aKind;
		if (aIsRemove)
		{
			aKind = mRemoveBtn.GetComponent<MItem>().mKind;
			// -1 tells SetDataChangeFinish to unequip instead of equip.
			mSelectIdx = -1;
		}
		else
		{
			// Icons whose IsUse the SetSingleContent checks turned off ignore taps.
			if (!mToolAy[aIdx].IsUse)
				return;
			aKind = mToolAy[aIdx].Kind;
		}
		if (mListState != eShowTool.All)
		{
			if (aIsRemove)
			{
				// EquipAy holds an EItemAy index + 1, so 0 means nothing of this kind is equipped
				// and the screen just goes back.
				if (GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aKind] != 0)
				{
					// The remove path sends code 2 with the kind, while the equip path below sends
					// code 1 with the item's EItemAy index.
					GMsgSoliderItem.Send_ItemEquip_Msg((ushort)mNowSoldierItemIdx, 2, aKind, 0);
				}
				else
				{
					ToolListToSoldierTool();
				}
			}
			else
			{
				if (mToolAy[aIdx].IsTakeoff)
				{
					if (GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aKind] != 0)
					{
						GMsgSoliderItem.Send_ItemEquip_Msg((ushort)mNowSoldierItemIdx, 2, aKind, 0);
					}
					else
					{
						ToolListToSoldierTool();
					}
				}
				else
				{
					GMsgSoliderItem.Send_ItemEquip_Msg((ushort)mNowSoldierItemIdx, 1, mToolAy[aIdx].EItemIdx, 0);
				}
			}
		}
		else 
		{
			if (mMultiSelect)
			{
				// Items with Mark bit 0 set cannot be picked.
				if (GMark.Is(GManData.mPlayer.EItemAy[mToolAy[aIdx].EItemIdx].Mark, 0))
					return;
				MItem aItem = iObj.GetComponent<MItem>();
				if (aItem.mIsChosen)
				{
					SetUseState(aItem.mIdx, string.Empty, true, false);
					aItem.mIsChosen = false;
					mSelectedList.Remove(aItem.mIdx);
					// After a removal the remaining picks are renumbered; e.g. picks [4, 9, 2]
					// with 9 removed become [4, 2], labelled 1 and 2.
					for (int i = 0; i < mSelectedList.Count; i ++)
						SetUseState(mSelectedList[i], (i+1).ToString(), true, true);
				}
				else
				{
					// Once ten items are picked, further taps are ignored, matching the "/ 10"
					// shown by UpdatePanelInfo.
					if (mSelectedList.Count < 10)
					{
						SetUseState(aItem.mIdx, (mSelectedList.Count+1).ToString(), true, true);
						mSelectedList.Add(aItem.mIdx);
						aItem.mIsChosen = true;
					}
				}
				UpdatePanelInfo();
			}
			else
			{
				// Single select opens the TSoldierInfoManager panel for this item and wires its
				// buttons by method name; items with Mark bit 0 get a decompose button that only
				// shows a message.
				MGameSys.Self.StartCoroutine(TSoldierInfoManager.Self.mUI.SetWeaponInfo(
													GManData.mPlayer.EItemAy[mToolAy[aIdx].EItemIdx]));
				TSoldierInfoManager.Self.mUI.Show();
				TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(this.gameObject, "ChooseBtnEvent");
				TSoldierInfoManager.Self.mUI.SetDetailBtnEvent(this.gameObject, "UpBtnEvent");
				if (GMark.Is(GManData.mPlayer.EItemAy[mToolAy[aIdx].EItemIdx].Mark, 0))
					TSoldierInfoManager.Self.mUI.SetDecomposeBtnEvent(this.gameObject, "CannotDecomposeEvent");
				else
					TSoldierInfoManager.Self.mUI.SetDecomposeBtnEvent(this.gameObject, "DecomposeBtnEvent");
			}
		}
	}
	/// <summary>
	/// Clears the label, dimming and chosen flag of each picked icon before emptying the list, then
	/// resets the totals.
	/// </summary>
	private void ClearMultiSelection()
	{
		for (int i = 0; i < mSelectedList.Count; i ++)
		{
			SetUseState(mSelectedList[i], string.Empty, true, false);
			mToolAy[mSelectedList[i]].Obj.GetComponent<MItem>().mIsChosen = false;
		}
		mSelectedList.Clear();
		UpdatePanelInfo();
	}
	/// <summary>
	/// Does nothing when no item is picked.
	/// </summary>
	private void MassDecompose()
	{
		if (mSelectedList.Count <= 0)
			return;
		MGameSys.DoStartCoroutine(ToolListToToolDecomposeComfirm());
	}
	/// <summary>
	/// Fills the confirm dialog one tool at a time, waiting for each one, before its info is set
	/// and its ok button is wired by name.
	/// </summary>
	private IEnumerator ToolListToToolDecomposeComfirm()
	{
		TToolDecomposeComfirmManager.Self.mUI.Clear();
		for (int i = 0; i < mSelectedList.Count; i ++)
			yield return MGameSys.DoStartCoroutine(TToolDecomposeComfirmManager.Self.mUI.SetTool(i, mToolAy[mSelectedList[i]].EItemIdx));
		TToolDecomposeComfirmManager.Self.mUI.SetInfo();
		TToolDecomposeComfirmManager.Self.mUI.SetOkBtnEvent(this.gameObject, "ToolListToMassDecompose");
		TToolDecomposeComfirmManager.Self.mUI.Show();
	}
	/// <summary>
	/// Closes the confirm dialog and registers GoMassDecompose with RetrunBack before hiding this
	/// list.
	/// </summary>
	public void ToolListToMassDecompose()
	{
		TToolDecomposeComfirmManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(this.gameObject, "GoMassDecompose");
		UnShowVisible();
	}
	public void GoMassDecompose()
	{
		GMsgPowerMix.Send_ToolMassDecompose_Msg();
	}
	/// <summary>
	/// Hides the TSoldierInfoManager panel and the selection panel only when they are active, then
	/// calls the base UnShow(true).
	/// </summary>
	public void UnShowVisible()
	{
		if (TSoldierInfoManager.Self != null && TSoldierInfoManager.Self.mObj.activeSelf)
			TSoldierInfoManager.Self.mUI.UnShow();
		if (TToolListManager.Self.mPanelUI.gameObject.activeSelf)
			TToolListManager.Self.mPanelUI.gameObject.SetActive(false);
		base.UnShow(true);
	}
	/// <summary>
	/// Rebuilds the five totals from zero across every pick. Each adds its refine level's
	/// DecomposeBonus and one row of the decompose table chosen by StarLv - 1, taken from the Flash
	/// table when Mark bit 1 is set; e.g. a StarLv 3 item reads row 2. The totals are then shown
	/// slash-separated along with the pick count and slot usage.
	/// </summary>
	private void UpdatePanelInfo()
	{
		for (int i = 0; i < 5; i ++)
			mMaterialGet[i] = 0;
		for (int i = 0; i < mSelectedList.Count; i ++)
		{
			TSaveEItem aItem = GManData.mPlayer.EItemAy[mToolAy[mSelectedList[i]].EItemIdx];
			TWeaponRefineStatusAdd aAdd = TWeaponRefineData.Self.mWeaponRefineData.FindData(aItem.AddLv);
			TFileEquipDataC aData = TEquip.Self.mData.FindData(aItem.ID);
			for (int j = 0; j < 5; j ++)
			{
				mMaterialGet[j] += aAdd.DecomposeBonus[j];
				if (GMark.Is(aItem.Mark, 1))
				{
					mMaterialGet[j] += TWeaponRefineData.C_WeaponDecomposeGet_Flash[aData.StarLv-1, j];
				}
				else
				{
					mMaterialGet[j] += TWeaponRefineData.C_WeaponDecomposeGet[aData.StarLv-1, j];
				}
			}
		}

		TToolListManager.Self.mPanelUI.SetCoinNum(mMaterialGet[0].ToString()+"/"+
		                                          mMaterialGet[1].ToString()+"/"+
		                                          mMaterialGet[2].ToString()+"/"+
		                                          mMaterialGet[3].ToString()+"/"+
		                                          mMaterialGet[4].ToString());
		TToolListManager.Self.mPanelUI.SetSelectNum(mSelectedList.Count+" / 10");
		TToolListManager.Self.mPanelUI.SetOwnNum(GManData.mNowEItemNum+" / "+GManData.mMaxEItemNum);
	}
	/// <summary>
	/// Closes the TSoldierInfoManager panel if it is open and hides the black frame.
	/// </summary>
	private void ChooseBtnEvent()
	{
		if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
			TSoldierInfoManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
	}
	/// <summary>
	/// Leaves for the power-mix screen with the item picked last in ChoiceOneEvent, so mSelectIdx
	/// must still point at that slot.
	/// </summary>
	private void UpBtnEvent()
	{
		if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
			TSoldierInfoManager.Self.mUI.UnShow();
		UnShow();
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Forging);
		MGameSys.DoStartCoroutine(ToolListToToolPowerMixProcess());
	}
	private IEnumerator ToolListToToolPowerMixProcess()
	{
		// The power-mix manager is created on first use, with TConnectManager opened around the
		// init.
		if (TToolPowerMixManager.Self == null)
		{
			TConnectManager.Self.Open(true, 1);
			yield return MGameSys.DoStartCoroutine(TToolPowerMixManager.Init());
			TConnectManager.Self.Close();
		}
		TToolPowerMixManager.Self.mUI.gameObject.SetActive(true);
		yield return MGameSys.DoStartCoroutine(TToolPowerMixManager.Self.mUI.SetToolInfo(mToolAy[mSelectIdx].EItemIdx));
		TMainUIManger.Self.mUI.RetrunBack(TToolPowerMixManager.Self.mUI.gameObject, "ToolListToToolPowerMix");
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
	}
	/// <summary>
	/// Leaves for the single-item decompose screen, using mSelectIdx the same way UpBtnEvent does.
	/// </summary>
	private void DecomposeBtnEvent()
	{
		if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
			TSoldierInfoManager.Self.mUI.UnShow();
		UnShow();
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Forging);
		MGameSys.DoStartCoroutine(ToolListToToolDecomposeProcess());
	}
	/// <summary>
	/// The same UI text serves as both the title and the body of the message.
	/// </summary>
	private void CannotDecomposeEvent()
	{
		MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200413), TUITextManager.Self.GetUIText(200413), null);
	}
	private IEnumerator ToolListToToolDecomposeProcess()
	{
		if (TToolDecomposeManager.Self == null)
		{
			TConnectManager.Self.Open(true, 1);
			yield return MGameSys.DoStartCoroutine(TToolDecomposeManager.Init());
			TConnectManager.Self.Close();
		}
		TToolDecomposeManager.Self.mUI.gameObject.SetActive(true);
		yield return MGameSys.DoStartCoroutine(TToolDecomposeManager.Self.mUI.SetToolInfo(mToolAy[mSelectIdx].EItemIdx));
		TMainUIManger.Self.mUI.RetrunBack(TToolDecomposeManager.Self.mUI.gameObject, "ToolListToToolDecompose");
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
	}
	#endregion
	/// <summary>
	/// Read by ShowProcss, SortActive and ChoiceOneEvent, so it has to be set before an entry
	/// method is called.
	/// </summary>
	public void SetState(eShowTool iState)
	{
		mListState = iState;
	}
	public void SetSoldier(int iIdx)
	{
		mNowSoldierItemIdx = iIdx;
	}
	/// <summary>
	/// Applies an equip change to the local player data and returns to the soldier tool screen. An
	/// equipped item carries Mark bit 0, and the soldier's EquipAy holds its EItemAy index + 1;
	/// e.g. equipping slot 6 stores 7, and a later unequip clears bit 0 on EItemAy[7 - 1].
	/// </summary>
	public void SetDataChangeFinish()
	{
		bool aIsSendOff;
		if (mSelectIdx < 0)
			aIsSendOff = true;
		else
			aIsSendOff = false;
		byte aKind;
		TToolData aTool = new TToolData();
		if (aIsSendOff)
		{
			aKind = mRemoveBtn.GetComponent<MItem>().mKind;
			int aTargetIdx = GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aKind];
			if (aTargetIdx != 0)
			{
				// Whatever holds this kind first loses its mark, and the EquipAy entry is emptied.
				GMark.Is(ref GManData.mPlayer.EItemAy[aTargetIdx-1].Mark, 0, false);
				GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aKind] = 0;
			}
			MGameSys.DoStartCoroutine(TSoldierListManager.Self.mUI.UpdateOne(mNowSoldierItemIdx));
			TMainUIManger.Self.mUI.mIsWeapChange = true;
			ToolListToSoldierTool();
		}
		else
		{
			aTool = mToolAy[mSelectIdx];
			int aTargetIdx = GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aTool.Kind];
			if (aTargetIdx != 0)
			{
				GMark.Is(ref GManData.mPlayer.EItemAy[aTargetIdx-1].Mark, 0, false);
				GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aTool.Kind] = 0;
			}
			// With IsTakeoff false the tapped item is marked and stored as the new equipment for
			// its kind.
			if (!aTool.IsTakeoff)
			{
				GMark.Is(ref GManData.mPlayer.EItemAy[aTool.EItemIdx].Mark, 0, true);
				GManData.mPlayer.ItemAy[mNowSoldierItemIdx].EquipAy[aTool.Kind] = (ushort)(aTool.EItemIdx+1);
			}
			// The soldier's list entry is redrawn, and mIsWeapChange is raised on the main UI.
			MGameSys.DoStartCoroutine(TSoldierListManager.Self.mUI.UpdateOne(mNowSoldierItemIdx));
			TMainUIManger.Self.mUI.mIsWeapChange = true;
			ToolListToSoldierTool();
		}
	}
	#region 道具格子
	/// <summary>
	/// Shows the slot-purchase prompt with the diamond cost filled in; confirming calls BuyLattice.
	/// </summary>
	private void ShowInfoBox()
	{
		MInfoBox.Self.ShowBox(string.Format(TUITextManager.Self.GetUIText(200121), GManData.ELatticeNeedDimand()), 
			string.Empty,
			TUITextManager.Self.GetUIText(100001),
			new TOnEvent(BuyLattice));
	}
	private static void BuyLattice()
	{
		GMsgStore.Send_StoreBuy_Msg(4);
	}
	#endregion
	/// <summary>
	/// Return path from power mix, reusing ShowProcss with the current mode and sort.
	/// </summary>
	public void ToolPowerMixToToolList()
	{
		TConnectManager.Self.Open(true, 1);
		TMainUIManger.Self.mUI.mNowUI = this;
		MGameSys.DoStartCoroutine(ShowProcss());
	}
	/// <summary>
	/// Walks the slots in array order and, once 31 active icons have been counted, deactivates
	/// every later one. A deactivated icon is not counted, so at most 31 stay active.
	/// </summary>
	public void ShowNow()
	{
		int aCount = 0;
		for (int i = 0; i < mToolAy.Length; i ++)
		{
			if (mToolAy[i].Obj != null)
			{
				if (aCount > 30)
				{
					mToolAy[i].Obj.SetActive(false);
				}
				if (mToolAy[i].Obj.activeSelf)
					aCount ++;
			}
		}
	}
	public void ToolDecomposeToToolList()
	{
		TConnectManager.Self.Open(true, 1);
		TMainUIManger.Self.mUI.mNowUI = this;
		MGameSys.DoStartCoroutine(ShowProcss());
	}

	/// <summary>
	/// Passed to Show as the callback; moves the guide from step Run2_8 to Run2_9 only while
	/// GameMark bit 1 is unset.
	/// </summary>
	public void ShowFinish()
	{
		if (!GMark.Is(GManData.mPlayer.GameMark, 1) && 
            MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_8)
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_9;
		}
	}
	/// <summary>
	/// True only when all five compared fields match; a difference in any one makes the Set*Content
	/// passes copy the slot into mEItemAy and redraw it.
	/// </summary>
	private bool IsIdentical(TSaveEItem iItem1, TSaveEItem iItem2)
	{
		if (iItem1.ID != iItem2.ID)
			return false;
		if (iItem1.AddLv != iItem2.AddLv)
			return false;
		if (iItem1.SLv != iItem2.SLv)
			return false;
		if (iItem1.Mark != iItem2.Mark)
			return false;
		if (iItem1.No != iItem2.No)
			return false;
		return true;
	}
}
