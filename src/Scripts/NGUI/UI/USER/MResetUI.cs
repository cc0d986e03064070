/*
 * Builds and runs a reset-confirmation screen: the player must type the word RESET into a
 * five-character field before the OK button does anything. Init wires up the input, its hidden
 * label and the two buttons by child path. Update redraws the typed text with a blinking cursor
 * every frame and swaps the OK sprite to show whether the word matches. ToReset fills in the
 * summary text and shows the screen, and SendResetBtnEvent hides it and sends the exit-lobby
 * message followed by the reset message.
 */
using UnityEngine;

public class MResetUI : MBaseUI
{
    //编辑框
    private UIInput inputTargetID;
    private UIInput mInput;
    private TextMesh mInputText;
    private float mCursorBlinkTime;

    /// <summary>
    /// 初始化重置界面
    /// </summary>

    public void Init()
    {
        // The collider gives the Word_Name child a click area so the UIInput added next can
        // receive focus.
        BoxCollider box = this.AddComponent<BoxCollider>("Word_Name");
        box.center = new Vector3(190, 0f, 0f);
        box.size = new Vector3(420, 50, 1);

        //输入按钮编辑器
        inputTargetID = this.AddComponent<UIInput>("Word_Name");
        inputTargetID.selected = true;
        // Five characters is exactly the length of RESET, the only text SendResetBtnEvent accepts.
        inputTargetID.maxChars = 5;
        //合法检测文本
        inputTargetID.validator = new UIInput.Validator(MyValidate);

        //编辑框Lable
        GameObject inpuText = new GameObject("InputLabel");
        inpuText.transform.parent = this.FindChild("Word_Name");
        UILabel inLab = inpuText.AddComponent<UILabel>();
        inpuText.LocalPostion(new Vector3(-245.6862f, 0, 36.88261f));
        inpuText.LocalScale(new Vector3(50, 50, 1));
        inLab.lineWidth = 500;
        inLab.maxLineCount = 1;
        inLab.pivot = UIWidget.Pivot.Left;
        // The NGUI label is moved far off screen; the text the player sees is the TextMesh on
        // Word_Name, which Update writes.
        inLab.LocalPostion(new Vector3(10000, 10000, 0f));

        // Update reads from this UIInput, looked up on Word_Name, and does nothing until both it
        // and mInputText are set, so an Update before Init has no effect.
        mInput = this.FindChild("Word_Name").GetComponent<UIInput>();
        mInputText = this.GetComponent<TextMesh>("Word_Name");
        mCursorBlinkTime = 0f;
        //确定按钮
        UIButtonMessage okBtn = this.AddComponent<UIButtonMessage>("OkBtn");
        okBtn.trigger = UIButtonMessage.Trigger.OnClick;	 
        okBtn.target = this.gameObject;
        okBtn.functionName = "SendResetBtnEvent";

        //取消按钮
        UIButtonMessage cancelBtn = this.AddComponent<UIButtonMessage>("CancelBtn");
        cancelBtn.trigger = UIButtonMessage.Trigger.OnClick;	 
        cancelBtn.target = this.gameObject;
        cancelBtn.functionName = "CancelBtnEvent";

        
        //Text
        this.GetComponent<TextMesh>("Word_Title").text = TUITextManager.Self.GetUIText(200175).ToHtmlColor("#000000");
        this.GetComponent<TextMesh>("CancelBtn/Word").text = TUITextManager.Self.GetUIText(10);
        this.GetComponent<TextMesh>("OkBtn/Word").text = TUITextManager.Self.GetUIText(200014);
        //Sprite
        this.GetComponent<UISlicedSprite>("OkBtn/Background").spriteName = "InfoFrameBtn4";
    }

    void Update()
    {
        if (mInput == null)
        {
            return;
        }
        if (mInputText == null)
        {
            return;
        }
       
        string newText = mInput.text;
        mInput.text = newText;

        mCursorBlinkTime += Time.deltaTime;
        // Subtracting a whole second gives a one-second cycle. The timer climbs from 0 to just
        // past 0.5 (say 0.51), drops to -0.49, and the cursor stays hidden until the timer climbs
        // back to 0, so the cursor is shown for about half a second and hidden for about half a
        // second.
        if (mCursorBlinkTime > 0.5f )//0.5秒闪一下
        {
            mCursorBlinkTime -- ;
        }
        if (mInput.selected && mCursorBlinkTime >= 0)
        {
            newText += "|";
        }

        //显示相应的文本
        mInputText.text = newText.ToHtmlColor("#000000");
        //输入的时候，确认按钮为实心
        if (mInput.text == "RESET")
        {
            // The match is exact and case-sensitive, the same check SendResetBtnEvent makes;
            // InfoFrameBtn4 is the sprite Init sets at the start.
            this.GetComponent<UISlicedSprite>("OkBtn/Background").spriteName = "InfoFrameBtn";
        }
        else
        {
            this.GetComponent<UISlicedSprite>("OkBtn/Background").spriteName = "InfoFrameBtn4";
        }
    }

    //——————————————————————————————————————————【相关方法】
    /// <summary>
    /// 释放GameObject
    /// </summary>
    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    public void ToReset()
    {
        // The summary text is filled before Show so it reflects current player data; the back
        // button is then registered to call ResetToCollectionMenu by name on this object.
        SetResetVal();
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
        TMainUIManger.Self.BackBtn("ResetToCollectionMenu", gameObject, TUITextManager.Self.GetUIText(200175));
    }
    public void ResetToCollectionMenu()
    {
        TCollectionMenuMgr.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TCollectionMenuMgr.Self.mUI.gameObject, "ToCollectionMenu");
    }
    /// <summary>
    /// 点击Yes按钮时发出消息
    /// </summary>
    public void SendResetBtnEvent()
    {
        // Any text other than exactly RESET leaves the screen open and sends nothing; on a match,
        // the lobby exit is sent before the reset request.
        if (inputTargetID.text != "RESET")
        {
            return;
        }

        UnShow();
        GMsgCommon.Send_ExitLobby_Msg();
        GMsgCommon.Send_Reset_Msg();
    }
    /// <summary>
    /// 点击取消按钮
    /// </summary>
    public void CancelBtnEvent()
    {
        UnShow();
        TCollectionMenuMgr.Self.mUI.ToCollectionMenu();
    }
    /// <summary>
    /// 设置初始重启界面信息
    /// </summary>
    public void SetResetVal()
    {
        uint mNum;
        // mNum is the smaller of Diamond and AddDia; for example, Diamond 30 and AddDia 50 give
        // 30, and equal values take Diamond.
        if (GManData.mPlayer.KeepData.Diamond > GManData.mPlayer.KeepData.AddDia)
        {
            mNum = GManData.mPlayer.KeepData.AddDia;
        }
        else
        {
            mNum = GManData.mPlayer.KeepData.Diamond;
        }
        // Format slots are {0} AddDia, {1} BuyBoxNum, {2} BuyEBoxNum and {3} the capped mNum.
        this.GetComponent<TextMesh>("Word").text = string.Format(
             TUITextManager.Self.GetUIText(200319),GManData.mPlayer.KeepData.AddDia,
             GManData.mPlayer.KeepData.BuyBoxNum, GManData.mPlayer.KeepData.BuyEBoxNum, mNum);
        
    }
    /// <summary>
    /// 合法文本
    /// </summary>
    public char MyValidate(string text, char ch)
    {
        // Every character is accepted unchanged, so input length is limited only by maxChars.
        return ch;
    }
    
}
