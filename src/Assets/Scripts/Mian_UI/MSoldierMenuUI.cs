/*
 * Builds a six-entry menu and routes each entry to a screen. Init clones a template button under a
 * UIGrid child once per entry, retitles each copy and attaches a UIButtonMessage that calls a
 * handler on this object by name. Each handler has two paths. If the managers it needs already
 * exist, it activates the target screen, hides this menu and registers a return route with
 * RetrunBack. Otherwise it starts a coroutine that wraps the manager Init calls between
 * TConnectManager.Self.Open(true) and Open(false), then shows the target. The return methods make
 * this menu the current UI of TMainUIManger again and reset its back button.
 */
using UnityEngine;
using System.Collections;

public class MSoldierMenuUI : MBaseUI {
	/// <summary>
	/// Holds the UIGrid that lays out the cloned buttons; Init reads its UIGrid component at the
	/// end.
	/// </summary>
	private GameObject mGridFrame; //物件格子
	/// <summary>
	/// Template child "Frame/Frame"; every entry is a copy of it, and it is hidden once all copies
	/// exist.
	/// </summary>
	private GameObject mBtnOrig; //按鈕母本
	private GameObject mTeamBuildBtnObj; //部隊編成按鈕物件
	private GameObject mPowerMixBtnObj; //合成按鈕物件
	private GameObject mToolBtnObj; //道具按鈕物件
	private GameObject mSellSoldierBtnObj; //出售兵士按鈕物件
	private GameObject mSoldierListBtnObj; //兵士列表按鈕物件
	private UIButtonMessage mTeamBuildBtn; //部隊編成按鈕
	private UIButtonMessage mPowerMixBtn; //合成按鈕
	private UIButtonMessage mToolBtn; //道具按鈕
	private UIButtonMessage mSellSoldierBtn; //出售兵士按鈕
	private UIButtonMessage mSoldierListBtn; //兵士列表按鈕

