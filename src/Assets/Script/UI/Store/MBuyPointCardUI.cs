/*
 * Builds and runs the top-up screen, where the player types a card number and password for one of
 * three point-card kinds and sees that kind's list of point and jewel amounts. Init lays out the
 * texts, buttons, input boxes and four list rows, then BuildContent and SetContent fill them.
 * Nearly every step branches on the shared static MStoreUI.mCardKind, which picks the text IDs,
 * the card manager read, the layout offsets, the input length limit and the code sent.
 * UIButtonMessage calls SaveMoneyEvent and NextPageEvent by name, and Update redraws both input
 * texts every frame with a blinking cursor. ToMyCardList and MyCardListToStore enter and leave the
 * screen through TMainUIManger.
 */
using UnityEngine;

//===========================================================
// <T>儲值頁面</T>
//===========================================================
public class MBuyPointUI : MBaseUI
{
    private TextMesh[] mPointInfoTextAy;			// 點數內容文字
    private GameObject[] mPointInfoObjAy;			// 點數內容資訊
    private UIDraggablePanel mDragPanel;			// 卡片資料拖曳列
    /// <summary>
    /// Zero-based page index; row i on page p shows card entry i + p * 4, so page 1 row 2 reads
    /// entry 6.
    /// </summary>
    private int mNowPage;							// 當前分頁
    /// <summary>
    /// Fixed at 4 in Init, and it sizes all four row arrays; SetPointList and EachPageListNum also
    /// use a literal 4, so changing this alone would split paging from the row count.
    /// </summary>
    private int mMaxEachPageCount;					// 每頁最大顯示數
    private UISlicedSprite[] mPointBGAy;			// 點數BG
    private UISlicedSprite[] mJewelBGAy;			// 寶石BG

    private UIInput mInputCardID;					// 卡號輸入框
    private TextMesh mInputCardIDText;				// 卡號文字
    private UIInput mInputPassword;					// 密碼輸入框
    private TextMesh mInputPasswordText;			// 密碼文字

    /// <summary>
    /// Kept between about -0.5 and 0.5 by Update; the cursor is drawn while it is zero or more.
    /// </summary>
    private float mCursorBlinkTime;					// 游標閃爍時間
    private TextMesh mWordList;						// 充點卡項目
    private TextMesh mWordTitle;					// 卡號、密碼     

