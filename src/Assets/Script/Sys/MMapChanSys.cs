/*
 * Runs the scene transitions between startup, login, lobby and the puzzle game as a singleton that
 * survives scene loads. ToLogin, ToLobby and ToGame wait a frame, read mScene and start one
 * transition coroutine through MGameSys. Each transition sets an in-between state, waits for any
 * running asset unload, opens loading, frees the managers of the scene being left and initializes
 * the next scene's managers in a fixed order. A finish step then sets the final mScene. Update
 * starts an unused-asset unload when mNeedUnloadUnuse is set, and transitions wait on
 * mUnloadUnuseing for it.
 */
using UnityEngine;
using System.Collections;

public class MMapChanSys : MonoBehaviour {
    /// <summary>
    /// Set to the instance whose Awake ran last; other code reaches the scene system through it.
    /// </summary>
    public static MMapChanSys Self;
    /// <summary>
    /// Current scene or in-between transition state; the To* entry coroutines branch on it and the
    /// transitions update it.
    /// </summary>
    public EScene mScene;
    /// <summary>
    /// Reset to PvE on Awake and after every PvP fight that returns to the lobby.
    /// </summary>
    public ePuzzleMode mMode;
    public ePuzzleTeachTable mTeachTable;
    /// <summary>
    /// Set when LoginToLobby finishes loading; LoginToLobbyFinish does nothing until it is true.
    /// This class never clears it.
    /// </summary>
    private bool mIsToLobbyFinish;
    /// <summary>
    /// Other code sets this to ask for an unused-asset unload on the next Update.
    /// </summary>
    public bool mNeedUnloadUnuse;
    /// <summary>
    /// True while ProcessUnloadUnuse is waiting on the unload; every transition spins on it before
    /// it starts.
    /// </summary>
    private bool mUnloadUnuseing;

    /// <summary>
    /// Registers the singleton, names the GameObject after this class and keeps it across scene
    /// loads; mode and teach table start as PvE and None.
    /// </summary>
    private void Awake()
    {
        Self = this;
        name = GetType().Name;
        
        DontDestroyOnLoad(this);
        
        mMode = ePuzzleMode.PvE;
        mTeachTable = ePuzzleTeachTable.None;
    }
    
    private void Start()
    {
    }
    
    // Update is called once per frame
    private void Update()
    {
        // ProcessUnloadUnuse clears the flag in its first step, which runs at once inside
        // StartCoroutine, so each request starts only one unload.
        if (mNeedUnloadUnuse == true)
        {
            StartCoroutine(ProcessUnloadUnuse());
        }
    }
    
    /// <summary>
    /// Sets the busy flag, clears the request, waits for Unity to unload assets nothing references,
    /// then clears the busy flag.
    /// </summary>
    public IEnumerator ProcessUnloadUnuse()
    {
        mUnloadUnuseing = true;
        mNeedUnloadUnuse = false;
        yield return Resources.UnloadUnusedAssets();
        mUnloadUnuseing = false;
    }
    
    /// <summary>
    /// Zero and Lobby lead to their login transitions; any other state only logs. The transition
    /// runs on MGameSys, so waiting on ToLogin does not wait for it to finish.
    /// </summary>
    public IEnumerator ToLogin()
    {
        yield return true;
        switch (mScene)
        {
            case EScene.Zero:    MGameSys.DoStartCoroutine(ZeroToLogin()); break;
            case EScene.Lobby:     MGameSys.DoStartCoroutine(LobbyToLogin()); break;
            default: Debug.Log("ToLogin() mScene value is illegal"); break;
        }
    }
    
    /// <summary>
    /// First step shared by every transition: clears pending timed events and opens loading with no
    /// animation state.
    /// </summary>
    private void StartChagneBaseSet()
    {
        TTimeEventMgr.Self.Clear();
        MGameSys.Self.LoadingIsOpen(true, eLoadAnimState.None);
    }
    
