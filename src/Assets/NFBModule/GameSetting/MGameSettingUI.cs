/*
 * Runs the game setting screen, which has two on/off button pairs and a confirm button. Init hides
 * Frame/Skill and Frame/Sort, swaps each pair's UIButtonColor for a UIButton that copies its tween
 * target, pressed colour and duration, and wires click handlers for the BGM pair and the confirm
 * button. Show copies the current values from TGameSettingManager into aTempSetting. The click
 * handlers change only that copy and the button states. ComfirmChange writes the copy back, saves
 * and applies it, then returns to the collection menu.
 */
using UnityEngine;

public class MGameSettingUI : MBaseUI
{
    private TextMesh        mText_Title;
    private TextMesh        mText_OtherPlayer;
    private UIButtonMessage mBtn_OtherPlayerOn;
    private UIButtonMessage mBtn_OtherPlayerOff;
    private TextMesh        mText_PVP;
    private UIButtonMessage mBtn_PVPOn;
    private UIButtonMessage mBtn_PVPOff;
    private TextMesh        mText_Comfirm;
    private UIButtonMessage mBtn_Comfirm;


    /// <summary>
    /// Holds the values being edited; RefreshUI reloads it from TGameSettingManager on each Show,
    /// so edits that are not confirmed are replaced the next time the screen opens.
    /// </summary>
    private sGameSetting aTempSetting;

    public MGameSettingUI()
    {
    }
	
    public void Init()
    {
        // Both frames are deactivated here, before their buttons are set up below.
        this.FindChild("Frame/Skill").gameObject.SetActive(false);
        this.FindChild("Frame/Sort").gameObject.SetActive(false);

        mBtn_OtherPlayerOn = this.AddComponent<UIButtonMessage>("Frame/BGM/OnBtn");
        // The new UIButton starts grey with white as its disabled colour; SetBtn_* uses that pair
        // to show which option is selected. The old UIButtonColor is destroyed once its values are
        // copied.
        UIButton aUIBtn = mBtn_OtherPlayerOn.AddComponent<UIButton>();
        UIButtonColor aUIBtnColor = mBtn_OtherPlayerOn.GetComponent<UIButtonColor>();
        aUIBtn.tweenTarget = aUIBtnColor.tweenTarget;
        aUIBtn.hover = Color.grey;
        aUIBtn.pressed = aUIBtnColor.pressed;
        aUIBtn.duration = aUIBtnColor.duration;
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        Destroy(aUIBtnColor);

        mBtn_OtherPlayerOff = this.AddComponent<UIButtonMessage>("Frame/BGM/OffBtn");
        aUIBtn = mBtn_OtherPlayerOff.AddComponent<UIButton>();
        aUIBtnColor = mBtn_OtherPlayerOff.GetComponent<UIButtonColor>();
        aUIBtn.tweenTarget = aUIBtnColor.tweenTarget;
        aUIBtn.hover = Color.grey;
        aUIBtn.pressed = aUIBtnColor.pressed;
        aUIBtn.duration = aUIBtnColor.duration;
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        Destroy(aUIBtnColor);

        mBtn_PVPOn = this.AddComponent<UIButtonMessage>("Frame/Sort/OnBtn");
        aUIBtn = mBtn_PVPOn.AddComponent<UIButton>();
        aUIBtnColor = mBtn_PVPOn.GetComponent<UIButtonColor>();
        aUIBtn.tweenTarget = aUIBtnColor.tweenTarget;
        aUIBtn.hover = Color.grey;
        aUIBtn.pressed = aUIBtnColor.pressed;
        aUIBtn.duration = aUIBtnColor.duration;
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        Destroy(aUIBtnColor);

        mBtn_PVPOff = this.AddComponent<UIButtonMessage>("Frame/Sort/OffBtn");
        aUIBtn = mBtn_PVPOff.AddComponent<UIButton>();
        aUIBtnColor = mBtn_PVPOff.GetComponent<UIButtonColor>();
        aUIBtn.tweenTarget = aUIBtnColor.tweenTarget;
        aUIBtn.hover = Color.grey;
        aUIBtn.pressed = aUIBtnColor.pressed;
        aUIBtn.duration = aUIBtnColor.duration;
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        Destroy(aUIBtnColor);
        mBtn_Comfirm = this.AddComponent<UIButtonMessage>("Frame/BackBtn");

        //Other Player
        mText_OtherPlayer = this.GetComponent<TextMesh>("Frame/BGM/Word");
        TDynamicTextManager.Self.AddFont(mText_OtherPlayer);
        mText_OtherPlayer.text = TUITextManager.Self.GetUIText(200465);
        // Both row labels are moved to the same fixed local position inside their rows.
        mText_OtherPlayer.gameObject.LocalPostion(new Vector3(-45,1,-156.3764f));
        //PVP
        mText_PVP = this.GetComponent<TextMesh>("Frame/Sort/Word");
        TDynamicTextManager.Self.AddFont(mText_PVP);
        mText_PVP.text = TUITextManager.Self.GetUIText(200478);
        mText_PVP.gameObject.LocalPostion(new Vector3(-45,1,-156.3764f));

        //OK
        mText_Comfirm = this.GetComponent<TextMesh>("Frame/BackBtn/Word");
        TDynamicTextManager.Self.AddFont(mText_Comfirm);
        mText_Comfirm .text = TUITextManager.Self.GetUIText(200014);

        //Title
        mText_Title = this.GetComponent<TextMesh>("Frame/Word_Title");
        TDynamicTextManager.Self.AddFont(mText_Title);
        mText_Title.text = TUITextManager.Self.GetUIText(10247).ToHtmlColor("#000000");

        //Button Event
        mBtn_OtherPlayerOn.trigger = UIButtonMessage.Trigger.OnClick;
        mBtn_OtherPlayerOff.trigger = UIButtonMessage.Trigger.OnClick;
        mBtn_OtherPlayerOn.target = gameObject;
        mBtn_OtherPlayerOff.target = gameObject;
        mBtn_OtherPlayerOn.functionName = "OtherPlayerOnEvent";
        mBtn_OtherPlayerOff.functionName = "OtherPlayerOffEvent";

        mBtn_Comfirm.trigger = UIButtonMessage.Trigger.OnClick;
        mBtn_Comfirm.target = gameObject;
        mBtn_Comfirm.functionName = "ComfirmChange";

        TextMesh aText;
        aText = this.GetComponent<TextMesh>("Frame/BGM/OnBtn/Word");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(200425);
        aText = this.GetComponent<TextMesh>("Frame/BGM/OffBtn/Word");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(200426);

        aText = this.GetComponent<TextMesh>("Frame/Sort/OnBtn/Word");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(200425);
        aText = this.GetComponent<TextMesh>("Frame/Sort/OffBtn/Word");
        TDynamicTextManager.Self.AddFont(aText);
        aText.text = TUITextManager.Self.GetUIText(200426);
    }

