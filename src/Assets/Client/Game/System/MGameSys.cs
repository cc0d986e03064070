/*
 * Boots the game client as one persistent object that other code reaches through Self. Awake finds
 * the UI roots in the scene and builds a hidden input mask. Start then runs the setup stages one
 * after another: debug display, device quality, core managers and network settings, audio,
 * settings, asset update, then login. Update ticks the socket, the timer managers and the mask
 * timer each frame, and forces a garbage collection about every 30 seconds. StartUpdate connects
 * the asset downloader's callbacks to the loading UI only while the download runs, and OnDestroy
 * disconnects and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//VVV 常數
//AAA
public class MGameSys : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. DoStartCoroutine and other classes reach the running instance through this
	/// field, and an instance created later would overwrite it.
	/// </summary>
	static public MGameSys Self;
	public FPS mFPS;
	public UICamera mCamera;
	public Camera mCamera3D;
	public Camera mCamera2D;
	public UICamera mUICamera;
	public Camera mChatCamera;
	public Transform Anchor2D;
	public Transform mChatAnchor2D;
	public GameObject mChatRoot;
	public MMusic mMusic;
	public MMapChanSys mMapChan;
	public MMessageBox mMessageBox;
	public TTimeEventMgr mTimeEvent;
	public MTouchOutMgr mTouchPlane;
	public int mMemoryLevel;
	public int mScreenWidth;
	public int mScreenHeight;
	
	public TEngeryTime mEngeryTime;
	public GameObject mMaskObj;
	float mMaskTimeCount;
	bool mIsCollect;
	float mCollectCount;
	public TPVPTime mPVPTime;
	public TActivityGiftTime mActivityGiftTime;
	public bool IsDefaultQualityHigh;
	void Awake()
	{
		Self = this;
		name = this.GetType().Name;
        //讓遊戲場景一run起來便在Hierarchy上就產生此物件
        DontDestroyOnLoad(this);
        FacebookAndroid.init(true);
		Anchor2D = GameObject.Find("UIRoot/Camera/Anchor").transform;
		
		// All Chat Root lookups run before SetActive(false) because GameObject.Find does not
		// return inactive objects.
		mChatRoot = GameObject.Find("Chat Root");
		mChatRoot.AddComponent<UISizeAdj>();
		mChatAnchor2D = GameObject.Find("Chat Root/Camera/Anchor").transform;
		mChatCamera = GameObject.Find("Chat Root/Camera").GetComponent<Camera>();
		mChatCamera.aspect = 0.6666667f;
		mChatCamera.depth = 12;
		mChatRoot.SetActive(false);
		
		//載入中檔案
		MLoadUI.Init();
		// Gives the static loaders a MonoBehaviour so they can start coroutines.
		GAssetDLoad.sMono = this;
		GAltasManger.sMono = this;
	
		// A blocking collider that is off by default. Whenever other code turns it on, Update
		// turns it off again after about half a second.
		mMaskObj = new GameObject("Mask");	
		mMaskObj.AddComponent<BoxCollider>().size = new Vector3(3f,4f,0f);
		mMaskObj.transform.position = new Vector3(0f,0f,-1.164192f);
		mMaskObj.gameObject.SetActive(false);
		mMaskTimeCount = 0f;
	}

	/// <summary>
	/// Each stage waits for the one before it. The order matters: InitMusic adds its component to
	/// mCamera, which InitBase assigns, and InitFinish calls MMapChanSys.Self, which InitBase
	/// creates.
	/// </summary>
	IEnumerator Start()
	{
		Time.fixedDeltaTime = CSystem.OrigFixedUpdateTime;
		mScreenWidth = Screen.width;
		mScreenHeight = Screen.height;
	    
	    yield return StartCoroutine(InitDebug());
		yield return StartCoroutine(InitMachineSystem());
		yield return StartCoroutine(InitBase());
		yield return StartCoroutine(InitMusic());
	    yield return StartCoroutine(TSettingManager.Init());
		yield return StartCoroutine(TGameSettingManager.Init());
		yield return Resources.UnloadUnusedAssets();
		yield return DoStartCoroutine(StartUpdate());
		yield return Resources.UnloadUnusedAssets();
		yield return StartCoroutine(InitFinish());
	}
	/// <summary>
	/// Debug buttons show only while sDebugFlag is set. Pressing either button clears the flag, so
	/// the panel disappears after one use.
	/// </summary>
	void OnGUI()
	{
		if(CSystem.sDebugFlag == false)
			return;		
		if (GUI.Button(new Rect(100 , 100 , 200 , 30), "Reset"))
		{
			CSystem.sDebugFlag = false;
			GMsgCommon.Send_ExitLobby_Msg();
			GMsgCommon.Send_Reset_Msg();
		}
		if (GUI.Button(new Rect(100 , 200 , 200 , 30), "ChangeKindSize" + GAssetDLoad.sSetData.SizeKind))
		{
			CSystem.sDebugFlag = false;
			GAssetDLoad.ChangeSizeKind();			
		}
		if(DefineCenter.sDebugMode == false)
			return;
	}

	void Update()
	{
		// The Android back key opens a quit confirmation. Both singletons must exist because this
		// can fire before StartUpdate has set them up.
		if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android && MInfoBox.Self != null && TUITextManager.Self != null)
		{
			MInfoBox.Self.ShowBox(TUITextManager.Self.GetUIText(200410),TUITextManager.Self.GetUIText(200409),TUITextManager.Self.GetUIText(100001),GameClose);
		}
		
		if (TSoldierPicManager.Self != null)
		{
			TSoldierPicManager.Self.Update();
		}
		
		// The timer only advances while the mask is shown and is reset when the mask hides, so
		// each showing lasts just over 0.5 s.
		if (mMaskObj.activeSelf == true)
		{
			mMaskTimeCount = mMaskTimeCount + Time.deltaTime;
			if (mMaskTimeCount > 0.5f)
			{
				mMaskObj.gameObject.SetActive(false);
				mMaskTimeCount = 0f;
			}
		}
		
		// Time.deltaTime is scaled by Time.timeScale, so with a timeScale of 0 the counter stops
		// and no collection runs.
		mCollectCount = mCollectCount + Time.deltaTime;
		if (mCollectCount > 30f)
		{
			GC.Collect();
			mCollectCount = 0f;
		}
		
		GSocket.Update();
		// The timer managers stay null until InitBase runs, hence the checks. GSocket.Update runs
		// from the very first frame.
		if(mTimeEvent != null)
			mTimeEvent.Update();
		if(mEngeryTime != null)
			mEngeryTime.Update();
		if(mPVPTime != null)
			mPVPTime.Update();
		if(mActivityGiftTime != null)
			mActivityGiftTime.Update();
	}
	
	/// <summary>
	/// Closes the socket before finalizing it, then saves the local data.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log("OutGame");
		GSocket.Disconnect();
		GSocket.Finalization();
		GGameMark.Save();
		GGameSysData.Save();
		MChatUI.SaveDataToXml();
		if(DefineCenter.sOpenFlurry)
		{
			MyFlurry.EndSession();
		}
	}

	void OnApplicationPause()
	{
	}
	/// <summary>
	/// Returns null when there is no instance. Yielding null only waits one frame.
	/// </summary>
	static public Coroutine DoStartCoroutine(IEnumerator iRoutine)
	{
		if (Self != null)
		{
			return Self.StartCoroutine(iRoutine);
		}
		else
		{
			return null;
		}
	}
	IEnumerator InitDebug()
	{
		yield return true;
		// The FPS prefab is always built and is only hidden when debug mode is off.
		mFPS = GBuild.BuildPrefab("FPS").GetComponent<FPS>();
		if (DefineCenter.sDebugMode == false)
		{
			mFPS.gameObject.SetActive(false); 
		}
	}
	IEnumerator InitBase()
	{
		yield return true;
		mEngeryTime = new TEngeryTime();
		mPVPTime = new TPVPTime();
		mActivityGiftTime = new TActivityGiftTime();
		// MMapChanSys is created here and later reached through MMapChanSys.Self in InitFinish.
		mMapChan = new GameObject().AddComponent<MMapChanSys>();
		mMessageBox = new GameObject().AddComponent<MMessageBox>();

		mTouchPlane = new GameObject("TouchPlaneManger").AddComponent<MTouchOutMgr>();
		mTouchPlane.Init("Plane/TouchPlane");
		
		mTimeEvent = new TTimeEventMgr();
		
		GBig5Fun.Init();

		// Copies CSystem settings into the static fields of the download and network helpers
		// before StartUpdate uses them.
		XmlSaveLoadSet.mPath = CSystem.SaveLoadPath;
		GMachineSys.Init();
		GResources.mLoadPathAy = CSystem.LoadResourcesPathAy;		
		GWebMsg.WebServiceURL = CSystem.WebServiceURL;
		GAssetDLoad.eCountry = CSystem.GAssetDLoadCountry;
		GAssetDLoad.sSavePath = CSystem.SaveLoadPath;
		GAssetDLoad.sDownLoadPath = CSystem.DownloadURL;
		GAssetDLoad.sCountryFileAy = CSystem.CountryAy;
		GAssetDLoad.sSeverListPath = CSystem.SeverListURL;
		if (DefineCenter.IsServerLanguageUTF8)
			THandleMsg.sLanguage = EExtLanguage.UTF8;
		else
			THandleMsg.sLanguage = EExtLanguage.ASCII;
		
		// After the rename, a later GameObject.Find("Camera") no longer matches this object.
		mCamera = GameObject.Find("Camera").AddComponent<UICamera>();
        mCamera.gameObject.name = "MCamera";
        mCamera3D = mCamera.GetComponent<Camera>();
		mCamera2D = GameObject.Find("UIRoot/Camera").GetComponent<Camera>();
		mUICamera = mCamera2D.GetComponent<UICamera>();
		if(DefineCenter.sOpenFlurry)
		{
			MyFlurry.startSession(CSystem.cFlurry_API_Key);
		}
		
		GSocket.Initialization();
		GSocketMsg.Init();
		GMsgLogin.SetAccountPassword(CSystem.cDeviceUniqueIdentifier, CSystem.cDeviceUniqueIdentifier.Reverse());
		
		TStoreKitManager.Init();
		
		TapjoyAndroid.init(CSystem.TapjoyAppID, CSystem.TapjoyAppKey,false);
	}
	IEnumerator InitMachineSystem()
	{
		yield return true;
		Application.targetFrameRate = CSystem.TargetFrameRate.ToInt();
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
		Input.imeCompositionMode = IMECompositionMode.On;
		// Old iOS devices get quality level 0, Android depends on GAndroidSystem.AndroidQuilty,
		// and every other platform gets level 1. IsDefaultQualityHigh records which case was
		// taken.
		switch (MPlatformDefine.mPlatform)
		{
	        case ePlatform.iPad1:
	        case ePlatform.iPhone4:
	        case ePlatform.iPhone3GS:
	        case ePlatform.iPhone3G:
	        case ePlatform.iPodTouch3Gen:
	        case ePlatform.iPodTouch4Gen:
	        {
				QualitySettings.SetQualityLevel(0);	//ios負擔強度
				IsDefaultQualityHigh = false;
			}
			break;
		case ePlatform.Android:
			{
				if(GAndroidSystem.AndroidQuilty())
				{
					QualitySettings.SetQualityLevel(1);	//ios負擔強度
					IsDefaultQualityHigh =true;
				}
				else
				{
					QualitySettings.SetQualityLevel(0);	//ios負擔強度
					IsDefaultQualityHigh =false;
				}
			}
			break;
		default:
			{
				QualitySettings.SetQualityLevel(1);	//ios負擔強度
			    IsDefaultQualityHigh =true;
			}
			break;
		}
		
		// The device list here differs from the quality switch: iPhone4 is missing, so it falls to
		// the default and gets memory level 1. An Android device with 512 MB gets 1, and one with
		// 256 MB gets 0.
		switch (MPlatformDefine.mPlatform)
		{
        	case ePlatform.iPad1:
        	case ePlatform.iPhone3GS:
        	case ePlatform.iPhone3G:
        	case ePlatform.iPodTouch3Gen:
        	case ePlatform.iPodTouch4Gen:
            {
            	mMemoryLevel = 0;
          	}
          	break;
          	case ePlatform.Android:
         	{
            	if (SystemInfo.systemMemorySize >= 384)
            	{
		            mMemoryLevel = 1;
		        }
		        else
		        {
		        	mMemoryLevel = 0;
		        }
		    }
		    
		    break;
		    default:
		    {
		    	mMemoryLevel = 1;
		    }
		    break;
		}
		if (mMemoryLevel == 0)
		{
			// A limit of 1 skips the top mipmap, which halves texture width and height.
			QualitySettings.masterTextureLimit = 1;	//ios磁材影像壓縮度
		}
	}
	IEnumerator InitMusic()
	{
		yield return true;
		mMusic = mCamera.AddComponent<MMusic>();
		mMusic.mAudioBaseName = CSystem.MusicBaseFileName;
		AudioClip[] aTmpClipAy = null;
		GLoad.LoadSound(ref aTmpClipAy, CSystem.AudioPath);
		yield return true;
 		int aCount = aTmpClipAy.Length;
		TAudioDataType[] aTmpDataAy = new TAudioDataType[aCount];
		// Yields once per clip, so N clips spread over N frames.
		for (int i = 0 ; i < aCount; ++i)
		{
			aTmpDataAy[i].Name = aTmpClipAy[i].name;
			aTmpDataAy[i].Audio = aTmpClipAy[i];	
			yield return true;
		}
		// The music component needs the camera from InitBase, so InitMusic must run after it.
		mMusic.AddAudio(aTmpDataAy);						//加入此單音源，須注意AudioClip[]的檔名，前面MMusic設的名稱，組合去掉前面prefixname的字就要等於此音效的名稱
	}
	public IEnumerator StartUpdate()
	{
		//請先Init 此兩個資料 	
		yield return StartCoroutine(TDataManger.Init());
		yield return StartCoroutine(TDynamicTextManager.Init());		
		yield return StartCoroutine(TUITextManager.Init());
		yield return StartCoroutine(MInfoBox.Init());
		yield return StartCoroutine(TFTPUIMgr.Init());
			
		// These callbacks stay connected only for the download phase and are cleared again below.
		GAssetDLoad.sOnStartLoad = MLoadUI.Self.AddUpdateLoad;
		GAssetDLoad.sOnLoadOneOK = MLoadUI.Self.UpdateLoadFin;	
		GAssetDLoad.sOnLoadOneStart = MLoadUI.Self.UpdateStartOne;
		GAssetDLoad.sOnDownloadErrorEvent = ConnectError;
		GAssetDLoad.sOnCheckKindSize = CheckSizeKind;
		GAssetDLoad.sOnSeverErrorEvent = SeverError;
		if(DefineCenter.sIsFTPDownload)
		{
			// Assets are downloaded only when sIsFTPDownload is set.
			yield return StartCoroutine(GAssetDLoad.StartUpdate(UpdateAssetsFail));	
		}
		
		yield return StartCoroutine(TDefineParmMgr.Init());

		//檢查更新地址
		GAssetDLoad.sSeverListPath = CSystem.SeverListURL;	
		// The server list is fetched only when debug mode is off.
		if(DefineCenter.sDebugMode == false)
		{
			yield return StartCoroutine(GAssetDLoad.GetSeverList());		
		}
		
		// Clearing the callbacks stops later downloads from calling into the loading UI and the
		// package prompt.
		GAssetDLoad.sOnStartLoad = null;
		GAssetDLoad.sOnLoadOneOK = null;
		GAssetDLoad.sOnLoadOneStart = null;
		GAssetDLoad.sOnDownloadErrorEvent = null;	
		GAssetDLoad.sOnCheckKindSize = null;
	    GAssetDLoad.sOnSeverErrorEvent = null;
	    
	    yield return StartCoroutine(TFTPUIMgr.Free());
		yield return StartCoroutine(TDataManger.Free());
		yield return StartCoroutine(TUITextManager.Free());
		yield return DoStartCoroutine(GAssetDLoad.FreeBundle());
	}
	
	
	/// <summary>
	/// When sIsFallDownload is set, picks "f" without asking. Otherwise it shows the load UI for 2
	/// seconds, then the install-mode prompt, and checks every frame until BigPakage or SmallPakage
	/// sets IsDownloadCheck.
	/// </summary>
	public IEnumerator CheckSizeKind()
	{
		if(DefineCenter.sIsFallDownload)
		{
			GAssetDLoad.sSetData.SizeKind = "f";
			yield break;
		}
		// Cleared before the prompt opens so that an earlier answer cannot end this wait.
		IsDownloadCheck = false;
		TFTPUIMgr.Self.mGameLoadUI.gameObject.SetActive(true);
		yield return new WaitForSeconds(2);
		TFTPUIMgr.Self.mGameLoadUI.gameObject.SetActive(false);
		TFTPUIMgr.Self.mInstallModeUI.Show(SmallPakage,BigPakage);
		while(IsDownloadCheck == false)
			yield return true;
	}
	void SeverError()
	{
		MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200353),string.Empty,ReUpdate);
	}
	void ConnectError()
	{
		MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200063),string.Empty,ReUpdate);
	}
	/// <summary>
	/// Called when an error message is dismissed. It clears the downloader's connect-error flag.
	/// </summary>
	void ReUpdate()
	{
		GAssetDLoad.mIsConnectError = false;
	}
	void BigPakage()
	{
		TFTPUIMgr.Self.mInstallModeUI.gameObject.SetActive(false);
		GAssetDLoad.sSetData.SizeKind = "f";
		IsDownloadCheck = true;
	}
	void SmallPakage()
	{
		TFTPUIMgr.Self.mInstallModeUI.gameObject.SetActive(false);
		GAssetDLoad.sSetData.SizeKind = "s";
		IsDownloadCheck = true;
	}
	/// <summary>
	/// Shared between CheckSizeKind's wait loop and the two package button handlers.
	/// </summary>
	bool IsDownloadCheck = false;

	void UpdateAssetsFail(int iErrorNo ,string iErrText)
	{
		MLoadUI.Self.UpdateFail(iErrText);
	}
	IEnumerator InitFinish()
	{
		yield return true;
		MLoadUI.Self.Clear();
		yield return StartCoroutine(MMapChanSys.Self.ToLogin());
	}
	
	public void LoadingIsOpen(bool iVisible, eLoadAnimState iKind)
	{
		// The 3D camera is turned off while the loading screen is visible and back on when it
		// closes.
		mCamera3D.enabled = !iVisible;
		MLoadUI.Self.Open(iVisible, iKind);
	}
	
	public void ShowUpadteMsg()
	{
		MsgBox.mOnAlertBtnClick += GameClose;
	}
	
	public void GameClose(string iBtnName)
	{
		Application.Quit();
	}
	
	public void GameClose()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Parents the info box under the chat anchor while chat is open, otherwise under the main
	/// anchor. Both branches set the same local position and scale.
	/// </summary>
	public void SetInfoBox()
	{
		if (mChatRoot.activeSelf)
		{
			MInfoBox.Self.transform.parent = Self.mChatAnchor2D.transform;
			MInfoBox.Self.LocalPostion(new Vector3(0f,0f,-528.3605f));
			MInfoBox.Self.LocalScale(new Vector3(1f,1f,1f));
		}
		else
		{
			MInfoBox.Self.transform.parent = Self.Anchor2D.transform;
			MInfoBox.Self.LocalPostion(new Vector3(0f,0f,-528.3605f));
			MInfoBox.Self.LocalScale(new Vector3(1f,1f,1f));
		}
	}
}
