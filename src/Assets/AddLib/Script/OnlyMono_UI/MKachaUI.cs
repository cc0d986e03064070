/*
 * Sets up a scrollable "Frame" panel of five clickable entries, each tagged with an MItem id so
 * that a single handler, GoKachaBtnEvent, can tell which one was clicked. It also fills localized
 * titles and counter text. ToKacha refreshes the counters, badges and jewel effect from
 * GManData.mPlayer, registers this panel as the current UI, shows it and wires the back button to
 * KachaToLobby. A click stores the entry's id in mKind, starts a lobby map change to eMap.Kacha,
 * hides the panel and sends player messages. Init must run before ToKacha, because every cached
 * field stays null until then.
 */
using UnityEngine;

public class MKachaUI : MBaseUI
{
	/// <summary>
	/// This value sizes both arrays and the setup loop; the fixed indexes 0..4 used later in Init
	/// assume it is 5.
	/// </summary>
	private System.Int32 mMaxCount = 5;
	
	private UIButtonMessage[] mGoKachaBtnEventAy;
    private TextMesh mGBrandCount;
    private TextMesh mFShipCount;
    private TextMesh mSMoneyCount;
    
    private UILabel mEdictsKachaNum;
    private UILabel mFShipKachaNum;
    private UILabel mSMoneyKachaNum;

    private MItem[] mGoKachaKindAy;
    /// <summary>
    /// Holds the MItem id of the last clicked entry, cast to byte, and is set only in
    /// GoKachaBtnEvent.
    /// </summary>
    public byte mKind;