    //=========================================================================
    public void Init()
    {
        // Sets up every child, callback and row once; Free destroys the whole object, so Init is
        // not meant to run twice on it.
        GetComponent<Animation>().enabled = false;
        mWordList = this.GetComponent<TextMesh>("Word_List");
        TDynamicTextManager.Self.AddFont(mWordList);
		mWordList.gameObject.LocalPostion(new Vector3(0.0f,-88.02612f,6.769417f));
		mWordList.anchor = TextAnchor.MiddleCenter;
        mWordTitle = this.GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(mWordTitle);
        mWordTitle.characterSize = 9;
        // Clearing these texts on the template row before BuildContent copies it means the cloned
        // rows start with them empty too.
        this.GetComponent<TextMesh>("Frame/Frame/Word_Num_1").text = string.Empty;
        this.GetComponent<TextMesh>("Frame/Frame/Word_Num_2").text = string.Empty;

        // 拖曳列
        mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");
        // With dragging switched off, the list moves only through the next-page button.
        mDragPanel.enabled = false;

        // 交易鈕
        UIButtonMessage mBtn_PayCommit = this.AddComponent<UIButtonMessage>("Btn");
        mBtn_PayCommit.trigger = UIButtonMessage.Trigger.OnClick;
        mBtn_PayCommit.target = gameObject;
        mBtn_PayCommit.functionName = "SaveMoneyEvent";
        mBtn_PayCommit.LocalPostion(new Vector3(110f, -16.37004f, -9.01039f));
        // The button offset is disabled before the button is cloned below, so the next-page copy
        // starts with it disabled as well.
        this.GetComponent<UIButtonOffset>("Btn").enabled = false;
        TextMesh mBtn_PayComWord = this.GetComponent<TextMesh>("Btn/Word");
        TDynamicTextManager.Self.AddFont(mBtn_PayComWord);
        mBtn_PayComWord.text = TUITextManager.Self.GetUIText(200292);

        /////////////////////////////////////////////////////////////////////////////
        // 下一頁按鈕
        UIButtonMessage mBtn_PayCommit2 = GBuild.BuildGameObject(mBtn_PayCommit.gameObject).GetComponent<UIButtonMessage>();
        mBtn_PayCommit2.transform.parent = transform;
        mBtn_PayCommit2.trigger = UIButtonMessage.Trigger.OnClick;
        mBtn_PayCommit2.target = gameObject;
        mBtn_PayCommit2.functionName = "NextPageEvent";
        mBtn_PayComWord = mBtn_PayCommit2.GetComponent<TextMesh>("Word");
        TDynamicTextManager.Self.AddFont(mBtn_PayComWord);
        mBtn_PayComWord.text = TUITextManager.Self.GetUIText(200283);
        mBtn_PayCommit2.LocalPostion(new Vector3(-110f, -16.37004f, -9.01039f));
        mBtn_PayCommit2.LocalScale(Vector3.one);
        /////////////////////////////////////////////////////////////////////////////

        TouchScreenKeyboard.hideInput = true;

        // 卡號輸入框
        mInputCardID = new GameObject("InputCardID").AddComponent<UIInput>();
        mInputCardID.transform.parent = transform;
        mInputCardID.LocalPostion(new Vector3(0f, 125.0583f, 0f));
        mInputCardID.LocalScale(Vector3.one);
        mInputCardIDText = this.GetComponent<TextMesh>("Word_CardNum");
        TDynamicTextManager.Self.AddFont(mInputCardIDText);
        // Making the card-number TextMesh a child of the new UIInput means it moves with the input
        // box; its 140-unit left offset with a left anchor starts the text at the left edge of the
        // 294-unit-wide collider.
        mInputCardIDText.transform.parent = mInputCardID.transform;
        mInputCardIDText.gameObject.LocalPostion(new Vector3(-140f, 0f, 0f));
        mInputCardIDText.gameObject.LocalScale(Vector3.one);
        mInputCardIDText.anchor = TextAnchor.MiddleLeft;
        // The BoxCollider is what the player taps to select this input.
        mInputCardID.AddComponent<BoxCollider>().size = new Vector3(293.9373f, 39.9936f, 1f);
        UILabel mInputLabel = new GameObject("InputLabel").AddComponent<UILabel>();
        mInputLabel.transform.parent = mInputCardID.transform;
        mInputLabel.LocalScale(Vector3.one);
        // The UILabel sits far outside the screen at (10000, 10000), so what the player sees is
        // the TextMesh that Update fills.
        mInputLabel.LocalPostion(new Vector3(10000f, 10000f, 0f));

        // 密碼輸入框
        mInputPassword = new GameObject("InputPassword").AddComponent<UIInput>();
        mInputPassword.transform.parent = transform;
        mInputPassword.LocalPostion(new Vector3(0f, 67.40077f, 0f));
        mInputPassword.LocalScale(Vector3.one);
        mInputPasswordText = this.GetComponent<TextMesh>("Word_Password");
        TDynamicTextManager.Self.AddFont(mInputPasswordText);
        mInputPasswordText.transform.parent = mInputPassword.transform;
        mInputPasswordText.gameObject.LocalPostion(new Vector3(-140f, 0f, 0f));
        mInputPasswordText.gameObject.LocalScale(Vector3.one);
        mInputPasswordText.anchor = TextAnchor.MiddleLeft;
        mInputPassword.AddComponent<BoxCollider>().size = new Vector3(293.9373f, 39.9936f, 1f);
        mInputLabel = new GameObject("InputLabel").AddComponent<UILabel>();
        mInputLabel.transform.parent = mInputPassword.transform;
        mInputLabel.LocalScale(Vector3.one);
        mInputLabel.LocalPostion(new Vector3(10000f, 10000f, 0f));

        // 卡片資料陣列
        mMaxEachPageCount = 4;
        mNowPage = 0;
        mPointInfoObjAy = new GameObject[mMaxEachPageCount];
        mPointInfoTextAy = new TextMesh[mMaxEachPageCount];
        mPointBGAy = new UISlicedSprite[mMaxEachPageCount];
        mJewelBGAy = new UISlicedSprite[mMaxEachPageCount];

        // 創建完生成卡片資料
        BuildContent();
        // SetContent only writes texts and positions, so it depends on BuildContent having filled
        // every row array first.
        SetContent();
        mCursorBlinkTime = 0.0f;
    }

