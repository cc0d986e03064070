/*
 * Builds the whole puzzle battle scene as one coroutine, branching at almost every step on the
 * mode held in MMapChanSys.Self.mMode (PvE, SiegePvE or PvP). It loads the UI prefab and a
 * language-specific atlas and materials, places the 3D and 2D cameras, picks background music and,
 * in PvE only, plays a plot sequence before the board is shown. It then allocates the board arrays
 * and creates element sprites, buttons, edge colliders, pets, enemies, effects and control
 * buttons, keeping every one in fields of the partial Puzzle class. Setup pauses to wait for
 * InitRoom, for the PvE plot player, and for InitPvPPet in SiegePvE. The mode's state field is set
 * last, after everything else exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Puzzle : MonoBehaviour 
{
	/// <summary>
	/// Must run through StartCoroutine, since it yields on other coroutines and on asset unloading.
	/// Most later steps read MMapChanSys.Self.mMode again instead of caching it, so the mode has to
	/// stay fixed while this runs.
	/// </summary>
	private IEnumerator InitPuzzle() 
	{
		// mIsNewWar is only ever cleared here, when the player's NFID is past the current war ID.
		// Otherwise it keeps whatever value it had before this call.
		if(GManData.mPlayer.NFID > TFileWar.sNowWarID)
		{
			mIsNewWar = false;
		}
		
		// IDs from 30000 up set mIsHeroHistory. In PvE that flag later stops the auto-fight toggle
		// button and its choice panel from being built.
		if(TFileWar.sNowWarID >= 30000)
		{
			mIsHeroHistory  = true;
		}
		else
		{
			mIsHeroHistory  = false;
		}
		// From here on, choosing to return to the game from the pause UI calls ShowAskQuit.
		TPauseGameManager.Self.mUI.ReturnGame = ShowAskQuit;
		
		GameObject aUIEle = (GameObject)Resources.Load("Puzzle/PuzzleUI");
		mUI = (GameObject)Instantiate(aUIEle);
		mGamePanel = mUI.GetComponent<UIPanel>();
		
		// Parents the UI under the shared 2D anchor and resets its scale. Note that the local
		// position is Vector3.one, not zero.
		mUI.transform.parent = MGameSys.Self.Anchor2D;
		mUI.transform.localScale = Vector3.one;
		mUI.transform.localPosition = Vector3.one;
		
		// The money counter starts at "0". mMoneyNumText keeps the reference so the label can be
		// updated later.
		mMoneyNumText = Extension.FindChild(mUI, "GNum").gameObject.GetComponent<UILabel>();
		mMoneyNumText.text = "0";
		
		UISprite aMoneyPic = Extension.FindChild(mUI, "GoldGoin").gameObject.GetComponent<UISprite>();
		// The money icon sprite depends on the mode. aMoneyPic is also cloned further down to make
		// the chat icon, so any sprite change here shows up there as well.
		if(ePuzzleMode.PvE == MMapChanSys.Self.mMode)
		{
			aMoneyPic.spriteName = "Treasure_0002";
		}
		else
		{
			aMoneyPic.spriteName = "Treasure_0003";
		}
		
		string aPath = "Puzzle/Language/";
		// Picks the language folder. "TW", "HK" and any unknown code all fall back to TW, and only
		// "SC" gets its own folder. For example "HK" gives "Puzzle/Language/TW".
		switch (CSystem.cLanguage)
		{
		case "TW":
		case "HK":
			aPath += "TW";
			break;
		case "SC":
			aPath += "SC";
			break;
		default:
			aPath += "TW";
			break;
		}
		
		// mFontAtlas is assigned to the auto-fight words, the fighting overlay and the speed
		// button below, so it must be loaded before any of them is built.
		mFontAtlas = ((GameObject)Resources.Load((aPath + "/GameUiLanguage"), typeof(GameObject)) as GameObject).transform.GetComponent<UIAtlas>();
		
		mGameOver_1 = Resources.Load((aPath + "/GamerOverWord1")) as Material;
		mGameOver_2 = Resources.Load((aPath + "/GamerOverWord2")) as Material;
		
		// The PuzzleStage component gets a fresh, unnamed GameObject. mPvP is only created in PvP
		// mode and stays unassigned here in the other modes.
		mStage = new GameObject().AddComponent<PuzzleStage>();
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			mPvP = new PuzzlePvP();
		}
		
		// Waits for InitRoom to finish. The "MCamera" lookup comes only after that.
		yield return StartCoroutine(InitRoom());
		
		// Both the Camera and the UICamera are taken from the same object named "MCamera".
		// GameObject.Find returns null when no active object has that name, and the GetComponent
		// call would then throw.
		m3DCamera = GameObject.Find("MCamera").GetComponent<Camera>();
		m3DMCamera = GameObject.Find("MCamera").GetComponent<UICamera>();		
		
		// PvE uses the walking camera pose. SiegePvE and PvP share the PvP pose and drop the
		// "Blood" UI object at once. That matters because the PvE branch below looks "Blood" up
		// again and expects to find it.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			m3DCamera.transform.eulerAngles = PuzzleConst.WalkRot;
			m3DCamera.transform.position = PuzzleConst.WalkOrigPos;
		}
		else if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE
			|| MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			m3DCamera.transform.eulerAngles = PuzzleConst.PvPCameraOrigRot;
			m3DCamera.transform.position = PuzzleConst.PvPCameraOrigPos;
			
			GameObject aShowBlood = Extension.FindChild(Self.mUI, "Blood").gameObject;
			GameObject.DestroyImmediate(aShowBlood);
		}
		
		// The 3D viewport keeps full width and starts at 45% of screen height. Its height is set
		// to 0.6 of the screen.
		m3DCamera.rect = new Rect(0f, 0.45f, 1f, 0.6f);
		
		// The 2D camera is the Camera on the parent of Anchor2D. The cursor added on the next line
		// reads its uiCamera from it through the static PuzzleCursor.mInstance.
		m2DCamera = MGameSys.Self.Anchor2D.parent.gameObject.GetComponent<Camera>();
		Extension.FindChild(mUI, "Cursor/Sprite").gameObject.AddComponent<PuzzleCursor>();
		PuzzleCursor.mInstance.uiCamera = m2DCamera;
		
		LoadMusic();
		// A non-zero mBMU picks a track by number, e.g. mBMU 3 gives "BgSound/bgm_3". Zero picks a
		// random entry from the mode's list. Random.Range with integers excludes the upper bound,
		// so every index stays inside the array.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			if(mBMU == 0)
			{
				mBGSoundStr = mPvEBGSoundStr[Random.Range(0, mPvEBGSoundStr.Length)];
			}
			else
			{
				mBGSoundStr = "BgSound/" + "bgm_" + mBMU;
			}
		}
		else
		{
			if(mBMU == 0)
			{
				mBGSoundStr = mPvPBGSoundStr[Random.Range(0, mPvPBGSoundStr.Length)];
			}
			else
			{
				mBGSoundStr = "BgSound/" + "bgm_" + mBMU;
			}
		}			
		
		// The coroutine runs on mMusic, not on this component, so playback is tied to the music
		// object's lifetime.
		mMusic.StartCoroutine(mMusic.PlayBackFormBundle(mBGSoundStr));
        
        mEle_Frame = Extension.FindChild(mUI, "Puzzle").gameObject;
		
		// The ChgPlane overlay is sized 670 by 2048, placed on the 2D anchor and starts hidden.
		mChgPlane = ((GameObject)Instantiate(Resources.Load("Puzzle/ChgPlane"))).GetComponent<UISprite>();
		mChgPlane.gameObject.transform.parent = MGameSys.Self.Anchor2D;
		mChgPlane.gameObject.transform.localScale = new Vector3( 670f, 2048f, 1f );
		mChgPlane.gameObject.transform.localPosition = Vector3.one;
		mChgPlane.gameObject.SetActive(false);
		
		// The Menu button sends OnClickMenu to this object when released. PvP hides it for the
		// whole match.
		mBtn_Menu = Extension.AddComponent<UIButtonMessage>(Extension.FindChild(mUI, "Menu"));
		mBtn_Menu.trigger = UIButtonMessage.Trigger.OnRelease;
		mBtn_Menu.target = gameObject;
		mBtn_Menu.functionName = "OnClickMenu";
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			mBtn_Menu.gameObject.SetActive(false);
		}
		
		// The Skip button's message target is reassigned later depending on context. It becomes
		// OnSkipTheater during the PvE plot and SkipFightEvent in PvP. In SiegePvE it keeps
		// OnClickSkip.
		mBtn_Skip = Extension.AddComponent<UIButtonMessage>(Extension.FindChild(mUI, "Skip"));
		mBtn_Skip.trigger = UIButtonMessage.Trigger.OnRelease;
		mBtn_Skip.target = gameObject;
		mBtn_Skip.functionName = "OnClickSkip";
		
		// Moves Skip 500 units toward negative z and then hides it until a mode turns it on.
		Extension.LocalPostion(mBtn_Skip.gameObject, mBtn_Skip.transform.localPosition + new Vector3(0f, 0f, -500f));
		
		mBtn_Skip.gameObject.SetActive(false);
		
		// PvE only. The board frame, middle plane and boss blood bar are hidden while the plot
		// plays, and unused assets are unloaded before and after the plot. The order Init, Play,
		// Free has to hold. Skip and Menu swap visibility around the plot so only Skip can be
		// pressed while it runs.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mEle_Frame.SetActive(false);
			
			GameObject aMidPlaneObj = Extension.FindChild(mUI, "BgPlane/MidPlane").gameObject;
			aMidPlaneObj.SetActive(false);
			
			GameObject aBossBlood = Extension.FindChild(mUI, "Blood").gameObject;
			aBossBlood.SetActive(false);
			
			yield return Resources.UnloadUnusedAssets();
			
			mBtn_Skip.gameObject.SetActive(true);
			mBtn_Menu.gameObject.SetActive(false);
			yield return StartCoroutine(MPlotPlayer.Init());
			
			// Skip is redirected to OnSkipTheater only after MPlotPlayer.Init has finished, so a
			// press before that still goes to OnClickSkip.
			mBtn_Skip.target = gameObject;
			mBtn_Skip.functionName = "OnSkipTheater";
			
			yield return StartCoroutine(MPlotPlayer.Play());
			
			yield return StartCoroutine(MPlotPlayer.Free());
			
			mBtn_Skip.gameObject.SetActive(false);
			mBtn_Menu.gameObject.SetActive(true);
			
			// Releases avatar bundle data once the plot is freed. The following UnloadUnusedAssets
			// call can then reclaim what the plot used.
			SangoAvatar.FreeBundleData();
			yield return Resources.UnloadUnusedAssets();
			
			mEle_Frame.SetActive(true);
			// MidPlane is turned back on here but is destroyed in every mode a few steps later.
			aMidPlaneObj.SetActive(true);
			aBossBlood.SetActive(true);
		}
		
		// The logical board has MaxRow * 2 rows. Visible cells are stored from row 5 on (row j +
		// 5), which leaves rows 0 to 4 above them as spare space.
		mElement = new ePuzzleElement[PuzzleConst.MaxCol, PuzzleConst.MaxRow * 2];
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			mBtn_Skip.target = gameObject;
			mBtn_Skip.functionName = "SkipFightEvent";
			mBtn_Skip.gameObject.SetActive(false);
		}
		
		// StartBtn has to be found before the mode branches. PvE destroys it, while SiegePvE and
		// PvP hook StartPvP to its press and keep it hidden.
		mStartPvPBtn = Extension.FindChild(mEle_Frame, "StartBtn").gameObject;
		
		// GetComponentsInChildren skips inactive children by default. In PvE the frame was
		// reactivated just after the plot, so its sprites are found. PvE removes sprites whose
		// names contain "Frame", and the other modes remove those containing "PuzzleBg".
		UISprite[] aFrames = mEle_Frame.GetComponentsInChildren<UISprite>();
		foreach(UISprite aF in aFrames)
		{
			if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				if(aF.gameObject.name.Contains("Frame"))
				{
					GameObject.DestroyImmediate(aF.gameObject);
				}
			}
			else if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE
				|| MMapChanSys.Self.mMode == ePuzzleMode.PvP)
			{
				var aP = aF.gameObject;
				if(aP.name.Contains("PuzzleBg"))
				{
					Destroy(aP);
				}
			}
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			GameObject.DestroyImmediate(mStartPvPBtn.gameObject);
		}
		
		// The sprite array has one slot per visible cell: MaxCol * MaxRow in PvE and MaxCol *
		// MaxPvPRow otherwise. mEleBtn exists only in PvE, and the button loop further down runs
		// in PvE only.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mEleSprite = new PuzzleElement[PuzzleConst.MaxCol * PuzzleConst.MaxRow];
			mEleBtn = new PuzzleEleBtn[PuzzleConst.MaxCol * PuzzleConst.MaxRow];
		}
		else if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE
			|| MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			UIEventListener aUIEvent = mStartPvPBtn.AddComponent<UIEventListener>();
			aUIEvent.onPress = StartPvP;
			
			mStartPvPBtn.SetActive(false);
			
			mEleSprite = new PuzzleElement[PuzzleConst.MaxCol * PuzzleConst.MaxPvPRow];
		}
		
		GameObject aMidPlane = Extension.FindChild(mUI, "BgPlane/MidPlane").gameObject;
		GameObject.DestroyImmediate(aMidPlane);
		
		mBossPlane = Extension.FindChild(mUI, "BgPlane/BossAtkPlane").gameObject;
		
		// SiegePvE has no boss attack plane, so mBossPlane refers to a destroyed object in that
		// mode.
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			GameObject.DestroyImmediate(mBossPlane);
		}
		
		// Only PvE closes the loading display here.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.Rot);
		}
		
		// mComboResultCnt has one more slot than MaxCombo, so a count can be indexed directly by
		// the combo number from 0 to MaxCombo.
		mComboResult = new byte[PuzzleConst.MaxCol, PuzzleConst.MaxRow * 2];
        mComboResultCnt = new byte[PuzzleConst.MaxCombo+1];
		mPvPEleResult = new byte[28];
		
		// Every board cell starts at 255, which marks a cell with no sprite. The sprite loops then
		// write the real sprite index into each visible cell. Indices are stored as bytes, so the
		// number of visible cells has to stay below 255 to keep them apart from the marker.
		mIndexMap = new byte[PuzzleConst.MaxCol, PuzzleConst.MaxRow * 2];
		for(int i = 0; i < PuzzleConst.MaxCol; i++)
		{
			for(int j = 0; j < PuzzleConst.MaxRow * 2; j++)
			{
				mIndexMap[i, j] = 255;
			}
		}
		
		mReserveLen = new byte[PuzzleConst.MaxCol];
		
		mWall = new GameObject();
		mWall.name = "Wall01";
		mWall.transform.localScale = new Vector3(1f, 1f, 1f);
		
        GameObject aElement = (GameObject)Resources.Load("Puzzle/Element");
        // FillUpEle runs before the sprites are created. When mTeachTable is non-zero, the PvE
        // loop below leaves mElement untouched, so whatever it holds then is what the sprites
        // display.
        FillUpEle();
		
        if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
			// Cells are numbered row by row: index = j * MaxCol + i. On a 6-column board, column 2
			// of visible row 1 gets index 8 and is stored at mIndexMap[2, 6].
			for(int i = 0; i < PuzzleConst.MaxCol; i++)
			{
				for(int j = 0; j < PuzzleConst.MaxRow; j++)
				{
					//反正一定會第一次輸入，所以不管
					if(MMapChanSys.Self.mTeachTable == 0)
					{
						// When there is no teaching table, each cell gets a random element from 1
						// to 6. The upper bound 7 is excluded, and element 0 is never chosen here.
						mElement[i, j + 5] = (ePuzzleElement)Random.Range(1, 7);
					}
					
					GameObject aEleSp = Instantiate(aElement) as GameObject;
					aEleSp.name = "Element" + (j * PuzzleConst.MaxCol + i);
					
					int aIdx = j * PuzzleConst.MaxCol + i;
					mIndexMap[i, j + 5] = (byte)aIdx;
					mEleSprite[aIdx] = (PuzzleElement)aEleSp.GetComponent<PuzzleElement>();
					mEleSprite[aIdx].gameObject.transform.localScale = new Vector3(110f, 110f, 1f);
					mEleSprite[aIdx].mIndex = aIdx;
					
					mEleSprite[aIdx].mRange.mRow = j + 5;
					mEleSprite[aIdx].mRange.mCol = i;
					// The row and column must be set before UpdatePos and UpdateElement, which
					// place and draw the sprite from them.
					mEleSprite[aIdx].UpdatePos();
					mEleSprite[aIdx].UpdateElement();
				}
			}
        }
		
		if (MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE
			|| MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			// SiegePvE and PvP build a board with MaxPvPRow visible rows. Every cell starts as
			// None, so the board begins empty. Indexing and the row offset of 5 match the PvE
			// loop.
			for(int i = 0; i < PuzzleConst.MaxCol; i++)
			{
				for(int j = 0; j < PuzzleConst.MaxPvPRow; j++)
				{
					//反正一定會第一次輸入，所以不管
					mElement[i, j + 5] = ePuzzleElement.None;
					
					GameObject aEleSp = Instantiate(aElement) as GameObject;
					aEleSp.name = "Element" + (j * PuzzleConst.MaxCol + i);
					
					int aIdx = j * PuzzleConst.MaxCol + i;
					mIndexMap[i, j + 5] = (byte)aIdx;
					mEleSprite[aIdx] = (PuzzleElement)aEleSp.GetComponent<PuzzleElement>();
					mEleSprite[aIdx].gameObject.transform.localScale = new Vector3(110f, 110f, 1f);
					mEleSprite[aIdx].mIndex = aIdx;
					
					mEleSprite[aIdx].mRange.mRow = j + 5;
					mEleSprite[aIdx].mRange.mCol = i;
					mEleSprite[aIdx].UpdatePos();
					mEleSprite[aIdx].UpdateElement();
				}
			
			}
		}
		
		//Element按下去的
		GameObject aElementBtn = (GameObject)Resources.Load("Puzzle/ElementBtn");
		// Each PvE button is stored under the index mIndexMap gives for its cell. A button and the
		// sprite in the same cell therefore share one index.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
			for(int i = 0; i < PuzzleConst.MaxCol; i++)
			{
				for(int j = 0; j < PuzzleConst.MaxRow; j++)
				{
					GameObject aEleBtnSp = Instantiate(aElementBtn) as GameObject;
					aEleBtnSp.name = "ElementBtn" + (j * PuzzleConst.MaxCol + i);
					
					mEleBtn[mIndexMap[i, j + 5]] = (PuzzleEleBtn)aEleBtnSp.GetComponent<PuzzleEleBtn>();
					mEleBtn[mIndexMap[i, j + 5]].mRange.mRow = j + 5;
					mEleBtn[mIndexMap[i, j + 5]].mRange.mCol = i;
					mEleBtn[mIndexMap[i, j + 5]].UpdatePos();
				}
			}
        }
        
        if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
        {
			// Left colliders sit one column outside the board at column -1, but their mRange
			// points at column 0. Right colliders sit at column MaxCol and point at MaxCol - 1. A
			// hit beside the board therefore maps to the nearest edge cell of that row.
			mLeftCollider = new PuzzleCollider[PuzzleConst.MaxRow];
			for(int i = 0; i < PuzzleConst.MaxRow; i++)
			{
				mLeftCollider[i] = new GameObject().AddComponent<PuzzleCollider>();
				mLeftCollider[i].transform.parent = mEle_Frame.transform;
				mLeftCollider[i].transform.localScale = new Vector3(106f, 106f, 0f);
				mLeftCollider[i].transform.localPosition = PuzzleCollider.GetRowColPos(new sRange(-1, i + 5));
				mLeftCollider[i].mRange = new sRange(0, i + 5);
				mLeftCollider[i].name = "LeftCollider" + i;
			}
			
			mRightCollider = new PuzzleCollider[PuzzleConst.MaxRow];
			for(int i = 0; i < PuzzleConst.MaxRow; i++)
			{
				mRightCollider[i] = new GameObject().AddComponent<PuzzleCollider>();
				mRightCollider[i].transform.parent = mEle_Frame.transform;
				mRightCollider[i].transform.localScale = new Vector3(106f, 106f, 0f);
				mRightCollider[i].transform.localPosition = PuzzleCollider.GetRowColPos(new sRange(PuzzleConst.MaxCol, i + 5));
				mRightCollider[i].mRange = new sRange(PuzzleConst.MaxCol - 1, i + 5);
				mRightCollider[i].name = "RightCollider" + i;
			}
			
			mBelowCollider = new PuzzleCollider[PuzzleConst.MaxCol];
			for(int i = 0; i < PuzzleConst.MaxCol; i++)
			{
				mBelowCollider[i] = new GameObject().AddComponent<PuzzleCollider>();
				mBelowCollider[i].transform.parent = mEle_Frame.transform;
				mBelowCollider[i].transform.localScale = new Vector3(106f, 106f, 0f);
				// Below colliders are placed one row under the last visible row and map to it. A
				// centre of -0.5 with a height of 2 stretches each box further down, in the
				// collider's local units.
				mBelowCollider[i].transform.localPosition = PuzzleCollider.GetRowColPos(new sRange(i, PuzzleConst.MaxRow + 5));
				mBelowCollider[i].mRange = new sRange(i, PuzzleConst.MaxRow + 5 - 1);
				mBelowCollider[i].name = "BelowCollider" + i;
				mBelowCollider[i].mCollider.center = new  Vector3(0f, -0.5f, 0f);
				mBelowCollider[i].mCollider.size = new  Vector3(1f, 2f, 0f);
			}
			
			mUpCollider = new PuzzleCollider[PuzzleConst.MaxCol];
			for(int i = 0; i < PuzzleConst.MaxCol; i++)
			{
				mUpCollider[i] = new GameObject().AddComponent<PuzzleCollider>();
				mUpCollider[i].transform.parent = mEle_Frame.transform;
				mUpCollider[i].transform.localScale = new Vector3(106f, 106f, 0f);
				// Up colliders sit at row 4, just above the first visible row 5, and map to row 5.
				// A centre of 2.5 and a height of 6 extend them upward. They start inactive.
				mUpCollider[i].transform.localPosition = PuzzleCollider.GetRowColPos(new sRange(i, 4));
				mUpCollider[i].mRange = new sRange(i, 5);
				mUpCollider[i].name = "UpCollider" + i;
				mUpCollider[i].mCollider.center = new  Vector3(0f, 2.5f, 0f);
				mUpCollider[i].mCollider.size = new  Vector3(1f, 6f, 0f);
				mUpCollider[i].gameObject.SetActive(false);
			}
        }
        
		GameObject aAtkUI = Extension.FindChild(mUI, "AtkLight").gameObject;
		GameObject aAtkLight = (GameObject)Resources.Load("Puzzle/AtkLight");
		// One attack light per pet plus one, MaxPet + 1 in all, each parented under the "AtkLight"
		// UI node.
		mAtkLight =  new PuzzleAtkLight[PuzzleConst.MaxPet + 1];
		for(int i = 0; i < PuzzleConst.MaxPet + 1; i++)
        {
			GameObject aAtkE = Instantiate(aAtkLight) as GameObject;
			aAtkE.name = "AtkLight" + i;
			mAtkLight[i] = aAtkE.AddComponent<PuzzleAtkLight>();
			
			aAtkE.transform.parent = aAtkUI.transform;
			aAtkE.transform.localScale = new Vector3(100f, 100f, 0f);
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mPvEPlayer = new PuzzlePvEPlayer[1];
			mPvEPlayer[0] = new GameObject().AddComponent<PuzzlePvEPlayer>();
			mPvEPlayer[0].gameObject.transform.parent = gameObject.transform;
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE
			|| MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			GameObject aCardUI = Extension.FindChild(mUI, "Card").gameObject;
			aCardUI.transform.localPosition = PuzzleConst.PvPCardPos;
		}
		
		// PvE gets MaxPet + 1 plain pet buttons. SiegePvE and PvP get MaxPet PuzzlePvPPet buttons,
		// and SiegePvE also gets a second set for helper pets. mIndex is set before UpdatePos,
		// which positions each button.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mPetBtn = new PuzzlePetBtn[PuzzleConst.MaxPet + 1];	
		}
		else if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			mPetBtn = new PuzzlePetBtn[PuzzleConst.MaxPet];	
			mHelpPetBtn = new PuzzlePetBtn[PuzzleConst.MaxPet];
		}
		else if(MMapChanSys.Self.mMode == ePuzzleMode.PvP)
		{
			mPetBtn = new PuzzlePetBtn[PuzzleConst.MaxPet];	
		}
		for(int i = 0; i < mPetBtn.Length; i++)
		{
			GameObject aGo = new GameObject();
			aGo.name = "PetBtn" + i;
			if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				mPetBtn[i] = aGo.AddComponent<PuzzlePetBtn>();
			}
			else
			{
				mPetBtn[i] = aGo.AddComponent<PuzzlePvPPet>();
			}
			mPetBtn[i].mIndex = i;
			mPetBtn[i].UpdatePos();
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			// Helper pet indices continue after the player's: slot 0 gets mIndex 5 and is named
			// "HelpPet5".
			for(int i = 0; i < mHelpPetBtn.Length; i++)
			{
				GameObject aGo = new GameObject();
				aGo.name = "HelpPet" + (i + 5);
				mHelpPetBtn[i] = aGo.AddComponent<PuzzlePvPPet>();
				mHelpPetBtn[i].mIndex = i + 5;
				mHelpPetBtn[i].UpdatePos();
			}
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE)
		{
			GameObject aCardUI = Extension.FindChild(mUI, "Card").gameObject;
			GameObject aNpcCursorObj = new GameObject();
			aNpcCursorObj.name = "NpcCursor";
			aNpcCursorObj.transform.parent = aCardUI.transform;
			aNpcCursorObj.transform.localScale = Vector3.one;
			aNpcCursorObj.transform.localPosition = Vector3.one;
			
			PuzzleNpcCursor aNpcCursor = aNpcCursorObj.AddComponent<PuzzleNpcCursor>();
		}
		
		GameObject aAtkLightUI = Extension.FindChild(mUI, "AtkLight").gameObject;
		GameObject aComboNum = (GameObject)Resources.Load("Puzzle/ComboNum");
		// Combo labels are numbered from 1: mComboText[0] shows combo 1. All start hidden under
		// the attack light node.
		mComboText = new PuzzleCombo[PuzzleConst.MaxCombo];
		for(int i = 0; i < PuzzleConst.MaxCombo; i++)
		{
			GameObject aComboNumE = Instantiate(aComboNum) as GameObject;
			aComboNumE.name = "ComboNum" + (i + 1);
			mComboText[i] = aComboNumE.GetComponent<PuzzleCombo>();
			mComboText[i].transform.parent = aAtkLightUI.transform;
			mComboText[i].mComboCnt = (byte)(i + 1);
			mComboText[i].gameObject.SetActive(false);
		}
		
		// PvE fills the array with PuzzleEnemy, while the other modes use PuzzlePvPEnemy.
		// mBossAnim is only allocated here, in PvE, and is not filled.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mEnemy = new PuzzleEnemy[PuzzleConst.MaxEmeny];
			mBossAnim = new PuzzleBossAnim[PuzzleConst.MaxEmeny];
		}
		else
		{
			mEnemy = new PuzzlePvPEnemy[PuzzleConst.MaxEmeny];
		}
		
		for(int i = 0; i < PuzzleConst.MaxEmeny; i++)
        {
			if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				mEnemy[i] = new GameObject().AddComponent<PuzzleEnemy>();
			}
			else
			{
				mEnemy[i] = new GameObject().AddComponent<PuzzlePvPEnemy>();
			}
			mEnemy[i].name = "Enemy" + i;
			mEnemy[i].mIndex = i;
			// Enemy elements start at 1, so enemy 0 gets element 1, matching the 1-based values
			// placed on the board.
			mEnemy[i].mElement = (ePuzzleElement)(i + 1);
		}
		
		// Runs only after every enemy exists and has its index and element.
		UpdateEnemyFriend();
		
		mTokenNumText = Extension.FindChild(mUI, "TNum").gameObject.GetComponent<UILabel>();
		UISprite aTBox = Extension.FindChild(mUI, "TreasureBox").gameObject.GetComponent<UISprite>();
		// Only SiegePvE swaps the treasure box sprite.
		if(ePuzzleMode.SiegePvE == MMapChanSys.Self.mMode)
		{
			aTBox.spriteName = "Treasure_0004";
		}
		
		// The treasure box gets a 1.5 by 1.5 collider so it can be clicked, and a click calls
		// ChgDebug.
		BoxCollider aB = aTBox.gameObject.AddComponent<BoxCollider>();
		aB.size = new Vector3(1.5f, 1.5f, 1f);
		UIEventListener aL = aTBox.gameObject.AddComponent<UIEventListener>();
		aL.onClick = ChgDebug;
		
		// Both move data buffers hold MaxMoveData entries. mMoveStart and mMoveEnd both start at
		// 0, so no moves lie between them at the start.
		mMoveData = new PuzzleMoveData[PuzzleConst.MaxMoveData];
		mMoveStart = 0;
		mMoveEnd = 0;
		mIsMoveEle = false;
		
		mPetMoveData = new PuzzlePetMoveData[PuzzleConst.MaxMoveData];
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			GameObject aTargetP = (GameObject)Resources.Load("Puzzle/Target");
			mTarget = (GameObject)Instantiate(aTargetP);
			mTarget.SetActive(false);
		}
		
		// PvE uses one full-width attack frame. The other modes use two half-width frames at x
		// -160 and x 160. Cover planes follow the same layout but sit at depth -1 instead of -1.1.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mAtkFrame = new UISlicedSprite[1];
		}
		else
		{
			mAtkFrame = new UISlicedSprite[2];
		}
		GameObject aAtkFrame = (GameObject)Resources.Load("Puzzle/ATKFrame");
		GameObject aFrame2 = Extension.FindChild(mUI, "AtkFrame").gameObject;
		for(int i = 0; i < mAtkFrame.Length; i++)
		{
			GameObject aAtkFrameP = Instantiate(aAtkFrame) as GameObject;
			mAtkFrame[i] = aAtkFrameP.GetComponent<UISlicedSprite>();
			mAtkFrame[i].gameObject.transform.parent = aFrame2.transform;
			mAtkFrame[i].gameObject.SetActive(false);
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mAtkFrame[0].gameObject.transform.localScale = new Vector3(640f, 527f, 1f);
			mAtkFrame[0].gameObject.transform.localPosition = new Vector3(0f, -215f, -1.1f);
		}
		else
		{
			mAtkFrame[0].gameObject.transform.localScale = new Vector3(325f, 535f, 1f);
			mAtkFrame[0].gameObject.transform.localPosition = new Vector3(-160f, -215f, -1.1f);
			
			mAtkFrame[1].gameObject.transform.localScale = new Vector3(325f, 535f, 1f);
			mAtkFrame[1].gameObject.transform.localPosition = new Vector3(160f, -215f, -1.1f);
		}
		
		mCoverPlane = new UISlicedSprite[2];
		GameObject aCoverPlane = (GameObject)Resources.Load("Puzzle/CoverFlane");
		for(int i = 0; i < mCoverPlane.Length; i++)
		{
			GameObject aCoverPlaneP = Instantiate(aCoverPlane) as GameObject;
			mCoverPlane[i] = aCoverPlaneP.GetComponent<UISlicedSprite>();
			mCoverPlane[i].gameObject.transform.parent = aFrame2.transform;
			mCoverPlane[i].gameObject.SetActive(false);
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mCoverPlane[0].gameObject.transform.localScale = new Vector3(640f, 527f, 1f);
			mCoverPlane[0].gameObject.transform.localPosition = new Vector3(0f, -215f, -1f);
			
			mCoverPlane[1].gameObject.transform.localScale = new Vector3(640f, 428f, 1f);
			mCoverPlane[1].gameObject.transform.localPosition = new Vector3(0f, -164f, -1f);
		}
		else
		{
			mCoverPlane[0].gameObject.transform.localScale = new Vector3(325f, 535f, 1f);
			mCoverPlane[0].gameObject.transform.localPosition = new Vector3(-160f, -215f, -1f);
			
			mCoverPlane[1].gameObject.transform.localScale = new Vector3(325f, 535f, 1f);
			mCoverPlane[1].gameObject.transform.localPosition = new Vector3(160f, -215f, -1f);
		}
		
		// In PvE the first cover plane is shown at once as black with an alpha of CoverAlpha /
		// 255.
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			mCoverPlane[0].color = new Color(0f, 0f, 0f, PuzzleConst.CoverAlpha / 255f);
			mCoverPlane[0].gameObject.SetActive(true);
		}
		
		string aClearStr = null;
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			aClearStr = "ClearP";
		}
		else
		{
			aClearStr = "ClearP_2";
		}
		// Slots 0 to 5 each load a different stone effect, and slots 6 to 9 load the leaf, water,
		// fire and dark effects again as separate instances. PvE reads from "ClearP", every other
		// mode from "ClearP_2".
		mClearP = new ParticalController[10];
		
		mClearP[0] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Leaf", "Stone_Leaf");
		mClearP[1] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Fire", "Stone_Fire");
		mClearP[2] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Water", "Stone_Water");
		mClearP[3] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Dark", "Stone_Dark");
		mClearP[4] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Light", "Stone_Light");
		mClearP[5] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Heart", "Stone_Heart");
		mClearP[6] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Leaf", "Stone_Leaf");
		mClearP[7] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Water", "Stone_Water");
		mClearP[8] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Fire", "Stone_Fire");
		mClearP[9] = GBuild.BuildPrefab<ParticalController>("Puzzle/" + aClearStr + "/Stone_Dark", "Stone_Dark");
		
		foreach(ParticalController aP in mClearP)
		{
			aP.transform.parent = transform;
		}
		
		// Element lights are built only when the quality level is not 0. At level 0, mEleLight
		// gets no array here. Slot 0 is left null and the loop starts at 1, so code reading it
		// must skip index 0.
		if(UnityEngine.QualitySettings.GetQualityLevel() != 0)
		{
			mEleLight = new ParticalController[6];
			mEleLight[1] = GBuild.BuildPrefab<ParticalController>("EleLight/GreenLight", "GreenLight");
			mEleLight[2] = GBuild.BuildPrefab<ParticalController>("EleLight/FireLight", "FireLight");
			mEleLight[3] = GBuild.BuildPrefab<ParticalController>("EleLight/WaterLight", "WaterLight");
			mEleLight[4] = GBuild.BuildPrefab<ParticalController>("EleLight/DarkLight", "DarkLight");
			mEleLight[5] = GBuild.BuildPrefab<ParticalController>("EleLight/LightLight", "LightLight");
			for(int i = 1; i < mEleLight.Length; i++)
			{
				mEleLight[i].transform.parent = transform;
				mEleLight[i].gameObject.SetActive(false);
			}
		}
		
		GameObject aPetAtkLightP = new GameObject();
		aPetAtkLightP.name = "PetAtkLight";
		aPetAtkLightP.transform.parent = transform;
		aPetAtkLightP.transform.localPosition = Vector3.zero;
		// The parent of the weapon effects has zero scale.
		aPetAtkLightP.transform.localScale = Vector3.zero;
		
		// One effect per weapon type. The path comes from the enum name, e.g. a value named Sword
		// loads "Puzzle/AtkLight/SwordEffect". Casting the loop counter assumes the enum values
		// run 0, 1, 2 and so on without gaps; otherwise the name turns into a number.
		mWeapAtkLight = new ParticalController[System.Enum.GetValues(typeof(ePuzzleWeapType)).Length];
		for(int i = 0; i < mWeapAtkLight.Length; i++)
		{
			mWeapAtkLight[i] = GBuild.BuildPrefab<ParticalController>("Puzzle/AtkLight/" + ((ePuzzleWeapType)i) + "Effect", ((ePuzzleWeapType)i) + "Effect");
			mWeapAtkLight[i].transform.parent = aPetAtkLightP.transform;
		}
		
		if(MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			// The auto-fight toggle and its two-choice panel exist only in PvE outside hero
			// history. FightBtn_1 calls DoAutoAtk and FightBtn_2 calls DoManualAtk, and the panel
			// starts hidden.
			if(mIsHeroHistory == false)
			{
				GameObject aAutoFightBtn = (GameObject)Resources.Load("Puzzle/AutoFight/FightBtn");
				mAutoFightBtn = ((GameObject)Instantiate(aAutoFightBtn)).GetComponent<UIButton>();
				mAutoFightBtnPic = Extension.FindChild(mAutoFightBtn.gameObject, "FightWord").GetComponent<UISprite>();
				mAutoFightBtnPic.atlas = mFontAtlas;
				mAutoFightBtn.transform.parent = mUI.transform;
				mAutoFightBtn.transform.localPosition = new Vector3(-250f, 451f, 0f);
				mAutoFightBtn.transform.localScale = Vector3.one;
				
				aL = Extension.AddComponent<UIEventListener>(mAutoFightBtn);
				aL.onClick = SwitchAutoAtk;
				
				GameObject aAutoFightPlane = (GameObject)Resources.Load("Puzzle/AutoFight/AutoFight");
				mAutoFightPlane = Instantiate(aAutoFightPlane) as GameObject;
				mAutoFightPlane.transform.parent = mUI.transform;
				mAutoFightPlane.transform.localPosition = new Vector3(93f, -257f, -57f);
				mAutoFightPlane.transform.localScale = Vector3.one;
				
				UISprite aFD_1 = Extension.FindChild(mAutoFightPlane, "FightBtn_1/FightWord").gameObject.GetComponent<UISprite>();
				aFD_1.atlas = mFontAtlas;
				
				UISprite aFD_2 = Extension.FindChild(mAutoFightPlane, "FightBtn_2/FightWord").gameObject.GetComponent<UISprite>();
				aFD_2.atlas = mFontAtlas;
				
				aL = Extension.AddComponent<UIEventListener>(Extension.FindChild(mAutoFightPlane, "FightBtn_1"));
				aL.onClick = DoAutoAtk;
				aL = Extension.AddComponent<UIEventListener>(Extension.FindChild(mAutoFightPlane, "FightBtn_2"));
				aL.onClick = DoManualAtk;
				mAutoFightPlane.gameObject.SetActive(false);
			}
			
			// The "auto fighting" overlay is built in every PvE match, hero history included. It
			// is hidden through a coroutine that is started but not waited on.
			GameObject aAutoFightingPlane = (GameObject)Resources.Load("Puzzle/AutoFight/AutoFightIng");
			mAutoFightingPlane = Instantiate(aAutoFightingPlane) as GameObject;
			UISprite aFightWord = Extension.FindChild(mAutoFightingPlane, "FightWord").gameObject.GetComponent<UISprite>();
			aFightWord.atlas = mFontAtlas;
			mAutoFightingPlane.transform.parent = mUI.transform;
			mAutoFightingPlane.transform.localPosition = new Vector3(1f, -3f, -1f);
			mAutoFightingPlane.transform.localScale = Vector3.one;
			StartCoroutine(SetAutoFightingPlaneVisible(false));
		}
		
		// SiegePvE gets the same toggle button wired to SwitchAutoAtk, but no choice panel and no
		// fighting overlay.
		if(ePuzzleMode.SiegePvE == MMapChanSys.Self.mMode)
		{
			GameObject aAutoFightBtn = (GameObject)Resources.Load("Puzzle/AutoFight/FightBtn");
			mAutoFightBtn = ((GameObject)Instantiate(aAutoFightBtn)).GetComponent<UIButton>();
			mAutoFightBtnPic = Extension.FindChild(mAutoFightBtn.gameObject, "FightWord").GetComponent<UISprite>();
			mAutoFightBtnPic.atlas = mFontAtlas;
			mAutoFightBtn.transform.parent = mUI.transform;
			mAutoFightBtn.transform.localPosition = new Vector3(-250f, 451f, 0f);
			mAutoFightBtn.transform.localScale = Vector3.one;
			
			aL = Extension.AddComponent<UIEventListener>(mAutoFightBtn);
			aL.onClick = SwitchAutoAtk;
		}
		
		GameObject aCatchBagLight = (GameObject)Resources.Load("Puzzle/E00202_e");
		mCatchBagLight = Instantiate(aCatchBagLight) as GameObject;
		mCatchBagLight.transform.parent = mUI.transform;
		mCatchBagLight.gameObject.SetActive(false);
		
		// Speed settings are read from an XML file. The button starts at index 0, and
		// UpdateSpeedBtn runs before the button is hidden so the digit sprites already match that
		// index.
		mAllFightSpeed = (AllFightSpeed)XmlSaveLoad<AllFightSpeed>.LoadXml(PuzzleConst.SaveAllFightSpeedFName);
		mSpeedBtnIdx = 0;
		
		GameObject aSpeedP = (GameObject)Resources.Load("Puzzle/Speed");
		mSpeedBtn = Instantiate(aSpeedP) as GameObject;
		mSpeedBtn.transform.parent = mUI.transform;
		mSpeedBtn.transform.localPosition = new Vector3(175f, 20f, -1f);
		
		UISprite aFsp = Extension.FindChild(mSpeedBtn, "Speed").gameObject.GetComponent<UISprite>();
		aFsp.atlas = mFontAtlas;
		
		mSpeedSingle = Extension.FindChild(mSpeedBtn, "SpeedNum_1").gameObject.GetComponent<UISprite>();
		mSpeedDecimalPoint = Extension.FindChild(mSpeedBtn, "SpeedNum_2").gameObject.GetComponent<UISprite>();
		mSpeedDecimal = Extension.FindChild(mSpeedBtn, "SpeedNum_3").gameObject.GetComponent<UISprite>();
		
		aL = Extension.AddComponent<UIEventListener>(Extension.FindChild(mSpeedBtn, "Speed"));
		aL.onClick = SpeedBtnOnClick;
		
		UpdateSpeedBtn();
		mSpeedBtn.SetActive(false);
		
		// The chat icon is built only when mMemoryLevel is not 0, as a copy of the money icon with
		// its own atlas and sprite. mOriColor keeps its colour from before any TweenColor change.
		// Clicking sends OpenChatEvent, and CheckNewMsg runs once the icon is ready.
		if(MGameSys.Self.mMemoryLevel != 0)
		{
			mChatIcon = GBuild.BuildGameObject(aMoneyPic.gameObject).GetComponent<UISprite>();
			mChatIcon.gameObject.name = "ChatBtn";
			mChatIcon.transform.parent = mUI.transform;
			Extension.LocalScale(mChatIcon, new Vector3(40f, 40f, 1f));
			Extension.LocalPostion(mChatIcon, new Vector3(-300f, 400f, 0f));
			mChatIcon.atlas = Extension.GetComponent<UIAtlas>(GAssetDLoad.sSourceBossObj, "SharingAllPic");
			mChatIcon.spriteName = "ChatBtn";
			
			Extension.AddComponent<TweenColor>(mChatIcon);
			mOriColor = mChatIcon.color;
			BoxCollider aBox = Extension.AddComponent<BoxCollider>(mChatIcon);
			aBox.center = new Vector3(0.22f, -0.15f, 0f);
			aBox.size = new Vector3(1.5f, 1.5f, 1f);
			UIButtonMessage aOpenChatEvent = Extension.AddComponent<UIButtonMessage>(mChatIcon);
			aOpenChatEvent.trigger = UIButtonMessage.Trigger.OnClick;
			aOpenChatEvent.target = gameObject;
			aOpenChatEvent.functionName = "OpenChatEvent";
			
			CheckNewMsg();
		}

		mCircleEleFlicker = GBuild.BuildPrefab<ParticalController>("Puzzle/StoneLight_1", "StoneLight_1");
		mCircleEleFlicker.transform.parent = transform;
		mSquareEleFlicker = GBuild.BuildPrefab<ParticalController>("Puzzle/StoneLight_2", "StoneLight_2");
		mSquareEleFlicker.transform.parent = transform;
		
		// MBattleStage.Init is started without being waited on, so it can still be running when
		// the state is set below.
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			StartCoroutine(MBattleStage.Init());
		}
		
		// The state is set last, after all objects exist. SiegePvE waits for InitPvPPet before
		// setting its state, while PvP sets its state at once. An unknown mode only logs a message
		// and leaves every state unset.
		switch(MMapChanSys.Self.mMode)
		{
			case ePuzzleMode.PvE:
			    mState = eState.AllStageInit;
				break;
			case ePuzzleMode.SiegePvE:
				mFirstEntryPvP = true;
				yield return StartCoroutine(InitPvPPet());
				mSiegePvEState = eSiegePvEState.StageInit;
				break;
			case ePuzzleMode.PvP:
			    mFirstEntryPvP = true;
				mPvPState = ePvPState.StageInit;
				break;
			
			default:
				Debug.Log("MMapChanSys.Self.mMode Error");
				break;
		}
		
		yield break;
	}
}
