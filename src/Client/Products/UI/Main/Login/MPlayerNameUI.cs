/*
 * Runs the player-name step of character creation, with a name field, a code field, an OK button
 * and a random-name button. Init builds both inputs from a prefab, moves each input's own Label
 * far off screen and reparents a TextMesh into it. Update then redraws the typed text there every
 * frame with a blinking cursor. OK checks the name length before sending a name check, and
 * CheckNameFinish either sends the code check or advances the new-user guide.
 * PlayerNameToSelectBtn hands over to MSelectBtnUI and plays a cutscene only the first time.
 */
using UnityEngine;

public class MPlayerNameUI : MBaseUI
{
    public TextMesh mWordName;
    public TextMesh mWordCode;
    public UIInput  mInPutName;
    public UIInput  mInPutCode;
	UIButtonMessage mOkBtn;
    UIButtonMessage mRandomBtn;
    TextMesh mTestWord;
    /// <summary>
    /// Set on the first PlayerNameToSelectBtn call so the cutscene plays only once per Init.
    /// </summary>
    bool mCutSceneOnceFlag = false;

    /// <summary>
    /// Cycles between about -0.5 and 0.5 seconds; the cursor is drawn while it is non-negative.
    /// </summary>
    float mCursorBlinkTime;

    public void Init()
    {
        mCutSceneOnceFlag = false;
        mInPutName = GBuild.GetBuildPrefab<UIInput>("Input/Input", "Input");
        mInPutName.gameObject.GetComponent<BoxCollider>().center = new Vector3(172f, 10f, -10f);
        mInPutName.gameObject.GetComponent<BoxCollider>().size = new Vector3(330f, 40f, 0f);
        mWordName = this.GetComponent<TextMesh>("Word_Name");
        TDynamicTextManager.Self.AddFont(mWordName);
        mInPutName.gameObject.AddChild(mWordName.gameObject);
        mWordName.anchor = TextAnchor.UpperLeft;
        mWordName.renderer.material.SetColor("_Color", Color.black);
        mWordName.transform.localPosition = new Vector3(11.24815f, 20.3888f, -9f);
        this.AddChild(mInPutName.gameObject);

        GetComponent<TextMesh>("Word_Title_1").text = TUITextManager.Self.GetUIText(200198) + ":";
        GetComponent<TextMesh>("Word_Title_2").text = TUITextManager.Self.GetUIText(200320) + ":";

        GetComponent<TextMesh>("Word").text = TUITextManager.Self.GetUIText(200321).ToNewline(40);

        mTestWord = GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(mTestWord);
        mTestWord.text = TUITextManager.Self.GetUIText(200198).ToHtmlColor("#000000");
        
        // The input's built-in Label is moved to 10000,10000 so only mWordName shows the text.
        mInPutName.FindChild("Label").gameObject.LocalPostion(new Vector3(10000f, 10000f, 0f));

        

        mInPutName.LocalPostion(new Vector3(-236.8797f, 88.70374f, -0.9242859f));




        mInPutCode = GBuild.GetBuildPrefab<UIInput>("Input/Input", "Input");
        mInPutCode.gameObject.GetComponent<BoxCollider>().center = new Vector3(172f, 10f, -10f);
        mInPutCode.gameObject.GetComponent<BoxCollider>().size = new Vector3(330f, 40f, 0f);
        mWordCode = this.GetComponent<TextMesh>("Word_Code");
        TDynamicTextManager.Self.AddFont(mWordCode);
        mInPutCode.gameObject.AddChild(mWordCode.gameObject);
        mWordCode.anchor = TextAnchor.UpperLeft;
        mWordCode.transform.localPosition = new Vector3(13.78674f, 29.3075f, 36.34692f);
        this.AddChild(mInPutCode.gameObject);

        mInPutCode.FindChild("Label").gameObject.LocalPostion(new Vector3(10000f, 10000f, 0f));



        mInPutCode.LocalPostion(new Vector3(-236.8797f, -17.61208f, -0.9242859f));

		mOkBtn = AddComponent<UIButtonMessage>("OkBtn");
		mOkBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mOkBtn.target = gameObject;
		mOkBtn.functionName = "OkBtnEvent";

        TextMesh aOkWordTxt = GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(aOkWordTxt);
        aOkWordTxt.text = TUITextManager.Self.GetUIText(200014);
        

        mRandomBtn = AddComponent<UIButtonMessage>("Random");
        mRandomBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mRandomBtn.target = gameObject;
        mRandomBtn.functionName = "RandomBtnEvent";

        FindChild("Random").gameObject.transform.localPosition = new Vector3(133.9771f, 100.7924f, -10f);

        mCursorBlinkTime = 0f;
    }
        
    public void Free()
    {
        Object.Destroy(gameObject);
    }  

    /// <summary>
    /// Called through ReturnTitle by MSelectBtnUI.SelectBtnToPlayerName; picks a fresh random name
    /// each time the panel is entered.
    /// </summary>
    public void SeverSelectToCreatPlayer()
    {
        TLoginManager.Self.mUI.DoNewPlayer();
        Show();
        TLoginManager.Self.mUI.ShowTileNoBackBtn(TUITextManager.Self.GetUIText(200198));
        InitInput();
        MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.None;
    }
		