    //=========================================================================
    public void Free()
    {
        Destroy(gameObject);
    }

    //=========================================================================
    void BuildContent()
    {
		// Row 0 is the row already placed in the scene; rows 1 to 3 are copies of it under the
		// drag panel, set 45 units apart at y = 0, -45, -90 and -135.
		mPointInfoObjAy[0] = this.FindChild("Frame/Frame").gameObject;

		for(int i = 1 ; i < mMaxEachPageCount ; i++)
		{
			mPointInfoObjAy[i] = GBuild.BuildGameObject(mPointInfoObjAy[0]);
			mPointInfoObjAy[i].transform.parent = mDragPanel.transform;
			mPointInfoObjAy[i].LocalScale(Vector3.one);
			mPointInfoObjAy[i].LocalPostion(new Vector3(0f,-45f*i,0f));
		}

        for (int i = 0; i < mMaxEachPageCount; ++i)
        {
			// Each row caches its text and its two background sprites, so SetPointList can resize
			// them without looking them up again.
			mPointInfoTextAy[i] = mPointInfoObjAy[i].GetComponent<TextMesh>("Word_List");
			TDynamicTextManager.Self.AddFont(mPointInfoTextAy[i]);
			mPointBGAy[i] = mPointInfoObjAy[i].GetComponent<UISlicedSprite>("InfoFrame_1_1");
			mJewelBGAy[i] = mPointInfoObjAy[i].GetComponent<UISlicedSprite>("InfoFrame_1_2");
        }
    }

    //=========================================================================
    void SetContent()
    {
        // A kind other than these three leaves the heading and title texts as they were, but the
        // list is still refreshed.
        if (MStoreUI.mCardKind == PointKind.Dragon)
        {
            mWordList.text = TUITextManager.Self.GetUIText(200294).ToHtmlColor("#FFFF00");
            mWordTitle.text = TUITextManager.Self.GetUIText(200365).ToHtmlColor("#000000");
        }
        else if (MStoreUI.mCardKind == PointKind.MyCard)
        {
            mWordList.text = TUITextManager.Self.GetUIText(200416).ToHtmlColor("#FFFF00");
            mWordTitle.text = TUITextManager.Self.GetUIText(200296).ToHtmlColor("#000000");
        }
        else if (MStoreUI.mCardKind == PointKind.NineEight)
        {
            mWordList.text = TUITextManager.Self.GetUIText(200417).ToHtmlColor("#FFFF00");
            mWordTitle.text = TUITextManager.Self.GetUIText(200366).ToHtmlColor("#000000");
        }

        SetPointList();
    }

