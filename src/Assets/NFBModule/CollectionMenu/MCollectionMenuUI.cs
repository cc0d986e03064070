/*
 * Builds and drives a menu screen. Init fills text meshes with localized strings and with the
 * player's code and invite count. It wires each row's click through UIButtonMessage to a method on
 * this object, named by a string, and clones the Frame_3 row to make the extra rows.
 * ToCollectionMenu shows the screen and registers it with TMainUIManger as the current UI, with a
 * back button that leads to ToLobby. Each row handler activates another manager's UI, hides this
 * one and passes the target to RetrunBack. Init must run before ToCollectionMenu, which writes to
 * mInviteNum.
 */
using System.Collections;
using UnityEngine;

public class MCollectionMenuUI : MBaseUI
{
    private TextMesh mShowCode;
    private TextMesh mInviteNum;

    public MCollectionMenuUI()
    {
    }

    public void Init()
    {	
        mShowCode = this.GetComponent<TextMesh>("Frame/Frame_1/Word_YourCode");
        TDynamicTextManager.Self.AddFont(mShowCode);
        // The player's ManID is converted by GManData into the code text shown in Word_YourCode.
        string aStr = GManData.IDtoEntertainCode(GManData.mPlayer.ManID);
        mShowCode.text = aStr;

        mInviteNum = this.GetComponent<TextMesh>("Frame/Frame_1/Word_InviteNum");
        TDynamicTextManager.Self.AddFont(mInviteNum);
        // The shown count is capped at the maximum: with FCN 12 and sEntertainCodeMax 10 the text
        // reads "10/10", and with FCN 4 it reads "4/10".
        if (GManData.mPlayer.FCN > CSystem.sEntertainCodeMax)
        {
            mInviteNum.text = CSystem.sEntertainCodeMax+"/"+CSystem.sEntertainCodeMax;
        }
        else
        {
            mInviteNum.text = GManData.mPlayer.FCN+"/"+CSystem.sEntertainCodeMax;
        }


        TextMesh aTempText = this.GetComponent<TextMesh>("Frame/Frame_1/Word_Your");
        aTempText.text = TUITextManager.Self.GetUIText(200281);
        TDynamicTextManager.Self.AddFont(aTempText);

        aTempText = this.GetComponent<TextMesh>("Frame/Frame_1/Word_Invite");
        aTempText.text = TUITextManager.Self.GetUIText(200282);
        TDynamicTextManager.Self.AddFont(aTempText);

        aTempText = this.GetComponent<TextMesh>("Frame/Frame_1/DetailBtn/Word");
        aTempText.text = TUITextManager.Self.GetUIText(10146);
        TDynamicTextManager.Self.AddFont(aTempText);
        // Each functionName string is the name of a handler on this gameObject, so renaming a
        // handler such as DetailBtnEvent also requires changing the string here.
        UIButtonMessage aBtnMsg = this.AddComponent<UIButtonMessage>("Frame/Frame_1/DetailBtn");
        aBtnMsg.trigger = UIButtonMessage.Trigger.OnClick;
        aBtnMsg.target = gameObject;
        aBtnMsg.functionName = "DetailBtnEvent";

        // The detail button is only kept when the eWeb.Mine web entry is open, since
        // DetailBtnEvent opens that entry's URL.
        if( !TFileWeb.Self.IsOpen(eWeb.Mine) )
        {
            aBtnMsg.gameObject.SetActive(false);
        }

        //  Frame_2 
        UIButtonMessage aSoldierMsg =  this.AddComponent<UIButtonMessage>("Frame/Frame_2");
        aSoldierMsg.trigger = UIButtonMessage.Trigger.OnClick;
        aSoldierMsg.target = gameObject;
        aSoldierMsg.functionName = "CollectionMenuToSoldierBook";
        aTempText = this.GetComponent<TextMesh>("Frame/Frame_2/Word_TitleName");
        TDynamicTextManager.Self.AddFont(aTempText);
        aTempText.text = TUITextManager.Self.GetUIText(200174).ToHtmlColor("#ffff99");

        // Frame_3
        UIButtonMessage aResetMsg = this.AddComponent<UIButtonMessage>("Frame/Frame_3");
        aResetMsg.trigger = UIButtonMessage.Trigger.OnClick;
        aResetMsg.target = gameObject;
        aResetMsg.functionName = "CollectionMenuToReset";
        aTempText = this.GetComponent<TextMesh>("Frame/Frame_3/Word_TitleName");
        TDynamicTextManager.Self.AddFont(aTempText);
        aTempText.text = TUITextManager.Self.GetUIText(200175).ToHtmlColor("#ffff99");

        //  Frame_4
        GameObject aSettingObj = GBuild.BuildGameObject(aResetMsg.gameObject);
        aSettingObj.name = "Frame_4";
        this.FindChild("Frame").AddChild(aSettingObj);
        aSettingObj.LocalScale(Vector3.one);
        // Rows are spaced 130 apart, counted down from -260, so slot 1 lands at -390 and slot 2 at
        // -520.
        aSettingObj.LocalPostion(new Vector3(0,-390,0));
        UIButtonMessage aSetMsg = aSettingObj.GetComponent<UIButtonMessage>();
        aSetMsg.trigger = UIButtonMessage.Trigger.OnClick;
        aSetMsg.target = gameObject;
        aSetMsg.functionName = "CollectionMenuToSetting";
        aTempText = this.GetComponent<TextMesh>("Frame/Frame_4/Word_TitleName");
        TDynamicTextManager.Self.AddFont(aTempText);
        aTempText.text = TUITextManager.Self.GetUIText(10299).ToHtmlColor("#ffff99");

        // Frame_5
        aSettingObj = GBuild.BuildGameObject(aResetMsg.gameObject);
        aSettingObj.name = "Frame_5";
        this.FindChild("Frame").AddChild(aSettingObj);
        aSettingObj.LocalScale(Vector3.one);
        aSettingObj.LocalPostion(new Vector3(0,-520,0));
        aSetMsg = aSettingObj.GetComponent<UIButtonMessage>();
        aSetMsg.trigger = UIButtonMessage.Trigger.OnClick;
        aSetMsg.target = gameObject;
        aSetMsg.functionName = "CollectionMenuToGameSetting";
        aTempText = this.GetComponent<TextMesh>("Frame/Frame_5/Word_TitleName");
        TDynamicTextManager.Self.AddFont(aTempText);
        aTempText.text = TUITextManager.Self.GetUIText(10298).ToHtmlColor("#ffff99");

        // Slots 1 and 2 hold Frame_4 and Frame_5, so optional rows start at slot 3. With y = -260
        // - 130 * slot, the first open row sits at -650 and the next at -780. If the fackBook
        // entry is closed, Frame_7 takes -650.
        int aSlotIdx = 3;
        UIDraggablePanel aScrollUI = this.GetComponent<UIDraggablePanel>("Frame");

        //客服联系
        if( TFileWeb.Self.IsOpen(eWeb.fackBook) )
        {
            UIButtonMessage aFackBookMsg = GBuild.BuildGameObject(aResetMsg.gameObject).GetComponent<UIButtonMessage>();
            aFackBookMsg.gameObject.name = "Frame_6";
            aScrollUI.AddChild(aFackBookMsg.gameObject);
            aFackBookMsg.LocalScale(Vector3.one);
            aFackBookMsg.LocalPostion(new Vector3(0,(-260 - (120+10)*aSlotIdx),0));
            aSlotIdx += 1;
            aFackBookMsg.trigger = UIButtonMessage.Trigger.OnClick;
            aFackBookMsg.target = gameObject;
            aFackBookMsg.functionName = "CusServiceEvent";
            aTempText = this.GetComponent<TextMesh>("Frame/Frame_6/Word_TitleName");
            TDynamicTextManager.Self.AddFont(aTempText);
            aTempText.text = TUITextManager.Self.GetUIText(200324).ToHtmlColor("#ffff99");
        }

        //Email
        if( TFileWeb.Self.mDataAy.Length >= 6 && TFileWeb.Self.IsOpen(eWeb.Email) )
        {
            UIButtonMessage aGmailMsg = GBuild.BuildGameObject(aResetMsg.gameObject).GetComponent<UIButtonMessage>();
            aGmailMsg.gameObject.name = "Frame_7";
            aScrollUI.AddChild(aGmailMsg.gameObject);
            aGmailMsg.LocalScale(Vector3.one);
            aGmailMsg.LocalPostion(new Vector3(0,(-260 - (120+10)*aSlotIdx),0));
            aSlotIdx += 1;
            aGmailMsg.trigger = UIButtonMessage.Trigger.OnClick;
            aGmailMsg.target = gameObject;
            aGmailMsg.functionName = "EmailBtnEvent";
            aTempText = this.GetComponent<TextMesh>("Frame/Frame_7/Word_TitleName");
            TDynamicTextManager.Self.AddFont(aTempText);
            aTempText.text = TUITextManager.Self.GetUIText(200450).ToHtmlColor("#ffff99");
        }

        // This is set after every optional row is added, so the panel only drags when the rows no
        // longer fit.
        aScrollUI.disableDragIfFits = true;
    }

    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    public void ToCollectionMenu()
    {
        // The invite text is recomputed each time the menu is entered, with the same cap as in
        // Init, rather than kept from Init.
        if (GManData.mPlayer.FCN > CSystem.sEntertainCodeMax)
        {
            mInviteNum.text = CSystem.sEntertainCodeMax+"/"+CSystem.sEntertainCodeMax;
        }
        else
        {
            mInviteNum.text = GManData.mPlayer.FCN+"/"+CSystem.sEntertainCodeMax;
        }
        Show();
        TMainUIManger.Self.mUI.mNowUI = this;
        // The back button calls ToLobby on this gameObject, labelled with UI text 10247.
        TMainUIManger.Self.BackBtn("ToLobby", gameObject, TUITextManager.Self.GetUIText(10247));
    }

