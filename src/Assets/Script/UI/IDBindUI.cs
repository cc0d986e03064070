using System.Collections;
using UnityEngine;

public class MIDBindUI : MBaseUI 
{
	int mKind;
	TextMesh mSelfBtnWord;
	TextMesh mFBBtnWord;
	TextMesh mUCBtnWord;
	
	public void Init()
	{
		//Frame_1
		UIButtonMessage lFrame_1 = this.AddComponent<UIButtonMessage>("Frame_1");
		mSelfBtnWord = lFrame_1.GetComponent<TextMesh>( "Btn/Word" );
		TDynamicTextManager.Self.AddFont( mSelfBtnWord );
		TextMesh lWord_1 = lFrame_1.GetComponent<TextMesh>( "Word_1" );
		TDynamicTextManager.Self.AddFont( lWord_1 );
		lWord_1.text = TUITextManager.Self.GetUIText( 200471 ).ToHtmlColor( "#FFFF99" );	
		TextMesh lWord_2 = lFrame_1.GetComponent<TextMesh>( "Word_2" );
		TDynamicTextManager.Self.AddFont( lWord_2 );
		lWord_2.text = TUITextManager.Self.GetUIText( 200472 ).ToHtmlColor( "#66FFff" );			
		BoxCollider lBC_1 = lFrame_1.AddComponent< BoxCollider >();
		lBC_1.size = new Vector3( 650, 120, 0 );
		lBC_1.center = new Vector3( 300, 0, -50 );
		
		lFrame_1.target = gameObject;
		lFrame_1.trigger = UIButtonMessage.Trigger.OnClick;
		lFrame_1.functionName = "SelfBindEvent";
		
		//Frame_2
		UIButtonMessage lFrame_2 = this.AddComponent<UIButtonMessage>("Frame_2");
		
		mFBBtnWord = lFrame_2.GetComponent<TextMesh>( "Btn/Word" );
		TDynamicTextManager.Self.AddFont( mFBBtnWord );
		TextMesh lWord_3 = lFrame_2.GetComponent<TextMesh>( "Word_1" );
		TDynamicTextManager.Self.AddFont( lWord_3 );
		lWord_3.text = TUITextManager.Self.GetUIText( 200473 ).ToHtmlColor( "#FFFF99" );	
		TextMesh lWord_4 = lFrame_2.GetComponent<TextMesh>( "Word_2" );
		TDynamicTextManager.Self.AddFont( lWord_4 );
		lWord_4.text = TUITextManager.Self.GetUIText( 200474 ).ToHtmlColor( "#66FFff" );			
		BoxCollider lBC_2 = lFrame_2.AddComponent< BoxCollider >();
		lBC_2.size = new Vector3( 650, 120, 0 );
		lBC_2.center = new Vector3( 300, 0, -50 );
		
		lFrame_2.target = gameObject;
		lFrame_2.trigger = UIButtonMessage.Trigger.OnClick;
		lFrame_2.functionName = "FBBindEvent";
		
		//Frame_3
		UIButtonMessage lFrame_3 = this.AddComponent<UIButtonMessage>("Frame_3");

		mUCBtnWord = lFrame_3.GetComponent<TextMesh>( "Btn/Word" );
		TDynamicTextManager.Self.AddFont( mUCBtnWord );
		TextMesh lWord_5 = lFrame_3.GetComponent<TextMesh>( "Word_1" );
		TDynamicTextManager.Self.AddFont( lWord_5 );
		lWord_5.text = TUITextManager.Self.GetUIText( 200475 ).ToHtmlColor( "#FFFF99" );	
		TextMesh lWord_6 = lFrame_3.GetComponent<TextMesh>( "Word_2" );
		TDynamicTextManager.Self.AddFont( lWord_6 );
		lWord_6.text = TUITextManager.Self.GetUIText( 200476 ).ToHtmlColor( "#66FFff" );			
		
		lFrame_3.gameObject.SetActive( false );
		
		this.AddComponent<FacebookFun>();
		FacebookManager.sessionOpenedEvent += FBLoginSucessEvent;
		FacebookManager.loginFailedEvent += FBLoginFailEvent;
	}	
	
	public void SetKind( int iKind )
	{
		mKind = iKind;
	}
	
