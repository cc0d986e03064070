/*
 * A settings panel that lets the player switch background music, sound effects and high or low
 * quality. The player's choices are held in a pending settings value until the confirm button
 * passes them to TSettingManager, which saves and applies them. Init must run once after the panel
 * object is built. It moves six toggle buttons to UIButton colouring and sends every button click,
 * by method name, back to this object. Each Show calls RefreshUI, which reloads the button states
 * and the pending value from TSettingManager. Going to and from the collection menu runs through
 * TMainUIManger's back button and TCollectionMenuMgr.
 */
using UnityEngine;

public class MSettingUI : MBaseUI
{
    //文字
    private TextMesh mText_Title;
    private TextMesh mText_Bgm;
    private UIButtonMessage mBtn_BgmOn;
    private UIButtonMessage mBtn_BgmOff;
    private TextMesh mText_Se;
    private UIButtonMessage mBtn_SeOn;
    private UIButtonMessage mBtn_SeOff;
    private TextMesh mText_Quality;
    private UIButtonMessage mBtn_QualityHigh;
    private UIButtonMessage mBtn_QualityLow;
    private TextMesh mText_Comfirm;
    private UIButtonMessage mBtn_Comfirm;

    //更新设置，用于点击确定按钮时
    private sConfigSetting aTempSetting;
	
