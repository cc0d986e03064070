using UnityEngine;
using System;
using System.Collections;

public partial class Puzzle : MonoBehaviour
{
	//******************** 數值公式 ********************
	// 武將在某等級的數值: 由1級的基礎值依成長率(百分比)曲線長到最大等級的最大值, 閃卡再乘倍率
	public static int CalcStats(long iBase, long iMax, int iGrowth, int iLv, int iMaxLv, byte iMark)
	{
		float aRate = 1f;
		if (iMaxLv > 1)
			aRate = Mathf.Pow(Mathf.Clamp01((iLv - 1f) / (iMaxLv - 1f)), iGrowth / 100f);
		float aValue = iBase + (iMax - iBase) * aRate;
		if (GMark.Is(iMark, 1))
			aValue *= PuzzleConst.FlashCardTimes;
		return Mathf.FloorToInt(aValue + 0.5f);
	}

	// 一件裝備加的數值: 基礎值 + 強化加成, 閃亮裝備再乘倍率 (同 TEquip.GetEquipAttr)
	public static int CalcToolStats(TFileEquipDataC iData, TWeaponRefineStatusAdd iRefine, TSaveEItem iItem)
	{
		if (iItem.ID == 0)
			return 0;
		int aValue = iData.AValue;
		if (iData.PKind >= 1 && iData.PKind <= iRefine.TotalBonus.Length)
			aValue += iRefine.TotalBonus[iData.PKind - 1];
		if (GMark.Is(iItem.Mark, 1))
			aValue = Mathf.FloorToInt(aValue * PuzzleConst.FlashCardTimes);
		return aValue;
	}

	// 升到iLv所需的總經驗值 (1級為0)
	public static int CalcExperience(int iExpCurve, int iLv)
	{
		return iExpCurve * (iLv - 1) * (iLv - 1);
	}

	// 總經驗值可到達的等級 (CalcExperience的反函數, 上限由呼叫者決定)
	public static int CalcCurrentLv(int iExp, int iExpCurve)
	{
		if (iExpCurve <= 0)
			return 1;
		int aLv = 1;
		while (CalcExperience(iExpCurve, aLv + 1) <= iExp)
			aLv++;
		return aLv;
	}

	// 吃掉一個素材得到的經驗值: 素材等級 x 素材經驗, 同屬性加成
	public static int CalcEatExperience(byte iSubLv, int iSubBEE, bool iSameElement)
	{
		float aExp = (float)iSubLv * iSubBEE;
		if (iSameElement)
			aExp *= C_SameElementBonusFactor;
		return Mathf.FloorToInt(aExp);
	}

	// 吃掉一個素材的花費: 依主武將星等, 每級1/10, 素材每個加值再一份
	public static int CalcEatCost(byte iMainLv, byte iMainSTAR, int iSubPlusLv)
	{
		int aRankCost = C_BonusCostEaterRank[iMainSTAR - 1];
		return aRankCost / 10 * iMainLv + aRankCost * iSubPlusLv;
	}

	//******************** PvE 初始化 ********************
	private IEnumerator InitRoom()
	{
		string aRoomName;
		switch (MMapChanSys.Self.mMode)
		{
		case ePuzzleMode.PvE:
			if (TFileWar.sNowWarID >= 30000)
			{
				TFileYYWarDataC aYYWar = TFileYYWar.Self.mWar.FindData(TFileWar.sNowWarID);
				mRoomNum = aYYWar.PBK;
				mBMU = aYYWar.BKM;
			}
			else
			{
				TFileWarDataC aWar = TFileWar.Self.mWar.FindData(TFileWar.sNowWarID);
				mRoomNum = aWar.Back;
				mBMU = aWar.BMU;
				TParticleMgr.Self.mParticleUI.TextSetParticle((eWeatherParticle)aWar.PTC);
				if (TCameraColorMgr.Self.mCameraColorUI != null)
					TCameraColorMgr.Self.mCameraColorUI.TextSetCameraColor((eCameraColor)aWar.FIT);
			}
			aRoomName = "Room" + mRoomNum;
			break;
		case ePuzzleMode.SiegePvE:
			mBMU = TFilePushWar.Self.mData.FindData(GManData.mPlayer.NPID).BMU;
			aRoomName = PuzzleStage.Self.GetSiegePvERoom();
			break;
		default:
			aRoomName = mPvP.GetPvPRoom();
			break;
		}

		yield return StartCoroutine(PuzzleConst.LoadRoom(aRoomName));
		if (PuzzleConst.mBundleRoom == null)
			yield return StartCoroutine(PuzzleConst.LoadRoom(PuzzleConst.DefRoomName));

		mRoom = Instantiate(PuzzleConst.mBundleRoom) as GameObject;
		mRoom.transform.position = PuzzleConst.RoomOrigPos + new Vector3(0, 0, PuzzleConst.mBundleRoom.transform.position.z);
		mRoomOrigPos = PuzzleConst.WalkOrigPos; // 走位的相機起點
	}