	public void Free()
	{
		MonoBehaviour.Destroy(this.gameObject);
	}
	
	public override void Show()
	{
		if( mKind == 0 )
		{
			TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 26 ) );
			mSelfBtnWord.text = TUITextManager.Self.GetUIText( 26 );
			mFBBtnWord.text = TUITextManager.Self.GetUIText( 26 );
			mUCBtnWord.text = TUITextManager.Self.GetUIText( 26 );
		}
		else
		{
			TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 27 ) );
			mSelfBtnWord.text = TUITextManager.Self.GetUIText( 200477 );
			mFBBtnWord.text = TUITextManager.Self.GetUIText( 200477 );
			mUCBtnWord.text = TUITextManager.Self.GetUIText( 200477 );
		}
		
		base.Show();
	}
		
	/////////////////////////////////
	///  Event  ///
	/////////////////////////////////
	public void SelfBindEvent() 
	{		
		if( mKind == 0 ) 
		{
			TLoginManager.Self.mUI.ReturnTitle( this.gameObject, "ToIDSet" );
		}
		else 
		{
			TLoginManager.Self.mUI.ReturnTitle( this.gameObject, "ToIDInput" );
		}
		
		UnShow();
	}
	
	void ToIDSet()
	{
		TLoginManager.Self.mUI.mNowUI = TIDSetManager.Self.mUI;
		TIDSetManager.Self.mUI.Show();
		
		TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 26 ) );
		TLoginManager.Self.mUI.SetBackBtn( TIDSetManager.Self.mUI.gameObject, "IDSetToIDBind" );	
	}
	
	void ToIDInput()
	{
		TLoginManager.Self.mUI.mNowUI = TIDInputManager.Self.mUI;
		TIDInputManager.Self.mUI.Show();
		
		TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 27 ) );
		TLoginManager.Self.mUI.SetBackBtn( TIDInputManager.Self.mUI.gameObject, "IDInputToIDBind" );	
	}
	
	void ToIDSelect()
	{
		TLoginManager.Self.mUI.ReturnTitle( this.gameObject, "BackToIDSelect" );
		UnShow();
	}
	
	void BackToIDSelect()
	{
		TLoginManager.Self.mUI.mNowUI = TIDSelectManager.Self.mUI;
		TIDSelectManager.Self.mUI.Show();
		
		TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 25 ) );
		TLoginManager.Self.mUI.SetBackBtn( TLoginManager.Self.mUI.gameObject, "BackLogin" );	
	}
	
	void IDInputToIDBind()
	{
		TLoginManager.Self.mUI.mNowUI = TIDBindMgr.Self.mUI;
		TIDBindMgr.Self.mUI.Show();

		TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 27 ) );		
		TLoginManager.Self.mUI.SetBackBtn( TIDBindMgr.Self.mUI.gameObject, "ToIDSelect" );	
	}
	
	//FB
	void FBBindEvent()
	{
		FacebookAndroid.login();
	}
	
	public void FBLoginSucessEvent()
	{
		string lData = string.Empty;
		
		#if UNITY_ANDROID
		lData = FacebookAndroid.getAccessToken();
		#endif
		
		FacebookFun.Self.SetAccessToken( lData );

		StartCoroutine( FBBind() );
	}
	
	public void FBLoginFailEvent(string error)
	{
		MInfoBox.Self.ShowMessage( "FB登入失敗", string.Empty, null );
	}	
	
	public IEnumerator FBBind()
	{
		yield return StartCoroutine( FacebookFun.Self.GetSelfInfo() );
		
		if(FacebookFun.Self.mSelfData.Uid == string.Empty || FacebookFun.Self.mSelfData.Uid == null)
		{
			MInfoBox.Self.ShowMessage( "無法取得FBUID", string.Empty, null );
			yield break;
		}
		
		if( mKind == 0 )
			yield return StartCoroutine( GIDMgr.GetSendBlindAcount ( FacebookFun.Self.mSelfData.Uid, FacebookFun.Self.mSelfData.Uid, "FB" ) );
		else
			yield return StartCoroutine( GIDMgr.GetSignUp( FacebookFun.Self.mSelfData.Uid, FacebookFun.Self.mSelfData.Uid, "FB" ) );
	}
}
