/*
 * Shows a scrollable grid of soldier-collection cells, five per row, where the cell at index i
 * stands for the monster record whose MCN is i+1. Init builds one template cell and sets the
 * scroll thresholds. ShowProcss then runs DynamicSpawnSoldier, which clones and fills cells in
 * batches of up to 60, and Update starts another batch each time the drag panel scrolls past the
 * next threshold. Each cell shows the picture at full alpha when owned, at half alpha when only
 * seen, and as ID 0 otherwise. Clicking a cell with a nonzero ID opens the soldier info list,
 * building its manager first if needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MSoldierBookUI : MBaseUI
{
	private GameObject mGridFrame;

	/// <summary>
	/// Cells indexed by MCN minus one; element 0 is the template that every other cell is cloned
	/// from.
	/// </summary>
	private MItem[] m_Soldier;

	private UIDraggablePanel mDragPanel;

	private GameObject mDragPanelFrame;

	private float mRangeLimit;

	private int CurSpawnPos;

	/// <summary>
	/// Ascending scroll thresholds; the first one is removed when it fires, so each threshold
	/// starts at most one batch.
	/// </summary>
	private List<float> DynamicSpawnPoint;

	private bool bSpawnSoldierWorking;

	/// <summary>
	/// Lookup cursor that persists between GetIDByMCN calls, so each search starts where the
	/// previous one stopped.
	/// </summary>
	private int CurSearchPos;

	/// <summary>
	/// Record handed to the info list; only ID changes per click, and the other fields are fixed in
	/// Init.
	/// </summary>
	private TFMonsterData mFItemData;

	private int mMaxSoldierCount;

	private MSoldierBookUI()
	{
	}

	private void Update()
	{
		if (m_Soldier == null)
		{
			return;
		}
		if (mDragPanel.transform.localPosition.y < 185.960693f)
		{
			return;
		}
		if (mDragPanel.transform.localPosition.y > mRangeLimit)
		{
			return;
		}
		// Only one batch runs at a time, because DynamicSpawnSoldier clears the flag at its end.
		// Setting mIsSoldierAyRefresh also makes that batch refill cells that already exist.
		if (DynamicSpawnPoint != null && DynamicSpawnPoint.Count > 0 && mDragPanel.transform.localPosition.y > DynamicSpawnPoint[0] && !bSpawnSoldierWorking)
		{
			bSpawnSoldierWorking = true;
			DynamicSpawnPoint.Remove(DynamicSpawnPoint[0]);
			GManData.mIsSoldierAyRefresh = true;
			MGameSys.DoStartCoroutine(DynamicSpawnSoldier());
		}
		// A cell is active only while its world y lies between -0.85 and 0.6043625 and its
		// component is enabled; cells waiting for a batch are disabled.
		for (int i = 0; i < m_Soldier.Length; i++)
		{
			if (!(m_Soldier[i] != null))
			{
				continue;
			}
			Transform transform = m_Soldier[i].transform;
			if (transform.position.y <= 0.6043625f && !(transform.position.y < -0.85f) && ((Behaviour)m_Soldier[i]).enabled)
			{
				m_Soldier[i].gameObject.SetActive(true);
			}
			else
			{
				m_Soldier[i].gameObject.SetActive(false);
			}
		}
	}

	public void Init()
	{
		mMaxSoldierCount = 0;
		// mMaxSoldierCount becomes the highest MCN among the records found by FindData with keys 1
		// to Count.
		for (int i = 0; i < TFileMonster.Self.mMonster.Count; i++)
		{
			if (TFileMonster.Self.mMonster.FindData(i + 1).MCN > mMaxSoldierCount)
			{
				mMaxSoldierCount = TFileMonster.Self.mMonster.FindData(i + 1).MCN;
			}
		}
		mGridFrame = base.gameObject.FindChild("Frame").gameObject;
		mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");
		// The clone of Frame becomes the Grid container. Its copied drag panel and panel are
		// destroyed so only the original scrolls, and Frame loses its UIGrid because cells are
		// positioned by hand.
		mDragPanelFrame = GBuild.BuildGameObject(mGridFrame);
		mDragPanelFrame.name = "Grid";
		mGridFrame.AddChild(mDragPanelFrame);
		mDragPanelFrame.transform.localPosition = new Vector3(0f, 0f, 0f);
		mDragPanelFrame.transform.localScale = Vector3.one;
		UIDraggablePanel copiedDragPanel = mDragPanelFrame.GetComponent<UIDraggablePanel>();
		UnityEngine.Object.Destroy(copiedDragPanel);
		UIGrid grid = mGridFrame.GetComponent<UIGrid>();
		UnityEngine.Object.Destroy(grid);
		UIPanel copiedPanel = mDragPanelFrame.GetComponent<UIPanel>();
		UnityEngine.Object.Destroy(copiedPanel);
		// The forwarder and the large box collider let drags anywhere over the grid, including
		// gaps between cells, scroll the original panel.
		mDragPanelFrame.AddComponent<UIDragPanelContents>().draggablePanel = mDragPanel;
		BoxCollider boxCollider = mDragPanelFrame.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(240f, -2750f, 0f);
		boxCollider.size = new Vector3(800f, 6330f, 1f);
		m_Soldier = new MItem[1];
		m_Soldier[0] = this.AddComponent<MItem>("Frame/Grid/SoldierFrame");
		m_Soldier[0].mIdx = 0;
		m_Soldier[0].LocalPostion(new Vector3(12f, 0f, 0f));
		// Clones copy this click hook, so every cell reports to SoldierClickEvent.
		UIButtonMessage buttonMessage = m_Soldier[0].AddComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
		buttonMessage.functionName = "SoldierClickEvent";
		boxCollider = m_Soldier[0].gameObject.GetComponent<BoxCollider>();
		boxCollider.center = new Vector3(0f, 0f, -55f);
		m_Soldier[0].gameObject.SetActive(false);
		// Integer arithmetic: for 100 soldiers, 100/5+1-5 = 16 and 193+115*16 = 2033. With fewer
		// than 20 soldiers the limit falls below 185.96, so Update always returns early.
		mRangeLimit = 193 + 115 * (mMaxSoldierCount / 5 + 1 - 5);
		bSpawnSoldierWorking = false;
		CurSpawnPos = 0;
		// For a limit of 2033, the step is (2033-185.96)*0.66/5 ≈ 243.8, giving six thresholds
		// from about 429.8 to 1648.8.
		float spawnStep = (mRangeLimit - 185.960693f) * 0.66f / 5f;
		DynamicSpawnPoint = new List<float>();
		for (int j = 0; j < 6; j++)
		{
			DynamicSpawnPoint.Add(185.960693f + spawnStep * (j + 1));
		}
		mFItemData.LV = 1;
		mFItemData.EMK = 0;
		mFItemData.FWP = 0;
		mFItemData.Mark = 0;
		TFMonsterEquipData emptyEquip = default(TFMonsterEquipData);
		emptyEquip.ID = 0;
		emptyEquip.SLv = 0;
		emptyEquip.AddLv = 0;
		emptyEquip.Mark = 0;
		mFItemData.EDataAy = new TFMonsterEquipData[3];
		mFItemData.EDataAy[0] = emptyEquip;
		mFItemData.EDataAy[1] = emptyEquip;
		mFItemData.EDataAy[2] = emptyEquip;
		CurSearchPos = 0;
	}

	public void Free()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private IEnumerator ShowProcss()
	{
		yield return MGameSys.DoStartCoroutine(BuildContent());
		Show();
		// Content is built before Show. The final Open(false, 1) pairs with the Open(true, 1) in
		// ToSoliderBook.
		TMainUIManger.Self.mUI.mNowUI = this;
		TMainUIManger.Self.BackBtn("SoliderBookToCollectionMenu", base.gameObject, TUITextManager.Self.GetUIText(10238));
		TConnectManager.Self.Open(false, 1);
	}

	private IEnumerator BuildContent()
	{
		// Restarting at 0 makes a reopened book pass over every cell again, keeping existing ones
		// and refilling them only when the refresh flag is set.
		CurSpawnPos = 0;
		yield return MGameSys.DoStartCoroutine(DynamicSpawnSoldier());
	}

	private IEnumerator DynamicSpawnSoldier()
	{
		// Each pass handles every cell from CurSpawnPos to the array end. With 100 soldiers, the
		// first pass covers cells 0–59 and the next resizes to 100 and covers 60–99.
		if (CurSpawnPos <= mMaxSoldierCount)
		{
			int NewSpawnPos = CurSpawnPos + 60;
			if (NewSpawnPos > mMaxSoldierCount)
			{
				NewSpawnPos = mMaxSoldierCount;
			}
			if (NewSpawnPos > m_Soldier.Length)
			{
				Array.Resize(ref m_Soldier, NewSpawnPos);
			}
			// Cells in this range are disabled first so Update hides them until they are refilled.
			for (int j = CurSpawnPos; j < m_Soldier.Length; j++)
			{
				if (m_Soldier[j] != null)
				{
					((Behaviour)m_Soldier[j]).enabled = false;
					m_Soldier[j].gameObject.SetActive(false);
				}
			}
			for (int i = CurSpawnPos; i < m_Soldier.Length; i++)
			{
				bool bNeedRefreshSoldier = false;
				if (m_Soldier[i] == null)
				{
					m_Soldier[i] = GBuild.BuildGameObject(m_Soldier[0].gameObject).GetComponent<MItem>();
					mDragPanelFrame.AddChild(m_Soldier[i].gameObject);
					m_Soldier[i].LocalScale(Vector3.one);
					m_Soldier[i].name = m_Soldier[0].name + i;
					// Column is i%5 at 128 apart and row is i/5 at 115 down, so i=7 gives (268,
					// -115).
					m_Soldier[i].LocalPostion(new Vector3(12 + i % 5 * 128, 0 - 115 * (i / 5), 0f));
					bNeedRefreshSoldier = true;
				}
				else if (GManData.mIsSoldierAyRefresh)
				{
					bNeedRefreshSoldier = true;
				}
				if (bNeedRefreshSoldier)
				{
					int MID = GetIDByMCN(i + 1);
					float _alpha = 1f;
					if (GManData.IsHaveSCollect(MID))
					{
						_alpha = 1f;
					}
					else if (GManData.IsSeeSCollect(MID))
					{
						_alpha = 0.5f;
					}
					else
					{
						// ID 0 marks a soldier that is neither owned nor seen; clicks on it are
						// ignored.
						MID = 0;
					}
					yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(m_Soldier[i].gameObject, MID, false, false, 1, 0, 0, 0, 0));
					m_Soldier[i].gameObject.GetComponent<UILabel>("SoldierFrame/LV").text = "NO." + (i + 1);
					m_Soldier[i].gameObject.GetComponent<UISprite>("SoldierFrame/Soldier").alpha = _alpha;
					m_Soldier[i].mIdx = MID;
				}
				((Behaviour)m_Soldier[i]).enabled = true;
				// Only the first six rows are shown at once; Update decides visibility for the
				// rest.
				if (i < 30)
				{
					m_Soldier[i].gameObject.SetActive(true);
				}
				else
				{
					m_Soldier[i].gameObject.SetActive(false);
				}
			}
			CurSpawnPos = NewSpawnPos;
			bSpawnSoldierWorking = false;
			GManData.mIsSoldierAyRefresh = false;
		}
	}

	private int GetIDByMCN(int MCN)
	{
		// The scan runs from the cursor to the end, then wraps to index 0 once. Reaching the last
		// record again returns 0 without testing it.
		bool wrapped = false;
		TFileMonsterDataC monsterData;
		do
		{
			monsterData = TFileMonster.Self.mMonster.Items(CurSearchPos);
			if (CurSearchPos < TFileMonster.Self.mMonster.Count - 1)
			{
				CurSearchPos++;
			}
			else if (!wrapped)
			{
				CurSearchPos = 0;
				wrapped = true;
			}
			else
			{
				return 0;
			}
		}
		while (monsterData.MCN != MCN);
		return monsterData.ID;
	}

	private void SoldierClickEvent(GameObject iBtnObj)
	{
		MItem item = iBtnObj.transform.GetComponent<MItem>();
		mFItemData.ID = item.mIdx;
		print(mFItemData.ID);
		if (mFItemData.ID == 0)
		{
			return;
		}
		// An existing info list is reused; otherwise BuildSoldierInfoList creates it first.
		if (TSoldierInfoListManager.Self != null)
		{
			MGameSys.DoStartCoroutine(TSoldierInfoListManager.Self.mUI.SetContent(mFItemData));
			SoldierBookToSoldierInfoList();
		}
		else
		{
			MGameSys.DoStartCoroutine(BuildSoldierInfoList());
		}
	}

	private IEnumerator BuildSoldierInfoList()
	{
		TConnectManager.Self.Open(true, 1);
		yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Init());
		TSoldierInfoListManager.Self.mUI.SetContent(mFItemData);
		SoldierBookToSoldierInfoList();
		yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Self.mUI.SetContent(mFItemData));
		TConnectManager.Self.Open(false, 1);
	}

	public void ToSoliderBook()
	{
		TConnectManager.Self.Open(true, 1);
		MGameSys.DoStartCoroutine(ShowProcss());
	}

	public void SoliderBookToLobby()
	{
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TMainUIManger.Self.mUI.gameObject, "ToLobby");
	}

	/// <summary>
	/// This is the handler name registered with BackBtn in ShowProcss.
	/// </summary>
	public void SoliderBookToCollectionMenu()
	{
		TCollectionMenuMgr.Self.mUI.gameObject.SetActive(true);
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TCollectionMenuMgr.Self.mUI.gameObject, "ToCollectionMenu");
	}

	public void SoldierBookToSoldierInfoList()
	{
		TSoldierInfoListManager.Self.mUI.gameObject.SetActive(true);
		// Hides the book through its manager's UI reference rather than through this instance.
		TSoldierBookManager.Self.mUI.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSoldierInfoListManager.Self.mUI.gameObject, "SoldierBookToSoldierInfoList");
	}
}