	private void LoadMusic()
	{
		mMusic = MGameSys.Self.mMusic;
	}

	// 新手教學: 盤面與之後落下的元素由教學表決定 (表的後5列為盤面, 前5列由下往上依序落下)
	private void FillUpEle()
	{
		mAddEleBuff = new byte[PuzzleConst.MaxCol][];
		mAddEleIdx = new short[PuzzleConst.MaxCol];

		byte[][] aTable;
		switch (MMapChanSys.Self.mTeachTable)
		{
		case ePuzzleTeachTable.One: aTable = PuzzleConst.NoviceTeachTable1; break;
		case ePuzzleTeachTable.Two: aTable = PuzzleConst.NoviceTeachTable2; break;
		default: return;
		}

		for (int i = 0; i < PuzzleConst.MaxCol; i++)
		{
			mAddEleBuff[i] = new byte[PuzzleConst.MaxRow];
			for (int j = 0; j < PuzzleConst.MaxRow; j++)
			{
				mAddEleBuff[i][j] = aTable[PuzzleConst.MaxRow - 1 - j][i];
				mElement[i, j + PuzzleConst.MaxRow] = (ePuzzleElement)aTable[j + PuzzleConst.MaxRow][i];
			}
		}
	}

	// 載入隊伍(5隻+好友), 計算隊伍血量與隊長技, 再進入自動/手動的選擇
	private IEnumerator PvEAllStageInit()
	{
		mState = eState.none;

		byte[] aTeam = GManData.mPlayer.TeamDataAy[GManData.mPlayer.FightTeamIDX].DataAy;
		for (int i = 0; i < PuzzleConst.MaxPet; i++)
		{
			TSaveItem aItem = new TSaveItem(true);
			if (i < aTeam.Length && aTeam[i] != 0)
				aItem = GManData.mPlayer.ItemAy[aTeam[i] - 1];
			yield return StartCoroutine(mPetBtn[i].SetNPCID(aItem));
		}
		yield return StartCoroutine(mPetBtn[PuzzleConst.MaxPet].SetNPCID(GManData.mHelpFriendSoldier.FMonster));

		foreach (PuzzlePetBtn aPet in mPetBtn)
			aPet.StageInit();
		mPvEPlayer[0].UpdateAttr();
		mPvEPlayer[0].mRequestUpdateBlood = true;
		UpdateEnemyFriend();
		mStage.StageInit();

		if (!CSystem.sStandaloneFlag)
			yield return StartCoroutine(mStage.PreLoadStageWhenConnect());
		yield return StartCoroutine(PerLoadAutoAtkAvatar());

		if (mIsHeroHistory)
			StartCoroutine(StartHeroHistory());
		else
			StartCoroutine(IntoSelectAutoAtk());
	}

	// 每一關開始: 清掉上一關的敵人與目標
	private void StageInit()
	{
		foreach (PuzzleEnemy aEnemy in mEnemy)
			aEnemy.StageInit();
		mTargetIdx = -1;
		if (mTarget != null)
			mTarget.SetActive(false);
	}