	public void OkBtnEvent()
	{
        // The lower bound uses Length in characters and the upper bound uses GetBig5Len. An empty
        // or one-character name gets message 200199, and a result over 16 gets 200200.
        if (mInPutName.text.Length < 2)
        {
            Debug.Log(TUITextManager.Self.GetUIText(200199));
            string str=TUITextManager.Self.GetUIText(200199);
            MInfoBox.Self.ShowMessage(str, string.Empty, null);
        }
        else if (mInPutName.text.GetBig5Len() > 16)
        {
            Debug.Log(TUITextManager.Self.GetUIText(200200));
            string str = TUITextManager.Self.GetUIText(200200);
            MInfoBox.Self.ShowMessage(str, string.Empty, null);
        }
        else
        {
            GMsgCreatePlayer.Send_CheckName_Msg(mInPutName.text);
        }
	}
	
    public void CheckNameFinish()
    {
        // Any non-empty code is sent for checking; with no code the guide moves straight to
        // PlayerName_Step_2.
        if (mInPutCode.text.Length > 0)
        {
            GMsgFriend.Send_CheckEntertainCode_Msg(mInPutCode.text);
        }
        else
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.PlayerName_Step_2;
        }

    }

    public void CheckCodeFail()
    {
        mInPutCode.text = string.Empty;
    }

    public void PlayerNameToSelectBtn()
    {
        // Ignores repeat requests while the select panel is already showing.
        if (TCreatPlayerManager.Self.mSelectBtnUI.gameObject.activeSelf == true)
        {
            return;
        }
        if (mCutSceneOnceFlag == false)
        {
            mCutSceneOnceFlag = true;
            TCreatPlayerManager.Self.mSelectBtnUI.gameObject.SetActive(true);
            // The first pass gives ReturnTitle no callback and starts the CY_LOGIN_3 cutscene
            // instead.
            TLoginManager.Self.mUI.ReturnTitle(null, null);
            UnShow();
            TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_LOGIN_3);
        }
        else 
        {
            PlayerNameToSelectBtnNoCutScene();
        }
    }



    public void PlayerNameToSelectBtnNoCutScene()
    {
        TCreatPlayerManager.Self.mSelectBtnUI.gameObject.SetActive(true);
        // ReturnTitle is given the select panel and the name of its PlayerNameToSelectBtn method.
        TLoginManager.Self.mUI.ReturnTitle(TCreatPlayerManager.Self.mSelectBtnUI.gameObject, "PlayerNameToSelectBtn");
        UnShow();
    }


    void InitInput()
    {

        // Integer Random.Range excludes the maximum, so each index falls in 0 to count-1. With a
        // count of 0 it returns 0, the bounds check fails and the name stays empty.
        int aFirstIndex = UnityEngine.Random.Range(0, (int)TPlayerRandomName.Self.mFirstIndex);
        int aSecondIndex = UnityEngine.Random.Range(0, (int)TPlayerRandomName.Self.mSecondIndex);
        string aName = string.Empty;
        if ((aFirstIndex >= 0) && (aFirstIndex < TPlayerRandomName.Self.mFirstIndex) && (aSecondIndex >= 0) && (aSecondIndex < TPlayerRandomName.Self.mSecondIndex))
        {
            // Joins the first part of one entry with the second part of another entry, which may
            // be the same one.
            aName = TPlayerRandomName.Self.mDataAy[aFirstIndex].FirstStr + TPlayerRandomName.Self.mDataAy[aSecondIndex].SecondStr;
        }
        if (mWordName != null )
        {
            mWordName.text = aName;
        }
        mInPutName.text = aName;
    }

    public void RandomBtnEvent()
    {
        InitInput();
    }

    void Update()
    {
        if (mInPutName == null)
        {
            return;
        }
        if (null == mWordName)
        {
            return;
        }

        // Subtracting 1 once the time passes 0.5 gives a one-second cycle. For example, 0.51
        // becomes -0.49, and the cursor stays hidden for about half a second until the time climbs
        // back to 0.
        mCursorBlinkTime += Time.deltaTime;
        if (mCursorBlinkTime > 0.5f)
        {
            mCursorBlinkTime -= 1f;
        }

        if (mInPutName.selected)
        {
            if (mCursorBlinkTime >= 0f)
            {
                // The cursor bar goes inside the colour tag only while the field is selected and
                // the blink phase is on.
                mWordName.text = "<color=#000000ff>" + mInPutName.text + "|</color>";
            }
            else
            {
                mWordName.text = "<color=#000000ff>" + mInPutName.text + "</color>";
            }
        }
        else 
        {
            mWordName.text = "<color=#000000ff>" + mInPutName.text + "</color>";
        }

        // The code field follows the same blink phase.
        if (mInPutCode.selected)
        {
            if (mCursorBlinkTime >= 0f)
            {
                mWordCode.text = "<color=#000000ff>" + mInPutCode.text + "|</color>";
            }
            else
            {
                mWordCode.text = "<color=#000000ff>" + mInPutCode.text + "</color>";
            }
        }
        else
        {
            mWordCode.text = "<color=#000000ff>" + mInPutCode.text + "</color>";
        }
    }

    /// <summary>
    /// Hides the code title and fields, shrinks both frames, raises the OK button to fill the gap
    /// and turns off the button's UIButtonOffset.
    /// </summary>
    public void EnableCode()//关闭推荐码
    {
        FindChild("Frame_Code").gameObject.SetActive(false);
        FindChild("Word_Code").gameObject.SetActive(false);
        FindChild("Word_Title_2").gameObject.SetActive(false);

        FindChild("Frame_Code").gameObject.SetActive(false);

        FindChild("InfoFrame").transform.localScale = new Vector3(430f, 150, 1f);
        FindChild("WoodFrame").transform.localScale = new Vector3(488f, 310f, 1f);

        FindChild("OkBtn").transform.localPosition = new Vector3(-46.20473f, -23.87017f, 0f);

        GetComponent<UIButtonOffset>("OkBtn").enabled = false;
    }
}
