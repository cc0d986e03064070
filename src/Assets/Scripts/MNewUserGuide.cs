/*
 * Runs a scripted newcomer tutorial as a step machine. Assigning mStep stores the step and starts
 * the coroutine registered for it in mStateInit; a step with no handler only switches the input
 * blockade off. Each handler usually frames a target rect with four large box colliders and makes
 * sure the teach manager and its tables are loaded. It then configures and shows
 * TNewbieTeachMgr.Self.mUI, and either arms GoToNextStep to move to mTmpStep or leaves advancing
 * to other code. A lazily created singleton also holds the prize tables built in code and the
 * puzzle-drag paths that the war steps load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MNewUserGuide : MonoBehaviour {
	/// <summary>
	/// Edge length of each blockade box on every axis. SetUpBlockade offsets each box centre by
	/// half of this length, so the box's inner face lands exactly on an edge of the open rect.
	/// </summary>
	private const float BlockadeWidth = 1000f;
	private const float BlockadeHeight = 1000f;
	private const float BlockadeDepth = 1000f;

	/// <summary>
	/// Counts puzzle-drag setup steps. WarStep3, WarStep5, WarStep7, WarStep_Run2_2 and
	/// WarStep_Run2_4 each add one after their hint is shown, so the value reads 3 once the first
	/// three have run. LobbyStep_R2_2 and LobbyStep_R2_7 branch on whether it exceeds 3.
	/// </summary>
	public int WarStepTmp   = 0;

	public bool mIsDuringPlayerName = false;

	/// <summary>
	/// Reward entries filled by CreatePrize. Only slots 0 and 1 are ever used.
	/// </summary>
	public TFileBonusPrizeDataC[] PrizeItem;

	// Reference To Master Object
	private static MNewUserGuide _self;
	/// <summary>
	/// Creates the singleton lazily on first access. Reading Self after FreeInstance builds a fresh
	/// guide whose fields are back at their initial values (step None, WarStepTmp 0, PrizeFlag 0).
	/// </summary>
	public static MNewUserGuide Self {
		get {
			if (_self == null) {
				InitInstance();
			}

			return _self;
		}
	}
	
	/// <summary>
	/// Backing field for mStep. Only the mStep setter writes it, and that setter is what starts the
	/// step's coroutine.
	/// </summary>
	private NewUserGuideStep _step = NewUserGuideStep.None;
	/// <summary>
	/// Step that GoToNextStep switches to. Handlers assign it just before installing GoToNextStep
	/// as the teach UI's finish callback, so the two always change together.
	/// </summary>
	public NewUserGuideStep mTmpStep = NewUserGuideStep.None;
	
	/// <summary>
	/// Values are grouped by phase and are not contiguous. Nothing here does arithmetic on them, so
	/// the order of progression comes only from mTmpStep assignments, direct mStep assignments and
	/// outside callers. None, Lobby_WaitToGetWeapon_1, Lobby_WaitToEquipWeapon_1,
	/// Lobby_WaitToBattle2Step_1 and ALL have no handler in mStateInit, so selecting any of them
	/// just turns the blockade off.
	/// </summary>
	public enum NewUserGuideStep {
		None = 0,
		PlayerName_Step_1 = 1,
		PlayerName_Step_2 = 2,
		SelectMainSoldier = 10,
		SelectMainSoldier_2 = 11,
		
		Lobby_WaitToBattleStep_1 = 12,
		Lobby_WaitToBattleStep_2 = 13,
		Lobby_WaitToBattleStep_3 = 14,
		Lobby_WaitToBattleStep_4 = 15,
		Lobby_WaitToBattleStep_5_1 = 16,
		Lobby_WaitToBattleStep_5_2 = 17,
		Lobby_WaitToBattleStep_6 = 18,
		Lobby_WaitToBattleStep_7 = 19,
		
		WarUI_Teach = 20,
		War_Step_1 = 40,
		War_Step_2 = 41,
		War_Step_3 = 42,
		War_Step_4 = 43,
		War_Step_5 = 44,
		War_Step_6 = 45,
		War_Step_7 = 46,
		RewardStep_1 = 47,
		
		Lobby_Step_Run2_1 = 48,
		Lobby_Step_Run2_2 = 49,
		Lobby_Step_Run2_3 = 50,
		Lobby_Step_Run2_4 = 51,
		Lobby_Step_Run2_5 = 52,
		Lobby_Step_Run2_6 = 53,
		Lobby_Step_Run2_7 = 54,
		Lobby_Step_Run2_8 = 55,
		Lobby_Step_Run2_9 = 56,
		Lobby_Step_Run2_10 = 57,
		War_Step_Run2_1 = 58,
		War_Step_Run2_2 = 59,
		War_Step_Run2_3 = 60,
		War_Step_Run2_4 = 61,
		War_Step_Run2_5 = 62,
		War_Step_Run2_6 = 63,
		
		RewardStep_2 = 64,

		Lobby_Step_Run3_1 = 65,
		Lobby_Step_Run3_2 = 66,
		Lobby_Step_Run3_3 = 67,
		Lobby_Step_Run3_4 = 68,
		Lobby_Step_Run3_5 = 69,
		Lobby_Step_Run3_6 = 70,

		Lobby_Step_Run3_7 = 71,
		Lobby_Step_Run3_8 = 72,

		Lobby_WaitToGetWeapon_1 = 73,
		Lobby_WaitToEquipWeapon_1 = 80,

		Lobby_WaitToBattle2Step_1 = 100,

		ALL = 9999,
	}

	public NewUserGuideStep mStep {
		get {
			return (_step);
		}
		// Every assignment, even of the current value, runs SetUpStep again and so starts that
		// step's coroutine a second time. This setter does not stop the coroutine of the previous
		// step.
		set {
			_step = value;
			SetUpStep();
		}
	}

	public bool bShowWhenSecondWarUI = true;

	/// <summary>
	/// Colliders that frame the open rect. InitializeBlockadeObject creates them inactive, and the
	/// blockade methods re-create any that are null before touching them.
	/// </summary>
	private BoxCollider mBlockadeL = null;
	private BoxCollider mBlockadeR = null;
	private BoxCollider mBlockadeU = null;
	private BoxCollider mBlockadeD = null;

	/// <summary>
	/// Builds the singleton object and, when MGameSys and its 2D anchor exist, parents it there
	/// with a scale of one; otherwise it stays unparented. Order matters here. InitializeOpenAreas
	/// creates mStateInit before mStep = None runs SetUpStep, which reads the dictionary. Because
	/// CreateFuncMap has not run yet, None finds no handler and simply turns the blockade off. The
	/// whole body is skipped if an instance already exists.
	/// </summary>
	public static void InitInstance() {
		
		if (_self == null) {
			GameObject tObj = new GameObject("NewUserGuide");
			_self = tObj.AddComponent<MNewUserGuide>();
			if (MGameSys.Self != null && MGameSys.Self.Anchor2D != null) {
				MGameSys.Self.Anchor2D.AddChild(_self.gameObject);
				_self.LocalScale(new Vector3(1f, 1f, 1f));
			}
			
			_self.InitializeBlockadeObject();
			_self.InitializeOpenAreas();
			_self.mStep = NewUserGuideStep.None;
			
			// Handlers are registered only here, once per instance. Dictionary.Add throws on a
			// duplicate key, so calling CreateFuncMap twice on the same instance would raise an
			// exception.
			CreateFuncMap();

			_self.mIsDuringPlayerName = false;
		}
	}

	/// <summary>
	/// Starts the teach manager's Free coroutine and destroys the guide object; the colliders go
	/// with it as its children. Clearing _self makes the next Self access rebuild everything,
	/// including an empty step map.
	/// </summary>
	public static void FreeInstance() {
		
		if (MNewUserGuide._self != null) {
			MGameSys.DoStartCoroutine(TNewbieTeachMgr.Free());
			UnityEngine.Object.Destroy(_self.gameObject);
			MNewUserGuide._self = null;
		}
	}
	
	// --------------------------
	// Create Prize
	public void CreatePrize( ) {
		// Rebuilds the prize data on every call according to PrizeFlag. Below 2, both entries are
		// filled in full. At 2, entry 0 is rewritten with the single item that entry 1 gets in the
		// first branch, and entry 1's first item count is zeroed. From 3 up, only entry 0's first
		// item count is zeroed. The two-slot array is allocated once and reused, so later branches
		// edit whatever earlier calls left in it.
		if ( PrizeItem == null ) {
			PrizeItem = new TFileBonusPrizeDataC[2];
		}
		
		if ( PrizeFlag < 2 ) {
			// --- Item 1
			PrizeItem[0].ID = 1;
			PrizeItem[0].RKind = 3;
			PrizeItem[0].Num = 2;
			PrizeItem[0].ItemAy = new TFileBonusData[2];
			
			PrizeItem[0].ItemAy[0].TitleID = 235082;
			PrizeItem[0].ItemAy[0].ExplainID = 235083;
			PrizeItem[0].ItemAy[0].RValue = 2;
			PrizeItem[0].ItemAy[0].IKind = 7;
			PrizeItem[0].ItemAy[0].SP = 1;
			// IValue depends on the first soldier ID. Only IDs 9, 1 and 5 are mapped; any other ID
			// leaves the IValue that was already stored.
			if ( GManData.mFirstSoldierID == 9 ) {
				PrizeItem[0].ItemAy[0].IValue = 2419;
			}
			else if ( GManData.mFirstSoldierID == 1 ) {
				PrizeItem[0].ItemAy[0].IValue = 2215;
			}
			else if ( GManData.mFirstSoldierID == 5 ) {
				PrizeItem[0].ItemAy[0].IValue = 2416;
			}
		
			PrizeItem[0].ItemAy[1].TitleID = 235084;
			PrizeItem[0].ItemAy[1].ExplainID = 235085;
			PrizeItem[0].ItemAy[1].RValue = 3;
			PrizeItem[0].ItemAy[1].IKind = 6;
			PrizeItem[0].ItemAy[1].SP = 0;
			// This item's value is the first soldier ID itself, so it follows the player's choice
			// directly.
			PrizeItem[0].ItemAy[1].IValue = GManData.mFirstSoldierID;
			
			// --- Item 2
			PrizeItem[1].ID = 2;
			PrizeItem[1].RKind = 5;
			PrizeItem[1].Num = 1;
			PrizeItem[1].ItemAy = new TFileBonusData[1];
			
			PrizeItem[1].ItemAy[0].TitleID = 235086;
			PrizeItem[1].ItemAy[0].ExplainID = 235087;
			PrizeItem[1].ItemAy[0].RValue = 9002;
			PrizeItem[1].ItemAy[0].IKind = 5;
			PrizeItem[1].ItemAy[0].SP = 0;
			PrizeItem[1].ItemAy[0].IValue = 1; // 跑完三個半人馬給 1 個頭套
			PrizeItem[1].ItemAy[0].MarkID = 245;
		}
		else if ( PrizeFlag == 2 ) {
			// 重新整理後的 PrizeFlag
			PrizeItem[0].ID = 1;
			PrizeItem[0].RKind = 5;
			PrizeItem[0].Num = 1;
			PrizeItem[0].ItemAy = new TFileBonusData[1];
			
			PrizeItem[0].ItemAy[0].TitleID = 235086;
			PrizeItem[0].ItemAy[0].ExplainID = 235087;
			PrizeItem[0].ItemAy[0].RValue = 9002;
			PrizeItem[0].ItemAy[0].IKind = 5;
			PrizeItem[0].ItemAy[0].SP = 0;
			PrizeItem[0].ItemAy[0].IValue = 1; // 跑完三個半人馬給 1 個頭套
			PrizeItem[0].ItemAy[0].MarkID = 245;

			// Entry 1 is not rebuilt in this branch. Only its first item's IValue is changed, and
			// its other fields keep what an earlier call stored.
			PrizeItem[1].ItemAy[0].IValue = 0; // 刷新後給 0 個頭套
		}
		else {
			// With PrizeFlag at 3 or more, only this count changes, and GetPrizeTable then returns
			// entry 0 whatever index it is given.
			PrizeItem[0].ItemAy[0].IValue = 0; // 刷新後給 0 個頭套
		}
	}
	
	/// <summary>
	/// Refreshes the table through CreatePrize before every read. Example: PrizeFlag 1 with idx 1
	/// returns the entry with ID 2, while PrizeFlag 3 returns entry 0 for any idx. With PrizeFlag
	/// below 3, an idx outside 0..1 is out of range for the two-slot array.
	/// </summary>
	public TFileBonusPrizeDataC GetPrizeTable( int idx ) {
		CreatePrize();
		if ( PrizeFlag < 3 ) {
			return( PrizeItem[idx] );
		}
		else {
			return( PrizeItem[0] );
		}
	}
	
	/// <summary>
	/// Signature of every step handler: a parameterless coroutine that SetUpStep starts.
	/// </summary>
	public delegate IEnumerator Func( );
	/// <summary>
	/// Maps each step to a handler bound to the current _self. The delegates keep that instance as
	/// their target, so a rebuilt singleton needs its own registration, which InitInstance
	/// provides.
	/// </summary>
	public static void CreateFuncMap( ) {

		if (_self != null) {
			_self.mStateInit.Add(NewUserGuideStep.PlayerName_Step_1, new Func(_self.WaitForCreatePlayerName_Step_1));
			_self.mStateInit.Add(NewUserGuideStep.PlayerName_Step_2, new Func(_self.WaitForCreatePlayerName_Step_2));
			
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_1, new Func(_self.LobbyWaitToBattleStep1));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_2, new Func(_self.WaitForCkickFightBtn));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_3, new Func(_self.ClickedFightBtn));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_4, new Func(_self.WaitForCkickMissionBtn1));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_5_1, new Func(_self.WaitForFriendHelp1));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_5_2, new Func(_self.WaitForFriendHelp2));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_6, new Func(_self.WaitForSoldierInfo));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_WaitToBattleStep_7, new Func(_self.WaitForWarConfirm));

			_self.mStateInit.Add(NewUserGuideStep.SelectMainSoldier, new Func(_self.WaitforSelectMainSoldier));
			_self.mStateInit.Add(NewUserGuideStep.SelectMainSoldier_2, new Func(_self.SelectMainSoldierSucceed));
			
			_self.mStateInit.Add(NewUserGuideStep.WarUI_Teach, new Func(_self.WarUITeach));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_1, new Func(_self.WarStep1));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_2, new Func(_self.WarStep2));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_3, new Func(_self.WarStep3));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_4, new Func(_self.WarStep4));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_5, new Func(_self.WarStep5));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_6, new Func(_self.WarStep6));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_7, new Func(_self.WarStep7));
			_self.mStateInit.Add(NewUserGuideStep.RewardStep_1, new Func(_self.RewardStep1));
			
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_1, new Func(_self.LobbyStep_R2_1));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_2, new Func(_self.LobbyStep_R2_2));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_3, new Func(_self.LobbyStep_R2_3));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_4, new Func(_self.LobbyStep_R2_4));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_5, new Func(_self.LobbyStep_R2_5));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_6, new Func(_self.LobbyStep_R2_6));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_7, new Func(_self.LobbyStep_R2_7));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_8, new Func(_self.LobbyStep_R2_8));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_9, new Func(_self.LobbyStep_R2_9));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run2_10, new Func(_self.LobbyStep_R2_10));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_Run2_1, new Func(_self.WarStep_Run2_1));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_Run2_2, new Func(_self.WarStep_Run2_2));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_Run2_3, new Func(_self.WarStep_Run2_3));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_Run2_4, new Func(_self.WarStep_Run2_4));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_Run2_5, new Func(_self.WarStep_Run2_5));
			_self.mStateInit.Add(NewUserGuideStep.War_Step_Run2_6, new Func(_self.WarStep_Run2_6));
			
			_self.mStateInit.Add(NewUserGuideStep.RewardStep_2, new Func(_self.RewardStep2));			

			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_1, new Func(_self.LobbyStep_Run3_1));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_2, new Func(_self.LobbyStep_Run3_2));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_3, new Func(_self.LobbyStep_Run3_3));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_4, new Func(_self.LobbyStep_Run3_4));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_5, new Func(_self.LobbyStep_Run3_5));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_6, new Func(_self.LobbyStep_Run3_6));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_7, new Func(_self.LobbyStep_Run3_7));
			_self.mStateInit.Add(NewUserGuideStep.Lobby_Step_Run3_8, new Func(_self.LobbyStep_Run3_8));
		}	
	}

	/// <summary>
	/// Initialises the teach data tables and then TNewbieTeachMgr itself. Each coroutine is yielded
	/// before the next one starts, and the manager comes last after its tables. Once
	/// TNewbieTeachMgr.Self is set, the whole block is skipped and the iterator ends at once.
	/// </summary>
	public static IEnumerator CreateTeachUI() {
		
		// Init Teach UI
		if (TNewbieTeachMgr.Self == null) {
			yield return MGameSys.DoStartCoroutine(TFacceEmotionStrData.Init());
			yield return MGameSys.DoStartCoroutine(TFileMonster.Init());
			yield return MGameSys.DoStartCoroutine(TWeapPos.Init());
			yield return MGameSys.DoStartCoroutine(TFaceTimeData.Init());
			yield return MGameSys.DoStartCoroutine(TActFaceData.Init());
			yield return MGameSys.DoStartCoroutine(TFileFormation.Init());
			yield return MGameSys.DoStartCoroutine(TAnimEvent.Init());
			yield return MGameSys.DoStartCoroutine( TNewbieTeachMgr.Init() );
		}
	}
	
	/// <summary>
	/// Every handler calls this before touching TNewbieTeachMgr.Self.mUI. The lines that follow it
	/// dereference that object without a null check.
	/// </summary>
	public static IEnumerator CheckTeachUIEnable() {
		yield return MGameSys.DoStartCoroutine(CreateTeachUI());
	}
	
	/// <summary>
	/// Runs ShowTeach using whatever mask, finger, teacher, position and text settings the caller
	/// assigned beforehand. Handlers set OnTeachFinish and bUnShowWhenFinish only after this
	/// coroutine has been yielded.
	/// </summary>
	public static IEnumerator ShowTeachUI() {
		yield return MGameSys.DoStartCoroutine(TNewbieTeachMgr.Self.mUI.ShowTeach());
	}

	/// <summary>
	/// Makes sure the manager exists, which may mean loading its tables first, then hides the teach
	/// UI without its animation.
	/// </summary>
	IEnumerator _HideTeachUI() {
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
	}

	/// <summary>
	/// Starts _HideTeachUI on MGameSys and returns at once. The teach UI may therefore be hidden
	/// only after this call has returned.
	/// </summary>
	public void HideTeachUI() {
		MGameSys.DoStartCoroutine(_HideTeachUI());
	}

	void Awake(){
	}

	// Update is called once per frame
	void Update() {
	}

	/// <summary>
	/// Uses a zero-size rect at the origin, so all four boxes meet at (0,0). The left box spans x
	/// -1000..0 and y -500..500, the up box spans y 0..1000 and x -500..500, and so on, leaving no
	/// gap between them.
	/// </summary>
	public void MarkFullScreen() {
		Rect tRect = new Rect( 0,0,0,0 );
		SetUpBlockade( tRect );
		SwitchBlockade(true);
	}

	/// <summary>
	/// Frames mMarkRect, so callers must assign that field first. Every handler here does so on the
	/// same line.
	/// </summary>
	public void MarkArea() {
		SetUpBlockade(mMarkRect);
		SwitchBlockade(true);
	}

	public void DeMarkArea() {
		SwitchBlockade(false);
	}
	
	/// <summary>
	/// Starts the registered coroutine for the current step on MGameSys rather than on this object.
	/// An unregistered step only switches the blockade off and leaves the teach UI as it was.
	/// </summary>
	void SetUpStep () {
		
		if(mStateInit.ContainsKey(_step)) {
			MGameSys.DoStartCoroutine(mStateInit[_step]());
		}
		else {
			SwitchBlockade(false);
		}
	}

	/// <summary>
	/// Activates or deactivates all four colliders together, re-creating any missing one first.
	/// InitializeBlockadeObject builds every missing box in one call, so after the first check the
	/// other three already exist unless one was destroyed in between.
	/// </summary>
	public void SwitchBlockade(bool iSwitch) {

		// Left
		if (mBlockadeL == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeL.gameObject.SetActive(iSwitch);
		
		// Right
		if (mBlockadeR == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeR.gameObject.SetActive(iSwitch);
		
		// Up
		if (mBlockadeU == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeU.gameObject.SetActive(iSwitch);
		
		// Down
		if (mBlockadeD == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeD.gameObject.SetActive(iSwitch);
	}
	
	/// <summary>
	/// Moves the boxes so their inner faces trace the rect; activation is not changed. Example with
	/// Rect(-315, -475, 120, 90): xMin -315, xMax -195, yMin -475, yMax -385. The left centre is
	/// then at x -815 (spanning -1315..-315), right at 305 (-195..805), up at y 115 (-385..615) and
	/// down at -975 (-1475..-475). Left and right stay centred on y 0, and up and down on x 0, so
	/// each box covers only ±500 on its other axis.
	/// </summary>
	void SetUpBlockade (Rect iOpenArea) {
		
		// Left
		if (mBlockadeL == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeL.center = new Vector3(iOpenArea.xMin - 0.5f * BlockadeWidth, 0f, 0f);
		
		// Right
		if (mBlockadeR == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeR.center = new Vector3(iOpenArea.xMax + 0.5f * BlockadeWidth, 0f, 0f);
		
		// Up
		if (mBlockadeU == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeU.center = new Vector3(0f, iOpenArea.yMax + 0.5f * BlockadeHeight, 0f);
		
		// Down
		if (mBlockadeD == null) {
			InitializeBlockadeObject();	
		}
		mBlockadeD.center = new Vector3(0f, iOpenArea.yMin - 0.5f * BlockadeHeight, 0f);
		
	}

	/// <summary>
	/// For each missing side only, creates a child object at the guide's local origin with a
	/// 1000-unit cube collider. The child is left inactive, so nothing is covered until
	/// SwitchBlockade(true) runs.
	/// </summary>
	void InitializeBlockadeObject() {
		
		GameObject tObject;
		
		if (mBlockadeL == null) {
			tObject = new GameObject("BlocadeL");
			tObject.transform.parent = transform;
			tObject.transform.localPosition = Vector3.zero;
			tObject.transform.localScale = Vector3.one;
			mBlockadeL = tObject.AddComponent<BoxCollider>();
			mBlockadeL.size = new Vector3(BlockadeWidth, BlockadeHeight, BlockadeDepth);
			tObject.SetActive(false);
		}
		
		if (mBlockadeR == null) {
			tObject = new GameObject("BlocadeR");
			tObject.transform.parent = transform;
			tObject.transform.localPosition = Vector3.zero;
			tObject.transform.localScale = Vector3.one;
			mBlockadeR = tObject.AddComponent<BoxCollider>();
			mBlockadeR.size = new Vector3(BlockadeWidth, BlockadeHeight, BlockadeDepth);
			tObject.SetActive(false);
		}
		
		if (mBlockadeU == null) {
			tObject = new GameObject("BlocadeU");
			tObject.transform.parent = transform;
			tObject.transform.localPosition = Vector3.zero;
			tObject.transform.localScale = Vector3.one;
			mBlockadeU = tObject.AddComponent<BoxCollider>();
			mBlockadeU.size = new Vector3(BlockadeWidth, BlockadeHeight, BlockadeDepth);
			tObject.SetActive(false);
		}

		if (mBlockadeD == null) {
			tObject = new GameObject("BlocadeD");
			tObject.transform.parent = transform;
			tObject.transform.localPosition = Vector3.zero;
			tObject.transform.localScale = Vector3.one;
			mBlockadeD = tObject.AddComponent<BoxCollider>();
			mBlockadeD.size = new Vector3(BlockadeWidth, BlockadeHeight, BlockadeDepth);
			tObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Map from step to handler. InitializeOpenAreas creates it and CreateFuncMap fills it. It
	/// stays null until InitInstance runs, and SetUpStep assumes it exists.
	/// </summary>
	Dictionary<NewUserGuideStep, Func> mStateInit;
	
	void InitializeOpenAreas() {
		
		mStateInit	= new Dictionary<NewUserGuideStep, Func>();
	}
	
	/// <summary>
	/// Open area for the next MarkArea call, in the colliders' local space. Each handler overwrites
	/// it before marking.
	/// </summary>
	public Rect mMarkRect;
	
	/// <summary>
	/// Selects which prize layout CreatePrize builds and which entry GetPrizeTable returns: below
	/// 2, exactly 2, or 3 and above. LobbyStep_R2_2 also reads it. Nothing in this class changes
	/// it.
	/// </summary>
	public int PrizeFlag = 0;
	
	/// <summary>
	/// Finish callback for WaitForCreatePlayerName_Step_1. It starts the login UI's player build
	/// coroutine.
	/// </summary>
	public void OpenPlayerName () {
		MGameSys.DoStartCoroutine(TLoginManager.Self.mUI.CreatPlayerBuild());
	}
	
	public void OpenSelectBtn () {
		TCreatPlayerManager.Self.mPlayerNameUI.PlayerNameToSelectBtn();
	}

	/// <summary>
	/// Runs its steps in order, each yielded before the next starts: open the connection UI,
	/// initialise NPCs, free the clear-reward manager, finish the map change, free bundles and
	/// unload unused assets. The marquee is enlarged only if the main UI exists, is active, and the
	/// receive flag is set.
	/// </summary>
	public IEnumerator GameToLobbyContinue () {
		TConnectManager.Self.Open( true, 2);
		yield return MGameSys.DoStartCoroutine(MNpcManager.Init());
		yield return MGameSys.DoStartCoroutine( TClearRewardManager.Free() );
		yield return MGameSys.DoStartCoroutine( MMapChanSys.Self.GameToLobbyFinish() );
		yield return MGameSys.DoStartCoroutine( GAssetDLoad.FreeBundle() );
		yield return Resources.UnloadUnusedAssets();
		if ( TMainUIManger.Self != null && TMainUIManger.Self.mUI != null && TMainUIManger.Self.mUI.gameObject.activeSelf && GManData.bRecieveMsg ) {
			TMainUIManger.Self.mUI.MarqueeDoubleSize();
		}
	}
	
	/// <summary>
	/// Finish callback for both reward steps. It clears the reward UI's newbie flag.
	/// </summary>
	public void RewardUIContinue () {
		TClearRewardManager.Self.mUI.bShowNewbieUI = false;
	}

	/// <summary>
	/// Finish callback that switches to mTmpStep, which runs that step's handler through the mStep
	/// setter. Chains built this way are Lobby_WaitToBattleStep_1→_2, _5_1→_5_2, War_Step_1→_2→_3,
	/// War_Step_6→_7, War_Step_Run2_1→_2, War_Step_Run2_3→_4, Lobby_Step_Run3_4→_5 and
	/// Lobby_Step_Run3_6→_7.
	/// </summary>
	public void GoToNextStep() {
		mStep = mTmpStep;

	}
	
	#region 滑塊拖曳
	/// <summary>
	/// Puzzle-drag state that every SetPuzzleDrag_N resets: the position within PuzzleTravel, the
	/// path length and a done flag. This class only resets the values; it never advances them.
	/// </summary>
	public int NowPuzzleTravelStep = 0;
	public int TravelStepLen = 0;
	public bool bTravelFinish = false;
	/// <summary>
	/// Active path. It refers to one of the PuzzleTravelAyN arrays rather than a copy, so writing
	/// into it changes that array.
	/// </summary>
	public sRange[] PuzzleTravel;
	
	/// <summary>
	/// In every path here, each pair (a, b) matches a button its setter enables, at index a + 6 *
	/// (b - 5). For this path, (5,5) gives 5 and (4,5) gives 4. Keep a path and its enabled buttons
	/// in step when editing either.
	/// </summary>
	public sRange[] PuzzleTravelAy1 = new sRange[] {
		new sRange( 5, 5 ),
		new sRange( 4, 5 ),
	};
	/// <summary>
	/// Hides every element button, shows only the buttons on this path, and starts travel at the
	/// path's first entry.
	/// </summary>
	public void SetPuzzleDrag_1() {
		foreach (PuzzleEleBtn d in Puzzle.Self.mEleBtn) {
			d.gameObject.SetActive(false);
		}
		
		Puzzle.Self.mEleBtn[4].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[5].gameObject.SetActive(true);
		
		bTravelFinish = false;
		NowPuzzleTravelStep	= 0;
		TravelStepLen = PuzzleTravelAy1.Length;
		PuzzleTravel	= PuzzleTravelAy1;
	}
	
	/// <summary>
	/// (1,6) gives 7, (1,7) gives 13 and (0,7) gives 12, which are the buttons SetPuzzleDrag_2
	/// enables.
	/// </summary>
	public sRange[] PuzzleTravelAy2 = new sRange[] {
		new sRange( 1, 6 ),
		new sRange( 1, 7 ),
		new sRange( 0, 7 ),
	};
	/// <summary>
	/// Same pattern as SetPuzzleDrag_1. The fixed indexes require mEleBtn to hold at least 14
	/// buttons.
	/// </summary>
	public void SetPuzzleDrag_2() {
		foreach (PuzzleEleBtn d in Puzzle.Self.mEleBtn) {
			d.gameObject.SetActive(false);
		}
		
		Puzzle.Self.mEleBtn[7].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[12].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[13].gameObject.SetActive(true);

		bTravelFinish = false;
		NowPuzzleTravelStep	= 0;
		TravelStepLen = PuzzleTravelAy2.Length;
		PuzzleTravel	= PuzzleTravelAy2;
	}

	/// <summary>
	/// (1,9) gives 1 + 6 * 4 = 25, then 26, 20, 14 and 15, matching SetPuzzleDrag_3.
	/// </summary>
	public sRange[] PuzzleTravelAy3 = new sRange[] {
		new sRange( 1, 9 ),
		new sRange( 2, 9 ),
		new sRange( 2, 8 ),
		new sRange( 2, 7 ),
		new sRange( 3, 7 ),
	};
	/// <summary>
	/// Same pattern. Index 26 requires at least 27 buttons.
	/// </summary>
	public void SetPuzzleDrag_3( ) {
		foreach (PuzzleEleBtn d in Puzzle.Self.mEleBtn) {
			d.gameObject.SetActive(false);
		}
		
		Puzzle.Self.mEleBtn[25].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[26].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[20].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[14].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[15].gameObject.SetActive(true);
		
		bTravelFinish = false;
		NowPuzzleTravelStep	= 0;
		TravelStepLen = PuzzleTravelAy3.Length;
		PuzzleTravel	= PuzzleTravelAy3;
	}

	/// <summary>
	/// (5,8) gives 23 through (2,5) gives 2: seven entries matching the seven buttons
	/// SetPuzzleDrag_4 enables.
	/// </summary>
	public sRange[] PuzzleTravelAy4 = new sRange[] {
		new sRange( 5, 8 ),
		new sRange( 4, 8 ),
		new sRange( 3, 8 ),
		new sRange( 3, 7 ),
		new sRange( 3, 6 ),
		new sRange( 3, 5 ),
		new sRange( 2, 5 ),
	};
	/// <summary>
	/// Same pattern. Index 23 requires at least 24 buttons.
	/// </summary>
	public void SetPuzzleDrag_4( ) {
		foreach (PuzzleEleBtn d in Puzzle.Self.mEleBtn) {
			d.gameObject.SetActive(false);
		}
		
		Puzzle.Self.mEleBtn[23].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[22].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[21].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[15].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[9].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[3].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[2].gameObject.SetActive(true);
		
		bTravelFinish = false;
		NowPuzzleTravelStep	= 0;
		TravelStepLen = PuzzleTravelAy4.Length;
		PuzzleTravel	= PuzzleTravelAy4;
	}
	
	/// <summary>
	/// (2,8) gives 20 and (1,8) gives 19.
	/// </summary>
	public sRange[] PuzzleTravelAy5 = new sRange[] {
		new sRange( 2, 8 ),
		new sRange( 1, 8 ),
	};
	public void SetPuzzleDrag_5( ) {
		foreach (PuzzleEleBtn d in Puzzle.Self.mEleBtn) {
			d.gameObject.SetActive(false);
		}
		
		Puzzle.Self.mEleBtn[20].gameObject.SetActive(true);
		Puzzle.Self.mEleBtn[19].gameObject.SetActive(true);
		
		bTravelFinish = false;
		NowPuzzleTravelStep	= 0;
		TravelStepLen = PuzzleTravelAy5.Length;
		PuzzleTravel	= PuzzleTravelAy5;
	}

	#endregion

	#region 狀態不同時執行的動作
	
	/// <summary>
	/// Shows the opening teacher text with the full mask, then makes OpenPlayerName the finish
	/// callback, with the UI hiding itself without animation. mUI.mStep is not assigned, so the
	/// text step is whatever the UI already holds.
	/// </summary>
	IEnumerator WaitForCreatePlayerName_Step_1() {
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish = new MNewbieTeachUI.FinishFunc(OpenPlayerName);
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish = true;
		
		TNewbieTeachMgr.Self.mUI.bUnShowAnimUse	= false;
	}
	
	/// <summary>
	/// Closes the name UI and returns to the title before the teach UI loads, then shows the
	/// PlayerName_Step_2 text. Finishing it calls OpenSelectBtn.
	/// </summary>
	IEnumerator WaitForCreatePlayerName_Step_2() {
		
		TCreatPlayerManager.Self.mPlayerNameUI.UnShow();
		TLoginManager.Self.mUI.ReturnTitle(null, null);
		
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-15f, -280f, -700f);

		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.PlayerName_Step_2;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(OpenSelectBtn);
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= true;
		
		TNewbieTeachMgr.Self.mUI.bUnShowAnimUse		= false;
	}
	
	/// <summary>
	/// Shows the soldier-selection hint with no finish callback, so the step holds until other code
	/// sets mStep. The title's back button is hidden only after the hint has been shown.
	/// </summary>
	IEnumerator WaitforSelectMainSoldier() {

		TCreatPlayerManager.Self.mPlayerNameUI.UnShow();
		
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-15f, 313f, -702f);

		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.SelectMainSoldier;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		
		TNewbieTeachMgr.Self.mUI.bUnShowAnimUse		= false;
		
		TLoginManager.Self.mUI.FindChild("Title/BackBtn").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides the teach UI without animation once a main soldier has been chosen. The final yield
	/// only adds one more resume.
	/// </summary>
	IEnumerator SelectMainSoldierSucceed() {
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());	
		TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
		
		yield return true;
	}
	
	/// <summary>
	/// Blocks the whole screen and shows the first battle-wait text with a mask but no finger. It
	/// then arms GoToNextStep to move to Lobby_WaitToBattleStep_2.
	/// </summary>
	IEnumerator LobbyWaitToBattleStep1() {
		
		// The blockade is set up before the yield on CheckTeachUIEnable, so the colliders are
		// active even while the teach tables load. Most handlers follow this order.
		MarkFullScreen();
		
		// Hides the lobby map's Plane child. Several lobby handlers repeat this, and nothing in
		// this class turns it back on.
		MLobbyMap.Self.mMapObj.FindChild("Plane").gameObject.SetActive(false);
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= false;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-187f , -4f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(3060f, 2696f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_WaitToBattleStep_1;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		mTmpStep = NewUserGuideStep.Lobby_WaitToBattleStep_2;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		
		TNewbieTeachMgr.Self.mUI.bUnShowAnimUse		= false;
	}

	/// <summary>
	/// Opens only the 120×90 rect at (-315, -475) and points a downward finger at it. There is no
	/// finish callback, so another caller must advance the step.
	/// </summary>
	IEnumerator WaitForCkickFightBtn() {
		
		MLobbyMap.Self.mMapObj.FindChild("Plane").gameObject.SetActive(false);
		
		mMarkRect = new Rect( -315+0 , -475+0 , 120f , 90f ); MarkArea();

		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos(new Vector3(-236.85f, -558.2f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-250.07f , -425.8f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_WaitToBattleStep_2;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		
		TNewbieTeachMgr.Self.mUI.bUnShowAnimUse		= false;
	}
	
	/// <summary>
	/// Only hides the teach UI. The blockade set by the previous step stays as it was.
	/// </summary>
	IEnumerator ClickedFightBtn() {
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());	
		TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
	}
	
	/// <summary>
	/// Hides the teacher and shows only the finger and mask over a 610×100 band. Settings not
	/// assigned here, such as mShowPos, keep their previous values, because every handler writes to
	/// the same mUI object.
	/// </summary>
	IEnumerator WaitForCkickMissionBtn1() {
		
		mMarkRect = new Rect( -304 , 103+0 , 610f , 100f ); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(267.8f, -74.1f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 158f , -200f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2638f, 2153f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Full-screen blockade and mask for the friend-help text. Finishing it advances to
	/// Lobby_WaitToBattleStep_5_2.
	/// </summary>
	IEnumerator WaitForFriendHelp1() {
		
		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bMaskFullScreen	= true;
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_WaitToBattleStep_3;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-5f, -168f, -703f);
		
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		
		mTmpStep = NewUserGuideStep.Lobby_WaitToBattleStep_5_2;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	/// <summary>
	/// Like WaitForCkickMissionBtn1, but the band is 117 tall and the finger and mask sit higher.
	/// </summary>
	IEnumerator WaitForFriendHelp2() {
		
		mMarkRect = new Rect( -304 , 103+0 , 610f , 117f ); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(263.26f, 332.9f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 167f , -200f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2646f, 2146f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-5f, -168f, -703f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Sets no mask position, scale or visibility, so the mask keeps the values from the previous
	/// step.
	/// </summary>
	IEnumerator WaitForSoldierInfo() {
		
		mMarkRect = new Rect(23+0f, -206+0f, 200f, 90f); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(257.3f, -8.3f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Opens a 230×100 rect with a left-pointing finger and its own mask placement. Advancing is
	/// left to other code.
	/// </summary>
	IEnumerator WaitForWarConfirm() {
		
		mMarkRect = new Rect(-124+0f, -454+0f, 230f, 100f); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(160.07f, -241.9f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-4f , -403f , -400f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2266f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());

		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Advances without user input. It creates and fills the small talk frame before ShowTeachUI so
	/// the frame is in place when the teach UI appears. After showing, it waits 5 seconds, frees
	/// the frame and switches to War_Step_1 itself.
	/// </summary>
	IEnumerator WarUITeach() {
		
		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 287f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2662f, 2484f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;

		yield return MGameSys.DoStartCoroutine(TNewbieTeachMgr.Self.mUI.CreateSmallTalkFrame());
		yield return MGameSys.DoStartCoroutine(TNewbieTeachMgr.Self.mUI.SetSmallTalkFrame());
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;

		yield return new WaitForSeconds(5f);

		yield return MGameSys.DoStartCoroutine(TNewbieTeachMgr.Self.mUI.FreeSmallTalkFrame());

		mStep = MNewUserGuide.NewUserGuideStep.War_Step_1;
	}
	
	/// <summary>
	/// War_Step_1 and War_Step_2 share one mask and teacher position. They differ only in their
	/// text and in the next step they arm.
	/// </summary>
	IEnumerator WarStep1() {
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 287f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2662f, 2484f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_1;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		mTmpStep = NewUserGuideStep.War_Step_2;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	IEnumerator WarStep2() {
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 287f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2662f, 2484f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_2;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		mTmpStep = NewUserGuideStep.War_Step_3;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	/// <summary>
	/// Opens the 645×534 board area, loads drag path 1 and shows ShowAllowIdx 1 at mAllowPos
	/// without the teacher. WarStepTmp is increased only after ShowTeachUI has been yielded.
	/// </summary>
	IEnumerator WarStep3() {
		
		mMarkRect = new Rect(-324+0f, -477+0f, 645, 534); MarkArea();
		
		SetPuzzleDrag_1();
		
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.ShowAllowIdx		= 1;
		TNewbieTeachMgr.Self.mUI.mAllowPos			= new Vector3(240.9506f, 151.1847f, 0f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		
		WarStepTmp++;
	}
	
	/// <summary>
	/// Opens a 112×143 rect near the top with a downward finger and the War_Step_3 text. Advancing
	/// is left to other code.
	/// </summary>
	IEnumerator WarStep4() {
		
		mMarkRect = new Rect(-55+0f, 216+0f, 112, 143); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(24.1f, 561.3f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 280f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2182f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_3;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Same board area as WarStep3, with drag path 2 and ShowAllowIdx 2. It also increases
	/// WarStepTmp.
	/// </summary>
	IEnumerator WarStep5() {
		
		mMarkRect = new Rect(-324+0f, -477+0f, 645, 534); MarkArea();
		
		SetPuzzleDrag_2();
		
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.ShowAllowIdx		= 2;
		TNewbieTeachMgr.Self.mUI.mAllowPos			= new Vector3(-184.2563f, -23.6226f, 0f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		WarStepTmp++;
	}
	
	/// <summary>
	/// Full-screen blockade with the War_Step_4 text. Finishing it advances to War_Step_7.
	/// </summary>
	IEnumerator WarStep6() {

		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 287f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2662f, 2484f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_4;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		mTmpStep = NewUserGuideStep.War_Step_7;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	/// <summary>
	/// Same board area with drag path 3 and ShowAllowIdx 3. This is the third increase of
	/// WarStepTmp in the first war phase.
	/// </summary>
	IEnumerator WarStep7() {
		
		mMarkRect = new Rect(-324+0f, -477+0f, 645, 534); MarkArea();
		
		SetPuzzleDrag_3();
		
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.ShowAllowIdx		= 3;
		TNewbieTeachMgr.Self.mUI.mAllowPos			= new Vector3(-18.89808f, -165.3583f, 0f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		WarStepTmp++;
	}

	/// <summary>
	/// Full-screen mask with the Reward1 text. The UI hides itself on finish, and RewardUIContinue
	/// then clears the reward UI's newbie flag.
	/// </summary>
	IEnumerator RewardStep1() {

		yield return MGameSys.DoStartCoroutine( CheckTeachUIEnable() );
		
		TNewbieTeachMgr.Self.mUI.bMaskFullScreen	= true;
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Reward1;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);

		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine( ShowTeachUI() );
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= true;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc( RewardUIContinue );
	}
	
	/// <summary>
	/// Opens a 91×118 rect with an upward finger and no teacher. No text step is assigned, so
	/// mUI.mStep keeps its previous value.
	/// </summary>
	IEnumerator LobbyStep_R2_1() {
		
		mMarkRect = new Rect(95f, 207+0f, 91, 118); MarkArea();
		
		MLobbyMap.Self.mMapObj.FindChild("Plane").gameObject.SetActive(false);
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerUp;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(152.7f, -61f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-187f , -4f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(3060f, 2696f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	IEnumerator LobbyStep_R2_2() {
		
		mMarkRect = new Rect(-304 , 103+7f , 610f , 100f ); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(248.45f, 36.73f, 0f));
		
		// Chooses between two mask layouts. Only WarStepTmp above 3 together with PrizeFlag
		// exactly 2 gives y 168 and height scale 2144; anything else gives y 99 and 2302. For
		// example, WarStepTmp 3 with PrizeFlag 2 takes the else branch.
		if ( WarStepTmp > 3 && PrizeFlag == 2 ){
			TNewbieTeachMgr.Self.mUI.mMaskPos		= new Vector3(-187f, 168f, -100f);
			TNewbieTeachMgr.Self.mUI.mMaskScale		= new Vector3(3060f, 2144f, 1f);
		} else {
			TNewbieTeachMgr.Self.mUI.mMaskPos		= new Vector3(-187f , 99f , -100f );
			TNewbieTeachMgr.Self.mUI.mMaskScale		= new Vector3(3060f, 2302f, 1f);
		}
		
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}

	/// <summary>
	/// Advances without user input. It shows the hint, waits 1.5 seconds, sends the main UI back to
	/// the lobby, and then switches to Lobby_Step_Run2_4 itself.
	/// </summary>
	IEnumerator LobbyStep_R2_3() {
		
		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-187 , 99 , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(3060f, 2302f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		yield return new WaitForSeconds(1.5f);
		
		TMainUIManger.Self.mUI.ToLobby();

		mStep = NewUserGuideStep.Lobby_Step_Run2_4;
	}
	
	/// <summary>
	/// Same lobby-button rect, finger and mask as LobbyStep_Run3_1. It differs only in the
	/// Lobby_Step_Run2_1 text.
	/// </summary>
	IEnumerator LobbyStep_R2_4() {
		
		mMarkRect = new Rect(-177+0f, -472+0f, 107, 87); MarkArea();
		
		MLobbyMap.Self.mMapObj.FindChild("Plane").gameObject.SetActive(false);
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-108.9f, -563f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-123.6f , -425.8f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_Step_Run2_1;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
	}
	
	/// <summary>
	/// Opens a 598×107 band with a left-pointing finger. Advancing is left to other code.
	/// </summary>
	IEnumerator LobbyStep_R2_5() {
		
		mMarkRect = new Rect(-299+0f, -147+0f, 598, 107); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(271.1f, -320.8f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , -94f , -200f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2646f, 2146f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;

		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Opens a 97×99 rect at the upper left with a downward finger.
	/// </summary>
	IEnumerator LobbyStep_R2_6() {
		
		mMarkRect = new Rect(-292+0f, 127+0f, 97, 99); MarkArea();

		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-227.4f, 45.4f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-240f , 176f , -200f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2146f, 2146f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	IEnumerator LobbyStep_R2_7() {
		
		// With WarStepTmp at most 3, the open rect starts at x -158; otherwise it starts at -283,
		// 125 further left. The finger (26.9 to -101.9) and mask (-101 to -226) shift left with
		// it.
		if ( WarStepTmp <= 3 ) {
			mMarkRect = new Rect(-158 , -80+0f, 115, 63); MarkArea();
		} else {
			mMarkRect = new Rect(-283 , -80+0f, 115, 63); MarkArea();
		}
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		if ( WarStepTmp <= 3 ) {
			TNewbieTeachMgr.Self.mUI.SetFingerPos	(new Vector3(26.9f, -274.4f, 0f));
			TNewbieTeachMgr.Self.mUI.mMaskPos		= new Vector3(-101f , -47f , -200f );
		} else {
			TNewbieTeachMgr.Self.mUI.SetFingerPos	(new Vector3(-101.9f, -274.4f, 0f));
			TNewbieTeachMgr.Self.mUI.mMaskPos		= new Vector3(-226f , -47f , -200f );	
		}
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2155f, 2130f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Opens a 102×108 rect near the centre with a downward finger.
	/// </summary>
	IEnumerator LobbyStep_R2_8() {
		
		mMarkRect = new Rect(-49+0f, 73+0f, 102, 108); MarkArea();

		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(19.7f, 8.2f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(4f , 114f , -200f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2140f, 2190f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}

	/// <summary>
	/// Opens a 101×101 rect at the upper left with a downward finger.
	/// </summary>
	IEnumerator LobbyStep_R2_9() {
		
		mMarkRect = new Rect(-179+0f, 137+0f, 101, 101); MarkArea();

		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-109.9f, 62.5f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-129f , 185f , -200f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2146f, 2146f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Opens the same fight-button rect as WaitForCkickFightBtn. Before showing the
	/// Lobby_Step_Run2_2 text, it writes the first equip slot of the player's first item.
	/// </summary>
	IEnumerator LobbyStep_R2_10() {
		
		mMarkRect = new Rect(-315+0 , -475+0 , 120 , 90 ); MarkArea();
		
		GManData.mPlayer.ItemAy[0].EquipAy[0] = 1; // manual adding!!!
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new	Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-231.14f, -556.7f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-250.07f , -425.8f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;

		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_Step_Run2_2;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.bUnShowAnimUse		= false;
	}
	
	/// <summary>
	/// Full-screen War_Step_Run2_1 text. Finishing it moves to War_Step_Run2_2.
	/// </summary>
	IEnumerator WarStep_Run2_1() {
		
		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 287f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2662f, 2484f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_Run2_1;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		mTmpStep = NewUserGuideStep.War_Step_Run2_2;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	/// <summary>
	/// Loads the seven-entry drag path 4 with ShowAllowIdx 0, then increases WarStepTmp after the
	/// hint is shown.
	/// </summary>
	IEnumerator WarStep_Run2_2() {
		
		mMarkRect = new Rect(-324+0f, -477+0f, 645, 534); MarkArea();
		
		SetPuzzleDrag_4();
		
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		TNewbieTeachMgr.Self.mUI.ShowAllowIdx		= 0;
		TNewbieTeachMgr.Self.mUI.mAllowPos			= new Vector3(121.672f, 0f, 0f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		WarStepTmp++;
	}
	
	/// <summary>
	/// Full-screen War_Step_Run2_2 text. Finishing it moves to War_Step_Run2_4.
	/// </summary>
	IEnumerator WarStep_Run2_3() {

		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(0f , 287f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2662f, 2484f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_Run2_2;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		mTmpStep = NewUserGuideStep.War_Step_Run2_4;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	/// <summary>
	/// Loads drag path 5 and sets the first pet button's mSkillRound to 1 before the hint appears.
	/// It also increases WarStepTmp.
	/// </summary>
	IEnumerator WarStep_Run2_4() {
		
		mMarkRect = new Rect(-324+0f, -477+0f, 645, 534); MarkArea();
		
		SetPuzzleDrag_5();
		Puzzle.Self.mPetBtn[ 0 ].mSkillRound = 1;
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.ShowAllowIdx		= 1;
		TNewbieTeachMgr.Self.mUI.mAllowPos			= new Vector3(-77.26855f, -173.274f, 0f);
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		WarStepTmp++;
	}
	
	/// <summary>
	/// Opens a 105×105 rect at the board's upper left with a downward finger and the
	/// War_Step_Run2_3 text.
	/// </summary>
	IEnumerator WarStep_Run2_5() {

		mMarkRect = new Rect(-324+0f, 77+0f, 105, 105); MarkArea();

		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-266f , 127f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2125f, 2124f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-239f, 373.2f, 0f));
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.War_Step_Run2_3;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);

		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Opens a 130×70 rect with a left-pointing finger and no teacher. Advancing is left to other
	/// code.
	/// </summary>
	IEnumerator WarStep_Run2_6() {
		
		mMarkRect = new Rect(9+0f, -135+0f, 130, 70); MarkArea();

		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(8f , -15f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2125f, 2124f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(230.6f, 53.12526f, 0f));
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}

	/// <summary>
	/// Like RewardStep1 but with the Reward2 text. After arming the callback, it also writes the
	/// player's NFID.
	/// </summary>
	IEnumerator RewardStep2() {

		yield return MGameSys.DoStartCoroutine( CheckTeachUIEnable() );
		
		TNewbieTeachMgr.Self.mUI.bMaskFullScreen	= true;
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Reward2;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-20f, -153f, -699f);

		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= true;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(RewardUIContinue);
		
		GManData.mPlayer.NFID = 9003;
	}
	
	/// <summary>
	/// Fills player item slot 6 with the first soldier at level 1 before the hint is shown. Soldier
	/// 1, 5 or 9 gets one EMK mark bit set (0, 4 or 7) and FWP set to 1, 5 or 8; any other ID
	/// leaves EMK and FWP unchanged. mItemDataChanged is then set to true.
	/// </summary>
	IEnumerator LobbyStep_Run3_1() {
		
		mMarkRect = new Rect(-177+0f, -472+0f, 107, 87); MarkArea();
		
		GManData.mPlayer.ItemAy[6].ID = GManData.mFirstSoldierID;
		GManData.mPlayer.ItemAy[6].Lv = 1;
		if ( GManData.mFirstSoldierID == 1 ) {
			GMark.Is( ref GManData.mPlayer.ItemAy[6].EMK , 0 , true );
			GManData.mPlayer.ItemAy[6].FWP = 1;
		} else if ( GManData.mFirstSoldierID == 5 ) {
			GMark.Is( ref GManData.mPlayer.ItemAy[6].EMK , 4 , true );
			GManData.mPlayer.ItemAy[6].FWP = 5;
		} else if ( GManData.mFirstSoldierID == 9 ) {
			GMark.Is( ref GManData.mPlayer.ItemAy[6].EMK , 7 , true );
			GManData.mPlayer.ItemAy[6].FWP = 8;
		}
		GManData.mItemDataChanged = true;
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-108.9f, -563f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-123.6f , -425.8f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;

		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_R3_1;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
	}
	
	/// <summary>
	/// Opens a 100×100 rect on the left with a left-pointing finger and no teacher.
	/// </summary>
	IEnumerator LobbyStep_Run3_2() {
		
		mMarkRect = new Rect(-296+0f, 10+0f, 100, 100); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(-122.7f, -171f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-242.5f , 54.2f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
	}
	
	/// <summary>
	/// Opens a 150×110 rect at the lower right with a downward finger.
	/// </summary>
	IEnumerator LobbyStep_Run3_3() {
		
		mMarkRect = new Rect(169+0f, -331+0f, 150, 110); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(260.6f, -385.6873f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(241.5f , -278.2f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2141f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
	}
	
	/// <summary>
	/// Full-screen Lobby_R3_2 text. Finishing it moves to Lobby_Step_Run3_5. The BreakThrough child
	/// of the soldier power-mix UI is activated only after the hint has been shown.
	/// </summary>
	IEnumerator LobbyStep_Run3_4() {

		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, -1f, -701f);
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(165.165f , 191.1069f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2197f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_R3_2;
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());

		mTmpStep = NewUserGuideStep.Lobby_Step_Run3_5;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);

		TSoldierPowerMixManager.Self.mUI.FindChild("BreakThrough").gameObject.SetActive(true);

	}
	
	/// <summary>
	/// Opens a 250×75 rect with a left-pointing finger. Advancing is left to other code.
	/// </summary>
	IEnumerator LobbyStep_Run3_5() {
		
		mMarkRect = new Rect(11+0f, -331+0f, 250, 75); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(268.306f, -513.3546f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(132f , -280.96f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2276f, 2130f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;
	}
	
	/// <summary>
	/// Full-screen Lobby_R3_3 text with the mask shifted right to x 479.3. Finishing it moves to
	/// Lobby_Step_Run3_7.
	/// </summary>
	IEnumerator LobbyStep_Run3_6() {

		MarkFullScreen();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, -1f, -701f);
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(479.3f , 191.1069f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2197f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_R3_3;
		TNewbieTeachMgr.Self.mUI.bUseTeacherFullMask = true;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());

		mTmpStep = NewUserGuideStep.Lobby_Step_Run3_7;
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= new MNewbieTeachUI.FinishFunc(GoToNextStep);
	}
	
	/// <summary>
	/// Clears OnTeachFinish but does not assign bUnShowWhenFinish, so that flag keeps whatever
	/// value the shared mUI already holds.
	/// </summary>
	IEnumerator LobbyStep_Run3_7() {
		
		mMarkRect = new Rect(-50+0f, -470+0f, 100, 78); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, -1f, -701f);
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(7f , -426f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2145f, 2123f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerDown;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(27.60157f, -322.1423f, 0f));
		
		TNewbieTeachMgr.Self.mUI.mStep				= MNewbieTeachUI.TeachStringAyStep.Lobby_R3_4;
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());

		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
	}
	
	/// <summary>
	/// Last registered step. It opens a 614×109 band, shows the hint, and frees TStoreManager only
	/// after the hint has been yielded.
	/// </summary>
	IEnumerator LobbyStep_Run3_8() {
		
		mMarkRect = new Rect(-307+0f, 131+0f, 614, 109); MarkArea();
		
		yield return MGameSys.DoStartCoroutine(CheckTeachUIEnable());
		
		TNewbieTeachMgr.Self.mUI.bShowAnimUse		= false;
		TNewbieTeachMgr.Self.mUI.mShowPos			= new Vector3(-12f, 227f, -701f);
		TNewbieTeachMgr.Self.mUI.bShowFinger		= true;
		TNewbieTeachMgr.Self.mUI.mFingerDir			= MNewbieTeachUI.FingerDir.FingerLeft;
		TNewbieTeachMgr.Self.mUI.SetFingerPos		(new Vector3(268.306f, -51.85452f, 0f));
		TNewbieTeachMgr.Self.mUI.mMaskPos			= new Vector3(-21f , 174.3985f , -100f );
		TNewbieTeachMgr.Self.mUI.mMaskScale			= new Vector3(2707f, 2130f, 1f);
		TNewbieTeachMgr.Self.mUI.bShowMask			= true;
		TNewbieTeachMgr.Self.mUI.bShowTeacher		= false;
		
		yield return MGameSys.DoStartCoroutine(ShowTeachUI());
		
		TNewbieTeachMgr.Self.mUI.OnTeachFinish		= null;
		TNewbieTeachMgr.Self.mUI.bUnShowWhenFinish	= false;

		yield return MGameSys.DoStartCoroutine( TStoreManager.Free() );
	}

	#endregion
}
