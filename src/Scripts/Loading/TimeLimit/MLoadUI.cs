//  MLoad
//  資源讀取

using UnityEngine;
using System;
using System.Collections;

public class MLoadUI : MonoBehaviour {
	/// <summary>
	/// Singleton set in Awake; the static members and other systems reach the loader through it.
	/// </summary>
	public static MLoadUI Self;
	
	/// <summary>
	/// Passed to ToNewline when the tip text is shown.
	/// </summary>
	private const int cLoadCount = 30;
	/// <summary>
	/// Tip text IDs are picked from this inclusive range; Random.Range's int form excludes its
	/// maximum, hence the + 1 where it is used.
	/// </summary>
	private const int mMinTextRange = 230001;
	private const int mMaxTextRange = 230134;
	/// <summary>
	/// Invoked at the end of Close, after the loading picture has been destroyed.
	/// </summary>
	public TOnEvent mOnUIClose;
	private UISprite mLoadPic;
	private UIAtlas	mLoadAtla;
	private int mCloseEvtID = -1; // 關閉時，等待倒數的 EventID(時間關閉機制)
	private UISlider mLoadBar;
	private int mLoadKindCount = 0; // 總共有幾種讀取來源。例：單機版 = 1，PC = 2，Android = 3
	private float[] mAddPercentAy; // 每個讀取 Load 要跑幾 % 數（紀錄 5次讀取，每個讀取要共用多少LoadBar，有累加性，看 mLoadKindCount + mSleepCount)
	private float[] mLoadCountAy; // 每個讀取的 Load 總數
	private int mSleepCount; // 應該等待幾次
	private bool mNextIsSleep; // 下次讀取是否要待命
	private byte mShowPercentKind; // 顯示進度的方式 0=無 1=百分比 2=流量

	private string mUpdateText; // 顯示的更新內容在哪?

	// 圖檔縮放特效(關閉時用)
	private TweenScale mLoadScale;
	private TweenRotation mLoadRot;
	
	// 倒數讀取分頁數
	private int[] mSmallPagePicAy = { 1,3,22,25 };
	/// <summary>
	/// Picture ID chosen by InitLoad; Close copies it into mDelLoadID so the next FreeLoad releases
	/// that bundle.
	/// </summary>
	private int mNowLoadID;
	private int mDelLoadID; // 下次讀取需要卸載的讀取畫面(0=不用卸載)
	
	// Anchor 下的 panel 位置
	private GameObject mPanel;

	// 讀取限制條
	private float mLimitLoadValue;

	// 讀取畫面 Load
	private GameObject FirstLoadObj;

	// 使用者須知文字
	private TextMesh mLoadText;
	// 讀取換頁面畫畫
	private GameObject mFlower;

	// 下載百分比文字
	private TextMesh mPercentText;

	/// <summary>
	/// Shows or hides the percent text together with the TFTPUIMgr load info panel, when that panel
	/// exists.
	/// </summary>
	public bool PercentVisible {
		set {
			mPercentText.gameObject.SetActive(value);
			if(TFTPUIMgr.Self != null && TFTPUIMgr.Self.mLoadInfoUI != null) {
				TFTPUIMgr.Self.mLoadInfoUI.gameObject.SetActive(value);
			}
		}
	}

	private float mFTPMaxCount;
	private int mFTPNowCount;
	private float mFTPMaxSize;
	private float mFTPNowSize;

	#region Public Method
	/// <summary>
	/// Builds the first loading screen with its bar and percent text under Anchor2D. The progress
	/// arrays start empty and grow in AddLoad.
	/// </summary>
	private void Awake() {
		Self = this;
		Vector3 aPos = Self.transform.position;
		mFTPMaxSize = 0;
		mFTPNowSize = 0;
		Self.transform.position = aPos;

		//----- Loading -----
		FirstLoadObj = GBuild.BuildPrefab("Loading/FirstLoad");
		mLoadBar = FirstLoadObj.GetComponent<UISlider>("Bar");
		MGameSys.Self.Anchor2D.AddChild(FirstLoadObj);
		FirstLoadObj.LocalScale(Vector3.one);
		FirstLoadObj.LocalPostion(new Vector3(0.6607127f, 0.4515753f, -452.4293f));
		InitPercentText();

		mAddPercentAy = new float[0];
		mLoadCountAy = new float[0];
	}