    /// <summary>
    /// Startup path to the login screen: plays the login music, hands a batch of manager and data
    /// inits to MLoadUI, then sets up server, connection and info box and frees startup resources.
    /// </summary>
    private IEnumerator ZeroToLogin()
    {
        mScene = EScene.ToLogin;
        // Waits one frame at a time until an unload started from Update has finished.
        while (mUnloadUnuseing)
            yield return true;
        
        StartChagneBaseSet();

        MGameSys.Self.mMusic.ClearAllEffect();
        SangoAvatar.FreeBundleData();
        
        // The music coroutine runs on the music component and is waited on before loading starts.
        yield return MGameSys.Self.mMusic.StartCoroutine(MGameSys.Self.mMusic.PlayBackFormBundle("BgSound/bgm_1"));
        yield return true;
        DebugTime.Start();
        // StartLoad gets null followed by the init coroutines of the login managers and data
        // tables, a loading-picture change and ZeroToLoginFinish last; how it runs them is up to
        // MLoadUI.
        yield return MGameSys.DoStartCoroutine(
            MLoadUI.Self.StartLoad(
            null,
            TDynamicTextManager.Init(),
            TDataManger.Init(),
            TUITextManager.Init(),
            TLoginManager.Init(),
            TSoldierPicManager.Init(),
            TFileMonster.Init(),
            TArtMonsterPic.Init(),
            TIDInputManager.Init(),
            TIDSelectManager.Init(),
            TIDSetManager.Init(),
            TIDBindMgr.Init(),
            TLoginMap.Init(),
            TEquip.Init(),
            TCutsceneMgr.Init(),
            MLoadUI.Self.ChangeLoadPic(),
            ZeroToLoginFinish()
            ));
        // Runs after the batch above, so it relies on TLoginManager.Self already existing.
        TLoginManager.Self.mUI.SetFlowerOrin();
        TLoginManager.Self.mIndexServerUI.mContent.text = "Being set up Game";
        // Server list, connection, info box and monster history are set up one after another, each
        // waiting for the one before.
        yield return MGameSys.DoStartCoroutine(TFileSever.Init());
        yield return MGameSys.DoStartCoroutine(TServerManager.Init());
        yield return MGameSys.DoStartCoroutine(TConnectManager.Init());
        yield return MGameSys.DoStartCoroutine(MInfoBox.Init());
        yield return MGameSys.DoStartCoroutine(TMonsterHistoryData.Init());
        // Frees the first-load UI, downloaded bundles and unused assets before telling the login
        // manager that loading is done.
        yield return MGameSys.DoStartCoroutine(MLoadUI.FirstFree());
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.FreeBundle());
        yield return MGameSys.DoStartCoroutine(SysFree());
        TLoginManager.Self.OnLoadFinish();
    }
    
    /// <summary>
    /// Login to lobby: frees the login-side managers, unloads unused assets, then initializes lobby
    /// data, UI, map, NPCs, welcome and battle managers in a fixed order.
    /// </summary>
    private IEnumerator LoginToLobby()
    {
        mScene = EScene.ToLobby;
        while (mUnloadUnuseing)
            yield return true;
        DebugTime.Start();
        StartChagneBaseSet();
        MGameSys.Self.mMusic.ClearAllEffect();
        SangoAvatar.FreeBundleData();
        
        // Login managers are freed before UnloadUnusedAssets so the assets they held can be
        // released by it.
        yield return MGameSys.DoStartCoroutine(TIDInputManager.Free());
        yield return MGameSys.DoStartCoroutine(TIDSelectManager.Free());
        yield return MGameSys.DoStartCoroutine(TIDSetManager.Free());
        yield return MGameSys.DoStartCoroutine(TLoginMap.Free());
        yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Free());
        yield return MGameSys.DoStartCoroutine(TServerManager.Free());
        yield return MGameSys.DoStartCoroutine(TCreatPlayerManager.Free());
        yield return MGameSys.DoStartCoroutine(TLoginManager.Free());
        yield return Resources.UnloadUnusedAssets();

		// Lobby data tables and the main UI come before the lobby map, and monster data before
		// weapon positions, NPCs and pictures.
		yield return MGameSys.DoStartCoroutine(TFileWeb.Init());
        yield return MGameSys.DoStartCoroutine(TFileBonus.Init());
        yield return MGameSys.DoStartCoroutine(TFilePushWar.Init());
        yield return MGameSys.DoStartCoroutine(TPlayerStateAddData.Init());
		yield return MGameSys.DoStartCoroutine(TMainUIManger.Init());
		yield return MGameSys.DoStartCoroutine(TParticleMgr.Init());
		yield return MGameSys.DoStartCoroutine(TCameraColorMgr.Init());
        yield return MGameSys.DoStartCoroutine(MLobbyMap.Init());

		yield return MGameSys.DoStartCoroutine(TFileMonster.Init());
		yield return MGameSys.DoStartCoroutine(TWeapPos.Init());

        yield return MGameSys.DoStartCoroutine(TFacceEmotionStrData.Init());
        yield return MGameSys.DoStartCoroutine(TFaceTimeData.Init());
        yield return MGameSys.DoStartCoroutine(TActFaceData.Init());

        yield return MGameSys.DoStartCoroutine(MNpcManager.Init());
        yield return MGameSys.DoStartCoroutine(TWeaponRefineData.InitInstance());
        yield return MGameSys.DoStartCoroutine(TArtMonsterPic.Init());

        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Init());
        yield return MGameSys.DoStartCoroutine(TPlotTalk.Init());
        yield return MGameSys.DoStartCoroutine(TFileSkill.Init());
        yield return MGameSys.DoStartCoroutine(TFileFormation.Init());
        yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Init());
        yield return MGameSys.DoStartCoroutine(TFileMMos.Init());
        yield return MGameSys.DoStartCoroutine(TFileDMMon.Init());
        yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());

        // The main UI is hidden while loading closes and then shown again.
        TMainUIManger.Self.mUI.gameObject.SetActive(false);
        MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
        TMainUIManger.Self.mUI.gameObject.SetActive(true); 
        // Fixed 1.5 second pauses before and after the welcome manager init.
        yield return new WaitForSeconds(1.5f);
        yield return MGameSys.DoStartCoroutine(TWelcomeManager.Init());
		yield return new WaitForSeconds(1.5f);
	
        yield return MGameSys.DoStartCoroutine(TAnimEvent.Init());
        
        yield return MGameSys.DoStartCoroutine(TPushMapMonster.Init());
        yield return MGameSys.DoStartCoroutine(GRandSeed.Init());
        // These run on this component's StartCoroutine rather than MGameSys; both are waited on
        // the same way.
        yield return StartCoroutine(TFileWar.Init());
        yield return StartCoroutine(TFileYYWar.Init());
        yield return StartCoroutine(TFileMBonusTime.Init());
		yield return StartCoroutine(TMainWarUIManager.Init());
        yield return StartCoroutine(TSecondWarManager.Init());

        yield return StartCoroutine(TFriendHelpManager.Init());
        yield return StartCoroutine(TSoldierInfoManager.Init());
        yield return StartCoroutine(TWarConfirmManager.Init());

        yield return MGameSys.DoStartCoroutine(GAssetDLoad.FreeBundle());
        yield return MGameSys.DoStartCoroutine(SysFree());
        // Marks lobby loading as done, then tries to finish. If the welcome UI is not done yet,
        // this call changes nothing and mScene stays ToLobby until LoginToLobbyFinish is called
        // again.
        mIsToLobbyFinish = true;
        LoginToLobbyFinish();
    }
    
    /// <summary>
    /// Lobby back to login: saves chat, frees every lobby manager, unloads unused assets, then
    /// brings back the login managers, map and cutscene.
    /// </summary>
    private IEnumerator LobbyToLogin()
    {
        // Chat data is saved before any lobby manager is freed.
        MChatUI.SaveDataToXml();
        mScene = EScene.ToLogin;
        while (mUnloadUnuseing)
            yield return true;

        StartChagneBaseSet();
        MGameSys.Self.mMusic.ClearAllEffect();
        SangoAvatar.FreeBundleData();
        
        yield return MGameSys.DoStartCoroutine(TMainWarUIManager.Free());
        yield return MGameSys.DoStartCoroutine(TSecondWarManager.Free());
        yield return MGameSys.DoStartCoroutine(TTeamBuildManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierListManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierMenuManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierInfoManager.Free());
        yield return MGameSys.DoStartCoroutine(TFriendHelpManager.Free());
        yield return MGameSys.DoStartCoroutine(TWarConfirmManager.Free());
        yield return MGameSys.DoStartCoroutine(TChatMgr.Free());
        yield return MGameSys.DoStartCoroutine(TMainUIManger.Free());
        
        yield return MGameSys.DoStartCoroutine(TFriendMenuManager.Free());
        yield return MGameSys.DoStartCoroutine(TFriendMailManager.Free());
        yield return MGameSys.DoStartCoroutine(TFriendSearchManager.Free());
        yield return MGameSys.DoStartCoroutine(TFriendListManager.Free());
        
        yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Free());
        yield return MGameSys.DoStartCoroutine(TKachaManager.Free());
        yield return MGameSys.DoStartCoroutine(TToolListManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierToolManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.FreeWeaponPic());
        yield return MGameSys.DoStartCoroutine(TPVPManager.Free());
		yield return MGameSys.DoStartCoroutine(TPVPRankAwardManager.Free());
        yield return MGameSys.DoStartCoroutine(TStoreManager.Free());
        yield return MGameSys.DoStartCoroutine(TVIPInfoManager.Free());
        yield return MGameSys.DoStartCoroutine(TSecretStoreManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Free());
        yield return MGameSys.DoStartCoroutine(TPVPTeamBuildManager.Free());
        yield return MGameSys.DoStartCoroutine(TFriendSelectManager.Free());
        yield return MGameSys.DoStartCoroutine(TSTAInfoManager.Free());
        yield return MGameSys.DoStartCoroutine(TSoldierBookManager.Free());
        yield return MGameSys.DoStartCoroutine(TCollectionMenuMgr.Free());
        yield return MGameSys.DoStartCoroutine(TResetManager.Free());
        yield return MGameSys.DoStartCoroutine(TNoviceTeachManager.Free());
        // Store managers depend on the build's store version: Debug frees the jewel store and
        // buy-point managers, Google only the jewel store, HK and TW only buy points, any other
        // version neither.
        if (CSystem.AndroidCash == eStoreVersion.AndroidDebug) {
            yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Free());
            yield return MGameSys.DoStartCoroutine(TBuyPointManager.Free());
        }
        else if (CSystem.AndroidCash == eStoreVersion.AndroidGoogle) {
            yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Free());
        }
        else if (CSystem.AndroidCash == eStoreVersion.AndroidHK ||
                CSystem.AndroidCash == eStoreVersion.AndroidTW) {
            yield return MGameSys.DoStartCoroutine(TBuyPointManager.Free());
        }
        yield return MGameSys.DoStartCoroutine(TWelcomeManager.Free());
        yield return MGameSys.DoStartCoroutine(MLobbyMap.Free());
        yield return MGameSys.DoStartCoroutine(MNpcManager.Free());
        yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Free());
        
        yield return MGameSys.DoStartCoroutine(TParticleMgr.Free());
		yield return MGameSys.DoStartCoroutine(TCameraColorMgr.Free());
        // Unload runs after every lobby manager is freed so their assets can be released.
        yield return Resources.UnloadUnusedAssets();
        yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
        yield return MGameSys.DoStartCoroutine(TLoginManager.Init());
        yield return MGameSys.DoStartCoroutine(TLoginMap.Init());
        // Loading closes before the cutscene manager starts and plays the login cutscene.
        MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
        yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Init());
        // CY_LOGIN_1 plays while the FirstCutScene mark is unset, CY_LOGIN_2 once it is set.
        if (!GGameMark.Get(EGameMark.FirstCutScene))
        {
            yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Self.IEStartCutscene(TCutsceneType.CY_LOGIN_1));
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Self.IEStartCutscene(TCutsceneType.CY_LOGIN_2));
        }
        TLoginManager.Self.mUI.SetFlowerOrin();
        yield return MGameSys.DoStartCoroutine(TServerManager.Init());
        // The finish step sets mScene to Login before bundles and unused assets are freed.
        yield return MGameSys.DoStartCoroutine(LobbyToLoginFinish());
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.FreeBundle());
        yield return MGameSys.DoStartCoroutine(SysFree());
    }

    /// <summary>
    /// Wraps UnloadUnusedAssets so it can be started and waited on through MGameSys.
    /// </summary>
    public IEnumerator SysFree()
    {
        yield return Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Last step of the startup batch: after a frame, closes loading, sets mScene to Login, queues
    /// a push message and plays a login cutscene.
    /// </summary>
    private IEnumerator ZeroToLoginFinish()
    {
        yield return true;
        MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
        mScene = EScene.Login;
        // The same push call is made in each finish step that lands in login or lobby.
        GPutTalk.Add(120, "this is poker test push", "close");
        // Same choice as in LobbyToLogin: CY_LOGIN_1 until FirstCutScene is set, CY_LOGIN_2 after.
        if (!GGameMark.Get(EGameMark.FirstCutScene))
        {
            yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Self.IEStartCutscene(TCutsceneType.CY_LOGIN_1));
        }
        else
        {
            yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Self.IEStartCutscene(TCutsceneType.CY_LOGIN_2));
        }
    }
    
    /// <summary>
    /// Finishes the login-to-lobby transition only when mIsToLobbyFinish and
    /// MWelcomeUI.mIsWelcomeFinish are both true; otherwise it returns with no effect.
    /// </summary>
    public void LoginToLobbyFinish()
    {
        if (!mIsToLobbyFinish || !MWelcomeUI.mIsWelcomeFinish)
		{
			return;
		}
        mScene = EScene.Lobby;
        // While GMark.Is reports mark 1 unset on the player's GameMark, the new-user guide moves
        // to its first lobby step; otherwise the gift display is shown.
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_WaitToBattleStep_1;
        }
        else
        {
            TMainUIManger.Self.mUI.GiftShow();
        }
        // Lobby buttons are switched on only here, after both loading and welcome have finished.
        TMainUIManger.Self.mUI.SwitchAllBtn(true);
        // TConnectManager is closed as the login finish step also does.
        TConnectManager.Self.Close();
        GPutTalk.Add(120, "this is poker test push", "close");
    }
    
    /// <summary>
    /// After a frame, tells the login manager loading is done, sets mScene to Login and closes the
    /// connection manager.
    /// </summary>
    private IEnumerator LobbyToLoginFinish()
    {
        yield return true;
        TLoginManager.Self.OnLoadFinish();
        mScene = EScene.Login;
        TConnectManager.Self.Close();
        GPutTalk.Add(120, "this is poker test push", "close");
    }
    
    /// <summary>
    /// Login and Lobby both lead to LobbyToGame; any other state only logs.
    /// </summary>
    public IEnumerator ToGame()
    {
        yield return true;
        switch (mScene)
        {
            case EScene.Login:
            case EScene.Lobby:
                MGameSys.DoStartCoroutine(LobbyToGame()); break;
            default: Debug.Log("ToGame() mScene value is illegal"); break;
        }
    }
    
    /// <summary>
    /// Puzzle game back to lobby: frees game managers, rebuilds the lobby, and for PvP fights loads
    /// the PvP managers first.
    /// </summary>
    private IEnumerator GameToLobby()
    {
        yield return true;
        // Time scale is set back to 1 so the lobby runs at normal speed whatever the game left it
        // at.
        Time.timeScale = 1f;
        DebugTime.Start();
        mScene = EScene.ToLobby;
        while (mUnloadUnuseing)
            yield return true;

        StartChagneBaseSet();
        MGameSys.Self.mMusic.ClearAllEffect();
        SangoAvatar.FreeBundleData();
        yield return MGameSys.DoStartCoroutine(TPauseGameManager.Free());
        yield return MGameSys.DoStartCoroutine(MPlotPlayer.Free());
        yield return MGameSys.DoStartCoroutine(Puzzle.Free());
        yield return MGameSys.DoStartCoroutine(TParticleMgr.Free());
		yield return MGameSys.DoStartCoroutine(TCameraColorMgr.Free());
        yield return Resources.UnloadUnusedAssets();
        
        // After a PvP fight the rank award and PvP managers are initialized before the main UI.
        if (GManData.bIsPVPFight == true)
        {
			yield return MGameSys.DoStartCoroutine(TPVPRankAwardManager.Init());
            yield return MGameSys.DoStartCoroutine(TPVPManager.Init());
        }
        yield return MGameSys.DoStartCoroutine(TMainUIManger.Init());
        yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Init());
        yield return MGameSys.DoStartCoroutine(TParticleMgr.Init());
		yield return MGameSys.DoStartCoroutine(TCameraColorMgr.Init());
        yield return MGameSys.DoStartCoroutine(MLobbyMap.Init());
        yield return MGameSys.DoStartCoroutine(TAddFriendManager.Init());
        // After a normal fight the clear reward manager is initialized and the connection manager
        // opened with true and 2; the reward manager is freed again further down, after the NPC
        // check.
        if (GManData.bIsPVPFight == false) {
            yield return MGameSys.DoStartCoroutine(TClearRewardManager.Init());
            TConnectManager.Self.Open(true, 2);
       }
        // NPCs load only when siege auto PvE is off and no auto-clear stage is set.
        if (!PuzzleConst.SiegePvEAuto && PuzzleConst.PvEAutoClearStage == 0)
        {
            yield return MGameSys.DoStartCoroutine(MNpcManager.Init());
        }
        if (GManData.bIsPVPFight == false)
			yield return MGameSys.DoStartCoroutine(TClearRewardManager.Free());
        // The finish step runs before bundles and unused assets are freed.
        yield return MGameSys.DoStartCoroutine(GameToLobbyFinish());
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.FreeBundle());
        yield return Resources.UnloadUnusedAssets();
        // Debug-only PvP rank test: runs when debug mode and the PvP test flag are on, begin, end
        // and now ranks are all non-zero, begin differs from end and end is at most now; it then
        // sends a PvP message with the current rank. For begin 10, end 5: now 7 sends, now 4 does
        // not.
        if (DefineCenter.sDebugMode == true &&
            DefineCenter.sIsPvPTest == true &&
            MMainUI.mPvPTestRankBegin != 0 && MMainUI.mPvPTestRankEnd != 0 && MMainUI.mPvPTestRankNow != 0 &&
            MMainUI.mPvPTestRankBegin != MMainUI.mPvPTestRankEnd &&
            MMainUI.mPvPTestRankEnd <= MMainUI.mPvPTestRankNow)
        {
            GMsgPVP.Send_PVP_Msg(1, MMainUI.mPvPTestRankNow, true, 0);

            Debug.Log(MMainUI.mPvPTestRankBegin + "---" + MMainUI.mPvPTestRankNow + "---" + MMainUI.mPvPTestRankEnd);
        }
    }
    
    /// <summary>
    /// Login leads to LoginToLobby and Game to GameToLobby; any other state only logs.
    /// </summary>
    public IEnumerator ToLobby()
    {
        yield return true;
        switch (mScene)
        {
        case EScene.Login: MGameSys.DoStartCoroutine(LoginToLobby()); break;
        case EScene.Game:  MGameSys.DoStartCoroutine(GameToLobby()); break;
        default: Debug.Log("ToLobby() mScene value is illegal"); break;
        }
    }
    
    /// <summary>
    /// Lobby to puzzle game: frees lobby managers by memory level, frees shared lobby scene parts,
    /// then initializes particles, camera colour, pause and Puzzle.
    /// </summary>
    private IEnumerator LobbyToGame()
    {
        yield return true;
        DebugTime.Start();
        mScene = EScene.ToGame;
        while (mUnloadUnuseing)
            yield return true;

        StartChagneBaseSet();
        MGameSys.Self.mMusic.ClearAllEffect();
        SangoAvatar.FreeBundleData();

        // Memory level 0 frees every lobby UI manager; any other level only uninitializes the main
        // UI, leaving those managers loaded.
        if (MGameSys.Self.mMemoryLevel == 0)
        {
	        yield return MGameSys.DoStartCoroutine(TMainWarUIManager.Free());
	        yield return MGameSys.DoStartCoroutine(TSecondWarManager.Free());
            yield return MGameSys.DoStartCoroutine(TTeamBuildManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierMenuManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierInfoManager.Free());
	        yield return MGameSys.DoStartCoroutine(TFriendHelpManager.Free());
	        yield return MGameSys.DoStartCoroutine(TWarConfirmManager.Free());
            yield return MGameSys.DoStartCoroutine(TClearRewardManager.Free());
            yield return MGameSys.DoStartCoroutine(TAddFriendManager.Free());
            yield return MGameSys.DoStartCoroutine(TMainUIManger.Free());
	        
            yield return MGameSys.DoStartCoroutine(TFriendMenuManager.Free());
            yield return MGameSys.DoStartCoroutine(TFriendMailManager.Free());
            yield return MGameSys.DoStartCoroutine(TFriendSearchManager.Free());
            yield return MGameSys.DoStartCoroutine(TFriendListManager.Free());

            yield return MGameSys.DoStartCoroutine(TSoldierListManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierPowerMixManager.Free());
            yield return MGameSys.DoStartCoroutine(TKachaManager.Free());
            yield return MGameSys.DoStartCoroutine(TToolListManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierToolManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.FreeWeaponPic());
            yield return MGameSys.DoStartCoroutine(TPVPManager.Free());
            yield return MGameSys.DoStartCoroutine(TPVPRankAwardManager.Free());
            yield return MGameSys.DoStartCoroutine(TStoreManager.Free());
            yield return MGameSys.DoStartCoroutine(TVIPInfoManager.Free());
            yield return MGameSys.DoStartCoroutine(TSecretStoreManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierInfoListManager.Free());
            yield return MGameSys.DoStartCoroutine(TPVPTeamBuildManager.Free());
            yield return MGameSys.DoStartCoroutine(TFriendSelectManager.Free());
            yield return MGameSys.DoStartCoroutine(TSTAInfoManager.Free());
            yield return MGameSys.DoStartCoroutine(TSoldierBookManager.Free());
            yield return MGameSys.DoStartCoroutine(TCollectionMenuMgr.Free());
            yield return MGameSys.DoStartCoroutine(TResetManager.Free());
            yield return MGameSys.DoStartCoroutine(TNoviceTeachManager.Free());
            // Same store-version rule as in LobbyToLogin.
            if (CSystem.AndroidCash == eStoreVersion.AndroidDebug) {
                yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Free());
                yield return MGameSys.DoStartCoroutine(TBuyPointManager.Free());
            }
            else if (CSystem.AndroidCash == eStoreVersion.AndroidGoogle) {
                yield return MGameSys.DoStartCoroutine(TJewelStoreManager.Free());
            }
            else if (CSystem.AndroidCash == eStoreVersion.AndroidHK ||
                    CSystem.AndroidCash == eStoreVersion.AndroidTW) {
                yield return MGameSys.DoStartCoroutine(TBuyPointManager.Free());
            }
        }
        else
        {
            TMainUIManger.Self.mUI.UnInit();
        }
        // Welcome, lobby map, NPCs, particles, camera colour and cutscenes are freed at every
        // memory level.
        yield return MGameSys.DoStartCoroutine(TWelcomeManager.Free());
        yield return MGameSys.DoStartCoroutine(MLobbyMap.Free());
        yield return MGameSys.DoStartCoroutine(MNpcManager.Free());
        
        yield return MGameSys.DoStartCoroutine(TParticleMgr.Free());
		yield return MGameSys.DoStartCoroutine(TCameraColorMgr.Free());
        yield return MGameSys.DoStartCoroutine(TCutsceneMgr.Free());
        yield return MGameSys.DoStartCoroutine(MLoadUI.Self.ChangeLoadPic());
        // Bundles and unused assets are released before the game's particle and camera colour
        // managers are initialized again.
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.FreeBundle());
        yield return Resources.UnloadUnusedAssets();
        yield return MGameSys.DoStartCoroutine(TParticleMgr.Init());
        yield return MGameSys.DoStartCoroutine(TCameraColorMgr.Init());
        DebugTime.ShowTime("LobbyToGame");
        // Pause manager runs on this component's StartCoroutine; Puzzle init waits until it is
        // done.
        yield return StartCoroutine(TPauseGameManager.Init());
        yield return MGameSys.DoStartCoroutine(Puzzle.Init());
        // mScene becomes Game only after Puzzle has been initialized.
        yield return MGameSys.DoStartCoroutine(LobbyToGameFinish());
        yield return MGameSys.DoStartCoroutine(GAssetDLoad.FreeBundle());
        yield return Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Starts loading the scene named Puzzle asynchronously and ends when that load completes.
    /// </summary>
    public IEnumerator ChgRoom()
    {
        string aRoomName = "Puzzle";
        AsyncOperation aAsync = Application.LoadLevelAsync(aRoomName);
        yield return aAsync;
    }
    
    /// <summary>
    /// Waits a frame, then sets mScene to Game.
    /// </summary>
    public IEnumerator LobbyToGameFinish()
    {
        yield return true;
        mScene = EScene.Game;
    }

    /// <summary>
    /// After a frame, sets mScene to Lobby, restores lobby UI state, after a PvP fight routes to
    /// the PvP or friend screens, requests player data and may enter the next auto-clear stage.
    /// </summary>
    public IEnumerator GameToLobbyFinish()
    {
        yield return true;
        mScene = EScene.Lobby;
        // Only non-PvP returns close the connection manager here; GameToLobby opened it for them.
        if (GManData.bIsPVPFight == false)
        {
            TConnectManager.Self.Close();
        }

        // While mark 1 is unset on the player's GameMark, the new-user guide moves to the Run2
        // step.
        if (!GMark.Is(GManData.mPlayer.GameMark, 1))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_1;
        }
        

        // If a message arrived during the game, the chat icon and light are shown, the position
        // tween is stopped and the first marquee word is placed at a fixed spot; the marquee is
        // doubled only while sLobbyState is None.
        if (GManData.bRecieveMsg &&
            TMainUIManger.Self != null)
        {
            TMainUIManger.Self.mUI.mChatIcon.SetActive(true);
            TMainUIManger.Self.mUI.mChatLight.SetActive(true);

            TMainUIManger.Self.mUI.mTweenPos.enabled = false;
            MMainUI.mWordAy[0].gameObject.LocalPostion(new Vector3(-239.9484f, -15.55209f, 43.01641f));
            if (TMainUIManger.sLobbyState == eLobby.None)
            {
                TMainUIManger.Self.mUI.MarqueeDoubleSize();
            }
        }
        
        // mPVPKind picks the screen: 1 and 3 send a PvP message and open the PvP screen, first
        // initializing its managers if TPVPManager.Self is null; 2 opens the friend list, loading
        // friend managers if missing; other values only reset mMode.
        if (GManData.bIsPVPFight == true)
        {
            if (GManData.mPVPKind == 1)
            {
                GMsgPVP.Send_PVP_Msg(2, 0, true, 0);
                
                if (TPVPManager.Self == null)
                {
                    // The connection manager is opened with true before the PvP manager inits and
                    // with false after them.
                    TConnectManager.Self.Open(true, 1);
                    yield return StartCoroutine(TPVPRankAwardManager.Init());
                    yield return StartCoroutine(TPVPManager.Init());
                    TConnectManager.Self.Open(false, 1);
                    TPVPManager.Self.mUI.ToPVP();
                }
                else
                {
                    TPVPManager.Self.mUI.ToPVP();
                }
            }
            else if (GManData.mPVPKind == 2)
            {
                if (TFriendMenuManager.Self == null)
                {
                    yield return StartCoroutine(TFriendMenuManager.Init());
                    yield return StartCoroutine(TFriendMailManager.Init());
                    yield return StartCoroutine(TFriendSearchManager.Init());
                    yield return StartCoroutine(TFriendSearchEndManager.Init());
                    yield return StartCoroutine(TFriendListManager.Init());
                }

                // Null-checked before use even after the inits above.
                if (TFriendListManager.Self != null)
                {
                    TFriendListManager.Self.mUI.gameObject.SetActive(true);
                    TMainUIManger.sLobbyState = eLobby.Friend;
                    TMainUIManger.Self.mUI.RetrunBack(TFriendListManager.Self.mUI.gameObject, "ToFriendList");
                }
                // Closes loading with the small animation state once the friend list is set up.
                MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.Small);
            }
            else if (GManData.mPVPKind == 3)
            {
                GMsgPVP.Send_PVP_Msg(2, 0, true, 0);
                
                if (TPVPManager.Self == null)
                {
                    TConnectManager.Self.Open(true, 1);
                    yield return StartCoroutine(TPVPRankAwardManager.Init());
                    yield return StartCoroutine(TPVPManager.Init());
                    TConnectManager.Self.Open(false, 1);
                    TPVPManager.Self.mUI.ToPVP();
                }
                else
                {
                    TPVPManager.Self.mUI.ToPVP();
                }
            }
            mMode = ePuzzleMode.PvE;
        }

        // The get-player-data message is sent on every return to the lobby, PvP or not.
        GMsgCommon.Send_GetPlayerData_Msg((ushort) 4, (byte) 3);
        // A set auto-clear stage becomes the current war and is entered at once: IDs of 30000 and
        // above use the YY war message, lower ones the normal war message. For example 30005 sends
        // IntoYYWar and 1204 sends IntoNormalWar.
        if (PuzzleConst.PvEAutoClearStage != 0)
        {
            TFileWar.sNowWarID = PuzzleConst.PvEAutoClearStage;
            if (TFileWar.sNowWarID >= 30000)
            {
                GMsgWar.Send_IntoYYWar_Msg(TFileWar.sNowWarID, false);
            }
            else
            {
                GMsgWar.Send_IntoNormalWar_Msg(TFileWar.sNowWarID, false);
            }
        }
    }
}
