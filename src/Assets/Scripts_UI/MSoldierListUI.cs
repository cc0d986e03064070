/*
 * Shows the player's soldiers from GManData.mPlayer.ItemAy as a scrolling grid of icons, and
 * reuses that one grid for power mix, team building, PVP team building and selling, as chosen by
 * eListMode. Init builds the clipped panel, the icons and the shared second panel. Each entry
 * method then sets the mode and the click handler name and calls Show, which rebuilds changed
 * icons, marks icons through UpdateSetting, wires the back button and sorts. Sorting renames each
 * icon's GameObject to a zero-padded key and repositions the grid. OnIconClick either forwards a
 * click to the mode's handler or edits the ordered selection in mSelectedList.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slot i of mSoldierIconArray, mItemAy and GManData.mPlayer.ItemAy refers to the same item, and
/// each icon's mIndex equals its slot. Values in mSelected and mSelectedList therefore serve both
/// as array slots and as item indexes.
/// </summary>
public class MSoldierListUI : MBaseUI
{
	/// <summary>
	/// Records which screen opened the list. It decides the marks applied by UpdateSetting, the
	/// back button target, what a click does, and whether one soldier or several can be picked (see
	/// InitListMode).
	/// </summary>
	public enum eListMode
	{
		SoldierMenuToSoldierList_PowerMix,
		PowerMixToSoldierList,
		PowerMixToSoldierList_ChooseSub,
		TeamBuildToSoldierList,
		TeamBuildToSoldierListForLeader,
		TeamBuildToSoldierListForTeam,
		PVPTeamBuildToSoldierList,
		PVPTeamBuildToSoldierListForLeader,
		PVPTeamBuildToSoldierListForTeam,
		SoldierMenuToSoldierList_SellSoldier,
		ChoosePowerMixMain,
		ChoosePowerMixSub,
	}
	
	/// <summary>
	/// ChangeBtnEvent steps through these values in declaration order. SortForPowerMix is only
	/// reached, and only kept by SortName, in PowerMixToSoldierList_ChooseSub.
	/// </summary>
	public enum eListSortMode
	{
		SortByID,
		SortBySerial,
		SortByElement,
		SortByGroup,
		SortByHP,
		SortByAtk,
		SortByRHP,
		SortBySenTouRyoku,
		SortForPowerMix,
	}
	
	public enum eListSelectMode
	{
		Single,
		Multiple,
	}
	
    public const int C_PowerMixMaxMaterial = 5;
	/// <summary>
	/// Caps the picks when selling and when building the DBattle team. It is also the number of
	/// DBattleTeam entries that the team-member checks scan.
	/// </summary>
	public const int C_SellMax = 10;
	
	/// <summary>
	/// The scrolling panel on the "Frame" child. Update compares its local y against mUpLimit and
	/// mDownLimit.
	/// </summary>
	private UIDraggablePanel mDragPanel;
	
	/// <summary>
	/// Lays out the icons in 120 by 120 cells. Its row count drives the scroll limits and the
	/// collider size set in Show.
	/// </summary>
	private UIGrid mGridPanel;
	
	private GameObject mDragPanelFrame;
	
	/// <summary>
	/// Parent of every icon that takes part in the grid layout. Icons moved back under
	/// mDragPanelFrame drop out of the layout.
	/// </summary>
	private GameObject mGridPanelFrame;

	private UIButtonMessage mChangeBtn;
	
	private UIButtonMessage mClearBtn;
	
	private UIButtonMessage mComfirmBtn;
	
	private UIButtonMessage mAddBtn;
	
	private UILabel mSoldierCountLabel;
	
	private UILabel mSoldierCountMaxLabel;
	
	/// <summary>
	/// The six labels are caption and value pairs for rows 1 to 3 of the second panel. Each
	/// UpdatePanel2Info method writes its own captions, so what a row means depends on the mode.
	/// </summary>
	private TextMesh mInfoPanelLabel_1_1; 
	
	private TextMesh mInfoPanelLabel_1_2; 
	
	private TextMesh mInfoPanelLabel_2_1;
	
	private TextMesh mInfoPanelLabel_2_2;
	
	private TextMesh mInfoPanelLabel_3_1;
	
	private TextMesh mInfoPanelLabel_3_2;
	
	private GameObject mInfoPanelFrame;
	
	private GameObject mInfoPanelFrame2;
	
	/// <summary>
	/// Controller of the panel shared through TSoldierListManager.Self.mObj_2. It holds the Clear
	/// and OK buttons and is visible only in Multiple select mode.
	/// </summary>
	private MSoldierSellUI mInfoPanelFrame2UI;
	
	private GameObject mEmptyIconOrig;
	
	private GameObject mUseIconOrig;
	
	private GameObject mLvIconOrig;
	
	private GameObject mExtendIconOrig;
	
    /// <summary>
    /// Holds one slot per ItemAy entry. A slot is null where the item ID is 0 or where no icon has
    /// been built.
    /// </summary>
    public MSoldierIcon[] mSoldierIconArray;
	
	/// <summary>
	/// Built from the "RemoveBtn" child. Its sort keys start with 0000, so when placed in the grid
	/// it comes before every soldier.
	/// </summary>
	private MSoldierIcon mSoldierIconEmpty;
	
	/// <summary>
	/// Built from the "AddBtn" child. Its key prefix 0003 places it after every soldier, whose keys
	/// start with 0001 or 0002.
	/// </summary>
	private MSoldierIcon mSoldierIconExtend;
	
	/// <summary>
	/// Slot of the single picked soldier, or -1 after ClearSingleSelection. The power mix flows use
	/// it as the main soldier.
	/// </summary>
	public int mSelected;
	
	/// <summary>
	/// Ordered multi-selection of slots. The soldier at position i displays the number i+1.
	/// </summary>
	public List<int> mSelectedList;
	
	public eListSortMode mSortMode;
	
	public eListSelectMode mSelectMode;
	
	public eListMode mListMode;
	
	/// <summary>
	/// Name of the method on this GameObject that OnIconClick calls through SendMessage in
	/// single-select modes. Each entry method sets it.
	/// </summary>
	public string mFunctionName;
	
	public string mEmptyFunctionName;
	
	public int mMaxSelection;
	
	public int mSelectedItemIdx;
	
	/// <summary>
	/// UpdatePanel2Info_PowerMixChooseSub writes these totals, and the power mix coroutines pass
	/// them on to the power mix UI.
	/// </summary>
	public int mTotalEatExp;
	
	public int mTotalEatCost;
	
	/// <summary>
	/// Sum of SEC times Lv over the soldiers picked for selling.
	/// </summary>
	public int mTotalSellGet;
	
	/// <summary>
	/// A world-space box with x from -4 to 4 and y from -1 to 1. Icons whose position lies inside
	/// it stay active; all others are switched off.
	/// </summary>
	private Rect mIconArea;
	
	/// <summary>
	/// Local y range of the drag panel within which Update re-culls icons. Outside this range
	/// Update returns at once.
	/// </summary>
	private float mUpLimit;
	
	private float mDownLimit;
	
	/// <summary>
	/// Set through SetCos. The one-team checks darken any soldier whose GVR is above this value and
	/// make it unclickable.
	/// </summary>
	private int mLimitCos;
	
	/// <summary>
	/// Records the item each slot's icon was last built from. UpdateSoldierIcon skips a slot while
	/// IsIdentical reports no change.
	/// </summary>
	public TSaveItem[] mItemAy;
	
	/// <summary>
	/// Must run before any entry method. InitFrames creates the panels that UpdateSoldierIcon
	/// parents icons to, and InitButton finds the labels that InitSingleSelect toggles. The list
	/// starts in single-select mode, sorted by ID, with SoldierListToSoldierInfo as the click
	/// handler.
	/// </summary>
	public IEnumerator Init()
	{
		InitFrames();
		InitSoldierIcon();
		InitButton();

		mSortMode = eListSortMode.SortByID;
		mSelectMode = eListSelectMode.Single;
		mSelectedList = new List<int>();

		// Yielding the started coroutine waits until every icon has been built.
		yield return MGameSys.DoStartCoroutine(UpdateSoldierIcon());
		
		mFunctionName = "SoldierListToSoldierInfo";
		
		InitSingleSelect();
		
		mIconArea = new Rect(-4, -1, 8, 2);
	}
	
	public void Free()
	{
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Refreshes the list for the current mode. When GManData.mItemDataChanged is clear it works
	/// synchronously. Otherwise it opens the connection overlay and runs UpdateOnShow, which
	/// rebuilds the icons first and then repeats the same steps.
	/// </summary>
	public override void Show()
	{
		if (!GManData.mItemDataChanged)
		{
			// UpdateSetting must run before SortName, because every sort key starts with the
			// icon's mUsed flag and the mode checks set that flag.
			UpdateSetting();

			SetBackBtn();
			
			SortName();

			// 右側外觀座標
			mUpLimit = mDragPanel.transform.localPosition.y;
			
			// The two collider assignments after this block make the grid frame's collider 800
			// wide and one cell per row tall, with its top edge at local y 60. With 10 rows, size
			// y is 1200 and center y is 60 - 600 = -540, so a drag anywhere over the rows moves
			// the panel.
			if (mSoldierIconArray != null)
			{
				// The row count is mNowItemNum / maxPerLine + 1 with integer division, and 5 rows
				// are subtracted. Example: 47 items at 5 per line gives 10 rows, so mDownLimit =
				// mUpLimit + 120 * 5 = mUpLimit + 600.
				mDownLimit = mUpLimit + mGridPanel.cellHeight*(GManData.mNowItemNum / mGridPanel.maxPerLine + 1 - 5);
			}

			// 右側粉紅色區域物件座標與大小
			(mGridPanelFrame.collider as BoxCollider).center = new Vector3(225, 60 - mGridPanel.cellHeight * (GManData.mNowItemNum / mGridPanel.maxPerLine + 1) / 2, 0);
			(mGridPanelFrame.collider as BoxCollider).size = new Vector3(800, mGridPanel.cellHeight * (GManData.mNowItemNum / mGridPanel.maxPerLine + 1), 1);

			// 選擇mode
			switch (mSelectMode)
			{
				// The second panel, with its totals and the Clear and OK buttons, is shown only
				// while several soldiers can be picked.
				case (eListSelectMode.Single):
					mInfoPanelFrame2UI.UnShow();
					break;
					
				case (eListSelectMode.Multiple):
					mInfoPanelFrame2UI.gameObject.SetActive(true);
					mInfoPanelFrame2UI.Show();
					break;
			}
			
			// This is the first culling pass. Update repeats it while the panel is being dragged.
			for (int i=0; i<mSoldierIconArray.Length; ++i)
			{
				if (mSoldierIconArray[i] == null)
				{
					continue;
				}
				if (mIconArea.Contains(mSoldierIconArray[i].transform.position))
				{
					mSoldierIconArray[i].gameObject.SetActive(true);
				}
				else
				{
					mSoldierIconArray[i].gameObject.SetActive(false);
				}
			}
			
			Show(gameObject, "ShowFinish");
		}
		else
		{
			// Opens the connection overlay for the rebuild. UpdateOnShow calls Open(false, 1) once
			// it has finished.
			TConnectManager.Self.Open(true, 1);
			
			MGameSys.DoStartCoroutine(UpdateOnShow());
		}
	}
	
	/// <summary>
	/// Runs the same steps as the synchronous branch of Show, but only after UpdateSoldierIcon,
	/// which also clears GManData.mItemDataChanged.
	/// </summary>
	public IEnumerator UpdateOnShow()
	{
		yield return MGameSys.DoStartCoroutine(UpdateSoldierIcon());
		
		// 更新設置
		UpdateSetting();
		
		// 設置返回鍵
		SetBackBtn();
		
		// 排序
		SortName();

		// 右側外觀座標
		mUpLimit = mDragPanel.transform.localPosition.y;
		
		if (mSoldierIconArray != null)
		{
			mDownLimit = mUpLimit + mGridPanel.cellHeight*(GManData.mNowItemNum / mGridPanel.maxPerLine + 1 - 5);
		}

		// 右側粉紅色區域物件座標與大小
		(mGridPanelFrame.collider as BoxCollider).center = new Vector3(225, 60 - mGridPanel.cellHeight * (GManData.mNowItemNum / mGridPanel.maxPerLine + 1) / 2, 0);
		(mGridPanelFrame.collider as BoxCollider).size = new Vector3(800, mGridPanel.cellHeight * (GManData.mNowItemNum / mGridPanel.maxPerLine + 1), 1);

		// 選擇mode
		switch (mSelectMode)
		{
			case (eListSelectMode.Single):
				mInfoPanelFrame2UI.UnShow();
				break;
				
			case (eListSelectMode.Multiple):
				mInfoPanelFrame2UI.gameObject.SetActive(true);
				mInfoPanelFrame2UI.Show();
				break;
		}


		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			if (mIconArea.Contains(mSoldierIconArray[i].transform.position))
			{
				mSoldierIconArray[i].gameObject.SetActive(true);
			}
			else
			{
				mSoldierIconArray[i].gameObject.SetActive(false);
			}
		}
		
		TConnectManager.Self.Open(false, 1);
		
		Show(gameObject, "ShowFinish");
	}
	
	/// <summary>
	/// Closes the soldier info popup and the shared second panel if either is open, then hides the
	/// list through the base class.
	/// </summary>
	public override void UnShow()
	{
		// 關閉資訊
		if (TSoldierInfoManager.Self != null && TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		if (TSoldierListManager.Self.mObj_2.activeSelf)
		{
			TSoldierListManager.Self.mUI_2.UnShow();
		}
		base.UnShow();
	}
	
	/// <summary>
	/// Works like UnShow but calls base.UnShow(true). The material-picking and sell flows use it
	/// before handing over through RetrunBack.
	/// </summary>
	public void UnShowVisible()
	{
		// 關閉資訊
		if (TSoldierInfoManager.Self != null && TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		if (TSoldierListManager.Self.mObj_2.activeSelf)
		{
			TSoldierListManager.Self.mUI_2.UnShow();
		}
		base.UnShow(true);
	}
	
	/// <summary>
	/// Sets up the clipped scroll panel on the "Frame" child and a grid object beneath it. The grid
	/// gets a collider and UIDragPanelContents, so dragging in the gaps between icons also scrolls.
	/// </summary>
	private void InitFrames()
	{
		// 設定底
		mDragPanelFrame = Extension.FindChild(gameObject, "Frame").gameObject;
		mDragPanel = mDragPanelFrame.GetComponent<UIDraggablePanel>();
		mDragPanelFrame.transform.localPosition = new Vector3(-16, 0, 0);
		// The clip window is 600 wide and 600 tall, centred at y -50. InitSingleSelect and
		// InitMultiSelect replace it later.
		mDragPanelFrame.GetComponent<UIPanel>().clipRange = new Vector4(0, -50, 600, 600);
		mDragPanel.dragEffect = UIDraggablePanel.DragEffect.MomentumAndSpring;
		
		// Quality level 0 uses alpha clipping; any higher level uses soft-edged clipping.
		if (QualitySettings.GetQualityLevel() == 0)
		{
			mDragPanelFrame.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.AlphaClip;
		}
		else
		{
			mDragPanelFrame.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		}
		mDragPanelFrame.gameObject.transform.localScale = Vector3.one;
		
		// 1. 粉紅色背景
        mGridPanelFrame = GBuild.BuildGameObject(mDragPanelFrame);
        mGridPanelFrame.name = "Grid";
		mGridPanel = mGridPanelFrame.GetComponent<UIGrid>();
		// Cell height 120 is the unit that Show uses for the scroll limits and the collider size.
		mGridPanel.cellHeight = 120f;
		mGridPanel.cellWidth = 120f;
		
		mDragPanelFrame.AddChild(mGridPanelFrame);
		
		mGridPanelFrame.transform.localPosition = new Vector3(-240, 170, 0);
		mGridPanelFrame.transform.localScale = Vector3.one;
		
		// 放開裡面物件的遮罩
		gameObject.GetComponent<UIPanel>().debugInfo = UIPanel.DebugInfo.None;
		mDragPanelFrame.GetComponent<UIPanel>().debugInfo = UIPanel.DebugInfo.None;
		
		// 暫時解除遮罩
		UIDraggablePanel aTempDragPanel = mGridPanelFrame.GetComponent<UIDraggablePanel>();
		// These removals leave UIPanel and UIDraggablePanel only on the frame and UIGrid only on
		// the grid object. Clipping and scrolling are therefore handled once, by the frame.
		Destroy(aTempDragPanel);
		UIGrid aTempGrid = mDragPanelFrame.GetComponent<UIGrid>();
		Destroy(aTempGrid);
		UIPanel uP = mGridPanelFrame.GetComponent<UIPanel>();
		Destroy(uP);
		
		// 加標籤幫助拖放面板
		mGridPanelFrame.AddComponent<UIDragPanelContents>().draggablePanel = mDragPanel;
		mGridPanelFrame.AddComponent<BoxCollider>();
	}
	
	/// <summary>
	/// Both arrays start empty. UpdateSoldierIcon grows them to the size of ItemAy.
	/// </summary>
	private void InitSoldierIcon()
	{
		mSoldierIconArray = new MSoldierIcon[0];
		
		mItemAy = new TSaveItem[0];
	}
	
	/// <summary>
	/// Takes over the shared panel from TSoldierListManager.Self.mObj_2. It hides the panel's
	/// "Frame" child, adds UIButtonMessage to the Clear and OK buttons (their targets are set later
	/// by the multi-select entry methods), and collects the six caption and value labels. It also
	/// places this list's count labels and note frame.
	/// </summary>
	private void InitButton()
	{
		// Info2
		mInfoPanelFrame2 = TSoldierListManager.Self.mObj_2;
		mInfoPanelFrame2UI = mInfoPanelFrame2.GetComponent<MSoldierSellUI>();
		Destroy(mInfoPanelFrame2.GetComponent<UIPanel>());

		GameObject aObj = Extension.FindChild(mInfoPanelFrame2, "Frame").gameObject;
		aObj.SetActive(false);
		
		aObj = Extension.FindChild(mInfoPanelFrame2, "ClearBtn").gameObject;
		mClearBtn = aObj.AddComponent<UIButtonMessage>();
		
		TextMesh aTM = aObj.GetComponent<TextMesh>("Word");
		TDynamicTextManager.Self.AddFont(aTM);
		aTM.text = TUITextManager.Self.GetUIText(10019);
		
		aObj = Extension.FindChild(mInfoPanelFrame2, "OkBtn").gameObject;
		mComfirmBtn = aObj.AddComponent<UIButtonMessage>();
		
		aTM = aObj.GetComponent<TextMesh>("Word");
		TDynamicTextManager.Self.AddFont(aTM);
		aTM.text = TUITextManager.Self.GetUIText(10037);
		
		// 洗煉費用
		aObj = Extension.FindChild(mInfoPanelFrame2, "Word_Coins").gameObject;
		mInfoPanelLabel_1_1 = aObj.GetComponent<TextMesh>();
		TDynamicTextManager.Self.AddFont(mInfoPanelLabel_1_1);
		
		aObj = Extension.FindChild(mInfoPanelFrame2, "Word_Coins_Num").gameObject;
		mInfoPanelLabel_1_2 = aObj.GetComponent<TextMesh>();
		TDynamicTextManager.Self.AddFont(mInfoPanelLabel_1_2);
		
		// 所持數量
		aObj = Extension.FindChild(mInfoPanelFrame2, "Word_Own").gameObject;
		mInfoPanelLabel_2_1 = aObj.GetComponent<TextMesh>();
		TDynamicTextManager.Self.AddFont(mInfoPanelLabel_2_1);
		
		aObj = Extension.FindChild(mInfoPanelFrame2, "Word_Own_Num").gameObject;
		mInfoPanelLabel_2_2 = aObj.GetComponent<TextMesh>();
		TDynamicTextManager.Self.AddFont(mInfoPanelLabel_2_2);

		// 洗煉經驗
		aObj = Extension.FindChild(mInfoPanelFrame2, "Word_Select").gameObject;
		mInfoPanelLabel_3_1 = aObj.GetComponent<TextMesh>();
		TDynamicTextManager.Self.AddFont(mInfoPanelLabel_3_1);
		
		aObj = Extension.FindChild(mInfoPanelFrame2, "Word_Select_Num").gameObject;
		mInfoPanelLabel_3_2 = aObj.GetComponent<TextMesh>();
		TDynamicTextManager.Self.AddFont(mInfoPanelLabel_3_2);
		
		// Note for PowerMixChooseSub
		mInfoPanelFrame = Extension.FindChild(gameObject, "InfoFrame").gameObject;
		mInfoPanelFrame.transform.localPosition = new Vector3(297.6399f, -316.4079f, -150f);
		mInfoPanelFrame.transform.localScale = new Vector3(200f, 50f, 1f);
		
		mSoldierCountLabel = Extension.FindChild(gameObject, "Word_Info_1").gameObject.GetComponent<UILabel>();
		mSoldierCountLabel.transform.localPosition = new Vector3(117.6398f, -319.408f, -150f);
		mSoldierCountLabel.transform.localScale = new Vector3(35f, 35f, 1f);

		mSoldierCountMaxLabel = Extension.FindChild(gameObject, "Word_Info_2").gameObject.GetComponent<UILabel>();
		mSoldierCountMaxLabel.transform.localPosition = new Vector3(277.6398f, -319.408f, -150f);
		mSoldierCountMaxLabel.transform.localScale = new Vector3(35f, 35f, 1f);
		
		mInfoPanelFrame2.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Brings the icons in line with GManData.mPlayer.ItemAy, rebuilding only the slots that
	/// IsIdentical reports as changed. Each picture is built inside a temporary GameObject by
	/// TSoldierPicManager.SetMonterPic. Its "SoldierFrame" child then becomes an MSoldierIcon and
	/// moves into the grid. The empty and extend icons are created on the first run only.
	/// </summary>
	private IEnumerator UpdateSoldierIcon()
	{
		GameObject aTemp = new GameObject("Temp");
		
		// Both arrays grow together, so slot i of each stays aligned with ItemAy[i].
		if (mSoldierIconArray.Length < GManData.mPlayer.ItemAy.Length)
		{
			System.Array.Resize(ref mSoldierIconArray, GManData.mPlayer.ItemAy.Length);
			System.Array.Resize(ref mItemAy, GManData.mPlayer.ItemAy.Length);
		}
		
		for (int i = 0; i < mSoldierIconArray.Length;++i)
		{
			if (IsIdentical(GManData.mPlayer.ItemAy[i], mItemAy[i]))
			{
				continue;
			}
			
			// The item is cached before rebuilding, so the next run skips this slot unless the
			// item changes again.
			mItemAy[i] = GManData.mPlayer.ItemAy[i];

			// ID 0 marks an empty inventory slot. Its icon, if any, is removed and the slot is set
			// to null.
			if (GManData.mPlayer.ItemAy[i].ID == 0)
			{
				// 空位 
				// 刪除
				if (mSoldierIconArray[i] != null)
				{
					// Destroy only takes effect at the end of the frame. The icon is moved out of
					// the grid first so that a Reposition in the meantime does not lay it out.
					mSoldierIconArray[i].transform.parent = mDragPanelFrame.transform;
					Destroy(mSoldierIconArray[i].gameObject);
					mSoldierIconArray[i] = null;
				}
			}
			else
			{
				// 清除先前 
				if (mSoldierIconArray[i] != null)
				{
					Destroy(mSoldierIconArray[i].gameObject);
				}
				
				TSaveItem aItem = GManData.mPlayer.ItemAy[i];
				
                // An item without an equip array is given three zero entries, meaning nothing is
                // equipped, so the index lookup below has something to read.
                if (aItem.EquipAy == null)
                {
                    aItem.EquipAy = new ushort[3];
                }
				// EquipAy holds 1-based indexes into EItemAy, with 0 meaning empty; the equipment
				// in slot 0 is the one passed to the picture. Example: EquipAy[0] = 3 passes
				// EItemAy[2].ID.
				if (aItem.EquipAy[0] <= 0)
				{
					yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(aTemp,aItem.ID,true,true,aItem.Lv,0,aItem.FWP,aItem.EMK, aItem.Mark));
				}
				else
				{
					yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(aTemp,aItem.ID,true,true,aItem.Lv,GManData.mPlayer.EItemAy[aItem.EquipAy[0]-1].ID,aItem.FWP,aItem.EMK, aItem.Mark));
				}

				Transform aTrans = aTemp.FindChild("SoldierFrame");
				
				// Without a "SoldierFrame" child the whole refresh stops here. The remaining
				// slots, the empty and extend icons, and the flag reset are all skipped.
				if (aTrans == null)
				{
					yield break;
				}
				
				GameObject aTempSoldier = aTrans.gameObject;
				
				MSoldierIcon aSoldierIcon = aTempSoldier.AddComponent<MSoldierIcon>();
				
				mSoldierIconArray[i] = aSoldierIcon;
				
				aTempSoldier.AddComponent<UIButtonMessage>();
				
				aTempSoldier.AddComponent<UIDragPanelContents>().draggablePanel = mDragPanel;
				
				aSoldierIcon.Initialize();
	
				// Reparenting to the grid takes the frame out of aTemp, so the next slot's
				// FindChild finds only the new picture.
				aSoldierIcon.SetParent(mGridPanelFrame);
				
				// Clicks on this icon are sent to OnIconClick on this list.
				aSoldierIcon.mBtnMsg.target = gameObject;
				
				aSoldierIcon.mBtnMsg.functionName = "OnIconClick";
				
				aSoldierIcon.mBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
				
				aSoldierIcon.mIndex = i;
				
				// NumStack becomes mSerial, the last field of every sort key, so icons whose other
				// key fields are equal are ordered by it.
				aSoldierIcon.mSerial = GManData.mPlayer.ItemAy[i].NumStack;
			}
		}
		
		// 空位 
		if (mSoldierIconEmpty == null)
		{
			GameObject aObj = Extension.FindChild(gameObject, "RemoveBtn").gameObject;
			
			aObj.FindChild("Background").localPosition = new Vector3(-10f, 10f, 0f);
			
			aObj.FindChild("Word").localPosition = new Vector3(-9f, 5f, -82f);
			
			TextMesh aTM = aObj.FindChild("Word").GetComponent<TextMesh>();
			
			TDynamicTextManager.Self.AddFont(aTM);
			
			aTM.text = TUITextManager.Self.GetUIText(10244);

			Destroy(aObj.GetComponent<UIButtonOffset>());
			
			GameObject aObj2 = GBuild.BuildGameObject(aObj);
			
			mDragPanelFrame.AddChild(aObj2);
			
			mSoldierIconEmpty = aObj2.AddComponent<MSoldierIcon>();
			
			mSoldierIconEmpty.AddComponent<UIButtonMessage>();
			
			mSoldierIconEmpty.AddComponent<UIDragPanelContents>().draggablePanel = mDragPanel;
			
			mSoldierIconEmpty.Initialize();
			
			// Parks the icon hidden outside the grid. SwitchEmpty also sorts, and the extend icon
			// does not exist yet at this point, which is why the sort methods check it for null.
			SwitchEmpty(false,string.Empty);
			
			mSoldierIconEmpty.mBtnMsg.target = gameObject;
			
			// SwitchEmpty(true, ...) later replaces this handler name with the one it receives.
			mSoldierIconEmpty.mBtnMsg.functionName = "OnEmptyIconClick";
			
			mSoldierIconEmpty.mBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
			aObj.SetActive(false);
			
			mEmptyIconOrig = aObj;
		}
		
		// 擴充格子
		if (mSoldierIconExtend == null)
		{
			GameObject aObj = Extension.FindChild(gameObject, "AddBtn").gameObject;
			
			aObj.FindChild("Background").localPosition = new Vector3(-10f, 10f, 0f);
			
			aObj.FindChild("Word").localPosition = new Vector3(-9f, 5f, -82f);
			
			TextMesh aTM = aObj.FindChild("Word").GetComponent<TextMesh>();
			
			TDynamicTextManager.Self.AddFont(aTM);
			
			aTM.text = TUITextManager.Self.GetUIText(10240);

			Destroy(aObj.GetComponent<UIButtonOffset>());
			
			GameObject aObj2 = GBuild.BuildGameObject(aObj);
			
			mDragPanelFrame.AddChild(aObj2);
			
			mSoldierIconExtend = aObj2.AddComponent<MSoldierIcon>();
			
			mSoldierIconExtend.AddComponent<UIButtonMessage>();
			
			mSoldierIconExtend.AddComponent<UIDragPanelContents>().draggablePanel = mDragPanel;
			
			mSoldierIconExtend.Initialize();
			
			SwitchExtend(false);
			
			mSoldierIconExtend.mBtnMsg.target = gameObject;
			
			mSoldierIconExtend.mBtnMsg.functionName = "OnExtendIconClick";
			
			mSoldierIconExtend.mBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
			
			aObj.SetActive(false);
			
			mExtendIconOrig = aObj;
		}
		Destroy(aTemp);
		
		// The flag is cleared only after a full pass. After an early exit above, the next Show
		// rebuilds again.
		GManData.mItemDataChanged = false;
	}
	
	/// <summary>
	/// Either moves the empty icon into the grid and routes its click to iFuntionName, or parks it
	/// hidden under the drag frame where the grid layout ignores it. In both cases the list is
	/// re-sorted.
	/// </summary>
	public void SwitchEmpty(bool iSwitch, string iFuntionName)
	{
		if (iSwitch)
		{
			mSoldierIconEmpty.SetParent(mGridPanelFrame);
			mSoldierIconEmpty.gameObject.SetActive(true);
			mSoldierIconEmpty.mBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
			mSoldierIconEmpty.mBtnMsg.target = gameObject;
			mSoldierIconEmpty.mBtnMsg.functionName = iFuntionName;
		}
		else
		{
			mSoldierIconEmpty.SetParent(mDragPanelFrame);
			mSoldierIconEmpty.gameObject.SetActive(false);
		}
		SortName();
	}
	
	/// <summary>
	/// Moves the extend icon into the grid and shows it, or parks it hidden outside the grid. In
	/// both cases the list is re-sorted.
	/// </summary>
	public void SwitchExtend(bool iSwitch)
	{
		if (iSwitch)
		{
			mSoldierIconExtend.SetParent(mGridPanelFrame);
			mSoldierIconExtend.gameObject.SetActive(true);
		}
		else
		{
			mSoldierIconExtend.SetParent(mDragPanelFrame);
			mSoldierIconExtend.gameObject.SetActive(false);
		}
		SortName();
	}
	
	/// <summary>
	/// Applies the current mode's icon states. Most branches start with ResetIconState, so marks
	/// left from an earlier mode are gone. They then layer on team marks, selection marks and
	/// limits; where two calls touch the same icon, the later one wins.
	/// </summary>
	public void UpdateSetting()
	{
		switch (mListMode)
		{
			// Entry from the soldier menu for power mix. Earlier picks are dropped, team members
			// are only marked, and the power mix UI's main and sub choices are cleared if that UI
			// exists.
			case (eListMode.SoldierMenuToSoldierList_PowerMix):
			
				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(true);
				
				ClearSelection();
				
				ResetIconState();
			
				CheckTeamMemberMarkOnly();
				
				UpdateBoxNum();
				
				if (TSoldierPowerMixManager.Self != null)
				{
					TSoldierPowerMixManager.Self.mUI.ClearMain();
					
					TSoldierPowerMixManager.Self.mUI.ClearSub();
				}
				
				break;
				
			// Return from power mix. The picks are kept, and each picked soldier is darkened and
			// made unclickable.
			case (eListMode.PowerMixToSoldierList):
			
				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(true);
				
				ResetIconState();
			
				CheckTeamMemberMarkOnly();
				
				CheckMultiSelected();
				
				break;
				
			// Material picking. Team members are blocked, CheckOverExtend tags matches, the main
			// soldier is blocked, and current picks are numbered.
			// UpdatePanel2Info_PowerMixChooseSub reads mSoldierIconArray[mSelected], so a main
			// soldier must already be chosen.
			case (eListMode.PowerMixToSoldierList_ChooseSub):
			
				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(false);
				
				ResetIconState();
			
				CheckTeamMember();
				
				CheckOverExtend();
			
				CheckSingleSelected();
				
				CheckMultiSelectedMarkOnly();

				UpdatePanel2Info_PowerMixChooseSub();
				
				break;
			
			// Replacing one member of the team currently shown. The empty icon is offered and its
			// click goes straight to SoldierListToTeamBuild. Members of that team and soldiers
			// over mLimitCos are blocked.
			case (eListMode.TeamBuildToSoldierList):
				
				SwitchEmpty(true, "SoldierListToTeamBuild");
			
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
			
				CheckTeamMemberForOneTeam(TTeamBuildManager.Self.mUI.mTempTeamDataAy[TTeamBuildManager.Self.mUI.mNowShowTeamIdx]);
				
				break;
			
			// Leader pick. It works like the branch above but without the empty icon.
			case (eListMode.TeamBuildToSoldierListForLeader):

				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
			
				CheckTeamMemberForOneTeam(TTeamBuildManager.Self.mUI.mTempTeamDataAy[TTeamBuildManager.Self.mUI.mNowShowTeamIdx]);
				
				break;
			
			// Rebuilding the whole team. CheckTeamMemberForChangeTeam seeds mSelectedList from the
			// shown team, and the limits follow the remaining LeadPower.
			case (eListMode.TeamBuildToSoldierListForTeam):

				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
				
				CheckSingleSelected();
				
				CheckMultiSelectedMarkOnly();
				
				CheckTeamMemberForChangeTeam(TTeamBuildManager.Self.mUI.mTempTeamDataAy[TTeamBuildManager.Self.mUI.mNowShowTeamIdx]);

				UpdatePanel2Info_TeamBuild();

				break;
			
			
			// The PVP branches read GManData.mPlayer.PvPTeam in the PVPTeam state and DBattleTeam
			// otherwise.
			case (eListMode.PVPTeamBuildToSoldierList):
			
				SwitchEmpty(true, "SoldierListToPVPTeamBuild");
			
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
			
				if (TPVPTeamBuildManager.Self.mUI.mState == ePVPTeam.PVPTeam)
				{
					CheckPVPTeamMemberForOneTeam(GManData.mPlayer.PvPTeam);
				}
				else
				{
					CheckPVPTeamMemberForOneTeam(GManData.mPlayer.DBattleTeam);
				}
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForLeader):

				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
				
				if (TPVPTeamBuildManager.Self.mUI.mState == ePVPTeam.PVPTeam)
				{
					CheckPVPTeamMemberForOneTeam(GManData.mPlayer.PvPTeam);
				}
				else
				{
					CheckPVPTeamMemberForOneTeam(GManData.mPlayer.DBattleTeam);
				}
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForTeam):

				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
				
				CheckSingleSelected();
				
				CheckMultiSelectedMarkOnly();
				
				if (TPVPTeamBuildManager.Self.mUI.mState == ePVPTeam.PVPTeam)
				{
					CheckTeamMemberForChangePVPTeam(GManData.mPlayer.PvPTeam);
				}
				else
				{
					CheckTeamMemberForChangePVPTeam(GManData.mPlayer.DBattleTeam);
				}

				UpdatePanel2Info_PVPTeamForTeam();
				
				break;
				
			// Selling. Soldiers in any team are blocked so they cannot be picked, and the count
			// labels and sell total are refreshed.
			case (eListMode.SoldierMenuToSoldierList_SellSoldier):

				SwitchEmpty(false, string.Empty);
				
				SwitchExtend(false);
				
				ClearSelection();
				
				ResetIconState();
			
				CheckTeamMember();
				
				UpdateBoxNum();
				
				UpdatePanel2Info_SellSoldier();

				break;
		}
	}
	
	/// <summary>
	/// Points the back button at the screen the list was opened from, and keeps the right button on
	/// ChangeBtnEvent for cycling the sort. SortName sets the right button's label afterwards.
	/// </summary>
	public void SetBackBtn()
	{
		switch (mListMode)
		{
			case (eListMode.SoldierMenuToSoldierList_PowerMix):
			
				TMainUIManger.Self.BackBtn("SoldierListToSoldierMenu", gameObject , TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
				
			case (eListMode.PowerMixToSoldierList):
			
				TMainUIManger.Self.BackBtn("SoldierListToSoldierMenu", gameObject , TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
				
			case (eListMode.PowerMixToSoldierList_ChooseSub):
			
				TMainUIManger.Self.BackBtn("SoldierListToPowerMix_ChooseSub", gameObject, TUITextManager.Self.GetUIText(10036));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
			
			case (eListMode.TeamBuildToSoldierList):
			
				TMainUIManger.Self.BackBtn("SoldierListToTeamBuildForBack", gameObject, TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
			
			case (eListMode.TeamBuildToSoldierListForLeader):
			
				TMainUIManger.Self.BackBtn("SoldierListToTeamBuildForBack", gameObject, TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
			
			case (eListMode.TeamBuildToSoldierListForTeam):
			
				TMainUIManger.Self.BackBtn("SoldierListToTeamBuildForBack", gameObject, TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
				
				
			case (eListMode.PVPTeamBuildToSoldierList):
			
				TMainUIManger.Self.BackBtn("SoldierListToPVPTeamBuildForBack", gameObject, TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForLeader):
			
				TMainUIManger.Self.BackBtn("SoldierListToPVPTeamBuildForBack", gameObject, TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForTeam):
			
				TMainUIManger.Self.BackBtn("SoldierListToPVPTeamBuildForBack", gameObject, TUITextManager.Self.GetUIText(10025));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
				
			case (eListMode.SoldierMenuToSoldierList_SellSoldier):
			
				TMainUIManger.Self.BackBtn("SoldierListToSoldierMenu", gameObject , TUITextManager.Self.GetUIText(10177));
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent");
				
				break;
		}
	}
	
	/// <summary>
	/// Per-frame culling. While the drag panel's y lies between mUpLimit and mDownLimit, icons
	/// inside mIconArea are active and the rest inactive. Beyond those limits the icons are left as
	/// they are.
	/// </summary>
	public void Update()
	{
		// 沒有東西就不判斷
		if (mSoldierIconArray == null)
		{
			return;
		}
		
		// 判斷中
		if (mDragPanel.transform.localPosition.y < mUpLimit)
		{
			return;
		}
		
		if (mDragPanel.transform.localPosition.y > mDownLimit)
		{
			return;
		}
		
		// 判斷
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			if (mIconArea.Contains(mSoldierIconArray[i].transform.position))
			{
				mSoldierIconArray[i].gameObject.SetActive(true);
			}
			else
			{
				mSoldierIconArray[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Moves to the next sort mode and re-sorts. The order is ID, Serial, Element, Group, HP, Atk,
	/// RHP, SenTouRyoku, then back to ID; SortForPowerMix is inserted before ID only in
	/// PowerMixToSoldierList_ChooseSub.
	/// </summary>
	public void ChangeBtnEvent(GameObject iGO)
	{
		switch (mSortMode)
		{
			case (eListSortMode.SortByID):
			
				mSortMode = eListSortMode.SortBySerial;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortBySerial):
			
				mSortMode = eListSortMode.SortByElement;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortByElement):
			
				mSortMode = eListSortMode.SortByGroup;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortByGroup):
			
				mSortMode = eListSortMode.SortByHP;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortByHP):
			
				mSortMode = eListSortMode.SortByAtk;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortByAtk):
			
				mSortMode = eListSortMode.SortByRHP;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortByRHP):
			
				mSortMode = eListSortMode.SortBySenTouRyoku;
				
				SortName();
				
				break;
				
			case (eListSortMode.SortBySenTouRyoku):
				if (mListMode == eListMode.PowerMixToSoldierList_ChooseSub)
				{
					mSortMode = eListSortMode.SortForPowerMix;
				}
				else
				{
					mSortMode = eListSortMode.SortByID;
				}
				
				SortName();
				
				break;
				
			case (eListSortMode.SortForPowerMix):
				mSortMode = eListSortMode.SortByID;
				
				SortName();
				
				break;
		}
	}
	
	/// <summary>
	/// Handler for the second panel's Clear button. It un-darkens and un-numbers every picked
	/// soldier, empties mSelectedList and refreshes the panel. Modes without a case do nothing.
	/// </summary>
	public void ClearBtnEvent(GameObject iGO)
	{
		switch (mListMode)
		{
			case (eListMode.PowerMixToSoldierList_ChooseSub):
			
				for (int i=0; i<mSelectedList.Count; ++i)
				{
					mSoldierIconArray[mSelectedList[i]].SwitchDarken(false);
					mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(false);
				}
				mSelectedList.Clear();
				UpdatePanel2Info_PowerMixChooseSub();
				break;
			
			case (eListMode.SoldierMenuToSoldierList_SellSoldier):
			
				for (int i=0; i<mSelectedList.Count; ++i)
				{
					mSoldierIconArray[mSelectedList[i]].SwitchDarken(false);
					mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(false);
				}
				mSelectedList.Clear();
				UpdatePanel2Info_SellSoldier();
				break;
			
			case (eListMode.TeamBuildToSoldierListForTeam):
			
				for (int i=0; i<mSelectedList.Count; ++i)
				{
					mSoldierIconArray[mSelectedList[i]].SwitchDarken(false);
					mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(false);
				}
				mSelectedList.Clear();
				// The team modes also re-run the LeadPower check, because dropping picks frees
				// cost and may re-enable soldiers.
				UpdateCheckChangeTeam();
				UpdatePanel2Info_TeamBuild();
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForTeam):
			
				for (int i=0; i<mSelectedList.Count; ++i)
				{
					mSoldierIconArray[mSelectedList[i]].SwitchDarken(false);
					mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(false);
				}
				mSelectedList.Clear();
				UpdateCheckChangeTeam();
				UpdatePanel2Info_PVPTeamForTeam();
				break;
		}
	}
	
	/// <summary>
	/// Click handler for every soldier icon. Single-select modes store the slot in mSelected before
	/// sending the icon to mFunctionName, so the handler can read it. Multi-select modes toggle the
	/// icon in mSelectedList; a darkened icon that still receives clicks is a picked one, because
	/// the checks disable the buttons of the other darkened icons.
	/// </summary>
	public void OnIconClick(GameObject iGO)
	{
		// New-user guide: while the NewPlayer mark is not set, a click hides the teaching UI. The
		// exception is step Lobby_Step_Run3_2, where the click moves the guide on to
		// Lobby_Step_Run3_3.
		if (GMark.Is(GManData.mPlayer.GameMark, (uint)GMark.EMark.NewPlayer) == false)
		{
			 // 頭兩回
			if (MNewUserGuide.Self.mStep != MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_2)
			{
				MNewUserGuide.Self.HideTeachUI();
			}
			else
			{
				MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_3;
			}
		}
		
		MSoldierIcon aIcon = iGO.GetComponent<MSoldierIcon>();
		
		if (aIcon == null)
		{
			return;
		}
		
		switch (mListMode)
		{
			case (eListMode.SoldierMenuToSoldierList_PowerMix):
				mSelected = aIcon.mIndex;
				// With DontRequireReceiver, the message is ignored if no method of that name
				// exists.
				gameObject.SendMessage(mFunctionName,iGO,SendMessageOptions.DontRequireReceiver);

				break;
				
			case (eListMode.PowerMixToSoldierList):
				
				mSelected = aIcon.mIndex;
				
				gameObject.SendMessage(mFunctionName,iGO,SendMessageOptions.DontRequireReceiver);

				break;
				
			case (eListMode.TeamBuildToSoldierList):
				
				mSelected = aIcon.mIndex;
				
				gameObject.SendMessage(mFunctionName,iGO,SendMessageOptions.DontRequireReceiver);

				break;
			
			case (eListMode.TeamBuildToSoldierListForLeader):
				
				mSelected = aIcon.mIndex;
				
				gameObject.SendMessage(mFunctionName,iGO,SendMessageOptions.DontRequireReceiver);

				break;
			
			case (eListMode.TeamBuildToSoldierListForTeam):
			 
				// Deselects the icon, then renumbers the rest in order. Example: with picks [7, 3,
				// 9], clicking 3 leaves [7, 9], shown as 1 and 2.
				if (aIcon.mDarken)
				{
					aIcon.SwitchDarken(false);
					aIcon.SwitchUseIcon(false);
					mSelectedList.Remove(aIcon.mIndex);
					for (int i=0; i<mSelectedList.Count; ++i)
					{
						mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(true, (i+1).ToString(), false);
					}
					UpdatePanel2Info_TeamBuild();
				}
				else
				{
					// A team holds at most 5. The fifth pick locks the grid through
					// FinishFiveChangeTeam and returns before UpdateCheckChangeTeam, which would
					// unlock icons again.
					if (mSelectedList.Count < 5)
					{
						aIcon.SwitchDarken(true);
						aIcon.SwitchUseIcon(true, (mSelectedList.Count+1).ToString(), false);
						mSelectedList.Add(aIcon.mIndex);
						UpdatePanel2Info_TeamBuild();
						if (mSelectedList.Count == 5)
						{
							FinishFiveChangeTeam();
							return;
						}
					}
				}
				UpdateCheckChangeTeam();
				
				break;
				
				
			case (eListMode.PVPTeamBuildToSoldierList):
				
				mSelected = aIcon.mIndex;
				
				gameObject.SendMessage(mFunctionName,iGO,SendMessageOptions.DontRequireReceiver);

				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForLeader):
				
				mSelected = aIcon.mIndex;
				
				gameObject.SendMessage(mFunctionName,iGO,SendMessageOptions.DontRequireReceiver);

				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForTeam):
			 
				if (aIcon.mDarken)
				{
					aIcon.SwitchDarken(false);
					aIcon.SwitchUseIcon(false);
					mSelectedList.Remove(aIcon.mIndex);
					for (int i=0; i<mSelectedList.Count; ++i)
					{
						mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(true, (i+1).ToString(), false);
					}
					UpdatePanel2Info_PVPTeamForTeam();
				}
				else
				{
					// The PVPTeam state allows 5 picks; the DBattle team allows C_SellMax (10).
					if (TPVPTeamBuildManager.Self.mUI.mState == ePVPTeam.PVPTeam)
					{
						if (mSelectedList.Count < 5)
						{
							aIcon.SwitchDarken(true);
							aIcon.SwitchUseIcon(true, (mSelectedList.Count+1).ToString(), false);
							mSelectedList.Add(aIcon.mIndex);
							UpdatePanel2Info_PVPTeamForTeam();
							if (mSelectedList.Count == 5)
							{
								FinishFiveChangeTeam();
								return;
							}
						}
					}
					else
					{
						if (mSelectedList.Count < C_SellMax)
						{
							aIcon.SwitchDarken(true);
							aIcon.SwitchUseIcon(true, (mSelectedList.Count+1).ToString(), false);
							mSelectedList.Add(aIcon.mIndex);
							UpdatePanel2Info_PVPTeamForTeam();
							if (mSelectedList.Count == C_SellMax)
							{
								FinishFiveChangeTeam();
								return;
							}
						}
					}
				}
				UpdateCheckChangeTeam();
				
				break;
				
			case (eListMode.PowerMixToSoldierList_ChooseSub):
			 
				if (aIcon.mDarken)
				{
					aIcon.SwitchDarken(false);
					aIcon.SwitchUseIcon(false);
					mSelectedList.Remove(aIcon.mIndex);
					for (int i=0; i<mSelectedList.Count; ++i)
					{
						mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(true, (i+1).ToString(), false);
					}
				}
				else
				{
					// Allows up to 5 materials. The totals are refreshed after every click,
					// including a click ignored because of the cap.
					if (mSelectedList.Count < 5)
					{
						aIcon.SwitchDarken(true);
						aIcon.SwitchUseIcon(true, (mSelectedList.Count+1).ToString(), false);
						mSelectedList.Add(aIcon.mIndex);
					}
				}
				UpdatePanel2Info_PowerMixChooseSub();
				
				break;
				
			case (eListMode.SoldierMenuToSoldierList_SellSoldier):
			 
				if (aIcon.mDarken)
				{
					aIcon.SwitchDarken(false);
					aIcon.SwitchUseIcon(false);
					mSelectedList.Remove(aIcon.mIndex);
					for (int i=0; i<mSelectedList.Count; ++i)
					{
						mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(true, (i+1).ToString(), false);
					}
				}
				else
				{
					// Up to C_SellMax soldiers can be picked for one sale.
					if (mSelectedList.Count < C_SellMax)
					{
						aIcon.SwitchDarken(true);
						aIcon.SwitchUseIcon(true, (mSelectedList.Count+1).ToString(), false);
						mSelectedList.Add(aIcon.mIndex);
					}
				}
				UpdatePanel2Info_SellSoldier();
				
				break;
		}
	}
	
	/// <summary>
	/// In the two power mix list modes, asks for confirmation, filling the price from
	/// GManData.SLatticeNeedDimand() into the text. Confirming runs BuyLattice.
	/// </summary>
	public void OnExtendIconClick(GameObject iGO)
	{
		switch (mListMode)
		{
			case (eListMode.SoldierMenuToSoldierList_PowerMix):
			case (eListMode.PowerMixToSoldierList):
			
				MInfoBox.Self.ShowBox(string.Format(TUITextManager.Self.GetUIText(200122),GManData.SLatticeNeedDimand()), string.Empty, TUITextManager.Self.GetUIText(100001), BuyLattice);
				break;
		}
	}
	
	/// <summary>
	/// Sends the store purchase message for StoreSubLattice.
	/// </summary>
	public void BuyLattice()
	{
		GMsgStore.Send_StoreBuy_Msg((int)TStoreManager.StoreItemType.StoreSubLattice);
	}
	
	/// <summary>
	/// Acts only in SoldierMenuToSoldierList_PowerMix, where it forwards the click to
	/// mEmptyFunctionName.
	/// </summary>
	public void OnEmptyIconClick(GameObject iGO)
	{
		switch (mListMode)
		{
			case (eListMode.SoldierMenuToSoldierList_PowerMix):
				gameObject.SendMessage(mEmptyFunctionName,iGO,SendMessageOptions.DontRequireReceiver);
				break;
		}
	}
	
	/// <summary>
	/// Re-sorts for mSortMode. Each branch sets the right button's label, then renames the icons to
	/// their sort keys and repositions the grid.
	/// </summary>
	private void SortName()
	{
		// Icons hidden by culling are switched back on before the grid is repositioned. Show and
		// Update cull again afterwards.
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				mSoldierIconArray[i].gameObject.SetActive(true);
			}
		}

		// SortForPowerMix needs a main soldier to compare with, so outside material picking it
		// falls back to ID.
		if (mListMode != eListMode.PowerMixToSoldierList_ChooseSub && mSortMode == eListSortMode.SortForPowerMix)
		{
			mSortMode = eListSortMode.SortByID;
		}

		switch (mSortMode)
		{
			case (eListSortMode.SortByID):
			
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10173));
				SortNameByID();
				break;
				
			case (eListSortMode.SortBySerial):
			
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10174));
				SortNameBySerial();
				break;
				
			case (eListSortMode.SortByElement):
			
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10175));
				SortNameByElement();
				break;
				
			case (eListSortMode.SortByGroup):
			
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10176));
				SortNameByGroup();
				break;
				
			case (eListSortMode.SortByHP):
			
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10033));
				SortNameByHP();
				break;
				
			case (eListSortMode.SortByAtk):
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10034));
				SortNameByATK();
				break;
				
			case (eListSortMode.SortByRHP):
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10035));
				SortNameByRHP();
				break;
				
			case (eListSortMode.SortBySenTouRyoku):
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(10224));
				SortNameBySenTouRyoku();
				break;
				
			case (eListSortMode.SortForPowerMix):
				
				TMainUIManger.Self.mUI.SetRightBtn(gameObject, "ChangeBtnEvent", TUITextManager.Self.GetUIText(200482));
				SortNameForPowerMix();
				break;
		}
	}
	
	/// <summary>
	/// The key is the used flag, then the item ID, then the serial. Used icons get 0001 and come
	/// before unused ones (0002); the empty icon's 0000 comes first and the extend icon's 0003
	/// last. Example: an unused item with ID 12 and NumStack 345 becomes
	/// 0002_0012_0000000345_Soldier.
	/// </summary>
	private void SortNameByID()
	{
		string aType;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				
				mSoldierIconArray[i].gameObject.name = aType
				    +"_" + string.Format("{0:0000}", GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				// Each sort also chooses what the icon displays; this one shows Lv together with
				// EMK.
				mSoldierIconArray[i].ShowLV(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].Lv, GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].EMK);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// The key is the used flag and then the serial only, so within each group soldiers fall in
	/// NumStack order.
	/// </summary>
	private void SortNameBySerial()
	{
		string aType;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				
				mSoldierIconArray[i].gameObject.name = aType
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowLV(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].Lv, GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].EMK);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// The key is the used flag, then EME and ID from TFileMonster's record for the item's ID, then
	/// the serial.
	/// </summary>
	private void SortNameByElement()
	{
		string aType;
		TFileMonsterDataC aMonsterMD;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID);
				mSoldierIconArray[i].gameObject.name = aType
				    + "_" + string.Format("{0:0000}", aMonsterMD.EME)
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowLV(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].Lv, GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].EMK);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_0000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_0000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// The key is the used flag, then GRP, monster ID and serial. Each icon displays its GRP.
	/// </summary>
	private void SortNameByGroup()
	{
		string aType;
		TFileMonsterDataC aMonsterMD;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID);
				mSoldierIconArray[i].gameObject.name = aType
				    + "_" + string.Format("{0:0000}", aMonsterMD.GRP)
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowGroup(aMonsterMD.GRP);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_0000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_0000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Stat sorts put 100000 minus the value into the key, padded to six digits, so higher values
	/// come first. Example: 1500 gives 098500 and 3000 gives 097000, which sorts earlier. The value
	/// is Puzzle.CalcStats on the monster's HP, MHP and HPM with the item's Lv, the monster's MLV
	/// and the item's Mark, plus the AValue of the equipment in EquipAy[1].
	/// </summary>
	private void SortNameByHP()
	{
		string aType;
		TFileMonsterDataC aMonsterMD;
		TFileEquipDataC aEquipMD;
		TSaveItem aSaveMD;
		int aNum = 0;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				aNum = 0;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				aSaveMD = GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex];
				aMonsterMD = TFileMonster.Self.mMonster.FindData(aSaveMD.ID);
				aNum = Puzzle.CalcStats(Convert.ToInt32(aMonsterMD.HP), Convert.ToInt32(aMonsterMD.MHP), Convert.ToInt32(aMonsterMD.HPM), Convert.ToInt32(aSaveMD.Lv), Convert.ToInt32(aMonsterMD.MLV), aSaveMD.Mark);
				// EquipAy[1] holds the equipment counted toward HP; 0 means none.
				if (aSaveMD.EquipAy[1 ] != 0)
				{	
					aEquipMD = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aSaveMD.EquipAy[1]-1].ID);
					aNum += aEquipMD.AValue;
				}
				mSoldierIconArray[i].gameObject.name = aType
				    + "_" + string.Format("{0:000000}", (100000 - aNum))
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowHP(aNum);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			// The empty and extend icons carry 100000, the key of a zero stat. Their prefixes
			// already fix their positions.
			mSoldierIconEmpty.gameObject.name = "0000_100000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_100000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Works the same way as the HP sort, using ATB, MAT and ATM and the equipment in EquipAy[0].
	/// </summary>
	private void SortNameByATK()
	{
		string aType;
		TFileMonsterDataC aMonsterMD;
		TFileEquipDataC aEquipMD;
		TSaveItem aSaveMD;
		int aNum = 0;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				aNum = 0;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				aSaveMD = GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex];
				aMonsterMD = TFileMonster.Self.mMonster.FindData(aSaveMD.ID);
				aNum = Puzzle.CalcStats(Convert.ToInt32(aMonsterMD.ATB), Convert.ToInt32(aMonsterMD.MAT), Convert.ToInt32(aMonsterMD.ATM), Convert.ToInt32(aSaveMD.Lv), Convert.ToInt32(aMonsterMD.MLV), aSaveMD.Mark);
				if (aSaveMD.EquipAy[0 ] != 0)
				{
					aEquipMD = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aSaveMD.EquipAy[0]-1].ID);
					aNum += aEquipMD.AValue;
				}
				mSoldierIconArray[i].gameObject.name = aType
				    +  "_" + string.Format("{0:000000}", (100000 - aNum))
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowATK(aNum);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_100000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_100000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Works the same way, using REB, MRE and REM and the equipment in EquipAy[2].
	/// </summary>
	private void SortNameByRHP()
	{
		string aType;
		TFileMonsterDataC aMonsterMD;
		TFileEquipDataC aEquipMD;
		TSaveItem aSaveMD;
		int aNum = 0;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				aNum = 0;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				aSaveMD = GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex];
				aMonsterMD = TFileMonster.Self.mMonster.FindData(aSaveMD.ID);
				aNum = Puzzle.CalcStats(Convert.ToInt32(aMonsterMD.REB), Convert.ToInt32(aMonsterMD.MRE), Convert.ToInt32(aMonsterMD.REM), Convert.ToInt32(aSaveMD.Lv), Convert.ToInt32(aMonsterMD.MLV), aSaveMD.Mark);
				if (aSaveMD.EquipAy[2] != 0)
				{
					aEquipMD = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aSaveMD.EquipAy[2]-1].ID);
					aNum += aEquipMD.AValue;
				}
				mSoldierIconArray[i].gameObject.name = aType
				    +  "_" + string.Format("{0:000000}", (100000 - aNum))
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowATK(aNum);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_100000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_100000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Computes HP, ATK and RHP as the three sorts above do, each with its equipment, then combines
	/// them with GManData.GetFightPower(atk, rhp, hp). That result is keyed and displayed like a
	/// single stat.
	/// </summary>
	private void SortNameBySenTouRyoku()
	{
		string aType;
		TFileMonsterDataC aMonsterMD;
		TFileEquipDataC aEquipMD;
		TSaveItem aSaveMD;
		int aNumHP = 0;
		int aNumATK = 0;
		int aNumRHP = 0;
		int aNum = 0;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				aNumHP = 0;
				aNumATK = 0;
				aNumRHP = 0;
				aNum = 0;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",1);
				}
				else
				{
					aType = string.Format("{0:0000}",2);
				}
				
				aSaveMD = GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex];
				aMonsterMD = TFileMonster.Self.mMonster.FindData(aSaveMD.ID);
				
				aNumHP = Puzzle.CalcStats(Convert.ToInt32(aMonsterMD.HP), Convert.ToInt32(aMonsterMD.MHP), Convert.ToInt32(aMonsterMD.HPM), Convert.ToInt32(aSaveMD.Lv), Convert.ToInt32(aMonsterMD.MLV), aSaveMD.Mark);
				if (aSaveMD.EquipAy[1 ] != 0)
				{
					aEquipMD = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aSaveMD.EquipAy[1]-1].ID);
					aNumHP += aEquipMD.AValue;
				}
				
				aNumATK = Puzzle.CalcStats(Convert.ToInt32(aMonsterMD.ATB), Convert.ToInt32(aMonsterMD.MAT), Convert.ToInt32(aMonsterMD.ATM), Convert.ToInt32(aSaveMD.Lv), Convert.ToInt32(aMonsterMD.MLV), aSaveMD.Mark);
				if (aSaveMD.EquipAy[0 ] != 0)
				{
					aEquipMD = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aSaveMD.EquipAy[0]-1].ID);
					aNumATK += aEquipMD.AValue;
				}
				
				aNumRHP = Puzzle.CalcStats(Convert.ToInt32(aMonsterMD.REB), Convert.ToInt32(aMonsterMD.MRE), Convert.ToInt32(aMonsterMD.REM), Convert.ToInt32(aSaveMD.Lv), Convert.ToInt32(aMonsterMD.MLV), aSaveMD.Mark);
				if (aSaveMD.EquipAy[2] != 0)
				{
					aEquipMD = TEquip.Self.mData.FindData(GManData.mPlayer.EItemAy[aSaveMD.EquipAy[2]-1].ID);
					aNumRHP += aEquipMD.AValue;
				}
				
				aNum = GManData.GetFightPower(aNumATK, aNumRHP, aNumHP);
				
				mSoldierIconArray[i].gameObject.name = aType
				    +  "_" + string.Format("{0:000000}", (100000 - aNum))
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowSenTouRyoku(aNum);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_100000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_100000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Orders candidates relative to the main soldier in mSelected. The key fields in priority
	/// order are: unused first (the prefixes are reversed here, unused 0001 and used 0002), same
	/// SEM as the main, GRP equal to 6, same EME as the main, then EME, ID and serial. If mSelected
	/// is outside the array, nothing is renamed or repositioned.
	/// </summary>
	private void SortNameForPowerMix()
	{
		if (mSelected < 0)
		{
			return;
		}
		
		if (mSelected >= mSoldierIconArray.Length)
		{
			return;
		}
		
		string aType;
		TFileMonsterDataC aMonsterMD;
		string aSameElement;
		TFileMonsterDataC aSelectMonsterMD;
		string aSameGroup;
		string aSameMonster;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{ 
			if (mSoldierIconArray[i] != null)
			{
				aType = string.Empty;
				
				if (mSoldierIconArray[i].mUsed)
				{
					aType = string.Format("{0:0000}",2);
				}
				else
				{
					aType = string.Format("{0:0000}",1);
				}
				
				aSelectMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[mSelected].mIndex].ID);
				
				aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID);

				aSameElement = string.Empty;
				if (aMonsterMD.SEM == aSelectMonsterMD.SEM)
				{
					aSameElement = string.Format("{0:0000}",1);
				}
				else
				{
					aSameElement = string.Format("{0:0000}",2);
				}
				
				aSameGroup = string.Empty;
				// Soldiers with GRP 6 come ahead of the rest whatever the main soldier is.
				if (aMonsterMD.GRP == 6)
				{
					aSameGroup = string.Format("{0:0000}",1);
				}
				else
				{
					aSameGroup = string.Format("{0:0000}",2);
				}
				
				aSameMonster = string.Empty;
				if (aMonsterMD.EME == aSelectMonsterMD.EME)
				{
					aSameMonster = string.Format("{0:0000}",1);
				}
				else
				{
					aSameMonster = string.Format("{0:0000}",2);
				}

				mSoldierIconArray[i].gameObject.name = aType 
				    + "_" + aSameElement
				    + "_" + aSameGroup
				    + "_" + aSameMonster
				    + "_" + string.Format("{0:0000}", aMonsterMD.EME)
				    + "_" + string.Format("{0:0000}", aMonsterMD.ID)
				    + "_" + string.Format("{0:0000000000}", mSoldierIconArray[i].mSerial)
				    + "_Soldier";
				mSoldierIconArray[i].ShowLV(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].Lv, GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].EMK);
			}
		}
		
		if (mSoldierIconEmpty != null)
		{
			mSoldierIconEmpty.gameObject.name = "0000_0000_0000_0000_0000_0000_0000000000_Soldier";
		}
		
		if (mSoldierIconExtend != null)
		{
			mSoldierIconExtend.gameObject.name = "0003_0000_0000_0000_0000_0000_0000000000_Soldier";
		}
		
		mGridPanelFrame.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Blocks every soldier that belongs to one of the five normal teams, the PVP team or the
	/// DBattle team: it is marked used, darkened and has its button disabled. Team arrays hold
	/// 1-based item indexes with 0 for an empty place, and 0 minus 1 matches no icon. Example:
	/// DataAy[j] = 4 blocks the icon with mIndex 3.
	/// </summary>
	public void CheckTeamMember()
	{
		for (int i=0; i<5; ++i)
		{
			for (int j=0; j<5; ++j)
			{
				// A team without DataAy is skipped.
				if (GManData.mPlayer.TeamDataAy[i].DataAy == null)
				{
					continue;
				}
				for (int k=0; k<mSoldierIconArray.Length; ++k)
				{
					if (mSoldierIconArray[k] == null)
					{
						continue;
					}
					if (GManData.mPlayer.TeamDataAy[i].DataAy[j]-1 == mSoldierIconArray[k].mIndex)
					{
						mSoldierIconArray[k].SwitchUsed(true);
						mSoldierIconArray[k].SwitchDarken(true);
						mSoldierIconArray[k].mBtnMsg.enabled = false;
					}
				}
			}
		}
		
		// pvp
		for (int i=0; i<5; ++i)
		{
			// The PVP team is read as 5 entries and the DBattle team as C_SellMax (10).
			if (GManData.mPlayer.PvPTeam == null)
			{
				break;
			}
			for (int j=0; j<mSoldierIconArray.Length; ++j)
			{
				if (mSoldierIconArray[j] == null)
				{
					continue;
				}
				if (GManData.mPlayer.PvPTeam[i]-1 == mSoldierIconArray[j].mIndex)
				{
					mSoldierIconArray[j].SwitchUsed(true);
					mSoldierIconArray[j].SwitchDarken(true);
					mSoldierIconArray[j].mBtnMsg.enabled = false;
				}
			}
		}
		
		// dbattle
		for (int i=0; i<C_SellMax; ++i)
		{ 
			if (GManData.mPlayer.DBattleTeam == null)
			{
				break;
			}
			for (int j=0; j<mSoldierIconArray.Length; ++j)
			{
				if (mSoldierIconArray[j] == null)
				{
					continue;
				}
				if (GManData.mPlayer.DBattleTeam[i]-1 == mSoldierIconArray[j].mIndex)
				{
					mSoldierIconArray[j].SwitchUsed(true);
					mSoldierIconArray[j].SwitchDarken(true);
					mSoldierIconArray[j].mBtnMsg.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// First darkens and disables soldiers whose GVR is above mLimitCos, without setting the used
	/// mark. Then it marks and blocks the members of iPVPTeamAy, given as 1-based indexes. A null
	/// array skips the second pass.
	/// </summary>
	private void CheckPVPTeamMemberForOneTeam(byte[] iPVPTeamAy)
	{ 
		TFileMonsterDataC aMonsterMD;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID);
			if (mLimitCos < aMonsterMD.GVR)
			{
				mSoldierIconArray[i].SwitchUsed(false);
				mSoldierIconArray[i].SwitchDarken(true);
				mSoldierIconArray[i].mBtnMsg.enabled = false;
			}
		}
		
		// pvp
		for (int i=0; iPVPTeamAy != null && i<iPVPTeamAy.Length; ++i)
		{
			if (iPVPTeamAy == null)
			{
				continue;
			}
			for (int j=0; j<mSoldierIconArray.Length; ++j)
			{
				if (mSoldierIconArray[j] == null)
				{
					continue;
				}
				if (iPVPTeamAy[i]-1 == mSoldierIconArray[j].mIndex)
				{
					mSoldierIconArray[j].SwitchUsed(true);
					mSoldierIconArray[j].SwitchDarken(true);
					mSoldierIconArray[j].mBtnMsg.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Expects mSelectedList to be empty, which UpdateSetting ensures through ClearSelection. It
	/// seeds the list with the team's members in order, converting 1-based entries to slots and
	/// skipping 0. A full team (5 for PVPTeam, C_SellMax for DBattleTeam) locks the grid; otherwise
	/// the LeadPower limit is applied.
	/// </summary>
	private void CheckTeamMemberForChangePVPTeam(byte[] iTeamAy)
	{
		for (int i=0; iTeamAy != null && i<iTeamAy.Length; ++i)
		{
			if (iTeamAy[i] == 0)
			{
				continue;
			}
			mSelectedList.Add(iTeamAy[i]-1);
		}
		
		if (TPVPTeamBuildManager.Self.mUI.mState == ePVPTeam.PVPTeam)
		{
			if (mSelectedList.Count == 5)
			{
				FinishFiveChangeTeam();
			}
			else
			{
				UpdateCheckChangeTeam();
			}
		}
		else if (TPVPTeamBuildManager.Self.mUI.mState == ePVPTeam.DBattleTeam)
		{
			if (mSelectedList.Count == C_SellMax)
			{
				FinishFiveChangeTeam();
			}
			else
			{
				UpdateCheckChangeTeam();
			}	
			
		}
	}
	
	/// <summary>
	/// Locks the grid once the team is full. Every icon is darkened and disabled, then the picked
	/// ones are re-enabled with their order numbers, so the only click still possible is a
	/// deselect.
	/// </summary>
	private void FinishFiveChangeTeam()
	{
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			mSoldierIconArray[i].SwitchUsed(false);
			mSoldierIconArray[i].SwitchDarken(true);
			mSoldierIconArray[i].mBtnMsg.enabled = false;
		}
		
		for (int j=0; j<mSelectedList.Count; ++j)
		{
			for (int i=0; i<mSoldierIconArray.Length; ++i)
			{
				if (mSoldierIconArray[i] == null)
				{
					continue;
				}
				if (mSelectedList[j] == mSoldierIconArray[i].mIndex)
				{
					mSoldierIconArray[i].SwitchDarken(true);
					mSoldierIconArray[i].SwitchUseIcon(true, (j+1).ToString(), false);
					mSoldierIconArray[i].mBtnMsg.enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the LeadPower budget. The GVR of all picks is subtracted from
	/// GManData.mPlayer.LeadPower, and every icon is reset: those with GVR above the remainder are
	/// darkened and disabled, the rest restored. Picks are then re-darkened, numbered and enabled.
	/// Example: LeadPower 50 with picks of GVR 12 and 15 leaves 23, so GVR 25 is blocked and GVR 20
	/// stays open.
	/// </summary>
	private void UpdateCheckChangeTeam()
	{
		int aCatalogCost = 0;
		int aLeft = 0;
		
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			TFileMonsterDataC aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSelectedList[i]].ID);
			
			aCatalogCost += aMonsterMD.GVR;
		}

		aLeft = GManData.mPlayer.LeadPower - aCatalogCost;

		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			TFileMonsterDataC aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID);
			if (aLeft < aMonsterMD.GVR)
			{
				mSoldierIconArray[i].SwitchUsed(false);
				mSoldierIconArray[i].SwitchDarken(true);
				mSoldierIconArray[i].mBtnMsg.enabled = false;
			}
			else
			{
				mSoldierIconArray[i].SwitchUsed(false);
				mSoldierIconArray[i].SwitchDarken(false);
				mSoldierIconArray[i].mBtnMsg.enabled = true;
			}
		}

		for (int j=0; j<mSelectedList.Count; ++j)
		{
			for (int i=0; i<mSoldierIconArray.Length; ++i)
			{
				if (mSoldierIconArray[i] == null)
				{
					continue;
				}
				if (mSelectedList[j] == mSoldierIconArray[i].mIndex)
				{
					mSoldierIconArray[i].SwitchDarken(true);
					mSoldierIconArray[i].SwitchUseIcon(true, (j+1).ToString(), false);
					mSoldierIconArray[i].mBtnMsg.enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Normal-team counterpart of CheckTeamMemberForChangePVPTeam, reading iData.DataAy with a cap
	/// of 5.
	/// </summary>
	private void CheckTeamMemberForChangeTeam(TTeamDataType2 iData)
	{
		for (int i=0; i<iData.DataAy.Length; ++i)
		{
			if (iData.DataAy[i] == 0)
			{
				continue;
			}
			mSelectedList.Add(iData.DataAy[i]-1);
		}
		
		if (mSelectedList.Count == 5)
		{
			FinishFiveChangeTeam();
		}
		else
		{
			UpdateCheckChangeTeam();
		}
	}
	
	/// <summary>
	/// Blocks soldiers over mLimitCos, then marks and blocks the five members of iData. A null
	/// DataAy skips the second pass.
	/// </summary>
	private void CheckTeamMemberForOneTeam(TTeamDataType2 iData)
	{
		TFileMonsterDataC aMonsterMD;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			aMonsterMD = TFileMonster.Self.mMonster.FindData(GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID);
            if (mLimitCos < aMonsterMD.GVR)
            {
                mSoldierIconArray[i].SwitchUsed(false);
                mSoldierIconArray[i].SwitchDarken(true);
                mSoldierIconArray[i].mBtnMsg.enabled = false;
            }
		}
		for (int i=0; i<5; ++i)
		{
			if (iData.DataAy == null)
			{
				continue;
			}
			for (int j=0; j<mSoldierIconArray.Length; ++j)
			{
				if (mSoldierIconArray[j] == null)
				{
					continue;
				}
				if (iData.DataAy[i]-1 == mSoldierIconArray[j].mIndex)
				{
					mSoldierIconArray[j].SwitchUsed(true);
					mSoldierIconArray[j].SwitchDarken(true);
					mSoldierIconArray[j].mBtnMsg.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Works like CheckTeamMember but only sets the used mark. Team members stay clickable and sort
	/// ahead with prefix 0001.
	/// </summary>
	public void CheckTeamMemberMarkOnly()
	{
		for (int i=0; i<5; ++i)
		{
			for (int j=0; j<5; ++j)
			{
				if (GManData.mPlayer.TeamDataAy[i].DataAy == null)
				{
					continue;
				}
				for (int k=0; k<mSoldierIconArray.Length; ++k)
				{
					if (mSoldierIconArray[k] == null)
					{
						continue;
					}
					if (GManData.mPlayer.TeamDataAy[i].DataAy[j]-1 == mSoldierIconArray[k].mIndex)
					{
						mSoldierIconArray[k].SwitchUsed(true);
					}
				}
			}
		}
		
		// pvp
		for (int i=0; i<5; ++i)
		{
			if (GManData.mPlayer.PvPTeam == null)
			{
				break;
			}
			for (int j=0; j<mSoldierIconArray.Length; ++j)
			{
				if (mSoldierIconArray[j] == null)
				{
					continue;
				}
				if (GManData.mPlayer.PvPTeam[i]-1 == mSoldierIconArray[j].mIndex)
				{
					mSoldierIconArray[j].SwitchUsed(true);
				}
			}
		}
		
		for (int i=0; i<C_SellMax; ++i)
		{
			if (GManData.mPlayer.DBattleTeam == null)
			{
				break;
			}
			for (int j=0; j<mSoldierIconArray.Length; ++j)
			{
				if (mSoldierIconArray[j] == null)
				{
					continue;
				}
				if (GManData.mPlayer.DBattleTeam[i]-1 == mSoldierIconArray[j].mIndex)
				{
					mSoldierIconArray[j].SwitchUsed(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Darkens and disables the main soldier, so during material picking it cannot also be picked
	/// as a material. A value of -1 means there is no main.
	/// </summary>
	public void CheckSingleSelected()
	{
		if (mSelected == -1)
		{
			return;
		}
		
		mSoldierIconArray[mSelected].SwitchDarken(true);
		mSoldierIconArray[mSelected].mBtnMsg.enabled = false;
	}
	
	/// <summary>
	/// Darkens and disables every picked soldier, as used on return from power mix.
	/// </summary>
	public void CheckMultiSelected()
	{
		if (mSelectedList.Count == 0)
		{
			return;
		}
		
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			mSoldierIconArray[mSelectedList[i]].SwitchDarken(true);
			mSoldierIconArray[mSelectedList[i]].mBtnMsg.enabled = false;
		}
	}
	
	/// <summary>
	/// Darkens and numbers the picks but leaves them clickable, so a click deselects them.
	/// </summary>
	public void CheckMultiSelectedMarkOnly()
	{
		if (mSelectedList.Count == 0)
		{
			return;
		}
		
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			mSoldierIconArray[mSelectedList[i]].SwitchDarken(true);
			mSoldierIconArray[mSelectedList[i]].SwitchUseIcon(true, (i+1).ToString(), false);
		}
	}
	
	/// <summary>
	/// Tags each soldier other than the main with an info icon if it is unused, shares the main's
	/// SEM, and has a non-zero EMK that differs from the main's. Does nothing when mSelected is
	/// outside the array.
	/// </summary>
	public void CheckOverExtend()
	{
		if (mSelected < 0)
		{
			return;
		}
		
		if (mSelected >= mSoldierIconArray.Length)
		{
			return;
		}
		
		int aMonsterID = GManData.mPlayer.ItemAy[mSoldierIconArray[mSelected].mIndex].ID;
		TFileMonsterDataC aSelectMonsterMD;
		TFileMonsterDataC aMonsterMD = TFileMonster.Self.mMonster.FindData(aMonsterID);
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (i == mSelected)
			{
				continue;
			}
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			aMonsterID = GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].ID;
			aSelectMonsterMD = TFileMonster.Self.mMonster.FindData(aMonsterID);
 
			if (aMonsterMD.SEM != aSelectMonsterMD.SEM)
			{
				continue;
			}
			if (GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].EMK == 0)
			{
				continue;
			}
			// The XOR is zero exactly when both EMK values are equal, so soldiers with the main's
			// EMK are skipped.
			if ((GManData.mPlayer.ItemAy[mSoldierIconArray[mSelected].mIndex].EMK ^ GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex].EMK) == 0)
			{
				continue;
			}
			if (mSoldierIconArray[i].mUsed)
			{
				continue;
			}
			mSoldierIconArray[i].SwitchInfoIcon(true, TUITextManager.Self.GetUIText(100012), true);
		}
	}
	
	/// <summary>
	/// Tags with an info icon each soldier whose Lv is above its monster's NLLV.
	/// </summary>
	public void CheckPromote()
	{
		TSaveItem aItem;
		TFileMonsterDataC aMonsterMD;
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			aItem = GManData.mPlayer.ItemAy[mSoldierIconArray[i].mIndex];
			aMonsterMD = TFileMonster.Self.mMonster.FindData(aItem.ID);
			if (aItem.Lv > aMonsterMD.NLLV)
			{
				mSoldierIconArray[i].SwitchInfoIcon(true, TUITextManager.Self.GetUIText(100011), true);
			}
		}
	}
	
	/// <summary>
	/// Restores the baseline: not used, not darkened, no info icon, unlocked and clickable.
	/// </summary>
	public void ResetIconState()
	{
		for (int i=0; i<mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] != null)
			{
				mSoldierIconArray[i].SwitchUsed(false);
				mSoldierIconArray[i].SwitchDarken(false);
				mSoldierIconArray[i].SwitchInfoIcon(false, string.Empty, false);
				mSoldierIconArray[i].UnLock();
				mSoldierIconArray[i].mBtnMsg.enabled = true;
			}
		}
	}
	
	public void ClearSelection()
	{
		ClearSingleSelection();
		
		ClearMultiSelection();
	}
	
	public void ClearSingleSelection()
	{
		mSelected = -1;
	}
	
	public void ClearMultiSelection()
	{
		mSelectedList.Clear();
	}
	
	/// <summary>
	/// Fills both count labels with GManData.mNowItemNum / mMaxItemNum, for example 47 / 60.
	/// </summary>
	public void UpdateBoxNum()
	{
		mSoldierCountLabel.text = TUITextManager.Self.GetUIText(10013);
		mSoldierCountMaxLabel.text = GManData.mNowItemNum.ToString() + " / " + GManData.mMaxItemNum.ToString();
		
		mInfoPanelLabel_2_1.text = "<color=#000000>"+TUITextManager.Self.GetUIText(10040) + ":</color>";
		mInfoPanelLabel_2_2.text = GManData.mNowItemNum.ToString() + " / " + GManData.mMaxItemNum.ToString();
	}
	
	/// <summary>
	/// Computes totals for the picked materials against the main soldier in mSelected, which must
	/// be a valid slot. Experience sums Puzzle.CalcEatExperience per material from its Lv, its BEE
	/// and whether its EME matches the main's. Cost sums Puzzle.CalcEatCost from the main's Lv and
	/// STAR and the material's HPLv + RHPLv + ATKLv. With no picks both totals are 0.
	/// </summary>
	public void UpdatePanel2Info_PowerMixChooseSub()
	{
		mTotalEatExp = 0;
		mTotalEatCost = 0;
		
		TSaveItem aMainItem = GManData.mPlayer.ItemAy[mSoldierIconArray[mSelected].mIndex];
		TFileMonsterDataC aMainMonsterMD = TFileMonster.Self.mMonster.FindData(aMainItem.ID);
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			TSaveItem aSubItem = GManData.mPlayer.ItemAy[mSoldierIconArray[mSelectedList[i]].mIndex];
			TFileMonsterDataC aSubMonsterMD = TFileMonster.Self.mMonster.FindData(aSubItem.ID);
			
			mTotalEatExp += Puzzle.CalcEatExperience(aSubItem.Lv, aSubMonsterMD.BEE, aMainMonsterMD.EME == aSubMonsterMD.EME);
			mTotalEatCost += Puzzle.CalcEatCost(aMainItem.Lv, aMainMonsterMD.STAR, Convert.ToInt32(aSubItem.HPLv) + Convert.ToInt32(aSubItem.RHPLv) + Convert.ToInt32(aSubItem.ATKLv));
		}

		mInfoPanelLabel_3_1.text = "<color=#000000>" + TUITextManager.Self.GetUIText(10039) + ":</color>";
		mInfoPanelLabel_3_2.text = mTotalEatExp.ToString();

		mInfoPanelLabel_1_1.text = "<color=#000000>" + TUITextManager.Self.GetUIText(10038) + ":</color>";
		mInfoPanelLabel_1_2.text = mTotalEatCost.ToString(); 
	}
	
	/// <summary>
	/// Sell total is SEC times Lv per pick. Example: SEC 100 at Lv 5 and SEC 40 at Lv 10 give 500 +
	/// 400 = 900. Row 1 shows the pick count against 10.
	/// </summary>
	public void UpdatePanel2Info_SellSoldier()
	{
		mTotalSellGet = 0;
		
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			int aIndexMixIdx = mSelectedList[i];
			int aIndexIdx = mSoldierIconArray[aIndexMixIdx].mIndex;
			
			TSaveItem aSubItem = GManData.mPlayer.ItemAy[aIndexIdx];
			TFileMonsterDataC aSubMonsterMD = TFileMonster.Self.mMonster.FindData(aSubItem.ID);
			
			mTotalSellGet += aSubMonsterMD.SEC * aSubItem.Lv; 
		}
		
		mInfoPanelLabel_3_1.text = "<color=#000000>" + TUITextManager.Self.GetUIText(10189) + ":</color>";
		mInfoPanelLabel_3_2.text = mTotalSellGet.ToString();
		
		mInfoPanelLabel_1_1.text = "<color=#000000>" + TUITextManager.Self.GetUIText(10190) + ":</color>";
		mInfoPanelLabel_1_2.text = mSelectedList.Count.ToString() + " / 10"; 
	}
	
	/// <summary>
	/// Sums HP, attack and RHP over the picks. Each stat comes from Puzzle.CalcStats, plus, for a
	/// filled equip slot, Puzzle.CalcToolStats using the equipment data and the refine data for its
	/// AddLv. EquipAy[1] adds to HP, [2] to RHP and [0] to attack.
	/// </summary>
	public void UpdatePanel2Info_TeamBuild()
	{
		int aHP = 0;
		int aAtk = 0;
		int aRHP = 0;
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			TSaveItem aSubItem = GManData.mPlayer.ItemAy[mSoldierIconArray[mSelectedList[i]].mIndex];
			TFileMonsterDataC aSubMonsterMD = TFileMonster.Self.mMonster.FindData(aSubItem.ID);
			
			aHP += Puzzle.CalcStats((int)aSubMonsterMD.HP, (int)aSubMonsterMD.MHP, aSubMonsterMD.HPM, aSubItem.Lv, aSubMonsterMD.MLV, aSubItem.Mark);
			if (aSubItem.EquipAy[1] != 0)
			{
				TSaveEItem aSubSaveEquip2 = GManData.mPlayer.EItemAy[aSubItem.EquipAy[1]-1];
				TFileEquipDataC aSubEquipMD2 = TEquip.Self.mData.FindData(aSubSaveEquip2.ID);
				TWeaponRefineStatusAdd aSubRefineMD2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aSubSaveEquip2.AddLv);
				aHP += Puzzle.CalcToolStats(aSubEquipMD2, aSubRefineMD2, aSubSaveEquip2);
			}
			
			aRHP += Puzzle.CalcStats(aSubMonsterMD.REB, aSubMonsterMD.MRE, aSubMonsterMD.REM, aSubItem.Lv, aSubMonsterMD.MLV, aSubItem.Mark);
			if (aSubItem.EquipAy[2] != 0)
			{
				TSaveEItem aSubSaveEquip3 = GManData.mPlayer.EItemAy[aSubItem.EquipAy[2]-1];
				TFileEquipDataC aSubEquipMD3 = TEquip.Self.mData.FindData(aSubSaveEquip3.ID);
				TWeaponRefineStatusAdd aSubRefineMD3 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aSubSaveEquip3.AddLv);
				aRHP += Puzzle.CalcToolStats(aSubEquipMD3, aSubRefineMD3, aSubSaveEquip3);
			}

			aAtk += Puzzle.CalcStats(aSubMonsterMD.ATB, aSubMonsterMD.MAT, aSubMonsterMD.ATM, aSubItem.Lv, aSubMonsterMD.MLV, aSubItem.Mark);
			if (aSubItem.EquipAy[0] != 0)
			{
				TSaveEItem aSubSaveEquip1 = GManData.mPlayer.EItemAy[aSubItem.EquipAy[0]-1];
				TFileEquipDataC aSubEquipMD1 = TEquip.Self.mData.FindData(aSubSaveEquip1.ID);
				TWeaponRefineStatusAdd aSubRefineMD1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aSubSaveEquip1.AddLv);
				int aEquipAtk = Puzzle.CalcToolStats(aSubEquipMD1, aSubRefineMD1, aSubSaveEquip1);
				aAtk += aEquipAtk;
			}
		}

		mInfoPanelLabel_1_1.text = Extension.ToHtmlColor("血量", "#000000");
		mInfoPanelLabel_1_2.text = aHP.ToString();
		
		mInfoPanelLabel_2_1.text = Extension.ToHtmlColor("攻擊力", "#000000");
		mInfoPanelLabel_2_2.text = aAtk.ToString();

		mInfoPanelLabel_3_1.text = Extension.ToHtmlColor("回復力", "#000000");
		mInfoPanelLabel_3_2.text = aRHP.ToString();
	}
	
	/// <summary>
	/// Computes the same totals as UpdatePanel2Info_TeamBuild, for the PVP team screen.
	/// </summary>
	public void UpdatePanel2Info_PVPTeamForTeam()
	{
		int aHP = 0;
		int aAtk = 0;
		int aRHP = 0;
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			TSaveItem aSubItem = GManData.mPlayer.ItemAy[mSoldierIconArray[mSelectedList[i]].mIndex];
			TFileMonsterDataC aSubMonsterMD = TFileMonster.Self.mMonster.FindData(aSubItem.ID);
			
			aHP += Puzzle.CalcStats((int)aSubMonsterMD.HP, (int)aSubMonsterMD.MHP, aSubMonsterMD.HPM, aSubItem.Lv, aSubMonsterMD.MLV, aSubItem.Mark);
			if (aSubItem.EquipAy[1] != 0)
			{
				TSaveEItem aSubSaveEquip2 = GManData.mPlayer.EItemAy[aSubItem.EquipAy[1]-1];
				TFileEquipDataC aSubEquipMD2 = TEquip.Self.mData.FindData(aSubSaveEquip2.ID);
				TWeaponRefineStatusAdd aSubRefineMD2 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aSubSaveEquip2.AddLv);
				aHP += Puzzle.CalcToolStats(aSubEquipMD2, aSubRefineMD2, aSubSaveEquip2);
			}
			
			aRHP += Puzzle.CalcStats(aSubMonsterMD.REB, aSubMonsterMD.MRE, aSubMonsterMD.REM, aSubItem.Lv, aSubMonsterMD.MLV, aSubItem.Mark);
			if (aSubItem.EquipAy[2] != 0)
			{
				TSaveEItem aSubSaveEquip3 = GManData.mPlayer.EItemAy[aSubItem.EquipAy[2]-1];
				TFileEquipDataC aSubEquipMD3 = TEquip.Self.mData.FindData(aSubSaveEquip3.ID);
				TWeaponRefineStatusAdd aSubRefineMD3 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aSubSaveEquip3.AddLv);
				aRHP += Puzzle.CalcToolStats(aSubEquipMD3, aSubRefineMD3, aSubSaveEquip3);
			}

			aAtk += Puzzle.CalcStats(aSubMonsterMD.ATB, aSubMonsterMD.MAT, aSubMonsterMD.ATM, aSubItem.Lv, aSubMonsterMD.MLV, aSubItem.Mark);
			if (aSubItem.EquipAy[0] != 0)
			{
				TSaveEItem aSubSaveEquip1 = GManData.mPlayer.EItemAy[aSubItem.EquipAy[0]-1];
				TFileEquipDataC aSubEquipMD1 = TEquip.Self.mData.FindData(aSubSaveEquip1.ID);
				TWeaponRefineStatusAdd aSubRefineMD1 = TWeaponRefineData.Self.mWeaponRefineData.FindData(aSubSaveEquip1.AddLv);
				int aEquipAtk = Puzzle.CalcToolStats(aSubEquipMD1, aSubRefineMD1, aSubSaveEquip1);
				aAtk += aEquipAtk;
			}
		}

		mInfoPanelLabel_1_1.text = Extension.ToHtmlColor("血量", "#000000");
		mInfoPanelLabel_1_2.text = aHP.ToString();
		
		mInfoPanelLabel_2_1.text = Extension.ToHtmlColor("攻擊力", "#000000");
		mInfoPanelLabel_2_2.text = aAtk.ToString();

		mInfoPanelLabel_3_1.text = Extension.ToHtmlColor("回復力", "#000000");
		mInfoPanelLabel_3_2.text = aRHP.ToString();
	}
	
	/// <summary>
	/// Stores the mode and switches to single or multiple selection. Multi-select modes also put
	/// the second panel into NormalMode.
	/// </summary>
	public void InitListMode(eListMode iMode)
	{
		mListMode = iMode;
		switch (iMode)
		{
			case (eListMode.SoldierMenuToSoldierList_PowerMix):
				InitSingleSelect();
				break;
				
			case (eListMode.PowerMixToSoldierList):
				InitSingleSelect();
				break;
				
			case (eListMode.PowerMixToSoldierList_ChooseSub):
				InitMultiSelect();
				mInfoPanelFrame2UI.NormalMode();
				break;
			
			case (eListMode.TeamBuildToSoldierList):
				InitSingleSelect();
				break;
			
			case (eListMode.TeamBuildToSoldierListForLeader):
				InitSingleSelect();
				break;
			
			case (eListMode.TeamBuildToSoldierListForTeam):
				InitMultiSelect();
				mInfoPanelFrame2UI.NormalMode();
				break;
			
			case (eListMode.PVPTeamBuildToSoldierList):
				InitSingleSelect();
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForLeader):
				InitSingleSelect();
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForTeam):
				InitMultiSelect();
				mInfoPanelFrame2UI.NormalMode();
				break;
			
			case (eListMode.SoldierMenuToSoldierList_SellSoldier):
				InitMultiSelect();
				mInfoPanelFrame2UI.NormalMode();
				break;
		}
	}
	
	/// <summary>
	/// Single select: the count labels are shown, and the clip window is 600 tall centred at y -50,
	/// with edges at 250 and -350.
	/// </summary>
	private void InitSingleSelect()
	{
		mSelectMode = eListSelectMode.Single;
		
		mInfoPanelFrame.SetActive(true);
		mSoldierCountLabel.gameObject.SetActive(true);
		mSoldierCountMaxLabel.gameObject.SetActive(true);
		mDragPanelFrame.transform.localPosition = new Vector3(-16f, 0f, 0f);
		mDragPanelFrame.GetComponent<UIPanel>().clipRange = new Vector4(0, -50, 650, 600);
	}
	
	/// <summary>
	/// Multiple select: the count labels are hidden, and the clip window is 476 tall centred at y
	/// 12. The top edge stays at 250 while the bottom rises to -226, leaving room for the second
	/// panel.
	/// </summary>
	private void InitMultiSelect()
	{
		mSelectMode = eListSelectMode.Multiple;
		
		mInfoPanelFrame.SetActive(false);
		mSoldierCountLabel.gameObject.SetActive(false);
		mSoldierCountMaxLabel.gameObject.SetActive(false);
		mDragPanelFrame.transform.localPosition = new Vector3(-16f, 0f, 0f);
		mDragPanelFrame.GetComponent<UIPanel>().clipRange = new Vector4(0, 12, 650, 476);
	}
	
	/// <summary>
	/// Rebuilds only the icon whose mIndex equals iIndex, in the same way UpdateSoldierIcon does,
	/// then re-sorts. If that item is now empty the slot is set to null; if no icon has that index
	/// nothing is built. mItemAy is left unchanged here.
	/// </summary>
	public IEnumerator UpdateOne(int iIndex)
	{
		GameObject aTemp = new GameObject("Temp");
		for (int i = 0; i < mSoldierIconArray.Length; ++i)
		{
			if (mSoldierIconArray[i] == null)
			{
				continue;
			}
			
			if (mSoldierIconArray[i].mIndex == iIndex)
			{
				Destroy(mSoldierIconArray[i].gameObject);

				if (GManData.mPlayer.ItemAy[iIndex].ID == 0)
				{
					mSoldierIconArray[i] = null;
					if (aTemp != null)
					{
						Destroy(aTemp);
					}
					yield break;
				}
				
				TSaveItem aItem = GManData.mPlayer.ItemAy[iIndex];
				
				if (aItem.EquipAy[0] <= 0)
				{
					yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(aTemp,aItem.ID,true,true,aItem.Lv,0,aItem.FWP,aItem.EMK, aItem.Mark));
				}
				else
				{
					yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(aTemp,aItem.ID,true,true,aItem.Lv,GManData.mPlayer.EItemAy[aItem.EquipAy[0]-1].ID,aItem.FWP,aItem.EMK, aItem.Mark));
				}

				Transform aTrans = aTemp.FindChild("SoldierFrame");
				
				if (aTrans == null)
				{
					if (aTemp != null)
					{
						Destroy(aTemp);
					}
					yield break;
				}
				
				GameObject aTempSoldier = aTrans.gameObject;
				
				MSoldierIcon aSoldierIcon = aTempSoldier.AddComponent<MSoldierIcon>();
				
				mSoldierIconArray[i] = aSoldierIcon;
				
				aTempSoldier.AddComponent<UIButtonMessage>();
				
				aTempSoldier.AddComponent<UIDragPanelContents>().draggablePanel = mDragPanel;
				
				aSoldierIcon.Initialize();
	
				aSoldierIcon.SetParent(mGridPanelFrame);
				
				aSoldierIcon.mBtnMsg.target = gameObject;
				
				aSoldierIcon.mBtnMsg.functionName = "OnIconClick";
				
				aSoldierIcon.mBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
				
				aSoldierIcon.mIndex = iIndex;
				
				aSoldierIcon.mSerial = GManData.mPlayer.ItemAy[iIndex].NumStack;
				
				SortName();
				
				if (aTemp != null)
				{
					Destroy(aTemp);
				}
				yield break;
			}
		}
		Destroy(aTemp);
	}
	
	/// <summary>
	/// Entry from the soldier menu for power mix. Picking a soldier opens its info popup with the
	/// power mix buttons.
	/// </summary>
	public void SoldierMenuToSoldierList_PowerMix()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SoldierListToSoldierInfo_PowerMix";
		InitListMode(eListMode.SoldierMenuToSoldierList_PowerMix);
		Show();
	}
	
	public void PowerMixToSoldierList()
	{
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SoldierListToSoldierInfo_PowerMix";
		InitListMode(eListMode.PowerMixToSoldierList);
		Show();
	}
	
	/// <summary>
	/// Sets the GVR limit used by the one-team checks. Call it before the team entry methods, since
	/// Show applies the limit.
	/// </summary>
	public void SetCos(int iCos)
	{
		mLimitCos = iCos;
	}
	
	/// <summary>
	/// Entry for replacing one team member. Clicks go to SelectOneToCangeSoldier.
	/// </summary>
	public void TeamBuildToSoldierList()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SelectOneToCangeSoldier";
		InitListMode(eListMode.TeamBuildToSoldierList);
		Show();
	}
	
	
	public void TeamBuildToSoldierListForLeader()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SelectOneToCangeSoldier";
		InitListMode(eListMode.TeamBuildToSoldierListForLeader);
		Show();
	}
	
	
	/// <summary>
	/// Entry for picking a whole team. The second panel's OK button runs ChangeTeamMonster and its
	/// Clear button runs ClearBtnEvent.
	/// </summary>
	public void TeamBuildToSoldierListForTeam()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mComfirmBtn.functionName = "ChangeTeamMonster";
		mComfirmBtn.target = gameObject;
		mClearBtn.functionName = "ClearBtnEvent";
		mClearBtn.target = gameObject;
		mFunctionName = "SelectOneToCangeSoldier";
		InitListMode(eListMode.TeamBuildToSoldierListForTeam);
		Show();
	}
	
	/// <summary>
	/// Requires at least one pick and otherwise shows a message. It passes the picks, as slots in
	/// chosen order, to the team build UI and returns there with SoldierListToTeamBuild.
	/// </summary>
	private void ChangeTeamMonster()
	{
		if (mSelectedList.Count == 0)
		{
			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200128));
			return;
		}
		
		TTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		
		UnShow();
		
		TTeamBuildManager.Self.mUI.ChangeTeamData(mSelectedList.ToArray());
		TMainUIManger.Self.mUI.RetrunBack(TTeamBuildManager.Self.mUI.gameObject, "SoldierListToTeamBuild");
	}
	
	/// <summary>
	/// PVP counterpart of the one-member entry. Clicks go to SelectOneToCangeSoldierPVP.
	/// </summary>
	public void PVPTeamBuildToSoldierList()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SelectOneToCangeSoldierPVP";
		InitListMode(eListMode.PVPTeamBuildToSoldierList);
		Show();
	}
	
	
	public void PVPTeamBuildToSoldierListForLeader()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SelectOneToCangeSoldierPVP";
		InitListMode(eListMode.PVPTeamBuildToSoldierListForLeader);
		Show();
	}
	
	
	/// <summary>
	/// PVP whole-team entry. OK runs ChangePVPTeamMonster, which passes the picks to the PVP team
	/// build UI.
	/// </summary>
	public void PVPTeamBuildToSoldierListForTeam()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mComfirmBtn.functionName = "ChangePVPTeamMonster";
		mComfirmBtn.target = gameObject;
		mClearBtn.functionName = "ClearBtnEvent";
		mClearBtn.target = gameObject;
		mFunctionName = "SelectOneToCangeSoldier";
		InitListMode(eListMode.PVPTeamBuildToSoldierListForTeam);
		Show();
	}
	
	private void ChangePVPTeamMonster()
	{
		if (mSelectedList.Count == 0)
		{
			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200128));
			return;
		}
		
		TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		
		UnShow();
		
		TPVPTeamBuildManager.Self.mUI.ChangeTeamData(mSelectedList.ToArray());
		TMainUIManger.Self.mUI.RetrunBack(TPVPTeamBuildManager.Self.mUI.gameObject, "SoldierListToPVPTeamBuild");
	}
	
	/// <summary>
	/// Back button from the team pick modes. It closes the info popup if open and returns to team
	/// build with SoldierListToTeamBuild.
	/// </summary>
	public void SoldierListToTeamBuildForBack()
	{
		if (TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		
		TTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		
		UnShow();
		
		TMainUIManger.Self.mUI.RetrunBack(TTeamBuildManager.Self.mUI.gameObject, "SoldierListToTeamBuild");
	}
	
	public void SoldierListToPVPTeamBuildForBack()
	{
		if (TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		
		TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		
		UnShow();
		
		TMainUIManger.Self.mUI.RetrunBack(TPVPTeamBuildManager.Self.mUI.gameObject, "SoldierListToPVPTeamBuild");
	}
	
	/// <summary>
	/// Choose button from soldier info, and the empty icon's click. It returns to team build with
	/// ChangeToMonster instead of SoldierListToTeamBuild.
	/// </summary>
	public void SoldierListToTeamBuild()
	{
		if (TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		
		TTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		
		UnShow();
		
		TMainUIManger.Self.mUI.RetrunBack(TTeamBuildManager.Self.mUI.gameObject, "ChangeToMonster");
	}
	
	public void SoldierListToPVPTeamBuild()
	{
		if (TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		
		TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		
		UnShow();
		
		TMainUIManger.Self.mUI.RetrunBack(TPVPTeamBuildManager.Self.mUI.gameObject, "ChangeToMonster");
	}
	
	/// <summary>
	/// Opens the soldier info popup in FiveButton mode for the clicked soldier. Its choose button
	/// leads to material picking when no materials are picked yet, or straight to power mix
	/// otherwise. Its up button leads to the MixPro screen.
	/// </summary>
	public void SoldierListToSoldierInfo_PowerMix(GameObject iGO)
	{
		MSoldierIcon aIcon = iGO.GetComponent<MSoldierIcon>();
		
		TSoldierInfoManager.Self.mObj.SetActive(true);
		
		MGameSys.DoStartCoroutine(TSoldierInfoManager.Self.mUI.SetSoldierInfo(GManData.mPlayer.ItemAy[aIcon.mIndex], string.Empty, MSoldierInfoUI.SoldierInfoMode.FiveButton));
		
		TSoldierInfoManager.Self.mUI.Show();

		if (mSelectedList.Count < 1)
		{
			TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "SoldierInfoToSoldierList_ChooseSub");
		}
		else
		{
			TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "SoldierInfoToPowerMix");
		}
		TSoldierInfoManager.Self.mUI.SetUpBtnEvent(gameObject, "SoldierInfoToPowerMixPro");
		TSoldierInfoManager.Self.mUI.SetCancelBtnEvent(TSoldierInfoManager.Self.mObj, "CancelEvent");
		TSoldierInfoManager.Self.mUI.SetDetailBtnEvent(TSoldierInfoManager.Self.mObj, "DetailEvent");
	}
	
	public void SoldierInfoToPowerMix(GameObject iGO)
	{
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Training);
		MGameSys.DoStartCoroutine(SoldierInfoToPowerMix_Coroutine());
	}
	
	/// <summary>
	/// Creates the power mix manager on first use behind the connection overlay and sets the main
	/// soldier from mSelected. It then recomputes and passes on the experience and cost totals,
	/// shows power mix, and hides the info popup and the list.
	/// </summary>
	public IEnumerator SoldierInfoToPowerMix_Coroutine()
	{
		if (TSoldierPowerMixManager.Self == null)
		{
			TConnectManager.Self.Open(true, 1);
			
			yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Init());
			
			TConnectManager.Self.Close();
		}

		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		
		// mSelected holds the main soldier's slot, stored by OnIconClick before the info popup
		// opened.
		int aIndex = mSoldierIconArray[mSelected].mIndex;
		yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Self.mUI.SetSoldierInfo(aIndex));
		
		UpdatePanel2Info_PowerMixChooseSub();
		TSoldierPowerMixManager.Self.mUI.SetMixExp(mTotalEatExp);
		TSoldierPowerMixManager.Self.mUI.SetCost(mTotalEatCost);
		
		TSoldierPowerMixManager.Self.mObj.SetActive(true);
		
		TSoldierInfoManager.Self.mUI.UnShow();
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierPowerMixManager.Self.mObj, "SoldierInfoToPowerMix");
	}
	
	public void SoldierInfoToSoldierList_PowerMix()
	{
		TSoldierInfoManager.Self.mObj.SetActive(false);
		
		Show();
		
		TMainUIManger.Self.BackBtn("SoldierListToSoldierMenu", gameObject, TUITextManager.Self.GetUIText(10025));
	}
	
	public void SoldierInfoToSoldierList_ChooseSub()
	{
		// 頭兩回
		if (GMark.Is(GManData.mPlayer.GameMark, (uint)GMark.EMark.NewPlayer) == false)
		{
			MNewUserGuide.Self.HideTeachUI();
		}
		
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Training);
		MGameSys.DoStartCoroutine(SoldierInfoToSoldierList_ChooseSub_Coroutine());
	}
	
	/// <summary>
	/// Follows the same setup as SoldierInfoToPowerMix_Coroutine but keeps power mix hidden. It
	/// returns to this list through PowerMixToSoldierList_ChooseSub so materials can be picked.
	/// </summary>
	public IEnumerator SoldierInfoToSoldierList_ChooseSub_Coroutine()
	{
		if (TSoldierPowerMixManager.Self == null)
		{
			TConnectManager.Self.Open(true, 1);
			
			yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Init());
			
			TConnectManager.Self.Close();
		}
		
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		
		int aIndex = mSoldierIconArray[mSelected].mIndex;
		yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Self.mUI.SetSoldierInfo(aIndex));
		
		UpdatePanel2Info_PowerMixChooseSub();
		TSoldierPowerMixManager.Self.mUI.SetMixExp(mTotalEatExp);
		TSoldierPowerMixManager.Self.mUI.SetCost(mTotalEatCost);
		
		TSoldierInfoManager.Self.mUI.UnShow();
		UnShowVisible();
		// Yielding a plain value waits one frame between hiding the list and RetrunBack.
		yield return true;
		TMainUIManger.Self.mUI.RetrunBack(gameObject, "PowerMixToSoldierList_ChooseSub");
	}
	
	/// <summary>
	/// Material-picking entry; OK goes to SoldierListToPowerMix_ChooseSub. While the NewPlayer mark
	/// is set, the list starts in the power mix sort.
	/// </summary>
	public void PowerMixToSoldierList_ChooseSub()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mComfirmBtn.functionName = "SoldierListToPowerMix_ChooseSub";
		mComfirmBtn.target = gameObject;
		mClearBtn.functionName = "ClearBtnEvent";
		mClearBtn.target = gameObject;
		InitListMode(eListMode.PowerMixToSoldierList_ChooseSub);
		// 頭兩回
		if (GMark.Is(GManData.mPlayer.GameMark, (uint)GMark.EMark.NewPlayer))
		{
			mSortMode = eListSortMode.SortForPowerMix;
		}
		Show();
	}
	
	public void SoldierListToPowerMix_ChooseSub(GameObject iGO)
	{
		// 頭兩回
		if (GMark.Is(GManData.mPlayer.GameMark, (uint)GMark.EMark.NewPlayer) == false)
		{
			MNewUserGuide.Self.HideTeachUI();
		}
		
		MGameSys.DoStartCoroutine(CallSoldierListToPowerMix_ChooseSub());
	}
	
	/// <summary>
	/// Clears the power mix sub slots, then fills them in pick order at position i. It passes the
	/// totals, shows power mix and hides the list.
	/// </summary>
	public IEnumerator CallSoldierListToPowerMix_ChooseSub()
	{
		if (TSoldierPowerMixManager.Self == null)
		{
			TConnectManager.Self.Open(true, 1);
			
			yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Init());
			
			TConnectManager.Self.Close();
		}
		
		TSoldierPowerMixManager.Self.mUI.ClearSub();
		for (int i=0; i<mSelectedList.Count; ++i)
		{
			int aIndex = mSoldierIconArray[mSelectedList[i]].mIndex;

			yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Self.mUI.SetSoldierInfo_Sub(aIndex, i));
		}

		UpdatePanel2Info_PowerMixChooseSub();
		TSoldierPowerMixManager.Self.mUI.SetMixExp(mTotalEatExp);
		TSoldierPowerMixManager.Self.mUI.SetCost(mTotalEatCost);

		TSoldierPowerMixManager.Self.mObj.SetActive(true);

		TMainUIManger.Self.mUI.RetrunBack(TSoldierPowerMixManager.Self.mObj, "SoldierListToPowerMix_ChooseSub");
		
		UnShow();
	}
	
	public void SoldierInfoToPowerMixPro(GameObject iGO)
	{
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Training);
		MGameSys.DoStartCoroutine(SoldierInfoToPowerMixPro_Coroutine());
	}
	
	
	/// <summary>
	/// Loads the main soldier from mSelected into the MixPro UI, creating the power mix manager
	/// first if needed, then shows MixPro and hides the info popup and the list.
	/// </summary>
	public IEnumerator SoldierInfoToPowerMixPro_Coroutine()
	{
		if (TSoldierPowerMixManager.Self == null)
		{
			TConnectManager.Self.Open(true, 1);
			
			yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Init());
			
			TConnectManager.Self.Close();
		}
		
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		
		int aIndex = mSoldierIconArray[mSelected].mIndex;
		yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Self.mMixProUI.SetSoldierMainIndex(aIndex));
		
		TSoldierPowerMixManager.Self.mMixProObj.SetActive(true);
		
		TSoldierInfoManager.Self.mUI.UnShow();
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierPowerMixManager.Self.mMixProObj, "SoldierInfoToPowerMixPro");
	}
	
	/// <summary>
	/// Return from MixPro, reopening the list in PowerMixToSoldierList mode.
	/// </summary>
	public void PowerMixProToSoldierList()
	{
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		
		TMainUIManger.Self.mUI.mNowUI = this;
		mFunctionName = "SoldierListToSoldierInfo_PowerMix";
		InitListMode(eListMode.PowerMixToSoldierList);
		Show();
	}
	
	/// <summary>
	/// Opens the info popup in ThreeButton mode. Its choose button is wired only in
	/// TeamBuildToSoldierList and PVPTeamBuildToSoldierList.
	/// </summary>
	public void SoldierListToSoldierInfo(GameObject iGO)
	{
		MSoldierIcon aIcon = iGO.GetComponent<MSoldierIcon>();
		
		TSoldierInfoManager.Self.mObj.SetActive(true);
		
		MGameSys.DoStartCoroutine(TSoldierInfoManager.Self.mUI.SetSoldierInfo(GManData.mPlayer.ItemAy[aIcon.mIndex], string.Empty, MSoldierInfoUI.SoldierInfoMode.ThreeButton));
		
		TSoldierInfoManager.Self.mUI.Show();
		
		if (mListMode == eListMode.TeamBuildToSoldierList)
		{
			TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "SoldierListToTeamBuild");
		}
		else if (mListMode == eListMode.PVPTeamBuildToSoldierList)
		{
			TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "SoldierListToPVPTeamBuild");
		}
	}
	
	/// <summary>
	/// Opens the list in whatever mode was last set. The coroutine calls Show one frame later.
	/// </summary>
	public void SoldierMenuToSoldierList()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		MGameSys.DoStartCoroutine(SoldierMenuToSoldierList_Coroutine());
	}
	
	/// <summary>
	/// Reopens the list in its current mode. ChooseSub and any mode without its own case reopen as
	/// SoldierMenuToSoldierList_PowerMix.
	/// </summary>
	public void SoldierInfoListToSoldierList()
	{
		switch (mListMode)
		{
			case (eListMode.PowerMixToSoldierList_ChooseSub):

				SoldierMenuToSoldierList_PowerMix();
				
				break;
			
			case (eListMode.TeamBuildToSoldierList):
				
				TeamBuildToSoldierList();
				
				break;
			
			case (eListMode.TeamBuildToSoldierListForLeader):
				
				TeamBuildToSoldierListForLeader();
				
				break;
			
			case (eListMode.TeamBuildToSoldierListForTeam):
				
				TeamBuildToSoldierListForTeam();
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierList):
				
				PVPTeamBuildToSoldierList();
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForLeader):
				
				PVPTeamBuildToSoldierListForLeader();
				
				break;
			
			case (eListMode.PVPTeamBuildToSoldierListForTeam):
				
				PVPTeamBuildToSoldierListForTeam();
				
				break;
				
			default:
				SoldierMenuToSoldierList_PowerMix();
		
				break;
		}
	}
	
	
	public void SoldierListToSoldierTool()
	{
		TSoldierToolManager.Self.mUI.gameObject.SetActive(true);
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		TSoldierInfoManager.Self.mUI.UnShow();
		TSoldierListManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierToolManager.Self.mUI.gameObject, "SoldierListToSoldierTool");
	}
	
	public void SoldierListToSoldierInfoList()
	{
		TSoldierInfoListManager.Self.mUI.gameObject.SetActive(true);
		TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		TSoldierListManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierInfoListManager.Self.mUI.gameObject, "SoldierListToSoldierInfoList");
	}

	/// <summary>
	/// Waits one frame, then activates the list, closes the overlay, hides NPCs and shows the list.
	/// </summary>
	public IEnumerator SoldierMenuToSoldierList_Coroutine()
	{
		yield return true;
		
		gameObject.SetActive(true);
		
		TConnectManager.Self.Open(false, 1);
		
		MNpcManager.Self.Visible(false);

		Show();
	}
	
	/// <summary>
	/// Back to the soldier menu. The black frame is hidden if the info popup is open, then the menu
	/// is activated and the list hidden.
	/// </summary>
	public void SoldierListToSoldierMenu(GameObject iGO)
	{
		// 關閉資訊
		if (TSoldierInfoManager.Self != null && TSoldierInfoManager.Self.mObj.activeSelf)
		{
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
		}
		TSoldierMenuManager.Self.mObj.SetActive(true);
		
		TMainUIManger.Self.mUI.RetrunBack(TSoldierMenuManager.Self.mObj, "SoldierListToSoldierMenu");
		
		UnShow();
	}
	
	/// <summary>
	/// Stores the clicked slot in mSelectedItemIdx (cast to ushort) and in the team build UI's
	/// mItemIdx. It then opens the info popup, whose choose button returns to team build.
	/// </summary>
	void SelectOneToCangeSoldier(GameObject iGO)
	{
		MSoldierIcon aIcon = iGO.GetComponent<MSoldierIcon>();
		mSelectedItemIdx = (ushort)aIcon.mIndex;
		
		if (TTeamBuildManager.Self != null)
		{
			TTeamBuildManager.Self.mUI.mItemIdx = aIcon.mIndex;
		}
		
		TSoldierInfoManager.Self.mObj.SetActive(true);
		
		MGameSys.DoStartCoroutine(TSoldierInfoManager.Self.mUI.SetSoldierInfo(GManData.mPlayer.ItemAy[aIcon.mIndex], string.Empty, MSoldierInfoUI.SoldierInfoMode.ThreeButton));
		
		TSoldierInfoManager.Self.mUI.Show();
		
		TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "SoldierListToTeamBuild");
	}
	
	void SelectOneToCangeSoldierPVP(GameObject iGO)
	{
		MSoldierIcon aIcon = iGO.GetComponent<MSoldierIcon>();
		mSelectedItemIdx = (ushort)aIcon.mIndex;
		
		if (TPVPTeamBuildManager.Self != null)
		{
			TPVPTeamBuildManager.Self.mUI.mItemIdx = aIcon.mIndex;
		}
		
		TSoldierInfoManager.Self.mObj.SetActive(true);
		
		MGameSys.DoStartCoroutine(TSoldierInfoManager.Self.mUI.SetSoldierInfo(GManData.mPlayer.ItemAy[aIcon.mIndex], string.Empty, MSoldierInfoUI.SoldierInfoMode.ThreeButton));
		
		TSoldierInfoManager.Self.mUI.Show();
		
		TSoldierInfoManager.Self.mUI.SetChooseBtnEvent(gameObject, "SoldierListToPVPTeamBuild");
	}

	
	
	public void SoldierMenuToSoldierList_SellSoldier()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		mComfirmBtn.functionName = "SellSoldier";
		mComfirmBtn.target = gameObject;
		mClearBtn.functionName = "ClearBtnEvent";
		mClearBtn.target = gameObject;
		InitListMode(eListMode.SoldierMenuToSoldierList_SellSoldier);
		Show();
	}
	
	
	/// <summary>
	/// Does nothing unless at least one soldier is picked.
	/// </summary>
	public void SellSoldier()
	{
		if (mSelectedList.Count <= 0)
		{
			return;
		}

		MGameSys.DoStartCoroutine(SellSoldierToSellSoldierComfirm());
	}
	
	/// <summary>
	/// Loads each pick into the confirmation UI at its position, then shows it. OK runs
	/// SoldierListToSellSoldier.
	/// </summary>
	public IEnumerator SellSoldierToSellSoldierComfirm()
	{
		TSoldierSellComfirmManager.Self.mUI.Clear();
		
		for (int i=0; i<mSelectedList.Count; ++i)
		{            
			yield return MGameSys.DoStartCoroutine(TSoldierSellComfirmManager.Self.mUI.SetSoldier(i, mSoldierIconArray[mSelectedList[i]].mIndex));
		}

		TSoldierSellComfirmManager.Self.mUI.SetOkBtnEvent(gameObject, "SoldierListToSellSoldier");

		TSoldierSellComfirmManager.Self.mUI.Show();
	}
	
	/// <summary>
	/// Closes the confirmation, hides the list, and returns to this object with GoSellSoldier,
	/// which sends the sell message.
	/// </summary>
	public void SoldierListToSellSoldier()
	{
		TSoldierSellComfirmManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(gameObject, "GoSellSoldier");
		UnShowVisible();
	}
	
	public void GoSellSoldier()
	{
		GMsgSell.Send_SellSolier_Msg();
	}
	
	/// <summary>
	/// Runs once the list is shown. While the NewPlayer mark is not set, it advances the guide from
	/// Lobby_Step_Run2_5 to Run2_6, or from Run2_7 to Run3_2.
	/// </summary>
	public void ShowFinish()
	{
		 // 遊戲新手剛開始玩所轉的場景
		if (GMark.Is(GManData.mPlayer.GameMark, (uint)GMark.EMark.NewPlayer) == false)
		{
			// 連接秀三隻
			if (MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_5)
			{
				MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_6;
			}
			else if (MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_7)
			{
				MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_2;
			}
		}
	}
	/// <summary>
	/// Compares the two items field by field. Any difference, or a null EquipAy on either side,
	/// returns false, so such a slot is always rebuilt. The equip arrays must match in length and
	/// in every entry.
	/// </summary>
	private bool IsIdentical(TSaveItem iItem1, TSaveItem iItem2)
	{
		if (iItem1.ID != iItem2.ID)
		{
			return false;
		}
		if (iItem1.Lv != iItem2.Lv)
		{
			return false;
		}
		if (iItem1.AST2 != iItem2.AST2)
		{
			return false;
		}
		if (iItem1.Experience != iItem2.Experience)
		{
			return false;
		}
		if (iItem1.NSkillLv != iItem2.NSkillLv)
		{
			return false;
		}
		if (iItem1.ASkillLv != iItem2.ASkillLv)
		{
			return false;
		}
		if (iItem1.HPLv != iItem2.HPLv)
		{
			return false;
		}
		if (iItem1.RHPLv != iItem2.RHPLv)
		{
			return false;
		}
		if (iItem1.ATKLv != iItem2.ATKLv)
		{
			return false;
		}
		if (iItem1.FWP != iItem2.FWP)
		{
			return false;
		}
		if (iItem1.EMK != iItem2.EMK)
		{
			return false;
		}
		if (iItem1.EquipAy != null && iItem2.EquipAy != null)
		{
			if (iItem1.EquipAy.Length != iItem2.EquipAy.Length)
			{
				return false;
			}
			for (int i=0; i<iItem1.EquipAy.Length; ++i)
			{
				if (iItem1.EquipAy[i] != iItem2.EquipAy[i])
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}
		if (iItem1.Mark != iItem2.Mark)
		{
			return false;
		}
		if (iItem1.NumStack != iItem2.NumStack)
		{
			return false;
		}
		return true;
	}
}
