/*
 * Plays a scripted dialogue scene for the current war. One panel instance, kept across scene
 * loads, loads the plot for the war's plot ID and builds one hidden avatar per speaking and per
 * field character. Init gates on the war ID, builds or reuses the panel and schedules the plot.
 * Play then runs PlayPlot, which steps through the plot and waits for a press on the frame child
 * before each next step. Free destroys the avatars and the panel, and Skip or the debug Skip
 * button ends playback at its next check.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class MPlotPlayer : MonoBehaviour 
{
	const string cLoadPath = "Plot/PlotData";
	
	/// <summary>
	/// Lowest war ID looked up in TFileWar by the gates; IDs from 30000 up use TFileYYWar instead.
	/// </summary>
	const int cFirstIDNum = 20000;
	/// <summary>
	/// 實例化物件
	/// </summary>
	public static MPlotPlayer Self;

	private TextMesh mTalk;

    private TextMesh mName;

	private List<TPlot> mPlotList;
	
	private TPlot mNowPlot;

	private List<TStep> mNowStepList;

    /// <summary>
    /// Talking avatars, in TalkSolderList order; a step's Talk.Idx picks one.
    /// </summary>
    private SangoAvatar[] mTalkSolderAy;

    /// <summary>
    /// Field avatars, in SceneSolderList order, picked by each scene entry's Idx.
    /// </summary>
    private SangoAvatar[] mSceneSolderAy;

    /// <summary>
    /// Set by the frame press; PlayPlot clears it after each step's one-second delay, then waits
    /// for it.
    /// </summary>
    private bool mIsNext;

    private bool mIsSkip;

    private UIButtonMessage mNextBtnEvent;

    private bool mTestFlag;

    /// <summary>
    /// When zero or more, FindPlot matches this plot ID instead of the war's; Awake sets -1.
    /// </summary>
    public int mTestPlotID;

	private static Dictionary<string, int> sTransformerMap;

	//為單件物件做的初始化
	void Awake()
	{
		// Keeps the panel across scene loads so Self stays valid until Free destroys it.
		DontDestroyOnLoad(gameObject);
		
		Self = this;
		
		mTalk = this.GetComponent<TextMesh>("Talk");

        mName = this.GetComponent<TextMesh>("PlotPlane_2/Name");

        TDynamicTextManager.Self.AddFont(mTalk);

        TDynamicTextManager.Self.AddFont(mName);

        // Pressing InfoFrame_1_1 sends a message named NextBtnEvent to this object, so that method
        // name must stay as it is.
        mNextBtnEvent = this.FindChild("InfoFrame_1_1").AddComponent<UIButtonMessage>();

        mNextBtnEvent.functionName = "NextBtnEvent";

        mNextBtnEvent.target = gameObject;

        mNextBtnEvent.trigger = UIButtonMessage.Trigger.OnPress;

        mIsNext = false;

        mIsSkip = false;

		mTestPlotID = -1;
	}

    void OnGUI()
    {
        if (!DefineCenter.sDebugMode) { return; }

        if (GUI.Button(new Rect(220, 10, 50, 30), "Skip"))
        {
            mIsSkip = true;
        }
    }
    

	/// <summary>
	/// Continues only when the war ID is 20000–29999 with a non-zero TFileWar plot ID, 30000 or
	/// more with a non-zero TFileYYWar plot ID, or equals the player's NFID with a non-zero
	/// TFileWar plot ID; war 15000, for example, passes only through the NFID branch. An existing
	/// panel just reschedules; otherwise the prefab is built, scheduled, then put under the 2D
	/// anchor at local (151, 0, 0) with unit scale.
	/// </summary>
	public static IEnumerator Init()
	{
		yield return true;
		if(TFileWar.sNowWarID >= cFirstIDNum && TFileWar.sNowWarID < 30000 && TFileWar.Self.FindWar(TFileWar.sNowWarID).PID!=0)
		{
		}
		else if(TFileWar.sNowWarID >= 30000 && TFileYYWar.Self.FindWar(TFileWar.sNowWarID).PID!=0)
		{
		}
		else if (GManData.mPlayer.NFID == TFileWar.sNowWarID && TFileWar.Self.FindWar (TFileWar.sNowWarID).PID != 0) {
		}
		else
		{
			yield break;
		}

		// The panel persists across loads, so a later war reuses it rather than building a second
		// one.
		if(Self != null)
        {
            yield return Self.StartCoroutine(Self.InitScheduling());
            
		    yield break;
        }
		
		//載入實體 -------------------------------------------
		Self = GBuild.BuildPrefab<MPlotPlayer>("Plot/PlotPlane", "PlotPlane");
		
		yield return Self.StartCoroutine(Self.InitScheduling());
		
		MGameSys.Self.Anchor2D.AddChild(Self.gameObject);
		
		Self.transform.localPosition = new Vector3(151, 0, 0);
		Self.LocalScale(Vector3.one);
	}

	/// <summary>
	/// Does nothing without a panel. ChangeLoadPic is run on MGameSys because this object is being
	/// destroyed and Self is already cleared.
	/// </summary>
	public static IEnumerator Free()
	{
        if (Self == null) { yield break; }

        MGameSys.Self.LoadingIsOpen(true, eLoadAnimState.None);

        yield return true;

        Self.FreeStep();

        Destroy(Self.gameObject);
		
		Self = null;

        yield return MGameSys.Self.StartCoroutine(MLoadUI.Self.ChangeLoadPic());
    }

    /// <summary>
    /// Builds avatars in list order so step indices line up, awaiting each NPC load and Idle start
    /// in turn. Talking avatars are parented to the panel and posed by TalkTransform; field avatars
    /// stay unparented at zero rotation and 0.7 x/y scale for Pos to place.
    /// </summary>
    IEnumerator AnalysisStep()
    {
        mTalkSolderAy = new SangoAvatar[mNowPlot.TalkSolderList.Count];
        mSceneSolderAy = new SangoAvatar[mNowPlot.SceneSolderList.Count];

        for (int i = 0; i < mTalkSolderAy.Length; i++)
        {
            GameObject aObj = new GameObject("TalkSodler" + i);
            aObj.AddComponent<Avatar>();
            mTalkSolderAy[i] = aObj.AddComponent<SangoAvatar>();
            mTalkSolderAy[i].transform.parent = this.transform;

            yield return StartCoroutine(mTalkSolderAy[i].SetNPCID(mNowPlot.TalkSolderList[i]));
            yield return StartCoroutine(mTalkSolderAy[i].PlayAnim(eSangoAnim.Idle));
			mTalkSolderAy[i].oRole.transform.localScale = Vector3.one;
            TalkTransform(mTalkSolderAy[i]);
            
            mTalkSolderAy[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < mSceneSolderAy.Length; i++)
        {
            GameObject aObj = new GameObject("SceneSodler" + i);
            aObj.AddComponent<Avatar>();
            mSceneSolderAy[i] = aObj.AddComponent<SangoAvatar>();

            yield return StartCoroutine(mSceneSolderAy[i].SetNPCID(mNowPlot.SceneSolderList[i]));
            yield return StartCoroutine(mSceneSolderAy[i].PlayAnim(eSangoAnim.Idle));
            mSceneSolderAy[i].oRole.transform.localScale = Vector3.one;
            mSceneSolderAy[i].transform.eulerAngles = new Vector3(0, 0, 0);
            mSceneSolderAy[i].gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            mSceneSolderAy[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same war gate as Init; needs Init to have run, since it plays through Self and the avatars
    /// it built.
    /// </summary>
    public static IEnumerator Play()
	{
		if(TFileWar.sNowWarID >= cFirstIDNum && TFileWar.sNowWarID < 30000 && TFileWar.Self.FindWar(TFileWar.sNowWarID).PID!=0)
		{
		}
		else if(TFileWar.sNowWarID >= 30000 && TFileYYWar.Self.FindWar(TFileWar.sNowWarID).PID!=0)
		{
		}
		else if (GManData.mPlayer.NFID == TFileWar.sNowWarID && TFileWar.Self.FindWar (TFileWar.sNowWarID).PID != 0) {
		}
		else
		{
			yield break;
		}
		MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);

        yield return Resources.UnloadUnusedAssets();
        yield return Self.StartCoroutine(Self.PlayPlot());
    }

    /// <summary>
    /// Each step waits one second, then clears mIsNext, so presses in that second are dropped, and
    /// polls every frame until a press. The step's speaker is hidden before the next step. Skip
    /// returns at once, leaving the panel active; otherwise the panel is deactivated after the last
    /// step, once mTestFlag is false.
    /// </summary>
    public IEnumerator PlayPlot()
    {
        for (int i = 0; i < mNowStepList.Count; i++)
        {
            if (mIsSkip) { yield break; }

            GoStep(i);

            yield return new WaitForSeconds(1.0f);

            mIsNext = false;

            while (!mIsNext)
            {
                // Yielding a bool waits one frame.
                yield return mIsNext;

                if (mIsSkip) { yield break; }
            }

            TStep aStep = mNowPlot.StepList[i];
            int aIdx = aStep.Talk.Idx;

            mTalkSolderAy[aIdx].gameObject.SetActive(false);
        }

        while (mTestFlag)
        {
            yield return mTestFlag;

            if (mIsSkip) { yield break; }
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the speaker with its shadow hidden, then fills the name from its monster entry and the
    /// text broken by ToNewline(14), both black. The scene loop runs over SceneSolderList's count
    /// but reads the step's SceneList at the same position, so every step needs at least that many
    /// scene entries; None hides the chosen avatar, any other position places, shows and animates
    /// it.
    /// </summary>
    private void GoStep(int iIdx)
    {
        TTalkSolder aTalkSolder = mNowPlot.StepList[iIdx].Talk;
        mTalkSolderAy[aTalkSolder.Idx].gameObject.SetActive(true);
        
        mTalkSolderAy[aTalkSolder.Idx].mShadow.SetActive(false);

        StartCoroutine(mTalkSolderAy[aTalkSolder.Idx].PlayAnim(aTalkSolder.SolderAnim, (int)aTalkSolder.SolderFace));

        mName.fontStyle = FontStyle.Normal;
        mTalk.fontStyle = FontStyle.Normal;

        mName.text = TUITextManager.Self.GetUIText(TFileMonster.Self.mMonster.FindData(mNowPlot.TalkSolderList[aTalkSolder.Idx]).NameID).ToHtmlColor("#000000");

        string aWord = TPlotTalk.Self.GetWord(aTalkSolder.SolderTalkID).ToNewline(14);

        mTalk.text = aWord.ToHtmlColor("#000000");


        TSceneSolder[] aSceneAy = mNowPlot.StepList[iIdx].SceneList.ToArray();

        for (int j = 0; j < mNowPlot.SceneSolderList.Count; j++)
        {
            int aSceneIdx = aSceneAy[j].Idx;

           if (aSceneAy[j].ScenePos == eScenePos.None)
            {
                mSceneSolderAy[aSceneIdx].gameObject.SetActive(false);
            }
            else
            {
                Pos(mSceneSolderAy[aSceneIdx].gameObject, aSceneAy[j].ScenePos);
                mSceneSolderAy[aSceneIdx].mShadow.transform.localScale = Vector3.one;                

                mSceneSolderAy[aSceneIdx].gameObject.SetActive(true);

                StartCoroutine(mSceneSolderAy[aSceneIdx].PlayAnim(aSceneAy[j].SolderAnim, (int)aSceneAy[j].SolderFace));
            }
        }
    }

    /// <summary>
    /// Returns before any plot is scheduled, while the avatar arrays are still unset; null slots
    /// are skipped.
    /// </summary>
    private void FreeStep()
    {
        if (mNowStepList == null) { return; }

        for (int i = 0; i < mSceneSolderAy.Length; i++)
        {
            if (mSceneSolderAy[i] == null) { continue; }
            Destroy(mSceneSolderAy[i].gameObject);
            mSceneSolderAy[i] = null;
        }

        for (int i = 0; i < mTalkSolderAy.Length; i++)
        {
            if (mTalkSolderAy[i] == null) { continue; }
            Destroy(mTalkSolderAy[i].gameObject);
            mTalkSolderAy[i] = null;
        }
    }

	void LoadPlot()
	{
		string aPath = Application.dataPath + "/" + cLoadPath;
		
		mPlotList = XmlSaveLoad<List<TPlot>>.LoadXmlToPC(aPath, "Plot.xml", 0, typeof(TStep), typeof(List<TStep>), typeof(TPlot));
	}
	
	/// <summary>
	/// Plot ID comes from TFileWar for 20000–29999, TFileYYWar for 30000 and up, else 0. Returns
	/// null when no loaded plot matches, and needs LoadPlot to have filled mPlotList.
	/// </summary>
	TPlot FindPlot()
	{
		int aPID=0;
		if(TFileWar.sNowWarID >= cFirstIDNum && TFileWar.sNowWarID < 30000)
		{
			aPID=TFileWar.Self.FindWar(TFileWar.sNowWarID).PID;
		}
		else if(TFileWar.sNowWarID >= 30000)
		{
			aPID=TFileYYWar.Self.FindWar(TFileWar.sNowWarID).PID;
		}
		
		TPlot aPlot=mPlotList.Find(iPlot => {
				if(mTestPlotID>=0)
				{
					return iPlot.ID==mTestPlotID;
				}
				return iPlot.ID==aPID;
			});

        
		return aPlot;
	}

    /// <summary>
    /// Five fixed slots share y and z; x falls from Left (50.867) to Right (49.1). Other values
    /// keep the position. Pitch and roll are zeroed after LookAt so the avatar stays upright.
    /// </summary>
    void Pos(GameObject iObj, eScenePos iScenePos)
    {
        switch (iScenePos)
        {
            case eScenePos.Middle: 
                iObj.transform.position = new Vector3(49.964954f, 0f, 13.746893f);
                break;

            case eScenePos.MiddleLeft: 
                iObj.transform.position = new Vector3(50.44286f, 0f, 13.746893f);
                break;

            case eScenePos.MiddleRight: 
                iObj.transform.position = new Vector3(49.5f, 0f, 13.746893f);
                break;

            case eScenePos.Left:
                iObj.transform.position = new Vector3(50.867f, 0f, 13.746893f);
                break;

            case eScenePos.Right: 
                iObj.transform.position = new Vector3(49.1f, 0f, 13.746893f);
                break;
        }
        iObj.transform.LookAt(Puzzle.Self.m3DCamera.transform.position);

        iObj.transform.eulerAngles = new Vector3(0, iObj.transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// FreeStep runs before mNowStepList is set: on the first call that list is null, so FreeStep
    /// returns before reading the unset arrays. Unlike the gates, IDs below 20000 also use TFileWar
    /// here.
    /// </summary>
    IEnumerator InitScheduling()
	{
        int aPID = 0;
        if (TFileWar.sNowWarID < 30000)
        {
            aPID = TFileWar.Self.FindWar(TFileWar.sNowWarID).PID;
        }
        else if (TFileWar.sNowWarID >= 30000)
        {
            aPID = TFileYYWar.Self.FindWar(TFileWar.sNowWarID).PID;
        }

        yield return StartCoroutine(TPlotFile.Init(aPID));

        mNowPlot = TPlotFile.Self.GetPlot();
        
		FreeStep();

		mNowStepList = mNowPlot.StepList;

        yield return StartCoroutine(TPlotFile.Free());

        yield return StartCoroutine(AnalysisStep());

        yield return new WaitForSeconds(0.1f);
	}

    /// <summary>
    /// LB and LG sit at (-310, -500, -200) scaled (540, 540, 400); MB, MG and any other type at
    /// (-340, -530, -200) scaled (600, 650, 500).
    /// </summary>
    void TalkTransform(SangoAvatar iAvatar)
    {
        switch (iAvatar.mBodyType)
        {
            case "LB":
                iAvatar.gameObject.transform.localPosition = new Vector3(-310, -500, -200);
                iAvatar.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
                iAvatar.gameObject.transform.localScale = new Vector3(540, 540, 400);
                break;

            case "LG":
                iAvatar.gameObject.transform.localPosition = new Vector3(-310, -500, -200);
                iAvatar.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
                iAvatar.gameObject.transform.localScale = new Vector3(540, 540, 400);
                break;

            case "MB":
                iAvatar.gameObject.transform.localPosition = new Vector3(-340, -530, -200);
                iAvatar.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
                iAvatar.gameObject.transform.localScale = new Vector3(600, 650, 500);
                break;

            case "MG":
                iAvatar.gameObject.transform.localPosition = new Vector3(-340, -530, -200);
                iAvatar.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
                iAvatar.gameObject.transform.localScale = new Vector3(600, 650, 500);
                break;

            default:
                iAvatar.gameObject.transform.localPosition = new Vector3(-340, -530, -200);
                iAvatar.gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
                iAvatar.gameObject.transform.localScale = new Vector3(600, 650, 500);
                break;
        }
    }

    /// <summary>
    /// Called by name from the button message set up in Awake.
    /// </summary>
    private void NextBtnEvent()
    {
        mIsNext = true;
    }

    IEnumerator Reset()
    {
        yield return StartCoroutine(InitScheduling());

        yield return StartCoroutine(Play());
    }

    /// <summary>
    /// Keeps x and y, snaps z to 3.972759, then tweens to z 5.746893 over 1.2 seconds.
    /// </summary>
    void Walk(SangoAvatar iAvatar)
    {
        iAvatar.transform.position = new Vector3(iAvatar.transform.position.x, iAvatar.transform.position.y, 3.972759f);

        TweenPosition.Begin(iAvatar.gameObject, 1.2f, new Vector3(iAvatar.transform.position.x, iAvatar.transform.position.y, 5.746893f));
    }

    public void Skip()
    {
        mIsSkip = true;
    }
}