	/// <summary>
	/// Must run before any handler can fire, because the buttons and their UIButtonMessage targets
	/// are created only here. Names run from 1_ to 6_ so that alphabetical order matches creation
	/// order.
	/// </summary>
	public void Init() {
		mGridFrame = gameObject.FindChild("Frame").gameObject;
		mBtnOrig = gameObject.FindChild("Frame/Frame").gameObject;

		// 部隊編成
		mTeamBuildBtnObj = GBuild.BuildGameObject(mBtnOrig);
		mTeamBuildBtnObj.name = "1_TeamBuild";
		mGridFrame.AddChild(mTeamBuildBtnObj);
		// Scale is set back to one after parenting, so the copy shows at the template's size
		// inside the grid.
		mTeamBuildBtnObj.transform.localScale = Vector3.one;
		// The UIButtonMessage sends functionName to target, so each string must match a public
		// method of this class exactly.
		mTeamBuildBtn = mTeamBuildBtnObj.AddComponent<UIButtonMessage>();
		mTeamBuildBtn.target = gameObject;
		mTeamBuildBtn.functionName = "TeamBuildBtnEvent";
		TextMesh mText = mTeamBuildBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
		// Every title is moved to the same local position, so all six entries line up identically.
		mText.gameObject.LocalPostion(new Vector3(-262.6454f, 11.98118f, -15f));
		// The TextMesh is registered with TDynamicTextManager before its text is assigned.
		TDynamicTextManager.Self.AddFont(mText);
		mText.text = "<color=#ffff99>" + TUITextManager.Self.GetUIText(10228) + "</color>";
		// The template carries New, NumFrame and Word_Num children; turning them off leaves the
		// copy showing only its title.
		mTeamBuildBtnObj.FindChild("New").gameObject.SetActive(false);
		mTeamBuildBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
		mTeamBuildBtnObj.FindChild("Word_Num").gameObject.SetActive(false);

		// 合成
		mPowerMixBtnObj = GBuild.BuildGameObject(mBtnOrig);
		mPowerMixBtnObj.name = "2_PowerMix";
		mGridFrame.AddChild(mPowerMixBtnObj);
		mPowerMixBtnObj.transform.localScale = Vector3.one;
		mPowerMixBtn = mPowerMixBtnObj.AddComponent<UIButtonMessage>();
		mPowerMixBtn.target = gameObject;
		mPowerMixBtn.functionName = "PVPTeamBuildBtnEvent";
		// This entry also gets a UIEventListener whose onPress forwards to CastleWarPoint on the
		// main UI, on top of its message handler.
		var btnEventListener = mPowerMixBtnObj.AddComponent<UIEventListener>();
		btnEventListener.onPress = TMainUIManger.Self.mUI.CastleWarPoint;
		mText = mPowerMixBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
		mText.gameObject.LocalPostion(new Vector3(-262.6454f, 11.98118f, -15f));
		TDynamicTextManager.Self.AddFont(mText);
		mText.text = "<color=#ffff99>" + TUITextManager.Self.GetUIText(10229) + "</color>";
		mPowerMixBtnObj.FindChild("New").gameObject.SetActive(false);
		mPowerMixBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
		mPowerMixBtnObj.FindChild("Word_Num").gameObject.SetActive(false);

		// 道具
		mToolBtnObj = GBuild.BuildGameObject(mBtnOrig);
		mToolBtnObj.name = "3_ToolBtn";
		mGridFrame.AddChild(mToolBtnObj);
		mToolBtnObj.transform.localScale = Vector3.one;
		mToolBtn = mToolBtnObj.AddComponent<UIButtonMessage>();
		mToolBtn.target = gameObject;
		mToolBtn.functionName = "PowerMixBtnEvent";
		mText = mToolBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
		mText.gameObject.LocalPostion(new Vector3(-262.6454f, 11.98118f, -15f));
		TDynamicTextManager.Self.AddFont(mText);
		mText.text = "<color=#ffff99>" + TUITextManager.Self.GetUIText(10013) + "</color>";
		mToolBtnObj.FindChild("New").gameObject.SetActive(false);
		mToolBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
		mToolBtnObj.FindChild("Word_Num").gameObject.SetActive(false);

		// 出售兵士
		mSellSoldierBtnObj = GBuild.BuildGameObject(mBtnOrig);
		mSellSoldierBtnObj.name = "4_SellSoldier";
		mGridFrame.AddChild(mSellSoldierBtnObj);
		mSellSoldierBtnObj.transform.localScale = Vector3.one;
		mSellSoldierBtn = mSellSoldierBtnObj.AddComponent<UIButtonMessage>();
		mSellSoldierBtn.target = gameObject;
		mSellSoldierBtn.functionName = "ToolBtnEvent";
		mText = mSellSoldierBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
		mText.gameObject.LocalPostion(new Vector3(-262.6454f, 11.98118f, -15f));
		TDynamicTextManager.Self.AddFont(mText);
		mText.text = "<color=#ffff99>" + TUITextManager.Self.GetUIText(10014) + "</color>";
		mSellSoldierBtnObj.FindChild("New").gameObject.SetActive(false);
		mSellSoldierBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
		mSellSoldierBtnObj.FindChild("Word_Num").gameObject.SetActive(false);

		// 兵士列表
		mSoldierListBtnObj = GBuild.BuildGameObject(mBtnOrig);
		mSoldierListBtnObj.name = "5_SoldierList";
		mGridFrame.AddChild(mSoldierListBtnObj);
		mSoldierListBtnObj.transform.localScale = Vector3.one;
		mSoldierListBtn = mSoldierListBtnObj.AddComponent<UIButtonMessage>();
		mSoldierListBtn.target = gameObject;
		mSoldierListBtn.functionName = "SellSoldierBtnEvent";
		mText = mSoldierListBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
		mText.gameObject.LocalPostion(new Vector3(-262.6454f, 11.98118f, -15f));
		TDynamicTextManager.Self.AddFont(mText);
		mText.text = "<color=#ffff99>" + TUITextManager.Self.GetUIText(10015) + "</color>";
		mSoldierListBtnObj.FindChild("New").gameObject.SetActive(false);
		mSoldierListBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
		mSoldierListBtnObj.FindChild("Word_Num").gameObject.SetActive(false);

		// 批次道具分解
		mSoldierListBtnObj = GBuild.BuildGameObject(mBtnOrig);
		mSoldierListBtnObj.name = "6_MassDecompose";
		mGridFrame.AddChild(mSoldierListBtnObj);
		mSoldierListBtnObj.transform.localScale = Vector3.one;
		mSoldierListBtn = mSoldierListBtnObj.AddComponent<UIButtonMessage>();
		mSoldierListBtn.target = gameObject;
		mSoldierListBtn.functionName = "MassDecomposeBtnEvent";
		mText = mSoldierListBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
		mText.gameObject.LocalPostion(new Vector3(-262.6454f, 11.98118f, -15f));
		TDynamicTextManager.Self.AddFont(mText);
		//批次道具分解
		mText.text = "<color=#ffff99>" + TUITextManager.Self.GetUIText(200443) + "</color>"; 
		mSoldierListBtnObj.FindChild("New").gameObject.SetActive(false);
		mSoldierListBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
		mSoldierListBtnObj.FindChild("Word_Num").gameObject.SetActive(false);
		
		// The template is hidden only after the last clone is made, so it is not part of the grid
		// layout.
		mBtnOrig.SetActive(false);
		UIGrid mGridFrameCom = mGridFrame.GetComponent<UIGrid>(); //物件格子Component 
		// Setting repositionNow makes the UIGrid lay out the six new children instead of keeping
		// the template's position.
		mGridFrameCom.repositionNow = true; //立即重新排放		
	}

