/*
 * Login screen with account and password fields, a remember toggle, and buttons for logging in or
 * switching to server selection. Init builds both input fields from a prefab, moves the screen's
 * own text meshes into them as the visible text, and wires each button to a method on this object
 * by name. Update then redraws those text meshes every frame from the inputs' text, masking the
 * password and blinking a cursor on the focused field. The navigation methods hide this screen and
 * hand the title bar and back button to the next screen.
 */
using UnityEngine;


public class MIDInputUI : MBaseUI 
{
	//帳號
	TextMesh mWordAcount;
	UIInput mInPutAcount;
	
	//密碼
	TextMesh mWordPass;
	UIInput mInPutPass;
	
	/// <summary>
	/// Blink timer kept roughly within (-0.5, 0.5]; the cursor is drawn while it is at or above
	/// zero.
	/// </summary>
	float 	mCursorBlinkTime;
	UIButtonMessage mCheckBtnEvent;
	
	UIButtonMessage mLocalBtnEvent;
	UIButtonMessage mLoginBtnEvent;
	
	GameObject mCheckObj;
	
	/// <summary>
	/// Remember toggle state, set to true in Init and flipped by CheckBtnEvent; the check mark's
	/// visibility mirrors it.
	/// </summary>
	bool mIsRemeberScerct;
	string mPath = "Player.xml";
	
	public void Init()
	{
		mIsRemeberScerct = true;
		
		//帳號
		mInPutAcount =  GBuild.GetBuildPrefab< UIInput >( "Input/Input","InputWordID" );
		
		// The collider sets the clickable area of the field, 330 by 40 centred at (172, 10).
		mInPutAcount.gameObject.GetComponent< BoxCollider >().center = new Vector3( 172, 10, -10 );
		mInPutAcount.gameObject.GetComponent< BoxCollider >().size = new Vector3( 330, 40, 0 );


		// The screen's own Word_ID text mesh is reparented into the input and serves as its
		// display, because the input's built-in Label is pushed out of view below.
		mWordAcount = this.GetComponent< TextMesh >( "Word_ID" );
		TDynamicTextManager.Self.AddFont( mWordAcount );
		
		mInPutAcount.gameObject.AddChild( mWordAcount.gameObject );
		mWordAcount.anchor = TextAnchor.UpperLeft;
		mWordAcount.renderer.material.SetColor( "_Color", Color.black );
		
		mWordAcount.transform.localPosition = new Vector3( 11.24815f, 20.3888f, -9 );
		
		this.AddChild( mInPutAcount.gameObject );
		// Moving the built-in Label to (10000, 10000) keeps it out of sight, so only the text mesh
		// drawn in Update is seen.
		mInPutAcount.FindChild("Label").gameObject.LocalPostion( new Vector3( 10000, 10000, 0 ) );
		mInPutAcount.LocalPostion( new Vector3( -236.8797f, 116.3018f, -0.9242859f ) );
		
		//密碼
		mInPutPass =  GBuild.GetBuildPrefab< UIInput >( "Input/Input","InputWordPW" );
		
		// The password field is built the same way and placed about 100 units lower, at y 15.94.
		mInPutPass.gameObject.GetComponent< BoxCollider >().center = new Vector3( 172, 10, -10 );
		mInPutPass.gameObject.GetComponent< BoxCollider >().size = new Vector3( 330, 40, 0 );


		mWordPass = this.GetComponent< TextMesh >( "Word_PW" );
		TDynamicTextManager.Self.AddFont( mWordPass );
		
		mInPutPass.gameObject.AddChild( mWordPass.gameObject );
		mWordPass.anchor = TextAnchor.UpperLeft;
		mWordPass.renderer.material.SetColor( "_Color", Color.black );
		
		mWordPass.transform.localPosition = new Vector3( 11.24815f, 20.3888f, -9 );

		this.AddChild( mInPutPass.gameObject );
		mInPutPass.FindChild("Label").gameObject.LocalPostion( new Vector3( 10000, 10000, 0 ) );
		mInPutPass.LocalPostion( new Vector3( -236.8797f, 15.94496f, -0.9242859f ) );

		
		//Word_1-----------------
		TextMesh lWordAcount = this.GetComponent< TextMesh >( "Word_1" );
		TDynamicTextManager.Self.AddFont( lWordAcount );
		lWordAcount.text = TUITextManager.Self.GetUIText( 200383 )+":";
		
		
		//Word_2-----------------
		TextMesh lWordPass = this.GetComponent< TextMesh >( "Word_2" );
		TDynamicTextManager.Self.AddFont( lWordPass );
		lWordPass.text = TUITextManager.Self.GetUIText( 200384 )+":";
		
		//Word_Title-----------------
		TextMesh lTitle = this.GetComponent< TextMesh >( "Word_Title" );
		TDynamicTextManager.Self.AddFont( lTitle );
		lTitle.text = TUITextManager.Self.GetUIText( 200386 ).ToHtmlColor("#000000");	
		
		//CheckBtn-----------------
		UILabel lCheckBtnWord = this.GetComponent< UILabel >( "CheckBtn/Word" );
		lCheckBtnWord.text = TUITextManager.Self.GetUIText( 28 );	
		
		// UIButtonMessage calls the method named in functionName on the target, so renaming
		// CheckBtnEvent, LocalBtnEvent or LoginBtnEvent breaks these buttons without a compile
		// error.
		mCheckBtnEvent  = this.AddComponent< UIButtonMessage >( "CheckBtn" );
		mCheckBtnEvent.target = this.gameObject;
		mCheckBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mCheckBtnEvent.functionName = "CheckBtnEvent";
		
		mCheckObj = this.FindChild("CheckBtn/Check").gameObject;
		mCheckObj.SetActive( mIsRemeberScerct );
		
		//IDBtn-----------------
		mLocalBtnEvent  = this.AddComponent< UIButtonMessage >( "IDBtn" );
		mLocalBtnEvent.target = this.gameObject;
		mLocalBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mLocalBtnEvent.functionName = "LocalBtnEvent";
		
		TextMesh lLocalBtn = this.GetComponent< TextMesh >( "IDBtn/Word" );
		TDynamicTextManager.Self.AddFont( lLocalBtn );
		lLocalBtn.text = TUITextManager.Self.GetUIText( 200376 );	

		//LogginBtn-----------------
		mLoginBtnEvent = this.AddComponent< UIButtonMessage >( "LogginBtn" );
		mLoginBtnEvent.target = this.gameObject;
		mLoginBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mLoginBtnEvent.functionName = "LoginBtnEvent";	
		
		TextMesh lLoginBtn = this.GetComponent< TextMesh >( "LogginBtn/Word" );
		TDynamicTextManager.Self.AddFont( lLoginBtn );
		lLoginBtn.text = TUITextManager.Self.GetUIText( 200386 );	
	}
	