	public void Init()
    {
		mGoKachaBtnEventAy = new UIButtonMessage[mMaxCount];
        mGoKachaKindAy = new MItem[mMaxCount];

		// Entries 1 and 4 attach to the OkBtn inside Frame_2 and Frame_2_2; the others attach to
		// the whole Frame_(i+1), so i = 0, 2 and 3 map to Frame_1, Frame_3 and Frame_4.
		for(System.Int32 i=0;i<mMaxCount;i++)
		{
			if(i == 1)
            {
                mGoKachaBtnEventAy[i] = this.AddComponent<UIButtonMessage>("Frame/Frame_" + (i+1) + "/OkBtn");
				
                mGoKachaKindAy[i] = mGoKachaBtnEventAy[i].AddComponent<MItem>();

				mGoKachaBtnEventAy[i].target = this.gameObject;
                mGoKachaBtnEventAy[i].trigger = UIButtonMessage.Trigger.OnClick;
                mGoKachaBtnEventAy[i].functionName = "GoKachaBtnEvent";
                (mGoKachaBtnEventAy[i].collider as BoxCollider).size = new Vector3(570, 74, 0);
				
                // UIDragPanelContents lets a drag that starts on the button scroll the "Frame"
                // panel, and the button's parent collider is enlarged to 650x350.
                mGoKachaBtnEventAy[i].AddComponent<UIDragPanelContents>().draggablePanel = this.GetComponent<UIDraggablePanel>("Frame");
                mGoKachaBtnEventAy[i].transform.parent.GetComponent<BoxCollider>().size = new Vector3(650, 350, 1);
			}
            else if (i == 4)
            {
                mGoKachaBtnEventAy[i] = this.AddComponent<UIButtonMessage>("Frame/Frame_2_2/OkBtn");

                mGoKachaKindAy[i] = mGoKachaBtnEventAy[i].AddComponent<MItem>();

                mGoKachaBtnEventAy[i].target = this.gameObject;
                mGoKachaBtnEventAy[i].trigger = UIButtonMessage.Trigger.OnClick;
                mGoKachaBtnEventAy[i].functionName = "GoKachaBtnEvent";
                (mGoKachaBtnEventAy[i].collider as BoxCollider).size = new Vector3(570, 74, 0);

                mGoKachaBtnEventAy[i].AddComponent<UIDragPanelContents>().draggablePanel = this.GetComponent<UIDraggablePanel>("Frame");
                mGoKachaBtnEventAy[i].transform.parent.GetComponent<BoxCollider>().size = new Vector3(650, 350, 1);
            }
            else
			{
                mGoKachaBtnEventAy[i] = this.AddComponent<UIButtonMessage>("Frame/Frame_" + (i+1));

                mGoKachaKindAy[i] = mGoKachaBtnEventAy[i].AddComponent<MItem>();

                mGoKachaBtnEventAy[i].target = this.gameObject;
                mGoKachaBtnEventAy[i].trigger = UIButtonMessage.Trigger.OnClick;
                mGoKachaBtnEventAy[i].functionName = "GoKachaBtnEvent";
                // Whole-frame entries get a 650x130 collider, which becomes their click area.
                mGoKachaBtnEventAy[i].GetComponent<BoxCollider>().size = new Vector3(650, 130, 1);
			}
		}

        // Ids do not follow array order: index 1 (Frame_2 button) gets 4, index 2 (Frame_3) gets 2
        // and index 4 (Frame_2_2 button) gets 5. GoKachaBtnEvent reads this id, not the array
        // index.
        mGoKachaKindAy[0].mID = 1;
        mGoKachaKindAy[1].mID = 4;
        mGoKachaKindAy[2].mID = 2;
        mGoKachaKindAy[3].mID = 3;
        mGoKachaKindAy[4].mID = 5;

        (mGoKachaBtnEventAy[3].collider as BoxCollider).center = new Vector3(0,100,0);
		
        // Each TextMesh below is registered with TDynamicTextManager.AddFont and given text looked
        // up by UI text id, usually wrapped by ToHtmlColor.
        TextMesh aTextMesh0 = GetComponent<TextMesh>("Frame/Frame_1/Word_Info");

        TDynamicTextManager.Self.AddFont(aTextMesh0);
        aTextMesh0.text = TUITextManager.Self.GetUIText(200032).ToHtmlColor("#FFFFFF");

        TextMesh aTextMesh1 = GetComponent<TextMesh>("Frame/Frame_3/Word_Info");

        TDynamicTextManager.Self.AddFont(aTextMesh1);
        aTextMesh1.text = TUITextManager.Self.GetUIText(200033).ToHtmlColor("#FFFFFF");

        TextMesh aTextMesh2 = GetComponent<TextMesh>("Frame/Frame_4/Word_Info");

        TDynamicTextManager.Self.AddFont(aTextMesh2);
        aTextMesh2.text = TUITextManager.Self.GetUIText(200034).ToHtmlColor("#FFFFFF");

        TextMesh aTextMesh = this.GetComponent<TextMesh>("Frame/Frame_1/Treasure/Word_Info");

        TDynamicTextManager.Self.AddFont(aTextMesh);
        aTextMesh.text = TUITextManager.Self.GetUIText(200031).ToHtmlColor("#000000");

        TextMesh aTitleName = this.GetComponent<TextMesh>("Frame/Frame_1/Word_TitleName");
        aTitleName.text = TUITextManager.Self.GetUIText(10053).ToHtmlColor("#FFFF99");
        TDynamicTextManager.Self.AddFont(aTitleName);

        // The two button labels in Frame_2 and Frame_2_2 take their text without a colour wrapper.
        aTitleName = this.GetComponent<TextMesh>("Frame/Frame_2/OkBtn/Word");
        aTitleName.text = TUITextManager.Self.GetUIText(200468);
        TDynamicTextManager.Self.AddFont(aTitleName);

        aTitleName = this.GetComponent<TextMesh>("Frame/Frame_2_2/OkBtn/Word");
        aTitleName.text = TUITextManager.Self.GetUIText(200469);
        TDynamicTextManager.Self.AddFont(aTitleName);

        aTitleName = this.GetComponent<TextMesh>("Frame/Frame_3/Word_TitleName");
        aTitleName.text = TUITextManager.Self.GetUIText(10054).ToHtmlColor("#FFFF99");
        TDynamicTextManager.Self.AddFont(aTitleName);

        aTitleName = this.GetComponent<TextMesh>("Frame/Frame_4/Word_TitleName");
        aTitleName.text = TUITextManager.Self.GetUIText(10055).ToHtmlColor("#FFFF99");
        TDynamicTextManager.Self.AddFont(aTitleName);

        // These counters are kept as fields so ToKacha can rewrite them on each entry to the
        // panel.
        mGBrandCount = this.GetComponent<TextMesh>("Frame/Frame_1/Word_Num");
        TDynamicTextManager.Self.AddFont(mGBrandCount);
        mFShipCount = this.GetComponent<TextMesh>("Frame/Frame_3/Word_Num");
        TDynamicTextManager.Self.AddFont(mFShipCount);
        mSMoneyCount = this.GetComponent<TextMesh>("Frame/Frame_4/Word_Num");
        TDynamicTextManager.Self.AddFont(mSMoneyCount);

        // The Word_Num_2 labels are badges that the Set*KachaNum methods fill or hide together
        // with their NumFrame siblings.
        mEdictsKachaNum = this.GetComponent<UILabel>("Frame/Frame_1/Word_Num_2");
        mFShipKachaNum = this.GetComponent<UILabel>("Frame/Frame_3/Word_Num_2");
        mSMoneyKachaNum = this.GetComponent<UILabel>("Frame/Frame_4/Word_Num_2");

        UISlicedSprite aSprit = this.GetComponent<UISlicedSprite>("Frame/Frame_2/Banner");
        aSprit.spriteName = "Banner_1";       
        aSprit = this.GetComponent<UISlicedSprite>("Frame/Frame_2_2/Banner");
        aSprit.spriteName = "Banner_5";
	}