	// 每一回合開始: Combo從1重算
	private void RoundInit()
	{
		foreach (PuzzlePetBtn aPet in mPetBtn)
			aPet.RoundInit();
		foreach (PuzzleEnemy aEnemy in mEnemy)
			aEnemy.RoundInit();
		mPvEPlayer[0].RoundInit();

		mCombo = 1;
		mOldCombo = 1;
		mBloodElementNum = 0;
		Array.Clear(mComboResultCnt, 0, mComboResultCnt.Length);
	}

	//******************** PvE 消除 ********************
	// 找出盤面上三個以上連線的元素, 每組連線一個Combo編號 (mOldCombo ~ mCombo-1 為這次新的)
	public void DetermineLine()
	{
		mOldCombo = mCombo;
		Array.Clear(mComboResult, 0, mComboResult.Length);
		for (int j = PuzzleConst.MaxRow; j < PuzzleConst.MaxRow * 2; j++)
		{
			for (int i = 0; i < PuzzleConst.MaxCol; i++)
			{
				if (mCombo > PuzzleConst.MaxCombo)
					return;
				if (mElement[i, j] != ePuzzleElement.None && mComboResult[i, j] == 0 && SearchLine(new sRange(i, j), mCombo))
					mCombo++;
			}
		}
	}

	// 消除後上方的元素往下補滿空格 (消掉的元素已放在盤面上方的預備列)
	public void DownElement()
	{
		PvPDownElement();
	}

	// 落下來的空元素給新的屬性 (教學時依教學表, 否則隨機)
	public void AddElement()
	{
		for (int i = 0; i < PuzzleConst.MaxCol; i++)
		{
			for (int j = PuzzleConst.MaxRow * 2 - 1; j >= PuzzleConst.MaxRow; j--)
			{
				if (mElement[i, j] != ePuzzleElement.None)
					continue;
				if (mAddEleBuff[i] != null && mAddEleIdx[i] < mAddEleBuff[i].Length)
					mElement[i, j] = (ePuzzleElement)mAddEleBuff[i][mAddEleIdx[i]++];
				else
					mElement[i, j] = (ePuzzleElement)UnityEngine.Random.Range(1, 7);
				mEleSprite[mIndexMap[i, j]].UpdateElement();
			}
		}
	}

	//******************** 拖曳換位 ********************
	public void AddMoveData(sRange iSour, sRange iDest)
	{
		mMoveData[mMoveEnd].mSour = iSour;
		mMoveData[mMoveEnd].mDest = iDest;
		mMoveEnd = (mMoveEnd + 1) % PuzzleConst.MaxMoveData;
		if (!mIsMoveEle)
			StartCoroutine(MoveElement());
	}

	// 依序處理換位: 交換兩格的元素, 拖曳的元素直接移過去, 被換的元素繞半圓
	public IEnumerator MoveElement()
	{
		mIsMoveEle = true;
		while (mMoveStart != mMoveEnd)
		{
			PuzzleMoveData aData = mMoveData[mMoveStart];
			mMoveStart = (mMoveStart + 1) % PuzzleConst.MaxMoveData;

			sRange aS = aData.mSour;
			sRange aD = aData.mDest;
			byte aIdx = mIndexMap[aS.mCol, aS.mRow];
			mIndexMap[aS.mCol, aS.mRow] = mIndexMap[aD.mCol, aD.mRow];
			mIndexMap[aD.mCol, aD.mRow] = aIdx;
			ePuzzleElement aEle = mElement[aS.mCol, aS.mRow];
			mElement[aS.mCol, aS.mRow] = mElement[aD.mCol, aD.mRow];
			mElement[aD.mCol, aD.mRow] = aEle;

			PuzzleElement aMove = GetEleSprite(aD);
			PuzzleElement aSwap = GetEleSprite(aS);
			aMove.mRange = aD;
			aSwap.mRange = aS;
			StartCoroutine(aMove.MoveCorrectPos(PuzzleConst.ChangeElementTime));
			StartCoroutine(aSwap.MoveSemiCircle(PuzzleConst.ChangeElementTime));
			yield return new WaitForSeconds(PuzzleConst.ChangeElementTime);
		}
		mIsMoveEle = false;

		// 放開時還在換位, 換完才恢復拖曳元素的顏色
		if (PuzzleEleBtn.mDragElement == null && mLastBtn != null)
		{
			GetEleSprite(mLastBtn.mRange).mPic.color = new Color(1, 1, 1, 1);
			mLastBtn = null;
		}
	}