    //=========================================================================
    void SetPointList()
    {
        int mLen1 = 0;
        int mLen2 = 0;

        string mName = string.Empty;
        int mPoint = 0;
        int mJewelCount = 0;

        // 讀取當頁顯示資訊
        for (int i = 0; i < EachPageListNum(); i++)
        {
            if (MStoreUI.mCardKind == PointKind.Dragon)
            {
                mName = TUITextManager.Self.GetUIText(200364);
                // An entry's index is its row plus four times the page number, and each card kind
                // reads its own manager.
                mPoint = TDragonCardManager.Self.GetCardPoint(i + mNowPage * 4);
                mJewelCount = TDragonCardManager.Self.GetJewelCount(i + mNowPage * 4);
            }
            else if (MStoreUI.mCardKind == PointKind.MyCard)
            {
                mName = TUITextManager.Self.GetUIText(200418);
                mPoint = TMyCardManager.Self.GetCardPoint(i + mNowPage * 4);
                mJewelCount = TMyCardManager.Self.GetJewelCount(i + mNowPage * 4);
            }
            else if (MStoreUI.mCardKind == PointKind.NineEight)
            {
                mName = TUITextManager.Self.GetUIText(200419);
                mPoint = TNineEightXCardManager.Self.GetCardPoint(i + mNowPage * 4);
                mJewelCount = TNineEightXCardManager.Self.GetJewelCount(i + mNowPage * 4);
            }

            // Each row reads as name, point amount, two fixed UI texts, jewel count and a closing
            // UI text.
            mPointInfoTextAy[i].text = mName + "  " + mPoint + "  "
                + TUITextManager.Self.GetUIText(200297) + "，" + TUITextManager.Self.GetUIText(200147)
                + "  " + mJewelCount + "  " + TUITextManager.Self.GetUIText(200208);

            // 從文字長度設定點數底圖
            mLen1 = mPoint.ToString().GetBig5Len();
            mLen2 = mJewelCount.ToString().GetBig5Len();
            // The jewel background's x also moves with the point length; for Dragon, a point
            // length of 3 puts it at -4 + 11 = 7, while a length of 1 uses the fixed -15.
            if (mLen1 == 1)
            {
                if (MStoreUI.mCardKind == PointKind.Dragon)
                {
                    mPointBGAy[i].LocalPostion(new Vector3(-123.0f, 0.7379150f, -125.0f));
                    mJewelBGAy[i].LocalPostion(new Vector3(-15f, 0.7379150f, -125.0f));
                }
                else if (MStoreUI.mCardKind == PointKind.MyCard)
                {
                    mPointBGAy[i].LocalPostion(new Vector3(-108.0f, 0.7379150f, -125.0f));
                    mJewelBGAy[i].LocalPostion(new Vector3(0f, 0.7379150f, -125.0f));
                }
                else if (MStoreUI.mCardKind == PointKind.NineEight)
                {
                    mPointBGAy[i].LocalPostion(new Vector3(-126.0f, 0.7379150f, -125.0f));
                    mJewelBGAy[i].LocalPostion(new Vector3(-18f, 0.7379150f, -125.0f));
                }

                mPointBGAy[i].LocalScale(new Vector3(20f, 31.45f, 1f));
                if (mLen2 == 1)
                    mJewelBGAy[i].LocalScale(new Vector3(20f, 31.45f, 1f));
                else
                    mJewelBGAy[i].LocalScale(new Vector3(38 + (mLen2 - 2) * 11, 31.45f, 1f));
            }
            else
            {
                if (MStoreUI.mCardKind == PointKind.Dragon)
                {
                    mPointBGAy[i].LocalPostion(new Vector3(-123.0f, 0.7379150f, -125.0f));
                    mJewelBGAy[i].LocalPostion(new Vector3(-4 + (mLen1 - 2) * 11, 0.7379150f, -125.0f));
                }
                else if (MStoreUI.mCardKind == PointKind.MyCard)
                {
                    mPointBGAy[i].LocalPostion(new Vector3(-108.0f, 0.7379150f, -125.0f));
                    mJewelBGAy[i].LocalPostion(new Vector3(10 + (mLen1 - 2) * 11, 0.7379150f, -125.0f));
                }
                else if (MStoreUI.mCardKind == PointKind.NineEight)
                {
                    mPointBGAy[i].LocalPostion(new Vector3(-126.0f, 0.7379150f, -125.0f));
                    mJewelBGAy[i].LocalPostion(new Vector3(-7 + (mLen1 - 2) * 11, 0.7379150f, -125.0f));
                }

                mPointBGAy[i].LocalScale(new Vector3(38 + (mLen1 - 2) * 11, 31.45f, 1f));
                if (mLen2 == 1)
                    mJewelBGAy[i].LocalScale(new Vector3(20f, 31.45f, 1f));
                else
                    mJewelBGAy[i].LocalScale(new Vector3(38 + (mLen2 - 2) * 11, 31.45f, 1f));
            }

            // Rows are switched back on here because a shorter earlier page may have hidden them.
            mPointInfoObjAy[i].SetActive(true);
        }

        // 清空空白資訊
        for (int i = EachPageListNum(); i < mMaxEachPageCount; i++)
            mPointInfoObjAy[i].SetActive(false);
    }