	public void Free()
	{
		Object.Destroy(this.gameObject);
	}

    /// <summary>
    /// All counters and badges are rebuilt from GManData.mPlayer before Show, so the panel reflects
    /// the player's current values each time it opens.
    /// </summary>
    public void ToKacha()
    {
        SetEdictsKachaNum();
        SetFShipKachaNum();
        SetSMoneyKachaNum();
        SetFShipCount();
        SetSMoneyCount();
        SetGBrandCount();
        ShowJewelShine();

        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
        
        string aText = TUITextManager.Self.GetUIText(10003);
        // The back button invokes KachaToLobby on this gameObject.
        TMainUIManger.Self.BackBtn("KachaToLobby", this.gameObject, aText);

        // While the Carousel game mark is unset, the new-user guide is moved to Lobby_Step_Run3_8
        // and the "Frame" panel cannot be dragged; otherwise dragging is re-enabled.
        if (!GMark.Is(GManData.mPlayer.GameMark, eGameMark.Carousel))
        {
            MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_8;
            this.GetComponent<UIDraggablePanel>("Frame").enabled = false;
        }
        else
        {
            this.GetComponent<UIDraggablePanel>("Frame").enabled = true;
        }
    }
    
    public void KachaToLobby()
    {
        UnShow();
        // After hiding, control returns to the main UI through its "ToLobby" call.
        TMainUIManger.Self.mUI.RetrunBack(TMainUIManger.Self.mUI.gameObject, "ToLobby");
    }

