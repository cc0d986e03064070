/*
 * Confirmation dialog for selling soldiers. Init wires the OK and cancel buttons, sets the fixed
 * texts and creates a pool of ten empty icon slots under a grid. Cancel hides the dialog by
 * default, and callers bind OK through SetOkBtnEvent. Each SetSoldier run loads one slot's picture
 * from the player's item array and then refreshes the price text from the soldier list's running
 * total. Clear hides every slot. Show and UnShow turn the dialog on and off together with the main
 * UI's shared black frame.
 */
using UnityEngine;
using System.Collections;

public class MSoldierSellComfirmUI : MBaseUI
{
    #region Field
    UIButtonMessage mCancelBtnEvent;
    UIButtonMessage mOkBtnEvent;
    TextMesh mCancelBtnWord, mOkBtnWord;
    TextMesh mTitleWord;

    //========================================
    // 提示
    TextMesh mInfoWord_1, mInfoWord_2;
    TextMesh mInfoWord_Num, mInfoWord_3;
    //========================================

    GameObject[] mSoldierIcons;
    UIGrid mGridPanel;
    #endregion

    public void Init() {
        mCancelBtnEvent = this.AddComponent<UIButtonMessage>("CancelBtn");
        mOkBtnEvent = this.AddComponent<UIButtonMessage>("OkBtn");

        // 交換位置,因為作圖方向問題,這計算位置方式會反過來
        Vector3 tt = mOkBtnEvent.gameObject.transform.localPosition;
        mOkBtnEvent.gameObject.transform.localPosition = mCancelBtnEvent.gameObject.transform.localPosition;
        mCancelBtnEvent.gameObject.transform.localPosition = tt;

        // 移除按鈕移動腳本
        Destroy(mCancelBtnEvent.GetComponent<UIButtonOffset>());
        Destroy(mOkBtnEvent.GetComponent<UIButtonOffset>());

        // 取消按鈕
        mCancelBtnWord = this.GetComponent<TextMesh>("CancelBtn/Word");
        TDynamicTextManager.Self.AddFont(mCancelBtnWord);
        mCancelBtnWord.text = TUITextManager.Self.GetUIText(10031).ToHtmlColor("#FFFFFF");

        // 確寫按鈕
        mOkBtnWord = this.GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(mOkBtnWord);
        mOkBtnWord.text = TUITextManager.Self.GetUIText(10037).ToHtmlColor("#FFFFFF");

        // 標題文字
        mTitleWord = this.GetComponent<TextMesh>("Word_Title");
        TDynamicTextManager.Self.AddFont(mTitleWord);
        mTitleWord.text = TUITextManager.Self.GetUIText(200271).ToHtmlColor("#000000");

        // 黑底白字
        mInfoWord_1 = this.GetComponent<TextMesh>("Word_1");
        TDynamicTextManager.Self.AddFont(mInfoWord_1);
        mInfoWord_1.text = TUITextManager.Self.GetUIText(200251).ToHtmlColor("#FFFFFF");
        mInfoWord_2 = this.GetComponent<TextMesh>("Word_2");
        TDynamicTextManager.Self.AddFont(mInfoWord_2);
        // A colon is appended to the label before it is coloured.
        mInfoWord_2.text = (TUITextManager.Self.GetUIText(200252) + ":").ToHtmlColor("#FFFFFF");
        // The number text is left empty here and is filled in by SetSoldier.
        mInfoWord_Num = this.GetComponent<TextMesh>("Word_Num");
        TDynamicTextManager.Self.AddFont(mInfoWord_Num);
        mInfoWord_3 = this.GetComponent<TextMesh>("Word_3");
        TDynamicTextManager.Self.AddFont(mInfoWord_3);
        // Word_3 gets the same text as Word_1, but in a different colour.
        mInfoWord_3.text = TUITextManager.Self.GetUIText(200251).ToHtmlColor("#990000ff");

        // 英雄頭像
        mGridPanel = this.GetComponent<UIGrid>("Frame");
        // The pool has a fixed size of ten. SetSoldier does not check iIdx, so it must be 0 to 9.
        mSoldierIcons = new GameObject[10];
        for (int i = 0; i < 10; ++i) {
            // Each slot starts as an empty object and only gets a picture when SetSoldier runs for
            // it.
            mSoldierIcons[i] = new GameObject("Soldier_" + i);
            mSoldierIcons[i].transform.parent = mGridPanel.transform;

            mSoldierIcons[i].transform.localScale = Vector3.one;
            mSoldierIcons[i].transform.localPosition = Vector3.zero;
        }

        // 預設動作
        SetCancelBtnEvent(this.gameObject, "UnShow");
    }

    public void Free() {
        Destroy(this.gameObject);
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);

        // The grid is laid out again every time the dialog opens, so it arranges whichever slots
        // are active.
        mGridPanel.Reposition();

        TMainUIManger.Self.mUI.mBlackFrame.SetActive(true);
        // The shared black frame is moved to a fixed local position each time the dialog opens.
        TMainUIManger.Self.mUI.mBlackFrame.LocalPostion(new Vector3(-454.7236f, 670.0883f, -144.5728f));
    }

    public override void UnShow()
    {
        this.gameObject.SetActive(false);
        // Hiding the dialog also hides the shared black frame.
        TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
    }

    public void SetOkBtnEvent(GameObject iTarget, string iFuncName)
    {
        // A later call replaces the earlier target and function, so only the last binding is
        // active.
        mOkBtnEvent.target = iTarget;
        mOkBtnEvent.functionName = iFuncName;
    }

    public void SetCancelBtnEvent(GameObject iTarget, string iFuncName)
    {
        mCancelBtnEvent.target = iTarget;
        mCancelBtnEvent.functionName = iFuncName;
    }

    public IEnumerator SetSoldier(int iIdx, int iItemIdx)
    {
        // An out-of-range item index ends the coroutine without touching the slot or the price.
        // For example, with five items an index of 5 stops here.
        if (iItemIdx < 0) yield break;
        if (iItemIdx >= GManData.mPlayer.ItemAy.Length) yield break;

        TSaveItem lItem = GManData.mPlayer.ItemAy[iItemIdx];

        // 取得頭像並更新選取區的folder
        yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(
            mSoldierIcons[iIdx], lItem.ID, true, true, lItem.Lv, 0, lItem.FWP, lItem.EMK, lItem.Mark));
        // The slot is activated only after the picture coroutine has finished.
        mSoldierIcons[iIdx].SetActive(true);

        // The total is read again on every call, so the last call shows the latest sum. For
        // example, a total of 1200 is shown as "$1200" in yellow.
        mInfoWord_Num.text = ("$" + TSoldierListManager.Self.mUI.mTotalSellGet).ToHtmlColor("#ffff00");
    }

    public void Clear()
    {
        for (int i = 0; i < 10; ++i)
        {
            // Clear only deactivates the slots. Their pictures stay until SetSoldier loads new
            // ones.
            mSoldierIcons[i].SetActive(false);
        }
    }
}
