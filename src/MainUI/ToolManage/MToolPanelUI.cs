/*
 * Info and button bar of the tool list. Init looks up the three label and value texts, registers
 * their fonts, sets the labels and sets up the reset and OK buttons. Callers then push ready-made
 * strings through the three setters. They bind the buttons with SetClearBtnEvent and
 * SetOkBtnEvent, which also make each button fire on click.
 */
using UnityEngine;

public class MToolPanelUI : MBaseUI
{
    #region Field
    GameObject mInfoFrame;
    TextMesh mCoinsWord, mCoinsNum;
    TextMesh mOwnWord, mOwnNum;
    TextMesh mSelectWord, mSelectNum;
    UIButtonMessage mResetBtnEvent, mOkBtnEvent;
    #endregion

    public void Init()
    {
        mInfoFrame = this.FindChild("InfoFrame_1_1").gameObject;
        mCoinsWord = this.GetComponent<TextMesh>("Word_Coins");
        TDynamicTextManager.Self.AddFont(mCoinsWord);
        mCoinsNum = this.GetComponent<TextMesh>("Word_Coins_Num");
        TDynamicTextManager.Self.AddFont(mCoinsNum);
        mOwnWord = this.GetComponent<TextMesh>("Word_Own");
        TDynamicTextManager.Self.AddFont(mOwnWord);
        mOwnNum = this.GetComponent<TextMesh>("Word_Own_Num");
        TDynamicTextManager.Self.AddFont(mOwnNum);
        mSelectWord = this.GetComponent<TextMesh>("Word_Select");
        TDynamicTextManager.Self.AddFont(mSelectWord);
        mSelectNum = this.GetComponent<TextMesh>("Word_Select_Num");
        TDynamicTextManager.Self.AddFont(mSelectNum);

        // 初始化"重置"按鈕
        mResetBtnEvent = this.AddComponent<UIButtonMessage>("ClearBtn");
        TextMesh lWord = this.GetComponent<TextMesh>("ClearBtn/Word");
        TDynamicTextManager.Self.AddFont(lWord);
        lWord.text = TUITextManager.Self.GetUIText(10019);

        // 初始化"OK"按鈕
        mOkBtnEvent = this.AddComponent<UIButtonMessage>("OkBtn");
        lWord = this.GetComponent<TextMesh>("OkBtn/Word");
        TDynamicTextManager.Self.AddFont(lWord);
        lWord.text = TUITextManager.Self.GetUIText(10037);

        // 調整數字文字位置
        mCoinsNum.gameObject.LocalPostion(mCoinsNum.transform.localPosition + new Vector3(8, 0, 0));
        mOwnNum.gameObject.LocalPostion(mOwnNum.transform.localPosition + new Vector3(8, 0, 0));
        mSelectNum.gameObject.LocalPostion(mSelectNum.transform.localPosition + new Vector3(8, 0, 0));

        // 顯示說明
        mCoinsWord.text = TUITextManager.Self.GetUIText(200444);
        mOwnWord.text = TUITextManager.Self.GetUIText(200445);
        mSelectWord.text = TUITextManager.Self.GetUIText(200446);
    }

    public void Free() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The string is shown as given, with no formatting or colour.
    /// </summary>
    public void SetCoinNum(string iStr)
    {
        mCoinsNum.text = iStr;
    }

    public void SetOwnNum(string iStr)
    {
        mOwnNum.text = iStr;
    }

    public void SetSelectNum(string iStr)
    {
        mSelectNum.text = iStr;
    }

    public void SetClearBtnEvent(GameObject iGO, string iFunction)
    {
        // The trigger is set to OnClick on every binding, so the message is sent on click whatever
        // the component had before.
        mResetBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mResetBtnEvent.target = iGO;
        mResetBtnEvent.functionName = iFunction;
    }

    public void SetOkBtnEvent(GameObject iGO, string iFunction)
    {
        // A later call replaces the earlier target and function of the OK button.
        mOkBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
        mOkBtnEvent.target = iGO;
        mOkBtnEvent.functionName = iFunction;
    }
}