    public void ToLobby()
    {
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TMainUIManger.Self.mUI.gameObject, "ToLobby");
    }

    public void CollectionMenuToSoldierBook()
    {

        // The target screen is activated before this one is hidden, and RetrunBack then gets the
        // target object and its return name.
        TSoldierBookManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSoldierBookManager.Self.mUI.gameObject, "ToSoliderBook");
    }

    public void CollectionMenuToReset()
    {
        TResetManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TResetManager.Self.mUI.gameObject, "ToReset");
    }

    public void CollectionMenuToSetting()
    {
        MGameSys.DoStartCoroutine(SettingShowProcess());
    }

    private IEnumerator SettingShowProcess()
    {
        // This waits for InitUI, which loads the Setting bundle only when no UI exists yet, so
        // TSettingManager.Self.mUI is built before it is activated below.
        yield return MGameSys.DoStartCoroutine(TSettingManager.InitUI());
        TSettingManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TSettingManager.Self.mUI.gameObject, "ToSetting");
    }

    public void CollectionMenuToGameSetting()
    {
        MGameSys.DoStartCoroutine(GameSetProcess());
    }

    public IEnumerator GameSetProcess()
    {
        // InitUI creates the manager through Init when needed and loads its UI only when mUI is
        // null, so Self.mUI is present by the next line.
        yield return MGameSys.DoStartCoroutine(TGameSettingManager.InitUI());
        TGameSettingManager.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TGameSettingManager.Self.mUI.gameObject, "ToGameSetting");
    }

    public void CollectionMenuToItemBook()
    {

    }

    private void CheckReset()
    {
        // Outside debug mode this asks for confirmation and runs ResetEvent on accept. In debug
        // mode the same press toggles sDebugFlag and the particle, camera-colour and lobby debug
        // UIs instead.
        if( !DefineCenter.sDebugMode )
        {
            MInfoBox.Self.ShowBox(TUITextManager.Self.GetUIText(200127), string.Empty, TUITextManager.Self.GetUIText(100001), new TOnEvent(ResetEvent));
        }
        else
        {
            CSystem.sDebugFlag = !CSystem.sDebugFlag;

            FlurryPostMsg.DPK_CilckOtherBtn();
            if( TParticleMgr.Self.GetParticleUI() )
            {
                TParticleMgr.Self.SwitchGUI();
            }
            if( TCameraColorMgr.Self.GetCameraColorUI() )
            {
                TCameraColorMgr.Self.SwitchGUI();
            }   
            if( TKachaLobbyManager.Self != null && TKachaLobbyManager.Self.mUI != null )
            {
                TKachaLobbyManager.Self.mUI.mDebugUI = !TKachaLobbyManager.Self.mUI.mDebugUI;
            }

        }
    }

    private void ResetEvent()
    {
        // The debug flag is cleared first, then the exit-lobby message is sent before the reset
        // message.
        CSystem.sDebugFlag = false;

        GMsgCommon.Send_ExitLobby_Msg();

        GMsgCommon.Send_Reset_Msg();
    }

    private void CusServiceEvent()
    {
        GEtcetraMgr.OpenWeb(TFileWeb.Self.GetWebUrl(eWeb.fackBook));
    }
    
    private void DetailBtnEvent()
    {
        GEtcetraMgr.OpenWeb(TFileWeb.Self.GetWebUrl(eWeb.Mine));
    }
    

    private void EmailBtnEvent()
    {
        GEtcetraMgr.OpenWeb(TFileWeb.Self.GetWebUrl(eWeb.Email));
    }
}
