/*
 * Shows one role's description during character creation, then either sends the create-player
 * request or goes back to role selection. Init binds the OK and Cancel buttons, SetContent fills
 * the labels and picks the frame and button sprites by role ID, and the remaining methods hand
 * control to other login screens through TLoginManager's title bar.
 */
using UnityEngine;

public class MSortInfoUI : MBaseUI
{
    //角色描述
    private UILabel mHistoryWord;
    //角色名稱
    private UILabel mRoleName;
    //確認按鈕名稱
    private UILabel mOKBtnName;
    //扇子底圖
    private UISprite mSortFrame;
    //返回按鈕(帶入的顏色)
    private UISprite mCancelBtnPic;
    //確認按鈕(帶入的顏色)
    private UISprite mOkBtnPic;
    //返回按鈕
    private UIButtonMessage mCancelBtn;
    //確認按鈕
    private UIButtonMessage mOkBtn;
    //角色ID
    private int mRoleID;
    //扇子底圖
    private string[] mFrameNameAy = { "SortFrame_0002", "SortFrame_0001", "SortFrame_0003" };
    //返回&確認按鈕
    private string[] mBtnNameAy = { "GradientBtn_2", "GradientBtn_1", "GradientBtn_3" };
    //創建人物是否成功
    public bool bCreatePlayerSuccess;

	// Use this for initialization
	public void Init()
	{  
        // Init must run before SetContent, which writes to these labels and sprites.
        mSortFrame = this.GetComponent<UISprite>("SortFrame");
        mHistoryWord = this.GetComponent<UILabel>("Word");
        mRoleName = this.GetComponent<UILabel>("Word_Name");

        //確認按鈕
        mOKBtnName = this.GetComponent<UILabel>("OkBtn/Word");
        mOKBtnName.text = TUITextManager.Self.GetUIText(21);
        mOkBtn = this.AddComponent<UIButtonMessage>("OkBtn");
        mOkBtnPic = mOkBtn.GetComponent<UISprite>("Background");
        mOkBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mOkBtn.target = gameObject;
        mOkBtn.functionName = "OkBtnEvent";
        
        //返回按鈕
        UILabel tempName = this.GetComponent<UILabel>("CancelBtn/Word");
        tempName.text = TUITextManager.Self.GetUIText(22);
        mCancelBtn = this.AddComponent<UIButtonMessage>("CancelBtn");
        mCancelBtnPic = mCancelBtn.GetComponent<UISprite>("Background");
        mCancelBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mCancelBtn.target = gameObject;
        mCancelBtn.functionName = "SortInfoToSelectBtn";
    }
	
    /// <summary>
    /// 釋放IGGUI資源
    /// </summary>
    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 從創建人物入口到角色資訊
    /// </summary>
    public void SelectBtnToSortInfo()
    {
        Show();

        TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(9));
        TLoginManager.Self.mUI.SetBackBtn(gameObject, "SortInfoToSelectBtn");
    }

    //設置scroll內容
    public void SetContent(TSelectRoleData iData)
    {
        //將變數指定為传入的值
        mHistoryWord.text = iData.RoleHistory;
        mRoleName.text = iData.RoleName;
        mRoleID = iData.ID;
        // The role ID indexes the three-entry sprite name arrays, so it must be 0, 1 or 2; ID 0
        // gives frame SortFrame_0002 and GradientBtn_2 for both buttons.
        mSortFrame.spriteName = mFrameNameAy[iData.ID];
        mOkBtnPic.spriteName = mBtnNameAy[iData.ID];
        mCancelBtnPic.spriteName = mBtnNameAy[iData.ID];
    }
    
    /// <summary>
    /// 從角色訊息回到選擇按鈕
    /// </summary>
    private void SortInfoToSelectBtn()
    {
        // Ignored while the select screen is already open or the cutscene is still playing, so
        // repeated clicks do nothing.
        if(TCreatPlayerManager.Self.mSelectBtnUI.gameObject.activeSelf == true)
            return;

        if (!TCutsceneMgr.Self.mCutsceneUI.GetStop())
            return;
        
        //設定
        TCreatPlayerManager.Self.mSelectBtnUI.gameObject.SetActive(true);
        // Clears the selected flag on the first three login NPCs, then rewinds the cutscene and
        // slides this screen out.
        for (int i = 0; i < 3; i++)
        {
            TLoginManager.Self.mUI.mLoginNpcList[i].GetComponent<TNpcTouch>().bSelect = false;
        }
        TCutsceneMgr.Self.mCutsceneUI.RewindPlayCutscene();
        UnShow();
        TLoginManager.Self.mUI.ReturnTitle(TCreatPlayerManager.Self.mSelectBtnUI.gameObject, "PlayerNameToSelectBtn");

        //修正新手提示對話
        MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.SelectMainSoldier;
    }

    /// <summary>
    /// 確認鍵點選觸發
    /// </summary>
    private void OkBtnEvent()
    {
        // Sends the name typed in the player-name screen, with sex and feature fixed at 1 and the
        // role ID as the player kind; this method does not change screens.
        GMsgCreatePlayer.Send_CreatePlayer_Msg(new TCreateRole()
        {
            Name = (WideChar16)TCreatPlayerManager.Self.mPlayerNameUI.mInPutName.text,
            Sex = 1,
            Feature = 1,
            PlayerKind = (byte)mRoleID
        });
    }
    
    /// <summary>
    /// 從角色訊息到角色名稱區
    /// </summary>
    public void SortInfoToPlayerName()
    {
        // Does nothing if the name screen is already open.
        if(TCreatPlayerManager.Self.mPlayerNameUI.gameObject.activeSelf == true)
            return;

        TCreatPlayerManager.Self.mPlayerNameUI.gameObject.SetActive(true);
        UnShow();
        TLoginManager.Self.mUI.ReturnTitle(TCreatPlayerManager.Self.mPlayerNameUI.gameObject, "SeverSelectToCreatPlayer");  
    }

	//創角成功
	public void CreatRoleSucess()
	{
		// Hides the screen and clears the title back target.
		UnShow();
		TLoginManager.Self.mUI.ReturnTitle(null, null);
	}
}