	public void Free() {
		// Destroys the whole menu object, including all cloned buttons under it.
		Destroy(gameObject);
	}

	//兵士選單回大廳
	public void SoldierMenuToLobby()
	{
		TMainUIManger.Self.mUI.ToLobby();
	}

	//兵士列表回兵士選單
	public void SoldierListToSoldierMenu() {
		// Restores this menu as the current UI before showing it; the back button then targets
		// ToLobby on the main UI object.
		TMainUIManger.Self.mUI.mNowUI = this;
		Show ();
		TMainUIManger.Self.BackBtn ("ToLobby", TMainUIManger.Self.mUI.gameObject, TUITextManager.Self.GetUIText(10002));
	}
	
	//出售畫面回來兵士選單
	public void SellMenuToSoldierMenu() {
		TMainUIManger.Self.mUI.mNowUI = this;
		Show ();
		TMainUIManger.Self.BackBtn ("ToLobby", TMainUIManger.Self.mUI.gameObject, TUITextManager.Self.GetUIText(10002));
	}
	
	//部隊編成按鈕事件
	public void TeamBuildBtnEvent() {
		// A non-null TTeamBuildManager.Self means its UI already exists and can be shown again;
		// otherwise everything is built by the coroutine.
		if(TTeamBuildManager.Self != null) {
			TTeamBuildManager.Self.mUI.gameObject.SetActive(true);
			UnShow ();
			TMainUIManger.Self.mUI.RetrunBack(TTeamBuildManager.Self.mUI.gameObject, "SoldierMenuToTeamBuild");
		}
		else {
			MGameSys.DoStartCoroutine(BuildTeamBuild());
		}
	}
	
	private IEnumerator BuildTeamBuild() {
		// Open(true) runs before any work and Open(false) runs only after the target UI has been
		// shown, so the whole build is wrapped between them.
		TConnectManager.Self.Open(true);		
		UnShow ();
		// The return route is cleared while the managers are built; a real target is not yet
		// available at this point.
		TMainUIManger.Self.mUI.RetrunBack(null, "");
		
		// Each yield waits for the previous Init coroutine to finish, so the managers initialize
		// strictly in this order. The code after them reads TTeamBuildManager.Self and relies on
		// Init having set it.
		yield return MGameSys.DoStartCoroutine(TTeamBuildManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierListManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierInfoManager.Init());
		TTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		yield return MGameSys.DoStartCoroutine(TTeamBuildManager.Self.mUI.ShowUI());
		
		TConnectManager.Self.Open(false);
	}
	
