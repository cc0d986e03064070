/*
 * Shows three role buttons during character creation and moves between the name, selection and
 * sort-info panels of TCreatPlayerManager. Each button carries a TSelectRoleData in an MItem, and
 * its UIButtonMessage targets SelectBtnEvent, which opens MSortInfoUI with that data.
 * bCreatePlayer is true only after this panel has finished showing, and it is cleared when moving
 * on to either neighbouring panel.
 */
using UnityEngine;

/// <summary>
/// One role choice: an ID, a display name, and history text made of text 9 followed by the name.
/// </summary>
public struct TSelectRoleData{
	public int ID;
	public string RoleName;
    public string RoleHistory;

    public TSelectRoleData(int iID,string iRoleName,string iRoleHistory)
    {
        ID = iID;
        RoleName = iRoleName;
        RoleHistory = iRoleHistory;
    }
}

public class MSelectBtnUI : MBaseUI
{
    UIButtonMessage mGreenBtn;
    UIButtonMessage mRedBtn;
    UIButtonMessage mDarkBtn;
    /// <summary>
    /// Set by ShowFinish and cleared by SelectBtnToPlayerName and SelectBtnEvent.
    /// </summary>
    public  bool    bCreatePlayer=false;

    /// <summary>
    /// Built in the field initializer, so TUITextManager.Self must exist when this component is
    /// added; IDs 0 to 2 map to texts 13, 12 and 11.
    /// </summary>
    TSelectRoleData[] mRoleDataAy = new TSelectRoleData[] {
        new TSelectRoleData(0, TUITextManager.Self.GetUIText(13),
            TUITextManager.Self.GetUIText(9) + TUITextManager.Self.GetUIText(13)),
        new TSelectRoleData(1,TUITextManager.Self.GetUIText(12),
            TUITextManager.Self.GetUIText(9) + TUITextManager.Self.GetUIText(12)),
        new TSelectRoleData(2,TUITextManager.Self.GetUIText(11),
            TUITextManager.Self.GetUIText(9) + TUITextManager.Self.GetUIText(11))
    };



    public void Init() 
    {
        mGreenBtn = AddComponent<UIButtonMessage>("GreenBtn");
        mRedBtn = AddComponent<UIButtonMessage>("RedBtn");
        mDarkBtn = AddComponent<UIButtonMessage>("DarkBtn");

        // All three buttons start hidden.
        mGreenBtn.gameObject.SetActive(false);
        mRedBtn.gameObject.SetActive(false);
        mDarkBtn.gameObject.SetActive(false);

		mGreenBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mGreenBtn.target = gameObject;
		mGreenBtn.functionName = "SelectBtnEvent";
        mGreenBtn.AddComponent<MItem>().mObject = mRoleDataAy[0];

        
        mRedBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mRedBtn.target = gameObject;
        mRedBtn.functionName = "SelectBtnEvent";
        mRedBtn.AddComponent<MItem>().mObject = mRoleDataAy[1];


        mDarkBtn.trigger = UIButtonMessage.Trigger.OnClick;
        mDarkBtn.target = gameObject;
        mDarkBtn.functionName = "SelectBtnEvent";
        mDarkBtn.AddComponent<MItem>().mObject = mRoleDataAy[2];
        
      
    }

    public void Free() 
    {
        Object.Destroy(gameObject);
    }

	public void PlayerNameToSelectBtn () {
        TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(9));
        TLoginManager.Self.mUI.SetBackBtn(null, null);
        // Show calls ShowFinish on this object when it is done, which sets the back button and the
        // flag.
        Show(gameObject, "ShowFinish");
	}


    /// <summary>
    /// Set as the back button by ShowFinish; ReturnTitle then calls SeverSelectToCreatPlayer on the
    /// name panel.
    /// </summary>
    private void SelectBtnToPlayerName()
    {
        if (TCreatPlayerManager.Self.mPlayerNameUI.gameObject.activeSelf == true)
        {
            return;
        }
		TCreatPlayerManager.Self.mSelectBtnUI .bCreatePlayer =false;
        TCreatPlayerManager.Self.mPlayerNameUI.gameObject.SetActive(true);

        UnShow();
        TLoginManager.Self.mUI.ReturnTitle(TCreatPlayerManager.Self.mPlayerNameUI.gameObject, "SeverSelectToCreatPlayer");
    }


    public void SelectBtnEvent(TSelectRoleData iData)
    {
        // Ignored while the sort-info panel is already open.
        if (TCreatPlayerManager.Self.mSortInfoUI.gameObject.activeSelf == true)
        {
            return;
        }
		TCreatPlayerManager.Self.mSelectBtnUI .bCreatePlayer =false;
        TCreatPlayerManager.Self.mSortInfoUI.gameObject.SetActive(true);
        TCreatPlayerManager.Self.mSortInfoUI.SetContent(iData);
        TCreatPlayerManager.Self.mSortInfoUI.SelectBtnToSortInfo();
		MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.SelectMainSoldier_2;
    }

    public void SelectToNpc()
    {
        UnShow();   
		TLoginManager.Self.mUI.ReturnTitle(null, null);
    }

    public TSelectRoleData GetRoleData(byte iIndex)
    {
        // Only 0 to 2 are valid; a larger index throws IndexOutOfRangeException.
        return mRoleDataAy[iIndex];
    }
    void ShowFinish()
	{
		TCreatPlayerManager.Self.mSelectBtnUI .bCreatePlayer =true;
		
		TLoginManager.Self.mUI.SetBackBtn(gameObject, "SelectBtnToPlayerName");
		int aNpcCount=TLoginManager.Self.mUI.mLoginNpcList.Count;
		// Each login NPC plays its wave animation in its own coroutine.
		for (int j=0;j<aNpcCount;++j)
		{
            MGameSys.DoStartCoroutine(TLoginManager.Self.mUI.mLoginNpcList[j].PlayAnim(eSangoAnim.Wave));
			
		}
		MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.SelectMainSoldier;
           
		
	}

}
