/*
 * Drives the login screen. Init is called once after TLoginManager builds the bundle: it caches
 * children by path, wires button clicks to methods on this object by name, and keeps the start
 * button hidden until OpenLoadUI. Start hides the basic login UI, shows the server panel and aims
 * the back button at BackLogin; BackLogin slides the title away and restores the basic UI once the
 * slide ends. mFirstFlag, taken from the FirstCutScene mark, decides whether the welcome and
 * index-server parts join that showing and hiding. It also builds three login NPC avatars, plays
 * their reactions, and runs the create-player load chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MLoginUI : MonoBehaviour
{
    public UIButtonMessage mStartBtn;
    public GameObject mLogoObj;
    public GameObject mIndexBtnObj;
    public GameObject mWelcomeObj;
    public MBaseUI mTilte;
    public MBaseUI mNowUI;

    UIButtonMessage mBackBtn;
    UIButtonMessage mBindLoginBtn;
    UILabel mTitleWord;
    GameObject mBackObj;

    Camera mCamera2D;
    /// <summary>
    /// Hidden title position set by Init and used by ReturnTitle, while the Show methods move the
    /// title to mTilte.mOrinPos instead.
    /// </summary>
    Vector3 mTitlePos = new Vector3(-958.3755f, 420.0255f, 0);
    /// <summary>
    /// True when the FirstCutScene mark is not set; Init overwrites this default.
    /// </summary>
    bool mFirstFlag = true;

    ParticleEmitter mFlower1;
    ParticleEmitter mFlower2;

    /// <summary>
    /// Login NPCs are built in this array order, so mLoginNpcList indices 0 to 2 match these
    /// entries, and PlaySuccessAni depends on that.
    /// </summary>
    TNpcData[] mLoginNpc = new TNpcData[]{
        new TNpcData(1,new Vector3(-2.27124f,-19.42431f,1.585571f),eSangoAnim.Idle,new Vector3(356.5466f,25.96587f,0),0,false),
        new TNpcData(9,new Vector3(-2.282941f,-19.7941f,2.743164f),eSangoAnim.Idle,new Vector3(354.5758f,69.14684f,357.9274f),0,false),
        new TNpcData(5,new Vector3(-1.344049f,-19.89226f,2.101739f),eSangoAnim.Idle,new Vector3(354.0783f,1.753602f,1.06871f),0,false),
    };
    public UILabel mUserID;
    /// <summary>
    /// Created in Init; BuildLoginNpc tests its Count, so it must exist before NPCs are built.
    /// </summary>
    public List<SangoAvatar> mLoginNpcList;

    public void OnGUI()
    {
        // In debug mode only, an on-screen button clears the global new-player flag.
        if (DefineCenter.sDebugMode)
        {
            if (GUI.Button(new Rect(0, 100, 150, 50), "NoNewHand"))
            {
                CSystem.sNewPlayerFlag = false;
            }
        }
    }
    public void Init()
    {
        // The UIButtonOffset on StartBtn is removed before a UIButtonMessage is added to the same
        // object below.
        Destroy(this.GetComponent<UIButtonOffset>("StartBtn"));
        mFlower1 = this.GetComponent<ParticleEmitter>("Flower/Flower1");
        mFlower2 = this.GetComponent<ParticleEmitter>("Flower/Flower2");
        // Must run after both emitters are found, because SetFlowerBig writes to them directly.
        SetFlowerBig();
        mBackObj = this.FindChild("Bg").gameObject;
        mBackObj.SetActive(false);

        mLogoObj = this.FindChild("Logo").gameObject;
        mLogoObj.transform.localPosition = new Vector3(-7.621455f, 246.6121f, 0);

        // The click is delivered as a message named "StartEvent" to this object, so renaming that
        // method breaks the button without a compile error.
        mStartBtn = this.AddComponent<UIButtonMessage>("StartBtn");
        mStartBtn.transform.localPosition = new Vector3(-1.80477f, -133.7349f, 0);
        mStartBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mStartBtn.target = gameObject;
        mStartBtn.functionName = "StartEvent";
        mIndexBtnObj = this.FindChild("Index_Btn").gameObject;

        mWelcomeObj = this.FindChild("Welcome").gameObject;
        GameObject aGradientBg = mWelcomeObj.FindChild("GradientBg").gameObject;
        aGradientBg.SetActive(false);
        // When the mark is absent, mFirstFlag is true: the index button and welcome panel start
        // hidden, and ShowLoginBasicUI never turns them back on.
        mFirstFlag = !GGameMark.Get(EGameMark.FirstCutScene);
        if (mFirstFlag)
        {
            mIndexBtnObj.SetActive(false);
            mWelcomeObj.SetActive(false);
        }

        // The start button's alpha ping-pongs between 0.2 and 6 over 1 second per leg with a
        // BounceIn curve.
        TweenAlpha aTA = mStartBtn.AddComponent<TweenAlpha>();
        aTA.duration = 1f;
        aTA.from = 0.2f;
        aTA.to = 6;
        aTA.style = UITweener.Style.PingPong;
        aTA.method = UITweener.Method.BounceIn;
        // Enlarges the start button's clickable box to 550 by 350.
        BoxCollider aBC = mStartBtn.GetComponent<BoxCollider>();
        aBC.size = new Vector3(550, 350, 0);

        // The title starts at mTitlePos; ShowTitle and BindLoginBtnEvent slide it to its stored
        // original position.
        mTilte = this.AddComponent<MBaseUI>("Title");
        mTilte.transform.localPosition = mTitlePos;
        mBackBtn = this.AddComponent<UIButtonMessage>("Title/BackBtn");
        mTitleWord = this.GetComponent<UILabel>("Title/TitleWord");
        mTitleWord.pivot = UIWidget.Pivot.Left;

        mBindLoginBtn = this.AddComponent<UIButtonMessage>("Welcome/LoginBtn");
        mBindLoginBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mBindLoginBtn.target = gameObject;
        mBindLoginBtn.functionName = "BindLoginBtnEvent";
        UILabel aBindLoginWord = this.GetComponent<UILabel>("Welcome/LoginBtn/Word");
        // Button and welcome texts come from the UI text table by numeric id.
        aBindLoginWord.text = TUITextManager.Self.GetUIText(29);

        UILabel aLab = this.GetComponent<UILabel>("Welcome/Word_Welcome");
        aLab.text = TUITextManager.Self.GetUIText(30);
        mUserID = this.GetComponent<UILabel>("Welcome/Word_ID");
        mUserID.text = TUITextManager.Self.GetUIText(31);

        mLoginNpcList = new List<SangoAvatar>();
        // The start button stays hidden until OpenLoadUI is called, for example from
        // TLoginManager.OnLoadFinish.
        CloseLoadUI();

        // Builds a version label from DefineCenter.sBundleVer, parents it here and registers it
        // with the dynamic text manager.
        TextMesh aTxt = GBuild.GetBuildPrefab<TextMesh>("TextMesh/Text", "Ver");
        aTxt.text = "Ver " + DefineCenter.sBundleVer;
        this.AddChild(aTxt.gameObject);
        TDynamicTextManager.Self.AddFont(aTxt);
        aTxt.gameObject.LocalScale(Vector3.one);
        aTxt.fontSize = 32;
        aTxt.characterSize = 6;
        aTxt.transform.localPosition = new Vector3(220.8255f, -447.6786f, 219.8203f);
    }
    public void Free()
    {
        Object.Destroy(this.gameObject);
    }

    #region Event
    public void ToLobby()
    {
        // Runs on MGameSys rather than on this component, so destroying or deactivating this
        // object does not stop the lobby change.
        MGameSys.Self.StartCoroutine(MMapChanSys.Self.ToLobby());
    }
    void StartEvent()
    {
        // Always takes the OtherStartEvent path, then reports to Flurry only when sOpenFlurry is
        // set.
        OtherStartEvent();
        if (DefineCenter.sOpenFlurry)
        {
            FlurryPostMsg.DPK_StartPuzzle();

        }
    }
    void FirstStartEvent()//首次进入游戏
    {
        ShowLoginBasicUI(false);
    }
    void OtherStartEvent()//后续的进入
    {
        ShowLoginBasicUI(false);
        TServerManager.Self.mUI.Show();
        // mNowUI records the open panel so that BackLogin can hide it later.
        mNowUI = TServerManager.Self.mUI;
        SetBackBtn(gameObject, "BackLogin");
    }

    public void ShowTitle(string iTileStr)
    {
        mTitleWord.text = iTileStr;
        mTilte.Move(null, null, mTilte.mOrinPos);
        mBackBtn.gameObject.SetActive(true);
        mTitleWord.LocalPostion(new Vector3(138.4669f, -4.775452f, -31.97705f));
    }
    public void ShowTileNoBackBtn(string iTileStr)
    {
        mTitleWord.text = iTileStr;
        mTilte.Move(null, null, mTilte.mOrinPos);
        mBackBtn.gameObject.SetActive(false);
        mTitleWord.LocalPostion(new Vector3(138.4669f, -4.775452f, -31.97705f));
    }
    /// <summary>
    /// Retargets the single shared back button; passing null for both, as BackLogin does, leaves it
    /// with no target or method.
    /// </summary>
    public void SetBackBtn(GameObject iObj, string iFunName)
    {
        mBackBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mBackBtn.target = iObj;
        mBackBtn.functionName = iFunName;
    }
    public void BackLogin()
    {
        // Needs mNowUI set by OtherStartEvent or BindLoginBtnEvent. The title slides to mTitlePos,
        // and BackLoginFinish brings the basic UI back only when that move completes, while the
        // panel is hidden right away.
        SetBackBtn(null, null);
        ReturnTitle(gameObject, "BackLoginFinish");
        mNowUI.UnShow();
    }
    void BackLoginFinish()
    {
        ShowLoginBasicUI(true);
    }
    public void ReturnTitle(GameObject iObj, string iFuntionName)
    {
        mTilte.Move(iObj, iFuntionName, mTitlePos);
    }


    public void BindLoginBtnEvent()
    {
        // Same flow as OtherStartEvent, but it opens the ID select panel, shows title text 25 and
        // also hides the welcome panel.
        mWelcomeObj.SetActive(false);
        ShowLoginBasicUI(false);
        mTitleWord.text = TUITextManager.Self.GetUIText(25);
        mTilte.Move(null, null, mTilte.mOrinPos);
        TIDSelectManager.Self.mUI.Show();
        mNowUI = TIDSelectManager.Self.mUI;
        SetBackBtn(gameObject, "BackLogin");
    }
    #endregion

    //新手引导完后显示原视界，以便游戏其余部分使用
    void ShowLoginBasicUI(bool iVisible)
    {
        // When mFirstFlag is true, only the start button and logo change visibility.
        mStartBtn.gameObject.SetActive(iVisible);
        mLogoObj.SetActive(iVisible);
        if (!mFirstFlag)
        {
            // Depends on TLoginManager.Self and its index-server UI still existing.
            TLoginManager.Self.mIndexServerUI.gameObject.SetActive(iVisible);
            mWelcomeObj.SetActive(iVisible);
        }
    }

    public bool FirstFlag
    {
        get
        {
            return mFirstFlag;
        }
    }
    public void DoNewPlayer()
    {
        mBackObj.SetActive(false);
    }
    void CloseLoadUI()
    {
        mStartBtn.gameObject.SetActive(false);
    }
    public void OpenLoadUI()
    {
        mStartBtn.gameObject.SetActive(true);
    }

    public IEnumerator BuildLoginNpc()
    {
        // At quality level 0, entry 0 gets a different position and angles; the change is stored
        // in the array and stays for later builds.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            mLoginNpc[0].Pos = new Vector3(-2.304094f, -19.97814f, 1.597039f);
            mLoginNpc[0].Angles = new Vector3(356.5466f, 25.96587f, -5.880372e-7f);
        }
        // NPCs are built only while the list is empty, one at a time, so repeated calls reuse the
        // existing avatars.
        if (mLoginNpcList.Count == 0)
        {
            for (int i = 0; i < mLoginNpc.Length; i++)
            {
                yield return StartCoroutine(BuildNpc(mLoginNpc[i]));
            }
        }
        if (TConnectManager.Self != null)
        {
            TConnectManager.Self.Open(false, 1);//关闭连接图标
        }
    }
    IEnumerator BuildNpc(TNpcData iNpc)
    {
        GameObject aObj = new GameObject("Npc" + iNpc.ID);
        SangoAvatar aAvatar = aObj.AddComponent<SangoAvatar>();
        // Waits for the avatar setup to finish before touching oRole and mShadow.
        yield return StartCoroutine(aAvatar.SetNPCID(iNpc.ID));
        aAvatar.oRole.transform.localScale = Vector3.one;
        aAvatar.transform.eulerAngles = iNpc.Angles;
        aAvatar.transform.position = iNpc.Pos;
        // Avatars are scaled 2 while the lobby map state is Castle, otherwise 1.
        if (MLobbyMap.sNowMapState == eMap.Castle)
        {
            aAvatar.transform.localScale = new Vector3(2, 2, 2);
        }
        else
        {
            aAvatar.transform.localScale = Vector3.one;
        }
        aAvatar.mShadow.transform.localScale = Vector3.one;
        // Idle always plays first, then the entry's own animation, which is also Idle for all
        // three current entries.
        yield return StartCoroutine(aAvatar.PlayAnim(eSangoAnim.Idle));
        yield return StartCoroutine(aAvatar.PlayAnim(iNpc.Anim));
        // Adds a 0.5 by 1 by 0.5 box centred at y 0.5, so it reaches from the avatar's origin up
        // to height 1, and adds the TNpcTouch component.
        aAvatar.gameObject.AddComponent<BoxCollider>();
        aAvatar.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1, 0.5f);
        aAvatar.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        aAvatar.gameObject.AddComponent<TNpcTouch>();
        aAvatar.SetQuality();

        mLoginNpcList.Add(aAvatar);
        // Avatars are parented under the login map object only after they are fully set up.
        TLoginMap.Self.mMapObj.gameObject.AddChild(aAvatar.gameObject);
    }

    public void PlaySuccessAni()
    {
        // Needs at least three avatars. Selection is checked for index 0, then 1, then 2, and the
        // first match wins; if none is selected, nothing plays.
        if (mLoginNpcList[0].gameObject.GetComponent<TNpcTouch>().bSelect)
        {
            mLoginNpcList[0].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Kiss);
            mLoginNpcList[1].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Angry);
            mLoginNpcList[2].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Angry);
        }
        else if (mLoginNpcList[1].gameObject.GetComponent<TNpcTouch>().bSelect)
        {
            mLoginNpcList[0].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Cry);
            mLoginNpcList[1].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Pride);
            mLoginNpcList[2].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Cry);
        }
        else if (mLoginNpcList[2].gameObject.GetComponent<TNpcTouch>().bSelect)
        {
            mLoginNpcList[0].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Orz);
            mLoginNpcList[1].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Orz);
            mLoginNpcList[2].gameObject.GetComponent<TNpcTouch>().PlayNpcAni(eSangoAnim.Cheer);
        }
    }

    public IEnumerator CreatPlayerBuild()
    {
        // The connect indicator is shown during these sequential loads and closed only after every
        // step, including NPC building, has finished.
        TConnectManager.Self.Open(true, 1);
        yield return MGameSys.Self.StartCoroutine(TCreatPlayerManager.Init());
        TCreatPlayerManager.Self.mPlayerNameUI.gameObject.SetActive(true);
        yield return MGameSys.DoStartCoroutine(TFileMonster.Init());
        yield return MGameSys.DoStartCoroutine(TWeapPos.Init());
        yield return MGameSys.DoStartCoroutine(TFacceEmotionStrData.Init());
        yield return MGameSys.DoStartCoroutine(TFaceTimeData.Init());
        yield return MGameSys.DoStartCoroutine(TActFaceData.Init());
        yield return MGameSys.DoStartCoroutine(TFileFormation.Init());
        // NPCs are built through TLoginManager.Self.mUI, not through this instance.
        yield return MGameSys.Self.StartCoroutine(TLoginManager.Self.mUI.BuildLoginNpc());
        // The new-user guide is parented under the 2D anchor and rescaled before the name UI moves
        // on to player creation.
        MGameSys.Self.Anchor2D.AddChild(MNewUserGuide.Self.gameObject);
        MNewUserGuide.Self.LocalScale(Vector3.one);

        TConnectManager.Self.Close();
        TCreatPlayerManager.Self.mPlayerNameUI.SeverSelectToCreatPlayer();
    }

    /// <summary>
    /// Compared with SetFlowerOrin, this gives larger, shorter-lived petals: sizes 0.03 to 0.15
    /// with energy 3, against 0.01 to 0.05 with energy 10.
    /// </summary>
    void SetFlowerBig()
    {
        mFlower1.minSize = 0.03f;
        mFlower1.maxSize = 0.15f;
        mFlower1.minEnergy = 3;
        mFlower1.maxEnergy = 3;

        mFlower2.minSize = 0.03f;
        mFlower2.maxSize = 0.15f;
        mFlower2.minEnergy = 3;
        mFlower2.maxEnergy = 3;
    }

    public void SetFlowerOrin()
    {
        mFlower1.minSize = 0.01f;
        mFlower1.maxSize = 0.05f;
        mFlower1.minEnergy = 10;
        mFlower1.maxEnergy = 10;

        mFlower2.minSize = 0.01f;
        mFlower2.maxSize = 0.05f;
        mFlower2.minEnergy = 10;
        mFlower2.maxEnergy = 10;
    }
}
