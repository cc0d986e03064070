/*
 * Holds the shared state of a puzzle battle scene in a single MonoBehaviour instance reached
 * through the static Self: the board grid, combo results, move queues, UI and camera references,
 * sound name tables and mode-dependent animation timings. Init creates the host GameObject once,
 * and AddComponent runs Awake, which registers Self, resets the state fields and starts
 * InitPuzzle. The timing properties read MMapChanSys.Self.mMode on every access and pick a column
 * of the matching PuzzleConst array. Free runs in the opposite direction: it stops coroutines,
 * releases the other battle systems in sequence, restores global settings, destroys scene objects
 * and finally clears Self.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class Puzzle : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake and cleared at the end of Free; Init checks it to avoid a
	/// second instance, and the static mBloodMoveTime reads through it, so Self must be non-null
	/// whenever that property is read in PvE mode.
	/// </summary>
	public static Puzzle Self = null;
	public static readonly int[] C_BonusCostEaterRank = new int[]{1000,1000,1000,1000,1000,1000,1000,1000};
	public static readonly float C_SameElementBonusFactor = 1.5f;
	public static readonly float[] C_EatSuccessLevel = new float[]{1.0f, 1.5f, 2.0f}; // (目標經驗 / 已吃的經驗)
    public static bool IsFileLog = false; // 要記錄 runlog 的話
	public eState mState = eState.none;
	
	public eSiegePvEState mSiegePvEState = eSiegePvEState.none;
	
	public ePvPState mPvPState = ePvPState.none;
	public PuzzlePvP mPvP = null;
	public ePuzzleSpeed mPuzzleSpeed = ePuzzleSpeed.Normal;
	public bool mIsHeroHistory = false; // 是否為英雄轉生塔
	public bool mIsPvEAutoPlay = false;
	public bool mPvEAutoPlaying = false;
	public byte[][] mAddEleBuff = null;
	public short[] mAddEleIdx = null;
	public ePuzzleElement[,] mElement = null;
	public byte[,] mComboResult = null; // 橫/直/乘/加 / 斜/反/加bomb/加havebomb
	/// <summary>
	/// Sized PuzzleConst.MaxCombo + 1, so valid indexes run from 0 through MaxCombo inclusive.
	/// </summary>
	private byte[] mComboResultCnt = new byte[PuzzleConst.MaxCombo+1]; // 橫/直/乘/加 / 斜/反/加bomb/加havebomb
	private byte[] mPvPEleResult = new byte[]{ 0,0,0,1,0,0 };
	public byte[,] mIndexMap = null;
	public byte[] mReserveLen = null;
	public int mCombo = 0;
	public int mOldCombo = 0;
	public int mEnemyNum = 0;
	public int mPvPEnemyLeaderIdx = 0;
	public sRange[] mSkillTransEle = null;
	public sRange[] mSkillTransEle_2 = null;
	public bool[] mClearColorAtkRate = new bool[6]{ false,false,false,false,false,false };
	
	public int mBloodElementNum = 0;
	
	public PuzzleStage mStage = null;
	
	public Vector3 mNewWalkPos = Vector3.zero;
	
	public int mMoney = 0;
	private int _mLookMoney = 0;
	/// <summary>
	/// Displayed money, kept separate from mMoney; the setter writes straight into mMoneyNumText,
	/// so that label must be assigned before the first assignment or it throws, while the getter
	/// never touches the UI.
	/// </summary>
	public int mLookMoney
	{
		get
		{
			return _mLookMoney;
		}
		set
		{
			_mLookMoney = value;
			mMoneyNumText.text = _mLookMoney.ToString();
		}
	}
	
	private int _mTokenNum = 0;
	/// <summary>
	/// Same pattern as mLookMoney: every set refreshes mTokenNumText, which therefore must already
	/// exist.
	/// </summary>
	public int mTokenNum
	{
		get
		{
			return _mTokenNum;
		}
		set
		{
			_mTokenNum = value;
			mTokenNumText.text = _mTokenNum.ToString();
		}
	}

	private PuzzleMoveData[] mMoveData = null;
	private int mMoveStart = 0;
	private int mMoveEnd = 0;
	public bool mIsMoveEle = false;
	/// <summary>
	/// Timing rule shared by every property down to mBossFovTime: in PvE, index 0 is used for
	/// manual play and index 1 while auto-playing; any other mode uses index 2. For example, PvE
	/// with mPvEAutoPlaying true returns ElementDisappearTime[1], and PvP returns
	/// ElementDisappearTime[2]. Each PuzzleConst array therefore needs at least three entries.
	/// Because nothing is cached, toggling auto-play changes the timings on the next read.
	/// </summary>
	public float mElementDisappearTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.ElementDisappearTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.ElementDisappearTime[2];
			}
		}
	}
	public float mElementDownTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.ElementDownTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.ElementDownTime[2];
			}
		}
	}

	public float mJumpHitTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.JumpHitTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.JumpHitTime[2];
			}
		}
	}
	public float mComboDisappearTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.ComboDisappearTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.ComboDisappearTime[2];
			}
		}
	}
	
	public float mAtkLightTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.AtkLightTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.AtkLightTime[2];
			}
		}
	}
	
	/// <summary>
	/// Static, unlike its siblings, so it reads the auto-play flag through Self; outside PvE it
	/// never touches Self and works even after Free.
	/// </summary>
	public static float mBloodMoveTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.BloodMoveTime[Self.mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.BloodMoveTime[2];
			}
		}
	}
	
	public float mWalkTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.WalkTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.WalkTime[2];
			}
		}
	}
	
	public float mWalkFov
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.WalkFov[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.WalkFov[2];
			}
		}
	}
	
	public float mWalkFovTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.WalkFovTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.WalkFovTime[2];
			}
		}
	}
	
	public float mModFovTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.ModFovTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.ModFovTime[2];
			}
		}
	}
	
	public float mBossFovTime
	{
		get
		{
			if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
			{
				return PuzzleConst.BossFovTime[mPvEAutoPlaying==true?1:0];
			}
			else
			{
				return PuzzleConst.BossFovTime[2];
			}
		}
	}
	
	private PuzzlePetMoveData[] mPetMoveData = null;
	private int mPetMoveStart = 0;
	private int mPetMoveEnd = 0;
	public bool mIsPetMove = false;
	
	public int mTargetIdx = 1;
	
	/// <summary>
	/// Music resource paths under BG/, 23 entries; several repeat the same track, so different
	/// indexes can play identical music.
	/// </summary>
	private string[] mPvEBGSoundStr = new string[]
	{
		"BG/Puzzle_00_Wind",
		"BG/Puzzle_01_Fire",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_03_Water",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
		"BG/puzzle_hide",
		"BG/puzzle_tsunami",
		"BG/puzzle_hide",
		"BG/puzzle_fight",
		"BG/puzzle_boss",
		"BG/puzzle_knight",
		"BG/puzzle_ghost",
		"BG/puzzle_OldXuan",
		"BG/puzzle_huo",
		"BG/puzzle_knight_lightning",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
		"BG/Puzzle_02_Knight",
	};
	/// <summary>
	/// Four PvP background clip paths.
	/// </summary>
	private string[] mPvPBGSoundStr = new string[]{"SFX/Peak/pvp_dance_187_1","SFX/Peak/pvp_dance_189_2","SFX/Peak/pvp_dance_190_3","SFX/Peak/pvp_dance_191_4"};
	/// <summary>
	/// Twelve combo voice clip names.
	/// </summary>
	private string[] mPvEComboSoundStr = new string[]
	{
		"4Yspsgy_Mnyempr_10k_sangoH_020",
		"4Yspsgy_Mnyempr_10k_sangoH_021",
		"4Yspsgy_Mnyempr_10k_sangoH_022",
		"4Yspsgy_Mnyempr_10k_sangoH_023",
		"4Yspsgy_Mnyempr_10k_sangoH_024",
		"4Yspsgy_Mnyempr_10k_sangoH_025",
		"4Yspsgy_Mnyempr_10k_sangoH_026",
		"4Yspsgy_Mnyempr_10k_sangoH_027",
		"4Yspsgy_Mnyempr_10k_sangoH_028",
		"4Yspsgy_Mnyempr_10k_sangoH_029",
		"4Yspsgy_Mnyempr_10k_sangoH_030",
		"4Yspsgy_Mnyempr_10k_sangoH_031",
	};
	/// <summary>
	/// Four boss clip names.
	/// </summary>
	private string[] mBossSoundStr = new string[]
	{
		"9_pvp_boss_L043",
		"9_pvp_boss_L046",
		"9_pvp_boss_L051",
		"9_pvp_boss_L054"
	};
	
	public bool[] mAlyPlayElementSound = null;
	
	private bool mFirstDetermine = false;// 第一次判定之後才開啟判定點
	
	private bool mDebugGUI = false;
	private bool mSetSizeGUIOn = false;
	
	private byte[] mBtnGenEle = null;
	private byte[] mUpGenEle = null;
	private byte[,] mBtnElePool = null;
	private byte[,] mUpElePool = null;
	private int mBtnPoolTakeIdx = 0;
	private int mUpPoolTakeIdx = 0;
	
	private int mPvPStageIdx = 0;
	private int mPvPFormationIdx = 0;
	private bool mFirstEntryPvP = false;
	
	public byte mPvPReviveCnt = 0;
	public byte mStoreReviveIdx = 0;
	public int mStoreReviveCost = 0;
	
	private byte mRoomNum = 0;
	private byte mBMU = 0;
	private string mBGSoundStr = null;
	
	public bool mIsAskLeaderJump = false;
	public bool mIsAskFriendJump = false;
	
	public UIAtlas mFontAtlas = null;
	
	public Material mGameOver_1 = null;
	public Material mGameOver_2 = null;
	
	public PuzzlePvEPlayer[] mPvEPlayer = null;
	
	public GameObject mUI = null;
	public UIPanel mGamePanel = null;
	public Camera m3DCamera = null;
	public UICamera m3DMCamera = null;
	public Camera m2DCamera = null;
	public GameObject mWall = null;
	public GameObject mBossPlane = null;
	public GameObject mEle_Frame = null;
	
	public PuzzleElement[] mEleSprite = null;
	public PuzzleEleBtn[] mEleBtn = null;
	
	public byte mNeedMoveEleLen;
	public byte[] mNeedMoveEle = null;

	public PuzzlePetBtn[] mPetBtn = null;

	public PuzzlePetBtn[] mHelpPetBtn = null;
	
	public PuzzleEnemy[] mEnemy = null;
	public PuzzleBossAnim[] mBossAnim = null;
	
	public PuzzleCombo[] mComboText = null;
	
	public PuzzleAtkLight[] mAtkLight = null;
	
	private GameObject mStartPvPBtn = null;
	public UILabel mMoneyNumText = null;
	public UILabel mTokenNumText = null;

	public PuzzleCollider[] mLeftCollider = null;
	public PuzzleCollider[] mRightCollider = null;
	public PuzzleCollider[] mUpCollider = null;
	public PuzzleCollider[] mBelowCollider = null;
	
	public PuzzleEleBtn mLastBtn = null;
	
	public GameObject mTarget = null;
	
	public GameObject mRoom = null;
	public GameObject mNewRoom = null;
	private string mRoomOpenAnim = string.Empty;
	public Vector3 mRoomOrigPos;
	
	private UISlicedSprite[] mCoverPlane = null;
	private UISlicedSprite[] mAtkFrame = null;
	
	public ParticalController[] mClearP = null;
	public ParticalController[] mEleLight = null;
	
	public GameObject[] mWeapAtkLightObj = null;
	public ParticalController[]	mWeapAtkLight = null;
	
	public MMusic mMusic = null;
	
	private UISprite mChgPlane = null;
	
	private UIButton mAutoFightBtn = null;
	private UISprite mAutoFightBtnPic = null;
	private GameObject mAutoFightPlane = null;
	private GameObject mAutoFightingPlane = null;
	/// <summary>
	/// Two pools of five animations each; Cheer and Smile appear in both.
	/// </summary>
	private eSangoAnim[] mAnimGWinAy = new eSangoAnim[] {eSangoAnim.Kiss, eSangoAnim.Shy, eSangoAnim.Cheer, eSangoAnim.Pride, eSangoAnim.Smile};
	private eSangoAnim[] mAnimBWinAy = new eSangoAnim[] {eSangoAnim.Lol, eSangoAnim.Jump, eSangoAnim.Cheer, eSangoAnim.Salute, eSangoAnim.Smile};
	private SangoAvatar mAutoAvatar = null;
	private SangoAvatar mManualAvatar = null;
	
	public GameObject mCatchBagLight = null;
	
	private byte mSpeedBtnIdx = 0;
	private GameObject mSpeedBtn = null;
	private UISprite mSpeedSingle = null;
	private UISprite mSpeedDecimalPoint = null;
	private UISprite mSpeedDecimal = null;
	
	private SangoAvatar mPvPBtnLeader = null;
	private SangoAvatar mPvPUpLeader = null;
	
	private float mFlickerTime = 0;
	private ParticalController mCircleEleFlicker = null;
	private ParticalController mSquareEleFlicker = null;
	
	public UIButtonMessage mBtn_Skip;
	public UIButtonMessage mBtn_Menu;
	
	private UISprite mChatIcon;
	
	private Color mOriColor;
	
	public bool mClear3ColorAtkRate = false;
	public bool mClear4ColorAtkRate = false;
	public bool mClear5ColorAtkRate = false;
	
	public bool mIsNewWar = true;
																
	private string mScaleStr = "1";
	private string mIDStr = "1";
	private string mRankStr = "1";
	private string mReferStr = "1";
	private string mAnimStr = "1";
	private string mFreinds = "1";
	private string mCD = "00";
	
	private string mFixTime = string.Empty;
	private string mMaximumDeltaTime = string.Empty;
	
	public AllFightSpeed mAllFightSpeed = default;

	/// <summary>
	/// Teardown coroutine. The nested Free routines are started on MGameSys.Self rather than on
	/// this component because Self's coroutines are stopped first and its GameObject is destroyed
	/// further down. A coroutine hosted here would die with it.
	/// </summary>
	public static IEnumerator Free()
	{
		// Stopping coroutines first keeps running battle routines from touching objects that are
		// about to be released.
		Self.StopAllCoroutines();
		MInfoBox.Self.CloseInfoBox();
		
		// The yields run the three Free routines one after another, each finishing before the next
		// starts.
		yield return MGameSys.Self.StartCoroutine(MBossAnimation.Free());
		yield return MGameSys.Self.StartCoroutine(MClearMission.Free());
		yield return MGameSys.Self.StartCoroutine(MGameOverAnim.Free());
		
		// Puts the physics timestep back to the stored original and turns off the immediate
		// fixed-time flag on UICamera, so code outside the puzzle runs at the normal rate.
		Time.fixedDeltaTime = CSystem.OrigFixedUpdateTime;
		UICamera.mIsFixedTimeImmediate = false;
		
		// Weather particles and camera tint are reset only in PvE; the camera color UI is
		// null-checked because it may not exist.
		if (MMapChanSys.Self.mMode == ePuzzleMode.PvE)
		{
			TParticleMgr.Self.mParticleUI.TextSetParticle(eWeatherParticle.WP_Null);
			if (TCameraColorMgr.Self.mCameraColorUI != null)
			{
				TCameraColorMgr.Self.mCameraColorUI.TextSetCameraColor(eCameraColor.CC_Null);
			}
		}
		
		// The battle stage is freed before the enemies and room below are destroyed.
		yield return MGameSys.Self.StartCoroutine(MBattleStage.Free());
		
		// Only the enemies' GameObjects are destroyed; the array itself is left for Self to drop
		// when it is cleared.
		if (Self.mEnemy != null)
		{
			for (int i = 0;i < Self.mEnemy.Length;i++)
			{
				if (Self.mEnemy[i].gameObject != null)
				{
					DestroyObject(Self.mEnemy[i].gameObject);
				}
			}
		}
		
		if (Self.mRoom != null)
		{
			DestroyObject(Self.mRoom);
		}
		
		if (Self.mNewRoom != null)
		{
			DestroyObject(Self.mNewRoom);
		}		
		
		if (Self.mUI != null)
		{
			DestroyObject(Self.mUI);
		}
		
		if (Self.mWall != null)
		{
			DestroyObject(Self.mWall);
		}
		
		if (Self.mTarget != null)
		{
			DestroyObject(Self.mTarget);
		}
		
		if (Self.mChgPlane != null)
		{
			DestroyObject(Self.mChgPlane.gameObject);
		}
		
		if (Self.mAutoFightBtn != null)
		{
			if (Self.mAutoFightBtn.gameObject != null)
			{
				DestroyObject(Self.mAutoFightBtn.gameObject);
			}
		}
		
		if (Self.mAutoFightPlane != null)
		{
			DestroyObject(Self.mAutoFightPlane);
		}
		
		// Sounds are stopped and effects cleared before the avatar bundle data is freed.
		Self.mMusic.StopAllSound();
		Self.mMusic.ClearAllEffect();
		
		SangoAvatar.FreeBundleData();
		// Restores the default 60-degree field of view after any walk, mod or boss FOV changes
		// made during the battle.
		Self.m3DCamera.fov = 60.0f;
		
		if (Self.mCircleEleFlicker != null)
		{
			DestroyObject(Self.mCircleEleFlicker);
		}
		if (Self.mSquareEleFlicker != null)
		{
			DestroyObject(Self.mSquareEleFlicker);
		}
		
		// Unity defers Destroy until the end of the frame, so the fields of Self are still
		// readable in the loop that follows.
		if (Self.gameObject != null)
		{
			DestroyObject(Self.gameObject);
		}
		
		// Walks PuzzleConst.MaxCombo slots, so mComboText must hold at least that many entries.
		for (int i = 0;i < PuzzleConst.MaxCombo;i++)
		{
			if (Self.mComboText[i] != null)
			{
				UnityEngine.Object.Destroy(Self.mComboText[i]);
			}
		}
		
		// Clearing Self lets a later Init build a fresh instance.
		Self = null;
	}
	
	/// <summary>
	/// Waits one frame before creating anything. The Self check then makes repeated calls harmless
	/// while an instance already exists.
	/// </summary>
	public static IEnumerator Init()
	{
		yield return true;
		
		if (Self != null) yield break;
		
		GameObject tNew = new GameObject();
		// AddComponent runs Awake synchronously, so Self is already set and InitPuzzle already
		// started when this line returns.
		Self = tNew.AddComponent<Puzzle>();
	}
	
	/// <summary>
	/// Registers the instance and names the GameObject after its type, "Puzzle".
	/// </summary>
	private void Awake()
	{
		Self = this;
		gameObject.name = GetType().ToString();
		
		// Board input is handled one touch at a time, so additional fingers are ignored for as
		// long as the puzzle runs.
		Input.multiTouchEnabled = false;
		
		// Both state machines start from none before InitPuzzle begins.
		mState = eState.none;
		mSiegePvEState = eSiegePvEState.none;
		
		StartCoroutine(InitPuzzle());
	}
}