	void Update()
	{
		// Init creates the account input just before the password input, so this single check
		// covers both until Init has run.
		if( mInPutAcount == null ) return;
		
		mCursorBlinkTime += Time.deltaTime;
        // Subtracting a whole second once past 0.5 gives a one-second cycle. For example, the
        // timer rises from 0.0 to 0.51, drops to -0.49, and climbs back to 0 after about half a
        // second, so the cursor is on for about half the cycle and off for the other half.
        if( mCursorBlinkTime > 0.5f )   mCursorBlinkTime--;

        if ( mInPutAcount.selected ) 
		{
			// While the field is focused, its text is passed through LimitStrLength(20) and
			// written back every frame before it is drawn.
			mInPutAcount.text = mInPutAcount.text.LimitStrLength(20);
			if ( mCursorBlinkTime >= 0.0f )
				mWordAcount.text = "<color=#000000ff>" + mInPutAcount.text + "|" + "</color>";
			else
				mWordAcount.text = "<color=#000000ff>" + mInPutAcount.text + "</color>";
		}
        else
            mWordAcount.text = "<color=#000000ff>" + mInPutAcount.text + "</color>";
			
        if ( mInPutPass.selected ) 
		{
			mInPutPass.text = mInPutPass.text.LimitStrLength(20);
			if ( mCursorBlinkTime >= 0.0f )
				mWordPass.text = "<color=#000000ff>" + new string( '*', mInPutPass.text.Length ) + "|" + "</color>";
			else
				mWordPass.text = "<color=#000000ff>" + new string( '*', mInPutPass.text.Length ) + "</color>";
		}
        else
            mWordPass.text = "<color=#000000ff>" + new string( '*', mInPutPass.text.Length ) + "</color>";	
	}
	
	public void Free()
	{
		// Destroys the whole screen object, not just this component.
		MonoBehaviour.Destroy(this.gameObject);
	}

	public override void Show()
	{
		base.Show();
	}
	
	/////////////////////////////////
	///  Event  ///
	/////////////////////////////////
	void IDInputToIDSelect()
	{
		UnShow();
		TLoginManager.Self.mUI.ReturnTitle( TLoginManager.Self.mUI.gameObject, "BindLoginBtnEvent" );
		
	}
	
	//換區登入
	void LocalBtnEvent()
	{
		this.IDInputToSeverSelect();
	}
	
	//本區登入
	void LoginBtnEvent()
	{
		// Passes the current account and password text, with "SN", to GIDMgr.GetSignUp, run as a
		// coroutine on this object.
		StartCoroutine( GIDMgr.GetSignUp( mInPutAcount.text, mInPutPass.text, "SN" ) );
	}	
	
	public void IDInputToSeverSelect()
	{
		UnShow();
		// The server screen is activated before the title bar is pointed at it.
		TServerManager.Self.mUI.gameObject.SetActive( true );
		TLoginManager.Self.mUI.ReturnTitle( TServerManager.Self.mUI.gameObject, "IDInputToSeverSelect" );
	}
	
	void SeverSelectToIDInput()
	{
		Show();
			
		// The back button is set to call IDInputToIDSelect on this object by name; that method
		// hides this screen and rebinds the title to the login manager's own UI.
		TLoginManager.Self.mUI.SetBackBtn( this.gameObject, "IDInputToIDSelect" );
		TLoginManager.Self.mUI.ShowTitle( TUITextManager.Self.GetUIText( 27 ) );
	}
	
	
	void CheckBtnEvent()
	{		
		mIsRemeberScerct = !mIsRemeberScerct;
		mCheckObj.SetActive( mIsRemeberScerct );
	}
	
		
	void IDInputToIDBind()
	{
		UnShow();
		// The title is handed to the ID bind screen before that screen is activated, the reverse
		// of the order used in IDInputToSeverSelect.
		TLoginManager.Self.mUI.ReturnTitle( TIDBindMgr.Self.mUI.gameObject, "IDInputToIDBind" );
		TIDBindMgr.Self.mUI.gameObject.SetActive( true );
	}
}
