/*
 * A single shared message box. Init creates the host object and loads the system frame bundle.
 * FinishData then builds, parents and places the frame, and BuildUI wires its texts and buttons
 * back to this object. Callers fill a TInfoBoxData, directly or through the ShowMessage/ShowBox
 * helpers, and ShowBox sets the texts, stores the callbacks, scales the box in and picks a button
 * layout. A button click, or releasing a press on the backdrop in the no-button layout, shrinks
 * the box and then hides it. Free undoes Init so it can run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MInfoBox : MonoBehaviour
{
    //---------------
    //    Param
    //---------------
    public static MInfoBox Self = null;

    //---------------
    //     UI
    //---------------
    private GameObject mMainObj;

    /// <summary>
    /// These references are resolved by BuildUI from children of the loaded frame, so ShowBox needs
    /// FinishData to have finished first.
    /// </summary>
    private UISlicedSprite mBox;
    private UISlicedSprite mBlack;
    private TextMesh       mTitle;
    private TextMesh       mContent;

    private UIButtonMessage mOkBtn;
    private UIButtonMessage mCancelBtn;
    private TextMesh mOkText;
    private TextMesh mCancelText;
    private UISprite mBackObj;

    //---------------
    //     Event
    //---------------
    private TOnEvent mOkEvent     = null;
    /// <summary>
    /// Both callbacks are overwritten on every ShowBox call, so only the handlers of the most
    /// recently shown box ever run.
    /// </summary>
    private TOnEvent mCancelEvent = null;

    private List<TInfoBoxData> mBoxList = null;

    // 외부 터치지연.
    private UIEventListener mBoxEvent   = null;

    //-----------------
    //     Init
    //-----------------
    void Awake()
    {
        mBoxList = new List<TInfoBoxData>();
    }

    /// <summary>
    /// AddComponent runs Awake immediately. FinishData is handed to the bundle loader as its
    /// callback, and the wait is started on MGameSys's coroutine runner.
    /// </summary>
    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;

        Self = new GameObject ("InfoBox").AddComponent<MInfoBox> ();
        yield return true;

        yield return MGameSys.Self.StartCoroutine (GAssetDLoad.LoadAsset (CBundle.SystemFrame, Self.FinishData));
    }

    public static IEnumerator Free()
    {
        // Tears down in reverse of setup: it detaches the frame, releases its atlas and the
        // bundle, then destroys the host and clears Self.
        Extension.RemoveParent (Self.mMainObj);

        GAltasManger.FreeAltasBundle (Self.mMainObj);
        GAssetDLoad.FreeBundle (CBundle.SystemFrame);

        Destroy (Self.gameObject);
        Self = null;

        yield return true;
    }

    private IEnumerator FinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        mMainObj = Extension.Build (iBundle, "SystemFrame", "SystemFrame");

        // The frame is shifted sideways while its atlases are plugged back in, then moved back by
        // exactly the same amount.
        mMainObj.transform.Translate (1000, 0, 0);      // Atlas Create 출력 방지.
        yield return MGameSys.Self.StartCoroutine (GAltasManger.PlugBackAlta(mMainObj));
        mMainObj.transform.Translate (-1000, 0, 0);

        Extension.AddChild (this, mMainObj);

        // The host stays hidden until the first ShowBox. Because CloseInfoBox checks activeSelf, a
        // close request before any show does nothing.
        gameObject.SetActive(false);

        // Anchor에 붙여준다.
        Extension.AddChild (MGameSys.Self.Anchor2D, gameObject);

        // 크기 설정.
        Extension.LocalScale (gameObject, Vector3.one);
        Extension.LocalScale (mMainObj, Vector3.one);

        // Box의 기본 Z는 -528.3605이다.
        Extension.LocalPostion (gameObject, new Vector3(0,0,-528.3605f));

        // Runs last because it searches the children of mMainObj, which only exist after Build.
        BuildUI ();
    }

    // -------------
    //    사용자.
    // -------------
    private void BuildUI()
    {
        mBackObj   = Extension.GetComponent<UISprite> (mMainObj, "BlackFrame");
        // A huge invisible collider on the backdrop catches touches anywhere outside the box.
        // Alpha 0 keeps it from drawing.
        mBackObj.AddComponent<BoxCollider> ().center = new Vector3 (0.5f, -0.5f, 0);
        mBackObj.GetComponent<BoxCollider> ().size = new Vector3 (30000, 30000, 1);
        mBackObj.alpha = 0;

        mTitle     = Extension.GetComponent<TextMesh>  (mMainObj, "Title_Word");
        TDynamicTextManager.Self.AddFont(mTitle);

        mContent   = Extension.GetComponent<TextMesh>  (mMainObj, "Main_Word");
        TDynamicTextManager.Self.AddFont(mContent);

        mOkBtn     = Extension.AddComponent<UIButtonMessage> (mMainObj, "Button_2");
        Destroy (mOkBtn.GetComponent<UIButtonOffset>());

        mCancelBtn = Extension.AddComponent<UIButtonMessage> (mMainObj, "Button_1");
        Destroy (mCancelBtn.GetComponent<UIButtonOffset>());

        mOkText    = Extension.GetComponent<TextMesh>  (mMainObj, "Button_2/Word" );
        TDynamicTextManager.Self.AddFont(mOkText);

        mCancelText = Extension.GetComponent<TextMesh> (mMainObj, "Button_1/Word" );
        TDynamicTextManager.Self.AddFont(mCancelText);

        mBlack     = Extension.GetComponent<UISlicedSprite> (mMainObj, "InfoFrame_1_1");
        mBox = Extension.GetComponent<UISlicedSprite> (mMainObj, "WoodFrame");

        // UIButtonMessage calls the method by this name on the target, so renaming OkEvent or
        // CancelEvent silently breaks the clicks.
        mOkBtn.trigger     = UIButtonMessage.Trigger.OnClick;
        mOkBtn.target      = this.gameObject;
        mOkBtn.functionName = "OkEvent";

        mCancelBtn.trigger     = UIButtonMessage.Trigger.OnClick;
        mCancelBtn.target      = this.gameObject;
        mCancelBtn.functionName = "CancelEvent";

        GameObject lBoxBtn = mMainObj.transform.Find ("BlackFrame").gameObject;
        mBoxEvent = lBoxBtn.gameObject.AddComponent<UIEventListener>();
        // NoBtn sets this handler again, while OnlyBtn and TwoBtn clear it. As a result, tapping
        // outside closes only boxes without buttons.
        mBoxEvent.onPress = OnPress;
    }

    private void OnPress(GameObject go, bool aPress)
    {
        // A press-down is ignored, so the box closes when the touch is released.
        if (aPress == true)
            return;

        CloseInfoBox ();
    }

    private void SetBox()
    {
        // Overrides the -528.3605 depth set in FinishData with a scene-dependent Z. X and Y are
        // kept.
        if (MMapChanSys.Self.mScene == EScene.Game) {
            Self.gameObject.transform.localPosition = new Vector3 (Self.gameObject.transform.localPosition.x, Self.gameObject.transform.localPosition.y, -434.6907f);
        } else {
            Self.gameObject.transform.localPosition = new Vector3 (Self.gameObject.transform.localPosition.x, Self.gameObject.transform.localPosition.y, -513.882f);
        }
    }

    //-------------------
    //     Show
    //-------------------
    public void ShowBox(TInfoBoxData iData)
    {
        SetBox();

        // The title is forced to black. The content is wrapped by ToNewline(28) here and
        // recoloured later by SetBlack.
        mTitle.text     = iData.TitleText.ToHtmlColor("#000000");
        mContent.text   = iData.ContentText.ToNewline( 28 );
        mOkText.text    = iData.OkText;
        mCancelText.text= iData.CancelText;

        mOkEvent        = iData.OkEvent;
        mCancelEvent    = iData.CancelEvent;

        // Start.
        gameObject.SetActive( true );
        // Starts at 1% scale and grows to full size in 0.2 s. CloseInfoBox plays the reverse.
        transform.localScale = new Vector3 (0.01f, 0.01f, 1);
        TweenScale.Begin (gameObject, 0.2f, Vector3.one);

        // SetBlack must follow the content assignment, because it wraps the already-set
        // mContent.text in a colour.
        SetBlack    ( iData.IsBlack     );
        SetTitle    ( iData.IsTitle     );

        if (iData.IsTextMiddle)
        {
            mContent.anchor = TextAnchor.MiddleCenter;
            mContent.alignment = TextAlignment.Center;

            // The centred layout and the top-left layout each have their own fixed position for
            // the content text.
            mContent.transform.localPosition = new Vector3 (5.513098f, 0.1103322f, 68.98965f);
        }
        else
        {
            mContent.anchor = TextAnchor.UpperLeft;
            mContent.alignment = TextAlignment.Left;

            mContent.transform.localPosition = new Vector3 (-140.9328f, 67.42941f, 68.98965f);
        }

        // There is no default case. Any other value leaves the buttons and the backdrop handler as
        // the previous show left them.
        switch (iData.BoxType)
        {
            case eBoxType.NoBtn:    NoBtn  ();  break;
            case eBoxType.OnlyBtn:  OnlyBtn();  break;
            case eBoxType.TwoBtn:   TwoBtn ();  break;
        }

    }

    

    // --------------------------
    public void ShowVIPMessage( string iContent, string iTitle, TOnEvent iOkEvent )
    {
        // Builds the same data as ShowMessage, but afterwards replaces the content with raw
        // iContent. This drops the wrapping and colour that ShowBox applied.
        TInfoBoxData lData = new TInfoBoxData (eBoxType.OnlyBtn, TUITextManager.Self.GetUIText (100001), TUITextManager.Self.GetUIText (100002), iTitle, iContent, iOkEvent, null, iIsBlack: true, iIsTitle: true, iIsTextMiddle: true);
        ShowBox (lData);

        mContent.text = iContent;
    }

    /// <summary>
    /// 확인버튼만 있는 메시지 박스.
    /// </summary>
    public void ShowMessage(string iContent, string iTitle = "", TOnEvent iOkEvent = null)
    {
        // The OK label comes from UI text 100001, and the Cancel button is hidden.
        TInfoBoxData lData = new TInfoBoxData (eBoxType.OnlyBtn, TUITextManager.Self.GetUIText (100001), TUITextManager.Self.GetUIText (100002), iTitle, iContent, iOkEvent, null, iIsBlack: true, iIsTitle: true, iIsTextMiddle: true);
        ShowBox( lData );
    }

    /// <summary>
    /// 확인/취소버튼 있는 메시지 박스.
    /// </summary>
    public void ShowBox(string iContent, string iTitle, string iOkText, TOnEvent iOkEvent)
    {
        // The cancel callback is null, so Cancel only closes the box.
        TInfoBoxData lData = new TInfoBoxData( eBoxType.TwoBtn, iOkText, TUITextManager.Self.GetUIText( 100002 ), iTitle, iContent, iOkEvent, null, iIsBlack: true, iIsTitle: true, iIsTextMiddle: true );
        ShowBox( lData );
    }

    public void ShowBox( string iContent, string iTitle )
    {
        // No buttons, no dark frame, no title and top-left text. This box can only be closed by
        // tapping the backdrop or by calling CloseInfoBox.
        TInfoBoxData lData = new TInfoBoxData( eBoxType.NoBtn, string.Empty, string.Empty, iTitle, iContent, null, null, iIsBlack: false, iIsTitle: false, iIsTextMiddle: false );
        ShowBox( lData );
    }

    // -----------------
    //  Box Type with.
    // -----------------
    private void NoBtn()
    {
        mBoxEvent.onPress = OnPress;

        mOkBtn.      gameObject.SetActive (false);
        mCancelBtn.  gameObject.SetActive (false);
    }

    private void OnlyBtn()
    {
        mBoxEvent.onPress = null;

        mOkBtn.      gameObject.SetActive (true);
        mCancelBtn.  gameObject.SetActive (false);
        mOkBtn.      transform.localPosition = new Vector3(7.40661f, -103.1943f, 38.42269f);
    }

    private void TwoBtn()
    {
        mBoxEvent.onPress = null;

        mOkBtn.      gameObject.SetActive (true);
        mCancelBtn.  gameObject.SetActive (true);

        mCancelBtn.      transform.localPosition = new Vector3(-91.22567f, -103.1943f, 38.42269f);
        mOkBtn.          transform.localPosition = new Vector3(91.96891f, -103.1943f, 38.42269f);
    }


    //--------------------------
    //     OnClick Event.
    //--------------------------
    private void OkEvent()
    {
        // The close tween is started before the stored callback runs.
        EventEnd ();

        if (mOkEvent != null)
            mOkEvent ();
    }

    private void CancelEvent()
    {
        EventEnd ();

        if (mCancelEvent != null)
            mCancelEvent ();
    }

    private void EventEnd()
    {
        CloseInfoBox ();
    }

    public void CloseInfoBox()
    {
        // Skips the tween if the box is already hidden, so a repeated close does not reactivate
        // anything.
        if (!gameObject.activeSelf)
            return;

        // Shrinks the box back to 1% over 0.2 s. When the tween finishes it calls CloseEvent on
        // the host by name, which hides the box.
        TweenScale.Begin (gameObject, 0.2f, new Vector3(0.01f, 0.01f, 1));
        TweenScale aTween = GetComponent<TweenScale> ();
        aTween.callWhenFinished = "CloseEvent";
        aTween.eventReceiver = gameObject;
        
    }

    /// <summary>
    /// Invoked by name from the closing tween. Deactivating the object here is what makes the box
    /// hidden.
    /// </summary>
    public void CloseEvent()
    {
        gameObject.SetActive(false);
    }

	//---------------
	// SetDisable.
	//---------------
	private void SetTitle( bool iVisible )
	{
        mTitle.gameObject.SetActive(iVisible);
	}

	private void SetBlack( bool iVisible )
	{
        // Content is coloured white over the dark frame and black when the frame is hidden.
        mBlack.gameObject.SetActive( iVisible );

        if (iVisible == true)
            mContent.text = mContent.text.ToHtmlColor("#FFFFFF");
        else
            mContent.text = mContent.text.ToHtmlColor("#000000");
	}
}