	/// <summary>
	/// Creates the loader GameObject only once; Awake on the new component assigns Self.
	/// </summary>
	public static void Init() {
		if(Self != null) {
			return;
		}
		Self = new GameObject("LoadSystem").AddComponent<MLoadUI>();
	}

	/// <summary>
	/// Destroys the first loading screen; with mLoadBar null, Update stops animating the bar.
	/// </summary>
	public static IEnumerator FirstFree() {
		if(Self.FirstLoadObj == null) {
			yield break;
		}
		GameObject.Destroy(Self.FirstLoadObj.gameObject);
		Self.FirstLoadObj = null;
		Self.mLoadBar = null;
	}

	// 設定讀取換頁面畫畫
	public void SetFlower(GameObject iObj) {
		mFlower = iObj.BuildGameObject();
		MGameSys.Self.Anchor2D.AddChild(mFlower.gameObject);
		mFlower.LocalScale(new Vector3(70,70,1));
		mFlower.LocalPostion(new Vector3(266.1284f, -348.2657f, -486.4584f));
		mFlower.SetActive(false);
	}

	/// <summary>
	/// The order matters: FreeLoad releases the previous picture's bundle through mDelLoadID before
	/// InitLoad loads a new one, and the shared bundles are freed last.
	/// </summary>
	public IEnumerator ChangeLoadPic() {
		yield return MGameSys.Self.StartCoroutine(FreeLoad());
		yield return MGameSys.Self.StartCoroutine(InitLoad());
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.FreeBundle());
	}

	/// <summary>
	/// InitLoad
	/// 啟動讀取
	/// </summary>
	private IEnumerator InitLoad() {
		yield return true;

		// 決定要讀哪個 Load 圖片
		int aID = UnityEngine.Random.Range(1, 31);

		// 如果是小螢幕，拉 12張小圖
		if(GAssetDLoad.sSetData.SizeKind == "s") {
			aID = mSmallPagePicAy[UnityEngine.Random.Range(0, mSmallPagePicAy.Length)];
		}
		mNowLoadID = aID;

		// 轉換成 BundleInfo
		BundleInfoType aBundleInfo = new BundleInfoType("Load" + mNowLoadID, 0);
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(aBundleInfo, LoadFinish));
	}

	/// <summary>
	/// LoadFinish
	/// 結果決定讀哪個Bundle
	/// </summary>
	/// <param name="iBundle">I bundle.</param>
	private IEnumerator LoadFinish(UnityEngine.Object[] iBundle) {
		yield return true;
		// 讀圖
		GameObject aObj = Extension.Load(iBundle, "Load" + mNowLoadID, typeof(GameObject)) as GameObject;

		// get Atlas
		mLoadAtla = aObj.GetComponent<UIAtlas>();
	}

	/// <summary>
	/// FreeLoad
	/// 編號 0～30="Load00~30"
	/// </summary>
	private IEnumerator FreeLoad() {
		yield return true;
		// mDelLoadID is 0 until Close has run once, so nothing is freed before a picture has been
		// shown.
		if(mDelLoadID > 0 &&	// 已初始化?
			mLoadAtla != null) {
			// 釋放
			BundleInfoType aBundleInfo = new BundleInfoType("Load" + mDelLoadID, 0);
			GAssetDLoad.FreeBundle(aBundleInfo);
		}
		mLoadAtla = null;
	}
	#endregion

	public void Update() {
		if(mPercentText != null && mPercentText.gameObject.active) {
			DoGetDonwLoadValue();
		}

		if(mLoadBar == null || !mLoadBar.gameObject.activeSelf) {
			return;
		}

		// The bar advances by at most one full bar per second. It is written only while the new
		// value stays at or below mLimitLoadValue, so the bar never passes the progress reported
		// so far.
		float aValue = mLoadBar.sliderValue;
		aValue += Time.deltaTime;
		if(aValue > mLimitLoadValue) {
			aValue = mLimitLoadValue;
		} else {
			mLoadBar.sliderValue = aValue;
		}
	}

	public void InitPercentText() {
		mPercentText = GBuild.BuildPrefab("TextMesh/Text", "Percent").GetComponent<TextMesh>();
		FirstLoadObj.AddChild(mPercentText.gameObject);
		mPercentText.transform.localScale = new Vector3(1,1,1);
		mPercentText.transform.localPosition = new Vector3(-124.2932f, -443.1414f, -31.44949f);
		mPercentText.characterSize = 8;
		mPercentText.fontSize = 30;
		mPercentText.text = string.Empty;
		PercentVisible = false;
	}

	/// <summary>
	/// Pushes a nested load level with iCount steps. The first level's step is 1 / iCount; a nested
	/// level splits the parent's step, so with 4 outer steps (0.25) a nested AddLoad(5) gives 0.05
	/// per step. Each nested level also adds a sleep, which is used in DeleteLoad. Counts of zero
	/// or less are ignored.
	/// </summary>
	public void AddLoad(float iCount) {
		if(iCount <= 0) {
			return;
		}
		if(mLoadKindCount != 0) {
			mSleepCount++;
		}
		mLoadKindCount++;
		if(mLoadKindCount > mAddPercentAy.Length) {
			Array.Resize(ref mAddPercentAy, mLoadKindCount);
		}
		if(mLoadKindCount > mLoadCountAy.Length) {
			Array.Resize(ref mLoadCountAy, mLoadKindCount);
		}

		int aIndex = mLoadKindCount - 1;
		mLoadCountAy[aIndex] = iCount;
		if(aIndex == 0) {
			mAddPercentAy[aIndex] = 1 / iCount;
		} else {
			mAddPercentAy[aIndex] = mAddPercentAy[aIndex - 1] / iCount;
		}
	}

	/// <summary>
	/// Sets up download counters for the size and count display, then registers iCount steps as a
	/// nested load level.
	/// </summary>
	public void AddUpdateLoad(byte iKind, float iCount, float iMaxSize) {
		mFTPMaxSize = iMaxSize;
		mFTPMaxCount = iCount;
		mFTPNowCount = 0;
		mShowPercentKind = iKind;
		if(mShowPercentKind == 1) {
			PercentVisible = true;
		}
		AddLoad(iCount);
	}

	/// <summary>
	/// Registers one step per coroutine, then runs them in sequence. Each AddPercent is called
	/// before its coroutine, so the limit already covers a step while that step runs. The callback
	/// runs after all steps finish.
	/// </summary>
	public IEnumerator StartLoad(TOnEvent iOnAllLoad, params IEnumerator[] iLoadInfoAy) {
		mLimitLoadValue = 0;
		mLoadBar.gameObject.SetActive(true);
		// 開始執行
		int aLen = iLoadInfoAy.Length;
		AddLoad(aLen);
		for (int i = 0; i < aLen; i++) {
			AddPercent();
			yield return MGameSys.Self.StartCoroutine(iLoadInfoAy[i]);
		}
		if(iOnAllLoad != null) {
			iOnAllLoad();
		}
	}

	// 新增loadbar 數值(有氣噗噗)
	public void AddPercent() {
		if(mLoadKindCount == 0) {
			return;
		}
		int aIndex = mLoadKindCount - 1;
		if(!mNextIsSleep) {
			mLimitLoadValue += mAddPercentAy[aIndex];
		} else {
			mNextIsSleep = false;
		}
		mLoadCountAy[aIndex]--;
		if(mLoadCountAy[aIndex] == 0) {
			DeleteLoad();
		}
	}

	/// <summary>
	/// Adds a finished file's size and count. The percent display hides once the count reaches
	/// mFTPMaxCount; the step is then fed to the bar.
	/// </summary>
	public void UpdateLoadFin(float iFTPSize) {
		mFTPNowSize += iFTPSize;
		mFTPNowCount ++;
		PercentVisible = true;
		if(mFTPNowCount >= mFTPMaxCount) {
			PercentVisible = false;
		}
		AddPercent();
	}

	public void UpdateStartOne(string iFileName) {
		PercentVisible = true;
		mUpdateText = iFileName;
	}

	public void UpdateFail(string iText) {
		mPercentText.text = mUpdateText + "UpdateFail" + iText;
	}

	private void DoGetDonwLoadValue() {
		ShowPercent(GAssetDLoad.Progress);
	}

	/// <summary>
	/// iValue is not used; the panel shows sizes in whole KB and file counts, so 2048000 bytes
	/// shows as 2000.
	/// </summary>
	public void ShowPercent(float iValue) {
		mPercentText.text = string.Empty;
		if(TFTPUIMgr.Self != null && TFTPUIMgr.Self.mLoadInfoUI != null) {
			TFTPUIMgr.Self.mLoadInfoUI.Show((int)(mFTPNowSize / 1024) + "/" + (int)(mFTPMaxSize / 1024),
				"" + mFTPNowCount + "/" + mFTPMaxCount);
		}
	}

	/// <summary>
	/// Cancels any pending close event and resets the level count and the bar, so a new StartLoad
	/// begins from zero.
	/// </summary>
	public void Clear() {
		MGameSys.Self.mTimeEvent.Remove(ref mCloseEvtID);
		mLoadKindCount = 0;
		mLoadBar.sliderValue = 0;
		mLimitLoadValue = 0;
	}

	#region Private Method
	/// <summary>
	/// Pops the innermost level. A pending sleep makes the next AddPercent on the outer level add
	/// nothing.
	/// </summary>
	private void DeleteLoad() {
		if(mLoadKindCount == 0) {
			return;
		}
		mLoadKindCount--;
		// 判斷是否需要休息
		if(mSleepCount > 0) {
			mNextIsSleep = true;
			mSleepCount--;
		}
	}

	// 圖檔特效關閉 (Rot 用)
	private void CloseSelf() {
		if(mFlower != null) {
			mFlower.SetActive(false);
		}
		// The tweens are added disabled; the Begin calls below start them with their own
		// durations.
		mLoadScale = mLoadPic.AddComponent<TweenScale>();
		mLoadScale.enabled = false;
		mLoadRot = mLoadScale.AddComponent<TweenRotation>();
		mLoadRot.enabled = false;
		//----設定Open值----
		mLoadScale.transform.localScale = new Vector3(640f, 960f, 1f);
		mLoadScale.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
		Quaternion aToQua = new Quaternion(0f, 0f, 0f, 0f);
		aToQua.eulerAngles = new Vector3(0f, 0f, 180f);
		// A 0.1 s rotation to 180 degrees set to Loop keeps the picture spinning while the 0.7 s
		// shrink runs; the shrink's finish calls CloseEvent.
		TweenRotation.Begin(mLoadScale.gameObject, 0.1f, aToQua);
		//-----------------------------------------
		mLoadRot.style = UITweener.Style.Loop;

		TweenScale.Begin(mLoadScale.gameObject, 0.7f, Vector3.one);
		mLoadScale.onFinished = CloseEvent;
	}

	// 圖檔特效關閉 (Small 用)
	private void SmallClose() {
		if(mFlower != null) {
			mFlower.SetActive(false);
		}
		if(mLoadPic == null) { Debug.Log("mLoadPic null"); }
		mLoadScale = mLoadPic.AddComponent<TweenScale>();
		mLoadScale.enabled = false;
		//----設定Open值----
		mLoadScale.transform.localScale = new Vector3(640f, 960f, 1f);
		//-----------------------------------------
		TweenScale.Begin(mLoadScale.gameObject, 0.7f, Vector3.one);
		mLoadScale.onFinished = CloseEvent;
	}
	#endregion

	#region Action
	// 進度是否開啟
	/// <summary>
	/// Open
	/// 開啟
	/// </summary>
	/// <param name="iVisible">If set to <c>true</c> i visible.</param>
	/// <param name="iKind">0=關閉，1=Rot方式關閉</param>
	public void Open(bool iVisible, eLoadAnimState iKind) {
		// On open, any pending close is cancelled so a late close cannot remove the new screen.
		if(iVisible) {
			// 還沒關閉就要開啟? 取消關閉 Event
			MGameSys.Self.mTimeEvent.Remove(ref mCloseEvtID);
			mLimitLoadValue = 0;
			//--------------UI--------------
			GameObject aObj = GBuild.BuildPrefab("Loading/Load");
			mLoadPic = aObj.GetComponent<UISprite>("Load");
			MGameSys.Self.Anchor2D.AddChild(aObj);
			aObj.LocalScale(Vector3.one);
			aObj.LocalPostion(new Vector3(-0.1243218f, 0.4735483f, -452.4293f));

			// LoadText
			mLoadText = mLoadPic.GetComponent<TextMesh>("LoadText");
			if(TDynamicTextManager.Self != null) {
				TDynamicTextManager.Self.AddFont(mLoadText);
			}
			string aText = string.Empty;
			// 顯示讀取的文字
			if(mFlower != null) {
				int aRandom = UnityEngine.Random.Range(mMinTextRange, mMaxTextRange + 1);
				aText = TUITextManager.Self.GetUIText(aRandom).ToNewline(cLoadCount);
			}
			mLoadText.fontStyle = FontStyle.Normal;
			mLoadText.text = aText.ToHtmlColor("#000000");
			mLoadPic.atlas = mLoadAtla;

			// Without a loaded atlas, the sprite gets no sprite name and no click handler.
			if(mLoadAtla != null) {
				mLoadPic.spriteName = mLoadAtla.name;
				// 修改按鈕事件
				UIButtonMessage aBtnMsg = mLoadPic.AddComponent<UIButtonMessage>();
				aBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
				aBtnMsg.target = this.gameObject;
				// Clicking the picture sends ChangeText to this object, which picks a new random
				// tip.
				aBtnMsg.functionName = "ChangeText";
			}
			Self.gameObject.SetActive(true);
			if(mFlower != null) {
				mFlower.SetActive(true);
			}

		} else {
			// Closing is requested only when no close event is pending. Each kind closes after a
			// delay: None in 0.2 s, and Rot and Small after 1 s with their tween animations.
			if(mCloseEvtID == -1) {
				// 關閉 UI
				switch(iKind) {
				case eLoadAnimState.None:
					Invoke("Close", 0.2f);
					break;
				case eLoadAnimState.Rot:
					Invoke("CloseSelf", 1);
					break;
				case eLoadAnimState.Small:
					Invoke("SmallClose", 1);
					break;
				}
			}
		}
	}

	// 使用者須知隨機化
	private void ChangeText() {
		if(mLoadText == null) { return; }
		string aText = string.Empty;
		int aRandom = UnityEngine.Random.Range(mMinTextRange, mMaxTextRange + 1);
		aText = TUITextManager.Self.GetUIText(aRandom).ToNewline(cLoadCount);
		mLoadText.text = aText.ToHtmlColor("#000000");
	}
	#endregion

	#region StartLoad後續事件
	/// <summary>
	/// CloseEvent
	/// 關閉時啟動後續事件
	/// </summary>
	/// <param name="iTweener">I tweener.</param>
	private void CloseEvent(UITweener iTweener) {
		if(mLoadRot != null) {
			mLoadRot.enabled = false;
		}
		Close();
	}

	private void Close() {
		if(mFlower != null) {
			mFlower.SetActive(false);
		}
		if(Self.FirstLoadObj != null) {
			Self.FirstLoadObj.SetActive(false);
		}
		mCloseEvtID = -1;
		// 只有讀取轉圈圈的答案視窗要滑出場
		mLoadKindCount = 0;
		// Marks this picture for release by the next FreeLoad in ChangeLoadPic.
		mDelLoadID = mNowLoadID;
		// 滑出場
		if(mLoadPic != null) {
			// Destroys the parent of the sprite, which removes the whole loading screen together
			// with the tweens added to the sprite.
			GameObject.Destroy(mLoadPic.transform.parent.gameObject);
		}

		mLoadPic = null;
		mLoadText = null;
		Resources.UnloadUnusedAssets();

		// 如果有 Event 就執行
		if(mOnUIClose != null) {
			mOnUIClose();
		}
	}
	#endregion
}