    private void GoKachaBtnEvent(GameObject iObj)
    {
        // iObj is the object whose UIButtonMessage fired, which holds the MItem added in Init.
        mKind = (byte)iObj.GetComponent<MItem>().mID;

        // The map change runs as a coroutine, and the panel is hidden without waiting for it to
        // finish.
        MGameSys.DoStartCoroutine(MLobbyMap.Self.ChangeMap(eMap.Kacha));
        TMainUIManger.Self.mUI.mGreenBar.gameObject.SetActive(false);
        TMainUIManger.sLobbyState = eLobby.None;

        UnShow();

        // While the Carousel mark is unset, a click also closes the teaching UI and reports the
        // new-player teaching as finished.
        if (!GMark.Is(GManData.mPlayer.GameMark, eGameMark.Carousel))
        {
            MNewUserGuide.Self.HideTeachUI();
            GMsgCommon.Send_NewPlayerTeachFin_Msg();
        }
        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.Kacha);
    }

    /// <summary>
    /// Badge rules: 0 hides the badge and its NumFrame, over 99 shows "N", and anything else shows
    /// the number, so 5 gives "5" and 150 gives "N".
    /// </summary>
    private void SetEdictsKachaNum()
    {
        if (GManData.mPlayer.Edicts == 0)
        {
            mEdictsKachaNum.text = "0";
            mEdictsKachaNum.gameObject.SetActive(false);
            FindChild("Frame/Frame_1/NumFrame").gameObject.SetActive(false);
        }
        else if (GManData.mPlayer.Edicts > 99)
        {
            mEdictsKachaNum.text = "N";
            mEdictsKachaNum.gameObject.SetActive(true);
            FindChild("Frame/Frame_1/NumFrame").gameObject.SetActive(true);
        }
        else
        {
            mEdictsKachaNum.text = GManData.mPlayer.Edicts.ToString();
            mEdictsKachaNum.gameObject.SetActive(true);
            FindChild("Frame/Frame_1/NumFrame").gameObject.SetActive(true);
        }
    }
    private void SetFShipKachaNum()
    {
        // FShip is counted in whole hundreds by integer division, so 99 hides the badge, 250 shows
        // "2" and 10000 (100 hundreds) shows "N".
        if (GManData.mPlayer.FShip / 100 == 0)
        {
            mFShipKachaNum.text = "0";
            mFShipKachaNum.gameObject.SetActive(false);
            FindChild("Frame/Frame_3/NumFrame").gameObject.SetActive(false);
        }
        else if (GManData.mPlayer.FShip / 100 > 99)
        {
            mFShipKachaNum.text = "N";
            mFShipKachaNum.gameObject.SetActive(true);
            FindChild("Frame/Frame_3/NumFrame").gameObject.SetActive(true);
        }
        else
        {
            mFShipKachaNum.text = (GManData.mPlayer.FShip / 100).ToString();
            mFShipKachaNum.gameObject.SetActive(true);
            FindChild("Frame/Frame_3/NumFrame").gameObject.SetActive(true);
        }
    }
    private void SetSMoneyKachaNum()
    {
        // SMoney is counted in whole thousands, so 999 hides the badge, 2500 shows "2" and 100000
        // shows "N".
        if (GManData.mPlayer.SMoney / 1000 == 0)
        {
            mSMoneyKachaNum.text = "0";
            mSMoneyKachaNum.gameObject.SetActive(false);
            FindChild("Frame/Frame_4/NumFrame").gameObject.SetActive(false);
        }
        else if (GManData.mPlayer.SMoney / 1000 > 99)
        {
            mSMoneyKachaNum.text = "N";
            mSMoneyKachaNum.gameObject.SetActive(true);
            FindChild("Frame/Frame_4/NumFrame").gameObject.SetActive(true);
        }
        else
        {
            mSMoneyKachaNum.text = (GManData.mPlayer.SMoney / 1000).ToString();
            mSMoneyKachaNum.gameObject.SetActive(true);
            FindChild("Frame/Frame_4/NumFrame").gameObject.SetActive(true);
        }
    }
    private void SetGBrandCount()
    {
        // The denominator is fixed at 10, so a GBrand of 3 reads "3/10".
        mGBrandCount.text = GManData.mPlayer.GBrand.ToString() + "/10";
    }
    private void SetFShipCount()
    {
        // Values of 100000 or more show truncated thousands with "K", so 123456 reads "123K",
        // while 99999 is shown in full.
        if (GManData.mPlayer.FShip >= 100000)
        {
            mFShipCount.text = (GManData.mPlayer.FShip / 1000).ToString() + "K";
        }
        else
        {
            mFShipCount.text = GManData.mPlayer.FShip.ToString();
        }
    }
    private void SetSMoneyCount()
    {
        // Same rule as SetFShipCount: 250000 reads "250K".
        if (GManData.mPlayer.SMoney >= 100000)
        {
            mSMoneyCount.text = (GManData.mPlayer.SMoney / 1000).ToString() + "K";
        }
        else
        {
            mSMoneyCount.text = GManData.mPlayer.SMoney.ToString();
        }
    }
    /// <summary>
    /// The tween is reset on both paths; it runs and TurnLight shows only when Edicts is 0 or less.
    /// </summary>
    private void ShowJewelShine()
    {
        TweenColor aColor = this.GetComponent<TweenColor>("Frame/Frame_1/Treasure/InfoFrame_2");
        GameObject aLight = this.FindChild("Frame/Frame_1/Treasure/TurnLight").gameObject;
        
        if (GManData.mPlayer.Edicts > 0)
        {
            aColor.Reset();
            aColor.enabled = false;
            aLight.SetActive(false);
        }
        else
        {
            aColor.Reset();
            aColor.enabled = true;
            aLight.SetActive(true);
        }
    }
}