	public void Init()
	{
        // Each of the six toggle buttons gets a UIButton. It copies the tween target, pressed
        // colour and duration from the existing UIButtonColor, which is then destroyed. The white
        // disabledColor and grey defaultColor set here give the white-or-grey look that SetBtn_Bgm
        // and its siblings use.
        mBtn_BgmOn = this.AddComponent<UIButtonMessage>("Frame/BGM/OnBtn");
        UIButtonColor aScriptColor;
        UIButton aButton = mBtn_BgmOn.AddComponent<UIButton>();
        aScriptColor = mBtn_BgmOn.GetComponent<UIButtonColor>();
        aButton.tweenTarget = aScriptColor.tweenTarget;
        aButton.hover = Color.grey;
        aButton.pressed = aScriptColor.pressed;
        aButton.duration = aScriptColor.duration;
        aButton.disabledColor = Color.white;
        aButton.defaultColor = Color.grey;
        GameObject.Destroy(aScriptColor);

        mBtn_BgmOff = this.AddComponent<UIButtonMessage>("Frame/BGM/OffBtn");
        aButton = mBtn_BgmOff.AddComponent<UIButton>();
        aScriptColor = mBtn_BgmOff.GetComponent<UIButtonColor>();
        aButton.tweenTarget = aScriptColor.tweenTarget;
        aButton.hover = Color.grey;
        aButton.pressed = aScriptColor.pressed;
        aButton.duration = aScriptColor.duration;
        aButton.disabledColor = Color.white;
        aButton.defaultColor = Color.grey;
        GameObject.Destroy(aScriptColor);

        mBtn_SeOn = this.AddComponent<UIButtonMessage>("Frame/Sort/OnBtn");
        aButton = mBtn_SeOn.AddComponent<UIButton>();
        aScriptColor = mBtn_SeOn.GetComponent<UIButtonColor>();
        aButton.tweenTarget = aScriptColor.tweenTarget;
        aButton.hover = Color.grey;
        aButton.pressed = aScriptColor.pressed;
        aButton.duration = aScriptColor.duration;
        aButton.disabledColor = Color.white;
        aButton.defaultColor = Color.grey;
        GameObject.Destroy(aScriptColor);

        mBtn_SeOff = this.AddComponent<UIButtonMessage>("Frame/Sort/OffBtn");
        aButton = mBtn_SeOff.AddComponent<UIButton>();
        aScriptColor = mBtn_SeOff.GetComponent<UIButtonColor>();
        aButton.tweenTarget = aScriptColor.tweenTarget;
        aButton.hover = Color.grey;
        aButton.pressed = aScriptColor.pressed;
        aButton.duration = aScriptColor.duration;
        aButton.disabledColor = Color.white;
        aButton.defaultColor = Color.grey;
        GameObject.Destroy(aScriptColor);

        mBtn_QualityHigh = this.AddComponent<UIButtonMessage>("Frame/Skill/OnBtn");
        aButton = mBtn_QualityHigh.AddComponent<UIButton>();
        aScriptColor = mBtn_QualityHigh.GetComponent<UIButtonColor>();
        aButton.tweenTarget = aScriptColor.tweenTarget;
        aButton.hover = Color.grey;
        aButton.pressed = aScriptColor.pressed;
        aButton.duration = aScriptColor.duration;
        aButton.disabledColor = Color.white;
        aButton.defaultColor = Color.grey;
        GameObject.Destroy(aScriptColor);

        mBtn_QualityLow = this.AddComponent<UIButtonMessage>("Frame/Skill/OffBtn");
        aButton = mBtn_QualityLow.AddComponent<UIButton>();
        aScriptColor = mBtn_QualityLow.GetComponent<UIButtonColor>();
        aButton.tweenTarget = aScriptColor.tweenTarget;
        aButton.hover = Color.grey;
        aButton.pressed = aScriptColor.pressed;
        aButton.duration = aScriptColor.duration;
        aButton.disabledColor = Color.white;
        aButton.defaultColor = Color.grey;
        GameObject.Destroy(aScriptColor);

        // The confirm button keeps its own colouring; only its message routing is set further
        // down.
        mBtn_Comfirm = this.AddComponent<UIButtonMessage>("Frame/BackBtn");

        //Text
        mText_Bgm = this.GetComponent<TextMesh>("Frame/BGM/Word");
        // Each label is registered with TDynamicTextManager before its text is set from
        // TUITextManager by numeric id.
        TDynamicTextManager.Self.AddFont(mText_Bgm);
        mText_Bgm.text = TUITextManager.Self.GetUIText(200420);
        mText_Se = this.GetComponent<TextMesh>("Frame/Sort/Word");
        TDynamicTextManager.Self.AddFont(mText_Se);
        mText_Se.text = TUITextManager.Self.GetUIText(200421);
        mText_Quality = this.GetComponent<TextMesh>("Frame/Skill/Word");
        TDynamicTextManager.Self.AddFont(mText_Quality);
        mText_Quality.text = TUITextManager.Self.GetUIText(200422);
        mText_Comfirm = this.GetComponent<TextMesh>("Frame/BackBtn/Word");
        TDynamicTextManager.Self.AddFont(mText_Comfirm);
        mText_Comfirm.text = TUITextManager.Self.GetUIText(10247);
        mText_Title = this.GetComponent<TextMesh>("Frame/Word_Title");
        TDynamicTextManager.Self.AddFont(mText_Title);
        // The title uses the same text id as the confirm label, wrapped to render in black.
        mText_Title.text = TUITextManager.Self.GetUIText(10247).ToHtmlColor("#000000");

        mBtn_BgmOn.trigger = UIButtonMessage.Trigger.OnClick;	 
        mBtn_BgmOff.trigger = UIButtonMessage.Trigger.OnClick; 
        mBtn_SeOn.trigger = UIButtonMessage.Trigger.OnClick; 
        mBtn_SeOff.trigger = UIButtonMessage.Trigger.OnClick; 
        mBtn_QualityHigh.trigger = UIButtonMessage.Trigger.OnClick; 
        mBtn_QualityLow.trigger = UIButtonMessage.Trigger.OnClick; 

        mBtn_BgmOn.target = this.gameObject;
        mBtn_BgmOff.target = this.gameObject; 
        mBtn_SeOn.target = this.gameObject; 
        mBtn_SeOff.target = this.gameObject;
        mBtn_QualityHigh.target = this.gameObject;
        mBtn_QualityLow.target = this.gameObject; 

        // UIButtonMessage calls these methods by name on target, so renaming any handler below
        // breaks its button with no compile error.
        mBtn_BgmOn.functionName = "BgmOnEvent";
        mBtn_BgmOff.functionName = "BgmOffEvent";
        mBtn_SeOn.functionName = "SeOnEvent";
        mBtn_SeOff.functionName = "SeOffEvent";
        mBtn_QualityHigh.functionName = "QualityHighEvent";
        mBtn_QualityLow.functionName = "QualityLowEvent";

        mBtn_Comfirm.trigger = UIButtonMessage.Trigger.OnClick;	 
        mBtn_Comfirm.target = this.gameObject; 
        mBtn_Comfirm.functionName = "ComfirmChange";

        TextMesh aTemp;
        // The BGM and sound-effect pairs share the same On and Off label ids. The quality pair has
        // its own ids, and RefreshUI may later replace the high-quality label.
        aTemp = this.GetComponent<TextMesh>("Frame/BGM/OnBtn/Word");
        TDynamicTextManager.Self.AddFont(aTemp);
        aTemp.text = TUITextManager.Self.GetUIText(200425);
        aTemp = this.GetComponent<TextMesh>("Frame/BGM/OffBtn/Word");
        TDynamicTextManager.Self.AddFont(aTemp);
        aTemp.text = TUITextManager.Self.GetUIText(200426);

        aTemp = this.GetComponent<TextMesh>("Frame/Sort/OnBtn/Word");
        TDynamicTextManager.Self.AddFont(aTemp);
        aTemp.text = TUITextManager.Self.GetUIText(200425);
        aTemp = this.GetComponent<TextMesh>("Frame/Sort/OffBtn/Word");
        TDynamicTextManager.Self.AddFont(aTemp);
        aTemp.text = TUITextManager.Self.GetUIText(200426);

        aTemp = this.GetComponent<TextMesh>("Frame/Skill/OnBtn/Word");
        TDynamicTextManager.Self.AddFont(aTemp);
        aTemp.text = TUITextManager.Self.GetUIText(200423);
        aTemp = this.GetComponent<TextMesh>("Frame/Skill/OffBtn/Word");
        TDynamicTextManager.Self.AddFont(aTemp);
        aTemp.text = TUITextManager.Self.GetUIText(200424);
	}