	//跨服組隊按鈕事件
	public void PVPTeamBuildBtnEvent() {
		// Level gate: outside debug mode, a player whose LV is below CSystem.sLimitCastleLV gets
		// no response. For example, with LV 9 and a limit of 10 the method returns at once.
		if( DefineCenter.sDebugMode == false && GManData.mPlayer.LV < CSystem.sLimitCastleLV) return;
		
		// The fast path needs all three managers that BuildPVPTeamBuild creates; if any one of
		// them is null, the coroutine runs.
		if(TPVPTeamBuildManager.Self != null && TSoldierListManager.Self != null && TSoldierInfoManager.Self != null) {
			TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
			UnShow ();
			TMainUIManger.Self.mUI.RetrunBack(TPVPTeamBuildManager.Self.mUI.gameObject, "SoldierMenuToPVPTeamBuild");
		}
		else {
			MGameSys.DoStartCoroutine(BuildPVPTeamBuild());
		}
	}
	
	private IEnumerator BuildPVPTeamBuild() {
		TConnectManager.Self.Open(true);		
		UnShow ();
		TMainUIManger.Self.mUI.RetrunBack(null, "");
		
		yield return MGameSys.DoStartCoroutine(TPVPTeamBuildManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierListManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierInfoManager.Init());
		TPVPTeamBuildManager.Self.mUI.gameObject.SetActive(true);
		// Unlike the team-build path, the PVP screen is entered through its own
		// SoldierMenuToPVPTeamBuild call rather than ShowUI.
		TPVPTeamBuildManager.Self.mUI.SoldierMenuToPVPTeamBuild();
		
		TConnectManager.Self.Open(false);
	}