    //=========================================================================
    // 儲值事件
    void SaveMoneyEvent()
    {
        // Update uses the same guard; these fields are set in Init, so the check covers a call
        // that comes before Init.
        if (mInputCardID == null || mInputCardIDText == null || mInputPassword == null || mInputPasswordText == null)
            return;

        // 未完整輸入時無動作
        if (mInputCardID.text == string.Empty || mInputPassword.text == string.Empty)
            return;

        // The kind goes out as code 1, 2 or 3; any other kind sends nothing.
        if (MStoreUI.mCardKind == PointKind.Dragon)
            GMsgStore.Send_BuyPoint_Msg(mInputCardID.text, mInputPassword.text, 1);
        else if (MStoreUI.mCardKind == PointKind.MyCard)
            GMsgStore.Send_BuyPoint_Msg(mInputCardID.text, mInputPassword.text, 2);
        else if (MStoreUI.mCardKind == PointKind.NineEight)
            GMsgStore.Send_BuyPoint_Msg(mInputCardID.text, mInputPassword.text, 3);
    }

    //=========================================================================
    // 下一張列表事件
    void NextPageEvent()
    {
        // The page count is (n - 1) / 4 + 1; with 10 entries that is 3 pages, so page 2 wraps to
        // 0. With 0 entries, integer division gives 1 page and the page stays 0.
        mNowPage = (mNowPage + 1) % ((this.GetDataLength() - 1) / mMaxEachPageCount + 1);
        SetPointList();
    }

    //=========================================================================
    // 計算一頁該列出多少筆
    private int EachPageListNum()
    {
        int mNum = 0;
        // Only the iteration that matches mNowPage sets the result; for example, 10 entries on
        // page 2 fail 10 >= 12 and give 10 % 4 = 2, while page 0 passes 10 >= 4 and gives 4.
        for (int i = 0; i < (GetDataLength() - 1) / mMaxEachPageCount + 1; i++)
        {
            if(mNowPage == i)
            {
                // A page that is exactly full, such as 8 entries on page 1, passes 8 >= 8 and gets
                // 4; this keeps 8 % 4 = 0 from hiding it.
                if (GetDataLength() >= 4 + i * 4)
                    mNum = 4;
                else
                    mNum = GetDataLength() % 4;
            }
        }
        return mNum;
    }

    //=========================================================================
    private int GetDataLength()
    {
        // An unknown kind counts as 0 entries, which gives one empty page.
        int mNum = 0;
        if (MStoreUI.mCardKind == PointKind.Dragon)
        {
            mNum = TDragonCardManager.Self.GetDataLength();
        }
        else if (MStoreUI.mCardKind == PointKind.MyCard)
        {
            mNum = TMyCardManager.Self.GetDataLength();
        }
        else if (MStoreUI.mCardKind == PointKind.NineEight)
        {
            mNum = TNineEightXCardManager.Self.GetDataLength();
        }
        return mNum;
    }

    //=========================================================================
    public void ToMyCardList()
    {
        // Entering the screen clears both inputs and returns to page 0 before the content for the
        // current kind is redrawn.
        mInputCardID.text = string.Empty;
        mInputPassword.text = string.Empty;
        mNowPage = 0;
        SetContent();
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();

        if (MStoreUI.mCardKind == PointKind.Dragon)
        {
            // The back button calls MyCardListToStore on this object by name; its caption is the
            // kind's card name followed by UI text 10295.
            TMainUIManger.Self.BackBtn("MyCardListToStore", gameObject,
                TUITextManager.Self.GetUIText(200364) + TUITextManager.Self.GetUIText(10295));
        }
        else if (MStoreUI.mCardKind == PointKind.MyCard)
        {
            TMainUIManger.Self.BackBtn("MyCardListToStore", gameObject,
                TUITextManager.Self.GetUIText(200418) + TUITextManager.Self.GetUIText(10295));
        }
        else if (MStoreUI.mCardKind == PointKind.NineEight)
        {
            TMainUIManger.Self.BackBtn("MyCardListToStore", gameObject,
                TUITextManager.Self.GetUIText(200419) + TUITextManager.Self.GetUIText(10295));
        }
    }