    /// <summary>
    /// 释放GameObject
    /// </summary>
    public void Free()
    {
        // Destroys the whole panel object. TSettingManager.Free calls this after releasing the
        // bundle and atlases.
        GameObject.Destroy(gameObject);
    }

    #region 开关界面
    public override void Show()
    {
        gameObject.SetActive(true);
        // RefreshUI runs on every open, reloading the button states and aTempSetting from
        // TSettingManager before the panel moves from its hidden position to mOrinPos and animates
        // in.
        RefreshUI();
        this.LocalPostion(mOrinPos);
        animation.Play();
    }

    public override void UnShow()
    {
        // The panel is moved back to HidePos before it is deactivated, so the next Show starts
        // from the hidden position.
        this.LocalPostion(HidePos);
        gameObject.SetActive(false);
    }
    #endregion

    #region 界面跳转
    /// <summary>
    /// 从其他界面进入设置界面
    /// </summary>
    public void ToSetting()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
        // Registers the back button with the callback name SettingToCollectionMenu on this object.
        // That string must match the method of that name below.
        TMainUIManger.Self.BackBtn("SettingToCollectionMenu",this.gameObject, TUITextManager.Self.GetUIText(10299));
    }

    /// <summary>
    /// 从设置界面退回集图界面
    /// </summary>
    public void SettingToCollectionMenu()
    {
        // The collection menu is reactivated before this panel hides. ComfirmChange also ends
        // here, so confirming and pressing back both lead to the collection menu.
        TCollectionMenuMgr.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TCollectionMenuMgr.Self.mUI.gameObject,"ToCollectionMenu");
    }
    #endregion

    #region 控制ui
    private void RefreshUI()
    {
        // Button visuals first follow the manager's stored values; the quality check below can
        // override the quality pair.
        SetBtn_Bgm(TSettingManager.Self.isMusicOn());
        SetBtn_Se(TSettingManager.Self.isSoundEffectOn());
        SetBtn_HighQuality(TSettingManager.Self.isHighQuality());
        // Read after the SetBtn calls, so the quality block below may still change its
        // mIsQualityHigh.
        aTempSetting = TSettingManager.Self.GetSettings();

        //非默认高画质的客户端下设置ui的qualitybtn为不能按和低画质，使用闲置text显示原因。
        if (!MGameSys.Self.IsDefaultQualityHigh)
        {
            // On a platform whose default is not high quality, high is forced off in both the
            // visuals and the pending value. The high button's message, scale, offset and colour
            // components are all disabled, so it no longer reacts to clicks, and its label is
            // swapped for id 200427.
            SetBtn_HighQuality(false);
            this.mBtn_QualityHigh.enabled = false;
            aTempSetting.mIsQualityHigh = false;
            mBtn_QualityHigh.GetComponent<UIButtonScale>().enabled = false;
            mBtn_QualityHigh.GetComponent<UIButtonOffset>().enabled = false;
            mBtn_QualityHigh.GetComponent<UIButton>().enabled = false;
            this.GetComponent<TextMesh>("Frame/Skill/OnBtn/Word").text = TUITextManager.Self.GetUIText(200427);
        }
        else
        {
            // This branch restores every component and the 200423 label that the other branch
            // changes, so the panel is right whichever branch ran on an earlier open.
            this.mBtn_QualityHigh.enabled = true;
            this.mBtn_QualityHigh.GetComponent<UIButtonScale>().enabled = true;
            this.mBtn_QualityHigh.GetComponent<UIButtonOffset>().enabled = true;
            mBtn_QualityHigh.GetComponent<UIButton>().enabled = true;
            this.GetComponent<TextMesh>("Frame/Skill/OnBtn/Word").text = TUITextManager.Self.GetUIText(200423);
        }
        
    }

    /// <summary>
    /// 设置btn_bgm 按钮的显示状态。（0，ON未选中状态，On亮色，Off暗色、）（1，OFF选中状态，ON暗色，Off亮色）
    /// </summary>
    /// <param name="iBool"></param>
    private void SetBtn_Bgm(bool iBool)
    {
        // Traced for iBool true: the On button gets isEnabled false and shows disabledColor white,
        // while Off stays enabled in defaultColor grey. So the active choice shows white and the
        // other grey; false reverses the pair.
        UIButton aBtn = mBtn_BgmOn.GetComponent<UIButton>();
        aBtn.disabledColor = Color.white;
        aBtn.defaultColor = Color.grey;
        aBtn.isEnabled = !iBool;
        aBtn.UpdateColor(!iBool, true);
        aBtn = mBtn_BgmOff.GetComponent<UIButton>();
        aBtn.disabledColor = Color.white;
        aBtn.defaultColor = Color.grey;
        aBtn.isEnabled = iBool;
        aBtn.UpdateColor(iBool, true);
    }
    /// <summary>
    /// 设置btn_se 按钮的显示状态。（0，ON未选中状态，On亮色，Off暗色、）（1，OFF选中状态，ON暗色，Off亮色）
    /// </summary>
    /// <param name="iBool"></param>
    private void SetBtn_Se(bool iBool)
    {
        // Same scheme as SetBtn_Bgm for the sound-effect pair: the selected side is white and the
        // other grey.
        UIButton aBtn = mBtn_SeOn.GetComponent<UIButton>();
        aBtn.disabledColor = Color.white;
        aBtn.defaultColor = Color.grey;
        aBtn.isEnabled = !iBool;
        aBtn.UpdateColor(!iBool, true);
        aBtn = mBtn_SeOff.GetComponent<UIButton>();
        aBtn.disabledColor = Color.white;
        aBtn.defaultColor = Color.grey;
        aBtn.isEnabled = iBool;
        aBtn.UpdateColor(iBool, true);
    }
    /// <summary>
    /// 设置btn_QualityHigh 按钮的显示状态。（0，ON未选中状态，On亮色，Off暗色、）（1，OFF选中状态，ON暗色，Off亮色）
    /// </summary>
    /// <param name="iBool"></param>
    private void SetBtn_HighQuality(bool iBool)
    {
        // Same scheme for the quality pair: true shows High white and Low grey. RefreshUI may then
        // disable the High button's components.
        UIButton aBtn = mBtn_QualityHigh.GetComponent<UIButton>();
        aBtn.disabledColor = Color.white;
        aBtn.defaultColor = Color.grey;
        aBtn.isEnabled = !iBool;
        aBtn.UpdateColor(!iBool, true);
        aBtn = mBtn_QualityLow.GetComponent<UIButton>();
        aBtn.disabledColor = Color.white;
        aBtn.defaultColor = Color.grey;
        aBtn.isEnabled = iBool;
        aBtn.UpdateColor(iBool, true);
    }
    #endregion


    #region 监听事件（点击中）
    public void BgmOnEvent()
    {
        // The click handlers only change aTempSetting and the button colours. Nothing is passed to
        // TSettingManager's setters, saved or applied until ComfirmChange.
        aTempSetting.mIsMusicOn = true;
        SetBtn_Bgm(true);
    }
    public void BgmOffEvent()
    {
        aTempSetting.mIsMusicOn = false;
        SetBtn_Bgm(false);
    }

    public void SeOnEvent()
    {
        aTempSetting.mIsSeOn = true;
        SetBtn_Se(true);
    }
    public void SeOffEvent()
    {
        aTempSetting.mIsSeOn = false;
        SetBtn_Se(false);
    }
    public void QualityHighEvent()
    {
        //非默认高画质的客户端直接返回。
        if (!MGameSys.Self.IsDefaultQualityHigh)
            return;

        // The early return above backs up the High button that RefreshUI disables, so this handler
        // cannot record high quality on such a platform.
        aTempSetting.mIsQualityHigh = true;
        SetBtn_HighQuality(true);
    }
    public void QualityLowEvent()
    {
        aTempSetting.mIsQualityHigh = false;
        SetBtn_HighQuality(false);
    }



    public void ComfirmChange()
    {
        // The pending values go through the manager's setters before SaveSetting, so the written
        // file holds the new choices. ApplySetting then reads those same stored values to update
        // music, effects and quality.
        TSettingManager.Self.SetMusic(aTempSetting.mIsMusicOn);
        TSettingManager.Self.SetSoundEffect(aTempSetting.mIsSeOn);
        TSettingManager.Self.SetHighQuality(aTempSetting.mIsQualityHigh);

        TSettingManager.Self.SaveSetting();
        TSettingManager.Self.ApplySetting();

        // Returns to the collection menu the same way the back button does.
        SettingToCollectionMenu();
    }

    #endregion

}