	//跨服組隊回兵士選單
	public void ToSoldierMenu()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		Show ();
		// The back button set here calls SoldierMenuToLobby on this object, which forwards to
		// ToLobby on the main UI.
		TMainUIManger.Self.BackBtn ("SoldierMenuToLobby", gameObject, TUITextManager.Self.GetUIText(10002));
	}
	
	//合成按鈕事件
	public void PowerMixBtnEvent() {
		// While the FirstPlay_MaterialLv1_Flag_6 mark is not yet set on the player, the novice
		// teaching UI is hidden without animation before leaving the menu.
		if(!GMark.Is(GManData.mPlayer.GameMark, GameMark.FirstPlay_MaterialLv1_Flag_6)){
			TNewbieTeachMgr.Self.mUI.UnShowNoviceTeachWithoutAnim();
		}
		
		// Reuse requires both the soldier list and the soldier tool managers; otherwise four
		// managers are initialized in sequence.
		if(TSoldierListManager.Self != null && TSoldierToolManager.Self != null) {
			TSoldierListManager.Self.mObj.SetActive(true);
			TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "SoldierMenuToSoldierList_PowerMix");
			UnShow ();
		}
		else {
			MGameSys.DoStartCoroutine(BuildSoldierList());
		}
	}
	
	//兵士列表
	private IEnumerator BuildSoldierList() {
		TConnectManager.Self.Open(true);		
		UnShow ();
		TMainUIManger.Self.mUI.RetrunBack(null, "");
		
		yield return MGameSys.DoStartCoroutine(TSoldierListManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierInfoManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierToolManager.Init());
		yield return MGameSys.DoStartCoroutine(TToolListManager.Init());
		TSoldierListManager.Self.mObj.SetActive(true);
		TSoldierListManager.Self.mUI.SoldierMenuToSoldierList_PowerMix();
		
		// Until the same newbie mark is set, dragging on the list's "Frame" panel stays disabled;
		// once it is set, dragging is enabled.
		if(!GMark.Is(GManData.mPlayer.GameMark, GameMark.FirstPlay_MaterialLv1_Flag_6)){
			TSoldierListManager.Self.mUI.GetComponent<UIDraggablePanel>("Frame").enabled = false;	
		}
		else{
			TSoldierListManager.Self.mUI.GetComponent<UIDraggablePanel>("Frame").enabled = true;	
		}
		
		// This path closes the connection display with an extra argument of 0, unlike the other
		// coroutines.
		TConnectManager.Self.Open(false, 0);
	}
	
	//道具按鈕事件
	public void ToolBtnEvent() {
		if(TToolListManager.Self != null && TSoldierInfoManager.Self != null) {
			TToolListManager.Self.mUI.gameObject.SetActive(true);
			// SetState(eShowTool.All) is applied on both paths, so the tool list always opens
			// showing every tool.
			TToolListManager.Self.mUI.SetState(eShowTool.All);
			TMainUIManger.Self.mUI.RetrunBack(TToolListManager.Self.mUI.gameObject, "SoldierMenuToToolList");
			UnShow ();
		}
		else {
			MGameSys.DoStartCoroutine(BuildToolList());
		}
	}
	
	//道具列表
	private IEnumerator BuildToolList() {
		TConnectManager.Self.Open(true);		
		UnShow ();
		TMainUIManger.Self.mUI.RetrunBack(null, "");
		
		yield return MGameSys.DoStartCoroutine(TToolListManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierInfoManager.Init());
		TToolListManager.Self.mUI.gameObject.SetActive(true);
		TToolListManager.Self.mUI.SetState(eShowTool.All);
		TToolListManager.Self.mUI.SoldierMenuToToolList();
		
		TConnectManager.Self.Open(false);
	}
	
	//出售兵士按鈕事件
	public void SellSoldierBtnEvent() {
		// The list is reused for selling only when the sell-confirm manager also exists; the same
		// list object is entered through the SellSoldier route.
		if(TSoldierListManager.Self != null && TSoldierSellComfirmManager.Self != null) {
			TSoldierListManager.Self.mObj.SetActive(true);
			TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "SoldierMenuToSoldierList_SellSoldier");
			UnShow ();
		}
		else {
			MGameSys.DoStartCoroutine(BuildSellSoldier());
		}
	}
	
	//兵士列表
	private IEnumerator BuildSellSoldier() {
		TConnectManager.Self.Open(true);		
		UnShow ();
		TMainUIManger.Self.mUI.RetrunBack(null, "");
		
		yield return MGameSys.DoStartCoroutine(TSoldierListManager.Init());
		yield return MGameSys.DoStartCoroutine(TSoldierSellComfirmManager.Init());
		TSoldierListManager.Self.mObj.SetActive(true);
		TSoldierListManager.Self.mUI.SoldierMenuToSoldierList_SellSoldier();
		
		TConnectManager.Self.Open(false);
	}
	
	//批次道具分解按鈕事件
	public void MassDecomposeBtnEvent() {
		// The Forging status message is sent on every press, before either path is chosen.
		GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Forging);
		// Both the tool list and the decompose-confirm manager must exist for reuse; otherwise
		// both are initialized in that order.
		if (TToolListManager.Self != null && TToolDecomposeComfirmManager.Self != null){
			TToolListManager.Self.mUI.gameObject.SetActive(true);
			TMainUIManger.Self.mUI.RetrunBack(TToolListManager.Self.mUI.gameObject, "SoldierMenuToToolList_MassDecompose");
			UnShow ();
		}
		else {
			MGameSys.DoStartCoroutine(BuildMassDecompose());
		}
	}
	
	private IEnumerator BuildMassDecompose() {
		TConnectManager.Self.Open(true);		
		UnShow ();
		TMainUIManger.Self.mUI.RetrunBack(null, "");
		
		yield return MGameSys.DoStartCoroutine(TToolListManager.Init());
		yield return MGameSys.DoStartCoroutine(TToolDecomposeComfirmManager.Init());
		TToolListManager.Self.mUI.gameObject.SetActive(true);
		TToolListManager.Self.mUI.SoldierMenuToToolList_MassDecompose();
			
		TConnectManager.Self.Open(false);
	}
	
	public void ShowFinish(){
		// Runs only while the newbie mark is unset: guide step Lobby_Step_Run2_4 or
		// Lobby_Step_Run3_1 is moved to Lobby_Step_Run2_5, and any other step is left unchanged.
		if(!GMark.Is(GManData.mPlayer.GameMark, GameMark.FirstPlay_MaterialLv1_Flag_6)){
			if(MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_4 || MNewUserGuide.Self.mStep == MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_1){
				MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_5;
			}
		}
	}
}