    //=========================================================================
    public void MyCardListToStore()
    {
        // The store UI is turned back on before this screen hides, and RetrunBack then passes
        // control to the store's "ToStore" handler.
        TStoreManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TStoreManager.Self.mUI.gameObject, "ToStore");
    }

    //=========================================================================
    private void Update()
    {
        if ((mInputCardID == null) || (mInputCardIDText == null) || (mInputPassword == null) || (mInputPasswordText == null))
            return;

        // 游標閃爍
        mCursorBlinkTime = mCursorBlinkTime + Time.deltaTime;
        if (mCursorBlinkTime > 0.5f)
        {
            mCursorBlinkTime--;
        }

        string mString = string.Empty;

        // 處理輸入卡號
        mInputCardID.text = LimitCardLength(mInputCardID.text);
        mString = mInputCardID.text;

        if (mString != string.Empty)
        {
            mInputCardIDText.text = mString.ToHtmlColor("#000000");
        }
        else
        {
            // An empty box shows the grey hint text instead.
            mInputCardIDText.text = TUITextManager.Self.GetUIText(200293).ToHtmlColor("#999999");
        }

        // While selected, this overwrites the hint, so a selected empty box shows only the cursor
        // or nothing.
        if (mInputCardID.selected)
        {

            // 輸入框加入游標
            if (mCursorBlinkTime >= 0.0f)
            {
                mString += "|";
            }
            mInputCardIDText.text = mString.ToHtmlColor("#000000");
        }

        // 處理輸入密碼
        mInputPassword.text = LimitCardLength(mInputPassword.text);
        mString = mInputPassword.text;

        if (mString != string.Empty)
        {
            mInputPasswordText.text = mString.ToHtmlColor("#000000");
        }
        else
        {
            mInputPasswordText.text = TUITextManager.Self.GetUIText(200295).ToHtmlColor("#999999");
        }

        if (mInputPassword.selected)
        {

            // 輸入框加入游標
            if (mCursorBlinkTime >= 0.0f)
            {
                mString += "|";
            }
            mInputPasswordText.text = mString.ToHtmlColor("#000000");
        }
    }

    //=========================================================================
    string LimitCardLength(string iStr)
    {
        // Characters are added one at a time until the GetBig5Len length reaches the limit: 10 for
        // Dragon and NineEight, 16 for MyCard. Input already within the limit is returned whole,
        // and empty input returns empty.
        char[] tXBuff = iStr.ToCharArray();
        string tStr = string.Empty;
        int len = 0;
        if (MStoreUI.mCardKind == PointKind.Dragon)
            len = 10;
        else if (MStoreUI.mCardKind == PointKind.MyCard)
            len = 16;
        else if (MStoreUI.mCardKind == PointKind.NineEight)
            len = 10;

        for (int i = 0; i < tXBuff.Length; i++)
        {
            tStr += tXBuff[i];
            int tLen = tStr.GetBig5Len();
            // Because the check comes after each added character, a character that steps past the
            // limit is kept, and the loop stops there.
            if (tLen >= len)   //判斷是否長度超過
            {
                break;
            }
        }
        return tStr;
    }
}

#region 點數卡物件結構

//=========================================================================
// 點數卡
public class MPointCard : MonoBehaviour
{
    /// <summary>
    /// The only state this component holds: the point-card kind it stands for.
    /// </summary>
    public PointKind mKind;                        // 點數卡種類
}

#endregion
