/*
 * Shows a scrollable picker of friend PvP teams plus a button for the player's own main team, then
 * hands the choice to the PvP team-build screen. Init builds a fixed pool of 30 row objects once
 * by cloning the first row, and leaves the screen hidden. Show runs a coroutine that first fills
 * sPVPShowData from GManData.mPVPFriendData (at most 30, picked at random when there are more).
 * SetContent then draws each row's monsters, power, evaluation and points, and only after that are
 * the back/reset buttons set and the base Show run. While shown, Update switches rows on and off
 * by their world height as the list is dragged, and a click stores the chosen row in
 * sFriendSelectedIdx (-1 for the main team) before switching to team build.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MFriendSelect : MBaseUI
{
	/// <summary>
	/// Size of the row pool built in Init and the most entries SetPVPFriendData keeps; Update also
	/// walks exactly this many rows, so it must match the arrays allocated in Init.
	/// </summary>
	const int cItemMaxNum = 30;
	//-------------------------------------
	public static List<TFriendPVPTeamInfoData> sPVPShowData;

    /// <summary>
    /// Set on click to the sPVPShowData index of the picked row, or -1 when the main-team button
    /// was used.
    /// </summary>
    public static int sFriendSelectedIdx;
    //-----------------------------------------
	UIPanel mPanel;
	UIDraggablePanel mDragFrame;
	UIGrid mGridControl;
	MItem[] mItemAy;
	UIDragPanelContents[] mDragItemAy;

	GameObject mSoldierFrame;
	GameObject[] mSolderFrameAy;
	GameObject[] mSolderFrameAy1;
	GameObject[] mSolderFrameAy2;
	GameObject[] mSolderFrameAy3;
	GameObject[] mSolderFrameAy4;

	UISprite[] mMarkPicAy;
	TextMesh[] mPlayerNameAy;
	TextMesh[] mPointAy;
	
	/// <summary>
	/// Highest drag-frame y at which Update still culls rows, set in SetContent as 170 + 140 *
	/// (entries - 3); 5 entries give 450, 3 give 170.
	/// </summary>
	float mRangeLimit;

	UIButtonMessage mResetBtn;
	UIButtonMessage mMainTeamBtn;
	GameObject mMainSoldier;

	TextMesh[] mFightTextAy;
	TextMesh[] mEvaluateTextAy;

    /// <summary>
    /// Indexed by the EME value of a team's first monster to pick the row's mark sprite.
    /// </summary>
    string[] mMarkPicStr = { string.Empty, "MarkGreen", "MarkFire", "MarkWater", "MarkDark", "MarkLight" };

	/// <summary>
	/// Before Init the pool is null, so nothing happens. Culling only runs while the drag frame
	/// sits between its reset height 167.507 and mRangeLimit; outside that range rows keep their
	/// last active state.
	/// </summary>
	public void Update()
	{
		if(mItemAy == null)
		{
			return;
		}

		if (mDragFrame.transform.localPosition.y < 167.507f )
		{
			return;
		}
		else if (mDragFrame.transform.localPosition.y > mRangeLimit)
		{
			return;
		}


		// A row is active only if SetContent filled it (enabled) and its world y lies inside the
		// visible band between -0.869942 and 0.6189875.
		for (int i = 0; i < cItemMaxNum; i++)
		{
			if ((mItemAy[i].transform.position.y > 0.6189875f) || 
				(mItemAy[i].transform.position.y < -0.869942f) ||
				(!mItemAy[i].enabled))
			{
				mItemAy[i].gameObject.SetActive(false);
			}
			else
			{
				mItemAy[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Must run once before any Show. It allocates the per-row arrays, wires the template row and
	/// the main-team button, clones the template 29 times and ends with the screen inactive.
	/// </summary>
	public void Init()
	{
		sPVPShowData = new List<TFriendPVPTeamInfoData>();

        // Quality level 0 gets alpha clipping on the scroll panel; any other level gets soft
        // clipping.
        if (QualitySettings.GetQualityLevel() == 0)
        {
			GetComponent<UIPanel>("Frame").clipping = UIDrawCall.Clipping.AlphaClip;
        }
        else
        {
			GetComponent<UIPanel>("Frame").clipping = UIDrawCall.Clipping.SoftClip;
        }

		mPanel = GetComponent<UIPanel>("Frame");
		mDragFrame = GetComponent<UIDraggablePanel>("Frame");
		mGridControl = GetComponent<UIGrid>("Frame");

		// Clicks on the template row call ItemEvent on this object, which reads the clicked row's
		// MItem to learn its index.
		UIButtonMessage aChildItem = AddComponent<UIButtonMessage>("Frame/Frame2");
		aChildItem.trigger = UIButtonMessage.Trigger.OnClick;
		aChildItem.target = gameObject;
		aChildItem.functionName = "ItemEvent";

		mPlayerNameAy = new TextMesh[cItemMaxNum];
		mMarkPicAy = new UISprite[cItemMaxNum];
		mSolderFrameAy = new GameObject[cItemMaxNum];
		mSolderFrameAy1 = new GameObject[cItemMaxNum];
		mSolderFrameAy2 = new GameObject[cItemMaxNum];
		mSolderFrameAy3 = new GameObject[cItemMaxNum];
		mSolderFrameAy4 = new GameObject[cItemMaxNum];

		mEvaluateTextAy = new TextMesh[cItemMaxNum];
		mFightTextAy = new TextMesh[cItemMaxNum];
		mPointAy = new TextMesh[cItemMaxNum];
		mItemAy = new MItem[cItemMaxNum];
		mDragItemAy = new UIDragPanelContents[cItemMaxNum];

		mItemAy[0] = AddComponent<MItem>("Frame/Frame2");
		mMainTeamBtn = AddComponent<UIButtonMessage>("Frame/Frame1");
		mMainTeamBtn.LocalPostion(Vector3.zero);
		mMainTeamBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mMainTeamBtn.target = gameObject;
		mMainTeamBtn.functionName = "MainTeamBtnEvent";

		// Holder for the player's own lead monster picture, which SetContent draws into.
		mMainSoldier = new GameObject("MainSoldier");
		mMainTeamBtn.AddChild(mMainSoldier);
		mMainSoldier.LocalPostion(new Vector3(-224.7055f, -19.73967f, 0));
		mMainSoldier.LocalScale(Vector3.one);
		TextMesh aLabel2 = mMainTeamBtn.GetComponent<TextMesh>("Word");
        TDynamicTextManager.Self.AddFont(aLabel2);
		aLabel2.text = TUITextManager.Self.GetUIText(10237).ToHtmlColor("#ffff99");

		mDragItemAy[0] = mItemAy[0].GetComponent<UIDragPanelContents>();
		mItemAy[0].mIdx = 0;

		// The five soldier holders are created only on the template: one full-size lead slot and
		// four 0.6-scale slots side by side. The clones below look them up by name instead of
		// creating their own.
		mSolderFrameAy[0] = new GameObject("Soldier");
		mItemAy[0].AddChild(mSolderFrameAy[0]);
		mSolderFrameAy[0].LocalScale(new Vector3(1f, 1f, 1));
		mSolderFrameAy[0].LocalPostion(new Vector3(-224.7055f, -19.73967f, 0));

		mSolderFrameAy1[0] = new GameObject("Soldier1");
		mItemAy[0].AddChild(mSolderFrameAy1[0]);
		mSolderFrameAy1[0].LocalScale(new Vector3(0.6f, 0.6f, 1));
		mSolderFrameAy1[0].LocalPostion(new Vector3(-137.2718f, -39.37866f, 0));

		mSolderFrameAy2[0] = new GameObject("Soldier2");
		mItemAy[0].AddChild(mSolderFrameAy2[0]);
		mSolderFrameAy2[0].LocalScale(new Vector3(0.6f, 0.6f, 1));
		mSolderFrameAy2[0].LocalPostion(new Vector3(-70.31596f, -39.37866f, 0));

		mSolderFrameAy3[0] = new GameObject("Soldier3");
		mItemAy[0].AddChild(mSolderFrameAy3[0]);
		mSolderFrameAy3[0].LocalScale(new Vector3(0.6f, 0.6f, 1));
		mSolderFrameAy3[0].LocalPostion(new Vector3(-2.462646f, -39.37866f, 0));

		mSolderFrameAy4[0] = new GameObject("Soldier4");
		mItemAy[0].AddChild(mSolderFrameAy4[0]);
		mSolderFrameAy4[0].LocalScale(new Vector3(0.6f, 0.6f, 1));
		mSolderFrameAy4[0].LocalPostion(new Vector3(64.67815f, -39.37866f, 0));
		
		mMarkPicAy[0] = mItemAy[0].GetComponent<UISprite>("Mark");
		mPlayerNameAy[0] = mItemAy[0].GetComponent<TextMesh>("Word_PlayerName");
		mPlayerNameAy[0].characterSize = 8;
		mPlayerNameAy[0].fontSize = 30;
        TDynamicTextManager.Self.AddFont(mPlayerNameAy[0]);

		mPointAy[0] = mItemAy[0].GetComponent<TextMesh>("Word_Point_Num");
        TDynamicTextManager.Self.AddFont(mPointAy[0]);

		mEvaluateTextAy[0] = mItemAy[0].GetComponent<TextMesh>("Word_Evaluate_Num");
		mEvaluateTextAy[0].gameObject.LocalPostion(new Vector3(237.4187f, 34.43772f, -16.24767f));
        TDynamicTextManager.Self.AddFont(mEvaluateTextAy[0]);

		mFightTextAy[0] = mItemAy[0].GetComponent<TextMesh>("Word_Battle_Num");
        TDynamicTextManager.Self.AddFont(mFightTextAy[0]);

		TextMesh aLabel = mItemAy[0].GetComponent<TextMesh>("Word_Point");
		TDynamicTextManager.Self.AddFont(aLabel);
		aLabel.text = (TUITextManager.Self.GetUIText(200138) + ":").ToHtmlColor("#66ff00");

		TextMesh aLabel1 = mItemAy[0].GetComponent<TextMesh>("Word_Evaluate");
        TDynamicTextManager.Self.AddFont(aLabel1);
		aLabel1.text = (TUITextManager.Self.GetUIText(10226) + ":").ToHtmlColor("#FFFFFF");

		TextMesh aLabel3 = mItemAy[0].GetComponent<TextMesh>("Word_Battle");
		TDynamicTextManager.Self.AddFont(aLabel3);
		aLabel3.text = (TUITextManager.Self.GetUIText(10227) + ":").ToHtmlColor("#FFFFFF");

		// Rows 1 to 29 are copies of row 0, parented to the drag frame at the origin; SetContent
		// positions them later. Each gets mIdx = i so that ItemEvent can map a click back to
		// sPVPShowData.
		for (int i = 1; i < cItemMaxNum; i++)
		{
            GameObject aNewItem = mItemAy[0].gameObject.BuildGameObject();
			mItemAy[i] = aNewItem.GetComponent<MItem>();
			mItemAy[i].gameObject.name = mItemAy[0].name + i;
			mItemAy[i].mIdx = i;
			mDragItemAy[i] = mItemAy[i].GetComponent<UIDragPanelContents>();

			mDragFrame.AddChild(mItemAy[i].gameObject);
			mItemAy[i].LocalScale(Vector3.one);
			mItemAy[i].LocalPostion(Vector3.zero);
			

			mSolderFrameAy[i] = mItemAy[i].FindChild("Soldier").gameObject;
			mSolderFrameAy1[i] = mItemAy[i].FindChild("Soldier1").gameObject;
			mSolderFrameAy2[i] = mItemAy[i].FindChild("Soldier2").gameObject;
			mSolderFrameAy3[i] = mItemAy[i].FindChild("Soldier3").gameObject;
			mSolderFrameAy4[i] = mItemAy[i].FindChild("Soldier4").gameObject;
			
			mMarkPicAy[i] = mItemAy[i].GetComponent<UISprite>("Mark");
			mPlayerNameAy[i] = mItemAy[i].GetComponent<TextMesh>("Word_PlayerName");
			mPlayerNameAy[i].characterSize = 8;
			mPlayerNameAy[i].fontSize = 30;
            TDynamicTextManager.Self.AddFont(mPlayerNameAy[i]);

			mPointAy[i] = mItemAy[i].GetComponent<TextMesh>("Word_Point_Num");
			mEvaluateTextAy[i] = mItemAy[i].GetComponent<TextMesh>("Word_Evaluate_Num");
			mFightTextAy[i] = mItemAy[i].GetComponent<TextMesh>("Word_Battle_Num");
		}

		// Hidden until Show; from here on Update sees a full pool.
		gameObject.SetActive(false);
	}

    public void Free()
    {
        Destroy(gameObject);
    }

	//大厅->好友選單
	public void LobbyToFriendSelect()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
        Show();
	}

	//好友選單->大厅
	void FriendSelectToLobby()
	{
		// An open soldier-info panel and its black backdrop are closed first so they do not stay
		// over the lobby.
		if (TSoldierInfoManager.Self.mUI.gameObject.activeSelf)
		{
			TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
			TSoldierInfoManager.Self.mUI.UnShow();
		}
		UnShow();
		TMainUIManger.Self.mUI.ToLobby();
	}

	//PVP鬥陣->好友選單
	void PVPTeamBuildToFriendSelect()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
        Show(); ;
	}

	/// <summary>
	/// Refills sPVPShowData from GManData.mPVPFriendData. Up to 30 entries are copied in their
	/// order; beyond that, 30 distinct entries are drawn at random, so 45 candidates give 30 random
	/// picks and leave 15 out.
	/// </summary>
	void SetPVPFriendData()
	{
		sPVPShowData.Clear();

		int aCount = 0;
		
		if (cItemMaxNum >= GManData.mPVPFriendData.Count)
		{
			aCount = GManData.mPVPFriendData.Count;
			for (int i = 0; i < aCount; i++)
			{
				sPVPShowData.Add(GManData.mPVPFriendData[i]);
			}
		}
		else
		{
			aCount = cItemMaxNum;
			List<TFriendPVPTeamInfoData> aListData = new List<TFriendPVPTeamInfoData>();

			TFriendPVPTeamInfoData[] aPVPArray = GManData.mPVPFriendData.ToArray();

			for(int i = 0; i < aPVPArray.Length; i++)
			{
				aListData.Add(aPVPArray[i]);
			}

			// Each pick is removed from the working copy, so no friend appears twice; with 45
			// candidates the last draw picks from the 16 still left.
			for (int i = 0; i < aCount; i++)
			{
				int aPickNumber = Random.Range(0, aListData.Count);
				sPVPShowData.Add(aListData[aPickNumber]);
				aListData.RemoveAt(aPickNumber);
			}
		}
	}

	/// <summary>
	/// The data must be chosen before SetContent runs, because SetContent reads sPVPShowData.
	/// </summary>
	public IEnumerator SetPVPDataFinish()
	{
		SetPVPFriendData();
        yield return MGameSys.Self.StartCoroutine(SetContent());
	}

	/// <summary>
	/// Only requests the rank list and a player-data check from the server; no rows are redrawn
	/// here.
	/// </summary>
	void ResetBtnEvent()
	{
        GMsgCommon.Send_GetPlayerData_Msg((ushort)eMSG.REQUEST_PVP_RANK_LIST);
        GMsgCommon.Send_GetPlayerData_Msg((ushort)eMSG.MSG_PLAYER_DATA_CHECK);
    }

    public override void Show()
    {
        MGameSys.DoStartCoroutine(ShowProcess());
    }

    /// <summary>
    /// The back/reset buttons and the base Show wait until every row is filled, so the screen does
    /// not appear half built.
    /// </summary>
    IEnumerator ShowProcess()
    {
        yield return MGameSys.DoStartCoroutine(SetPVPDataFinish());

        TMainUIManger.Self.BackBtn("FriendSelectToLobby", gameObject, TUITextManager.Self.GetUIText(10170), "ResetBtnEvent", gameObject, TUITextManager.Self.GetUIText(10222), 0);
        base.Show();
    }

	//選取好友按下事件
	void ItemEvent(GameObject go)
	{
		MItem aItem = go.GetComponent<MItem>();
		sFriendSelectedIdx = aItem.mIdx;
        TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TPVPTeamBuildManager.Self.mUI.gameObject, "FriendSelectToPVPTeamBuild");
	}

	/// <summary>
	/// Draws the main-team picture, hides every row, then fills one row per sPVPShowData entry.
	/// Each monster picture is awaited in turn, and the connection overlay stays open across all
	/// these yields until the final line.
	/// </summary>
	IEnumerator SetContent()
	{
        TConnectManager.Self.Open(true, (int)ConnectionType.NowLoad);

		// DBattleTeam[0] is a 1-based index into ItemAy, and 0 means there is no lead. In that
		// case the main picture is left as it was.
		if (GManData.mPlayer.DBattleTeam[0] != 0)
		{
			TSaveItem aItem = GManData.mPlayer.ItemAy[GManData.mPlayer.DBattleTeam[0] - 1];
			TFileMonsterDataC aMData = TFileMonster.Self.mMonster.FindData(aItem.ID);
			yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mMainSoldier, (int)aItem.ID, true, true, aItem.Lv, GManData.GetWeaponID(GManData.mPlayer.DBattleTeam[0] - 1), aItem.FWP, aItem.EMK, aItem.Mark));
		}
		
        // Disabled rows are also kept hidden by Update, so only the rows filled below can
        // reappear.
        for (int i = 0; i < mItemAy.Length; i++)
		{
			mItemAy[i].gameObject.SetActive(false);
			mItemAy[i].enabled = false;
		}

		int aLen = sPVPShowData.Count;
		int aCount = 0;

		// The count includes friends that are skipped below.
		mRangeLimit = 170 + 140 * (aLen - 3);
		for (int i = 0; i < aLen; i++)
		{
			bool aIsCountinue = false;
			// A friend whose LastUT is less than 11 hours before server time is skipped. Its row
			// stays hidden and takes no place in aCount.
			for (int j = 0; j < GManData.mPlayer.FriendAy.Length; j++)
			{
				if (GManData.mPlayer.FriendAy[j].ManID == sPVPShowData[i].Friend.ManID)
				{
					System.TimeSpan aTime = GManData.mSeverTime.DotNETDateTime - GManData.mPlayer.FriendAy[j].LastUT.DotNETDateTime;
					if (aTime.TotalHours < 11)
					{
						aIsCountinue = true;
						break;
					}
				}
			}
			if (aIsCountinue)
				continue;
			TFileMonsterDataC aData;
			for (int j = 0; j < sPVPShowData[i].FMonsterAy.Length; j++)
			{
				// Slot j of the row (0 is the lead, 1 to 4 the side slots) is hidden when the team
				// has no monster there. Otherwise its picture is loaded with the monster's level,
				// first equipment ID, FWP, EMK and Mark.
				if (sPVPShowData[i].FMonsterAy[j].ID == 0)
				{
					switch (j)
					{
						case 0:
                            mSolderFrameAy[i].gameObject.SetActive(false);
							break;
						case 1:
							mSolderFrameAy1[i].gameObject.SetActive(false);
							break;
						case 2:
							mSolderFrameAy2[i].gameObject.SetActive(false);
							break;
						case 3:
							mSolderFrameAy3[i].gameObject.SetActive(false);
							break;
						case 4:
							mSolderFrameAy4[i].gameObject.SetActive(false);
							break;
					}
				}
				else
				{
					aData = TFileMonster.Self.mMonster.FindData(sPVPShowData[i].FMonsterAy[j].ID);
					switch (j)
					{
						case 0:
                            yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSolderFrameAy[i], aData.ID, true, true, 
                                                                                       sPVPShowData[i].FMonsterAy[j].LV,
                                                                                       sPVPShowData[i].FMonsterAy[j].EDataAy[0].ID, 
                                                                                       sPVPShowData[i].FMonsterAy[j].FWP,
                                                                                       sPVPShowData[i].FMonsterAy[j].EMK, 
                                                                                       sPVPShowData[i].FMonsterAy[j].Mark));
                            mSolderFrameAy[i].gameObject.SetActive(true);
							break;
						case 1:
							yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSolderFrameAy1[i], aData.ID, true, true, 
                                                                                       sPVPShowData[i].FMonsterAy[j].LV,
                                                                                       sPVPShowData[i].FMonsterAy[j].EDataAy[0].ID, 
                                                                                       sPVPShowData[i].FMonsterAy[j].FWP,
                                                                                       sPVPShowData[i].FMonsterAy[j].EMK, 
                                                                                       sPVPShowData[i].FMonsterAy[j].Mark));
                            mSolderFrameAy1[i].gameObject.SetActive(true);
							break;
						case 2:
							yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSolderFrameAy2[i], aData.ID, true, true, 
                                                                                       sPVPShowData[i].FMonsterAy[j].LV,
                                                                                       sPVPShowData[i].FMonsterAy[j].EDataAy[0].ID, 
                                                                                       sPVPShowData[i].FMonsterAy[j].FWP,
                                                                                       sPVPShowData[i].FMonsterAy[j].EMK, 
                                                                                       sPVPShowData[i].FMonsterAy[j].Mark));
                            mSolderFrameAy2[i].gameObject.SetActive(true);
							break;
						case 3:
							yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSolderFrameAy3[i], aData.ID, true, true, 
                                                                                       sPVPShowData[i].FMonsterAy[j].LV,
                                                                                       sPVPShowData[i].FMonsterAy[j].EDataAy[0].ID, 
                                                                                       sPVPShowData[i].FMonsterAy[j].FWP,
                                                                                       sPVPShowData[i].FMonsterAy[j].EMK, 
                                                                                       sPVPShowData[i].FMonsterAy[j].Mark));
                            mSolderFrameAy3[i].gameObject.SetActive(true);
							break;
						case 4:
							yield return MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(mSolderFrameAy4[i], aData.ID, true, true, 
                                                                                       sPVPShowData[i].FMonsterAy[j].LV,
                                                                                       sPVPShowData[i].FMonsterAy[j].EDataAy[0].ID, 
                                                                                       sPVPShowData[i].FMonsterAy[j].FWP,
                                                                                       sPVPShowData[i].FMonsterAy[j].EMK, 
                                                                                       sPVPShowData[i].FMonsterAy[j].Mark));
                            mSolderFrameAy4[i].gameObject.SetActive(true);
							break;
					}
				}
			}

			int aFightPower = GManData.GetTeamFightPower(sPVPShowData[i].FMonsterAy);

			mFightTextAy[i].text = aFightPower.ToString().ToHtmlColor("#FFFFFF");
			
			string aEvaluate = GManData.GetEvaluate(aFightPower);

			// GetEvaluate may already return colored markup; only plain text gets wrapped in
			// white.
			if (!aEvaluate.Contains("color"))
			{
				mEvaluateTextAy[i].text = aEvaluate.ToHtmlColor("#FFFFFF");
			}
			else
			{
				mEvaluateTextAy[i].text = aEvaluate;
			}

            // The mark sprite is chosen by the EME of the team's first monster.
            aData = TFileMonster.Self.mMonster.FindData(sPVPShowData[i].FMonsterAy[0].ID);
            mMarkPicAy[i].spriteName = mMarkPicStr[(int)aData.EME];

			string aStr = string.Empty;
			// In PvE the entries at data index 0 to 2 show 5 points and later ones 10. Skipped
			// entries still count toward that index.
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				if (i < 3)
				{
					aStr = TUITextManager.Self.GetUIText(200020);
					mPointAy[i].text = "5".ToHtmlColor("#66ff00");
				}
				else
				{
					aStr = TUITextManager.Self.GetUIText(200021);
					mPointAy[i].text = "10".ToHtmlColor("#66ff00");
				}
			}
			else if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
			{
				// In SiegePvE a ManID of 0 shows 0 points. Otherwise points follow the hours since
				// the friend's LastUT: from 11 up to 21 gives 15, 21 or more gives 20 and less
				// gives 0, so 30 hours shows 20.
				if (sPVPShowData[i].Friend.ManID == 0)
				{
					aStr = TUITextManager.Self.GetUIText(200022);
					mPointAy[i].text = "0".ToHtmlColor("#66ff00");
				}
				else
				{
					for (int j = 0; j < GManData.mPlayer.FriendAy.Length; j++)
					{
						if (GManData.mPlayer.FriendAy[j].ManID == sPVPShowData[i].Friend.ManID)
						{
							System.TimeSpan aTime = GManData.mSeverTime.DotNETDateTime - GManData.mPlayer.FriendAy[j].LastUT.DotNETDateTime;
                            Debug.Log((string)sPVPShowData[i].Friend.Name + aTime.TotalHours);
							if (aTime.TotalHours >= 11 && aTime.TotalHours < 21)
							{
								mPointAy[i].text = "15".ToHtmlColor("#66ff00");
							}
							else if (aTime.TotalHours >= 21)
							{
								mPointAy[i].text = "20".ToHtmlColor("#66ff00");
							}
							else
							{
								mPointAy[i].text = "0".ToHtmlColor("#66ff00");
							}
							break;
						}
					}
					aStr = TUITextManager.Self.GetUIText(200021);
				}
			}
            
			string aName = (string)sPVPShowData[i].Friend.Name;
			mPlayerNameAy[i].text = aName.ToHtmlColor("#ffffffff");

			mItemAy[i].gameObject.SetActive(true);
			mItemAy[i].enabled = true;

			// Shown rows stack downward 140 apart by how many are visible, not by data index, so
			// the first shown row sits at y -140 and the second at -280.
			mItemAy[i].LocalPostion(new Vector3(0, 0 - (140*(aCount+1)), 0));
			aCount++;
		}

        // The drag frame returns to height 167.507, the lower bound Update checks, and the clip
        // window is reset.
        mDragFrame.LocalPostion(new Vector3(mDragFrame.transform.localPosition.x, 167.507f, mDragFrame.transform.localPosition.z));
		mPanel.clipRange = new Vector4(0, -220, 650, 590);

		// Dragging is turned on only with 4 or more entries; with fewer the list stays fixed.
		if (aLen >= 4)
		{
			mDragFrame.enabled = true;
		}
		else
		{
			mDragFrame.enabled = false;
		}

        TConnectManager.Self.Open(false, (int)ConnectionType.NowLoad);
	}

	void MainTeamBtnEvent()
	{
		// -1 marks the player's own team instead of a friend row.
		sFriendSelectedIdx = -1;
        TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TPVPTeamBuildManager.Self.mUI.gameObject, "FriendSelectToPVPTeamBuild");
	}

	/// <summary>
	/// Restyles a row as a compact main-team entry. It shrinks the info frame, hides the mark,
	/// battle, evaluate and point labels, and puts a localized title in the name label.
	/// </summary>
	void SetMainTeamBtn(GameObject go)
	{
		UISprite mItemFrame = go.GetComponent<UISprite>("InfoFrame");
		mItemFrame.LocalScale(new Vector3(320, 56, 0));
		mItemFrame.LocalPostion(new Vector3(-166.8886f, -1.598038f, 0));

		GameObject aShowObj = go.FindChild("Mark").gameObject;
		aShowObj.SetActive(false);
		aShowObj = go.FindChild("Word_Battle").gameObject;
		aShowObj.SetActive(false);
		aShowObj = go.FindChild("Word_Battle_Num").gameObject;
		aShowObj.SetActive(false);
		aShowObj = go.FindChild("Word_Evaluate").gameObject;
		aShowObj.SetActive(false);
		aShowObj = go.FindChild("Word_Evaluate_Num").gameObject;
		aShowObj.SetActive(false);
		aShowObj = go.FindChild("Word_Point").gameObject;
		aShowObj.SetActive(false);
		aShowObj = go.FindChild("Word_Point_Num").gameObject;
		aShowObj.SetActive(false);

		TextMesh mNameLabel = go.GetComponent<TextMesh>("Word_PlayerName");
        TDynamicTextManager.Self.AddFont(mNameLabel);
		mNameLabel.text = TUITextManager.Self.GetUIText(200111).ToHtmlColor("#ffffff");
		mNameLabel.fontSize = 30;
		mNameLabel.gameObject.LocalPostion(new Vector3(-164.8349f, 0.4400635f, 0));
	}
}