	public PuzzleElement GetEleSprite(sRange iRange)
	{
		return mEleSprite[mIndexMap[iRange.mCol, iRange.mRow]];
	}

	// 夥伴換位 (索引5以上為援助夥伴)
	public void AddPetMoveData(byte iSour, byte iDest)
	{
		mPetMoveData[mPetMoveEnd].mSour = iSour;
		mPetMoveData[mPetMoveEnd].mDest = iDest;
		mPetMoveEnd = (mPetMoveEnd + 1) % PuzzleConst.MaxMoveData;
		if (!mIsPetMove)
			StartCoroutine(MovePet());
	}

	private IEnumerator MovePet()
	{
		mIsPetMove = true;
		while (mPetMoveStart != mPetMoveEnd)
		{
			PuzzlePetMoveData aData = mPetMoveData[mPetMoveStart];
			PuzzlePetBtn[] aSourAy = aData.mSour < PuzzleConst.MaxPet ? mPetBtn : mHelpPetBtn;
			PuzzlePetBtn[] aDestAy = aData.mDest < PuzzleConst.MaxPet ? mPetBtn : mHelpPetBtn;
			PuzzlePetBtn aToSour = aDestAy[aData.mDest % PuzzleConst.MaxPet];
			PuzzlePetBtn aToDest = aSourAy[aData.mSour % PuzzleConst.MaxPet];
			aSourAy[aData.mSour % PuzzleConst.MaxPet] = aToSour;
			aDestAy[aData.mDest % PuzzleConst.MaxPet] = aToDest;
			aToSour.mIndex = aData.mSour;
			aToDest.mIndex = aData.mDest;
			StartCoroutine(aToSour.MoveCorrectPos(PuzzleConst.ChangeElementTime));
			StartCoroutine(aToDest.MoveCorrectPos(PuzzleConst.ChangeElementTime));
			yield return new WaitForSeconds(PuzzleConst.ChangeElementTime);
			mPetMoveStart = (mPetMoveStart + 1) % PuzzleConst.MaxMoveData;
		}
		mIsPetMove = false;
	}

	//******************** 按鈕 ********************
	private void OnClickMenu()
	{
		TPauseGameManager.Self.mUI.SetRoleData(Gold: mMoney, SecondWar_Num: mStage.mRound + 1);
		TPauseGameManager.Self.mUI.ToPauseGame();
	}

	private void OnClickSkip()
	{
		if (mPvP != null)
			SkipFightEvent();
		else
			OnSkipTheater();
	}

	// 略過劇情
	private void OnSkipTheater()
	{
		if (MPlotPlayer.Self != null)
			MPlotPlayer.Self.Skip();
	}

	// 略過PvP戰鬥, 直接看結果
	private void SkipFightEvent()
	{
		mPvP.SkipPvPFight();
	}

	// 暫停選單放棄戰鬥: 恢復時間, 確認後離開
	private void ShowAskQuit()
	{
		Time.timeScale = TPauseGameManager.Self.mUI.mOldTimeScale;
		MInfoBox.Self.ShowBox(TUITextManager.Self.GetUIText(235016), string.Empty, TUITextManager.Self.GetUIText(200014), DoQuit);
	}

	private void DoQuit()
	{
		StopAllCoroutines();
		switch (MMapChanSys.Self.mMode)
		{
		case ePuzzleMode.PvE: mState = eState.Quit; break;
		case ePuzzleMode.SiegePvE: mSiegePvEState = eSiegePvEState.Quit; break;
		case ePuzzleMode.PvP: mPvPState = ePvPState.Quit; break;
		}
	}

	// 點寶箱切換除錯介面
	private void ChgDebug(GameObject go)
	{
		mDebugGUI = !mDebugGUI;
		mSetSizeGUIOn = mDebugGUI;
	}
}