    public void Free()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// RefreshUI runs before the move and the animation, so the buttons already match the stored
    /// settings when the screen appears.
    /// </summary>
    public override void Show()
    {
        gameObject.SetActive(true);
        RefreshUI();
        this.LocalPostion(mOrinPos);
        animation.Play();
    }

    /// <summary>
    /// Moves the screen to HidePos before deactivating it.
    /// </summary>
    public override void UnShow()
    {
        this.LocalPostion(HidePos);
        gameObject.SetActive(false);
    }

    public void ToGameSetting()
    {
        TMainUIManger.Self.mUI.mNowUI = this;
        Show();
        // The back button calls GameSettingToCollectionMenu without saving, so only ComfirmChange
        // keeps edits.
        TMainUIManger.Self.BackBtn("GameSettingToCollectionMenu", gameObject, TUITextManager.Self.GetUIText(10298));
    }

    public void GameSettingToCollectionMenu()
    {
        // The collection menu is activated before this screen hides, and RetrunBack then sends it
        // "ToCollectionMenu" to refresh and register it.
        TCollectionMenuMgr.Self.mUI.gameObject.SetActive(true);
        UnShow();
        TMainUIManger.Self.mUI.RetrunBack(TCollectionMenuMgr.Self.mUI.gameObject, "ToCollectionMenu");
    }

    private void RefreshUI()
    {
        SetBtn_OtherPlayer(TGameSettingManager.Self.isOtherPlayer());
        SetBtn_ViewPVP(TGameSettingManager.Self.isViewPVP());

        aTempSetting = TGameSettingManager.Self.GetSettings();
    }

    /// <summary>
    /// The button for the current value is disabled and turns white, and the other stays enabled
    /// and grey. For example, true disables On (white) and leaves Off clickable (grey). Colours are
    /// reset on every call before UpdateColor applies them immediately.
    /// </summary>
    private void SetBtn_OtherPlayer(bool iBool)
    {
        UIButton aUIBtn = mBtn_OtherPlayerOn.GetComponent<UIButton>();
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        aUIBtn.isEnabled = !iBool;
        aUIBtn.UpdateColor(!iBool, true);

        aUIBtn = mBtn_OtherPlayerOff.GetComponent<UIButton>();
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        aUIBtn.isEnabled = iBool;
        aUIBtn.UpdateColor(iBool, true);
    }

    /// <summary>
    /// Same scheme as SetBtn_OtherPlayer, for the PVP pair.
    /// </summary>
    private void SetBtn_ViewPVP(bool iBool)
    {
        UIButton aUIBtn = mBtn_PVPOn.GetComponent<UIButton>();
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        aUIBtn.isEnabled = !iBool;
        aUIBtn.UpdateColor(!iBool, true);

        aUIBtn = mBtn_PVPOff.GetComponent<UIButton>();
        aUIBtn.disabledColor = Color.white;
        aUIBtn.defaultColor = Color.grey;
        aUIBtn.isEnabled = iBool;
        aUIBtn.UpdateColor(iBool, true);
    }

    /// <summary>
    /// This handler and the three below change only aTempSetting and the button colours; nothing is
    /// stored until ComfirmChange.
    /// </summary>
    public void OtherPlayerOnEvent()
    {
        aTempSetting.bViewOtherPlayer = true;
        SetBtn_OtherPlayer(true);
    }

    public void OtherPlayerOffEvent()
    {
        aTempSetting.bViewOtherPlayer = false;
        SetBtn_OtherPlayer(false);
    }

    public void PVPOnEvent()
    {
        aTempSetting.bViewPVPFight = true;
        SetBtn_ViewPVP(true);
    }

    public void PVPOffEvent()
    {
        aTempSetting.bViewPVPFight = false;
        SetBtn_ViewPVP(false);
    }

    /// <summary>
    /// Copies both edited values into the manager, saves them, applies them, then leaves the
    /// screen, in that order.
    /// </summary>
    public void ComfirmChange()
    {
        TGameSettingManager.Self.SetOtherPlayer(aTempSetting.bViewOtherPlayer);
        TGameSettingManager.Self.SetViewPVP(aTempSetting.bViewPVPFight);
        TGameSettingManager.Self.SaveSetting();
        TGameSettingManager.Self.ApplySetting();

        GameSettingToCollectionMenu();
    }
}
