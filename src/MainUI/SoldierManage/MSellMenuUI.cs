/*
 * Builds a small menu of sell buttons and moves between this menu, the soldier menu and the
 * soldier list. Init must run first: it fills every field by building two buttons from a template
 * under a grid frame, and it shows only the sell-soldier one. SoldierMenuToSellMenu makes this
 * menu the main UI's current screen and points the back button at SellMenuToSoldierMenu, which
 * brings the soldier menu back. The sell-soldier button sends its click to SellSoldierBtnEvent on
 * this object, which opens the soldier list.
 */
using UnityEngine;

public class MSellMenuUI : MBaseUI
{
    #region Field
    GameObject mGridFrame;
    GameObject mBtnOrig;

    GameObject mSellSoldierBtnObj, mSellToolBtnObj;
    UIButtonMessage mSellSoldierBtn, mSellToolBtn;
    #endregion

    public void Init()
    {
        mGridFrame = gameObject.FindChild("Frame").gameObject;
        // Without the UIDraggablePanel, the menu frame can no longer be dragged.
        Destroy(mGridFrame.GetComponent<UIDraggablePanel>());
        
        mBtnOrig = gameObject.FindChild("Frame/Frame").gameObject;
        // The template loses its drag component before either button is built from it.
        Destroy(mBtnOrig.GetComponent<UIDragPanelContents>());

        //======================================================================
        // 出售士兵
        mSellSoldierBtnObj = mBtnOrig.BuildGameObject();
        // The numeric prefix gives the two buttons a fixed order if the grid sorts its children by
        // name.
        mSellSoldierBtnObj.name = "1_SellSoldier";
        mGridFrame.AddChild(mSellSoldierBtnObj);
        // Scale is reset after parenting so the button has unit size inside the grid.
        mSellSoldierBtnObj.transform.localScale = Vector3.one;
        // UIButtonMessage sends functionName to target, so a click on this button calls
        // SellSoldierBtnEvent below.
        mSellSoldierBtn = mSellSoldierBtnObj.AddComponent<UIButtonMessage>();
        mSellSoldierBtn.target = this.gameObject;
        mSellSoldierBtn.functionName = "SellSoldierBtnEvent";
        TextMesh lWord = mSellSoldierBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
        // The text is registered with the dynamic font manager before it is assigned.
        TDynamicTextManager.Self.AddFont(lWord);
        lWord.text = TUITextManager.Self.GetUIText(10013);
        // The badge and counter parts of the template are hidden, since a menu entry shows no
        // count.
        mSellSoldierBtnObj.FindChild("New").gameObject.SetActive(false);
        mSellSoldierBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
        mSellSoldierBtnObj.FindChild("Word_Num").gameObject.SetActive(false);
        //======================================================================
        // 出售道具
        mSellToolBtnObj = mBtnOrig.BuildGameObject();
        mSellToolBtnObj.name = "2_SellTool";
        mGridFrame.AddChild(mSellToolBtnObj);
        mSellToolBtnObj.transform.localScale = Vector3.one;
        mSellToolBtn = mSellToolBtnObj.AddComponent<UIButtonMessage>();
        mSellToolBtn.target = this.gameObject;
        mSellToolBtn.functionName = "SellToolBtnEvent";
        lWord = mSellToolBtnObj.FindChild("Word_TitleName").gameObject.GetComponent<TextMesh>();
        TDynamicTextManager.Self.AddFont(lWord);
        lWord.text = TUITextManager.Self.GetUIText(10014);
        mSellToolBtnObj.FindChild("New").gameObject.SetActive(false);
        mSellToolBtnObj.FindChild("NumFrame").gameObject.SetActive(false);
        mSellToolBtnObj.FindChild("Word_Num").gameObject.SetActive(false);
        // The sell-tool button is built and wired like the first one but starts hidden.
        mSellToolBtnObj.SetActive(false);

        // The template is hidden so it does not show up as an extra entry in the grid.
        mBtnOrig.SetActive(false);

        // Asks the grid to lay out its new children again.
        mGridFrame.GetComponent<UIGrid>().repositionNow = true;
    }

    public void Free()
    {
        Destroy(this.gameObject);
    }

    public void SoldierMenuToSellMenu()
    {
        // This menu is registered as the current UI before it is shown.
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();

        // The callback name matches SellMenuToSoldierMenu on this object, so the back button
        // returns to the soldier menu.
        TMainUIManger.Self.BackBtn("SellMenuToSoldierMenu", this.gameObject, TUITextManager.Self.GetUIText(10015));
    }

    public void SellMenuToSoldierMenu()
    {
        // The soldier menu is reactivated before it is handed to RetrunBack, and this menu is
        // hidden last.
        TSoldierMenuManager.Self.mObj.SetActive(true);
        TMainUIManger.Self.mUI.RetrunBack(TSoldierMenuManager.Self.mObj, "SellMenuToSoldierMenu");
        UnShow();
    }

    public void SellSoldierBtnEvent()
    {
        TSoldierListManager.Self.mObj.SetActive(true);
        // The label passed here differs from the one used when returning to the soldier menu.
        TMainUIManger.Self.mUI.RetrunBack(TSoldierListManager.Self.mObj, "SoldierMenuToSoldierList_SellSoldier");
        UnShow();
    }
}
