using UnityEngine;

public class MIDSetUI : MBaseUI
{
	private		TextMesh			mWordAcount;
	private		UIInput				mInPutAcount;
	
	private		TextMesh			mWordPass;
	private		UIInput				mInPutPass;
	
	private		TextMesh			mWordPassCheck;
	private		UIInput				mInPutPassCheck;
	
	private		float				mCursorBlinkTime= 0.0f;
	
	private		UIButtonMessage		mOkBtnEvent;
	private		UIButtonMessage		mCheckBtnEvent;
	
	private		GameObject			mCheckObj;
	
	string					mPath = "Account.xml";

	private		bool				mIsRemeberScerct;
	
	public void	Init()
	{
		mIsRemeberScerct = true;
		
		mInPutAcount = GBuild.GetBuildPrefab<UIInput>("Input/Input", "InputWordID");
		mInPutAcount.gameObject.GetComponent<BoxCollider>().center = new Vector3(172f,10,-10f);
		mInPutAcount.gameObject.GetComponent<BoxCollider>().size = new Vector3(330f,40,0f);
		
		
		mWordAcount = this.GetComponent<TextMesh>("Word_ID");
		TDynamicTextManager.Self.AddFont(mWordAcount);
		mInPutAcount.gameObject.AddChild( mWordAcount.gameObject );
		mWordAcount.anchor = TextAnchor.UpperLeft;
		mWordAcount.renderer.material.SetColor("_Color",Color.black);
		mWordAcount.transform.localPosition = new Vector3(11.24815f, 20.3888f , -9);
		
		this.AddChild ( mInPutAcount.gameObject);
		mInPutAcount.FindChild("Label").gameObject.LocalPostion(new Vector3(10000,10000,0));
		mInPutAcount.LocalPostion(new Vector3(-236.8797f,116.3018f,-0.9242859f));
		
		
		
		
		mInPutPass = GBuild.GetBuildPrefab<UIInput>("Input/Input", "InputWordPW");
		mInPutPass.gameObject.GetComponent<BoxCollider>().center = new Vector3(172f,10,-10f);
		mInPutPass.gameObject.GetComponent<BoxCollider>().size = new Vector3(330f,40,0f);
		mWordPass = this.GetComponent<TextMesh>("Word_PW");
		TDynamicTextManager.Self.AddFont(mWordPass);
		mInPutPass.gameObject.AddChild( mWordPass.gameObject );
		mWordPass.anchor = TextAnchor.UpperLeft;
		mWordPass.renderer.material.SetColor("_Color",Color.black);
		mWordPass.transform.localPosition = new Vector3(11.24815f, 20.3888f , -9);
		
		this.AddChild ( mInPutPass.gameObject);
		mInPutPass.FindChild("Label").gameObject.LocalPostion(new Vector3(10000,10000,0));
		mInPutPass.LocalPostion(new Vector3(-236.8797f,15.94496f,-0.9242859f));
		
		
		
		
		mInPutPassCheck = GBuild.GetBuildPrefab<UIInput>("Input/Input", "InputWordPW2");
		mInPutPassCheck.gameObject.GetComponent<BoxCollider>().center = new Vector3(172f,10,-10f);
		mInPutPassCheck.gameObject.GetComponent<BoxCollider>().size = new Vector3(330f,40,0f);
		mWordPassCheck = this.GetComponent<TextMesh>("Word_PW2");
		TDynamicTextManager.Self.AddFont(mWordPassCheck);
		mInPutPassCheck.gameObject.AddChild( mWordPassCheck.gameObject );
		mWordPassCheck.anchor = TextAnchor.UpperLeft;
		mWordPassCheck.renderer.material.SetColor("_Color",Color.black);
		mWordPassCheck.transform.localPosition = new Vector3(11.24815f, 20.3888f , -9);
		
		this.AddChild ( mInPutPassCheck.gameObject);
		mInPutPassCheck.FindChild("Label").gameObject.LocalPostion(new Vector3(10000,10000,0));
		mInPutPassCheck.LocalPostion(new Vector3(-236.8797f,-84.41132f,-0.9242859f));
		
		
		//登陆按钮点击事件
		mOkBtnEvent = this.AddComponent<UIButtonMessage>("SetBtn");
		mOkBtnEvent.target = this.gameObject;
		mOkBtnEvent.functionName = "OkBtnEvent";
		mOkBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		
		//checkBtn 文字
		UILabel aCheckLabel = this.GetComponent<UILabel>("CheckBtn/Word");
		aCheckLabel.text = TUITextManager.Self.GetUIText( 28);
		
		
		//checkBtn 按钮点击事件
		mCheckBtnEvent = this.AddComponent<UIButtonMessage>("CheckBtn");
		mCheckBtnEvent.target = this.gameObject;
		mCheckBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		mCheckBtnEvent.functionName = "CheckBtnEvent";
		
		//checkBtn 表示狀態
		mCheckObj = this.FindChild("CheckBtn/Check").gameObject;
		mCheckObj.SetActive(mIsRemeberScerct);
		
		//加文字
		TextMesh aWord = this.GetComponent<TextMesh>("Word_1");
		TDynamicTextManager.Self.AddFont(aWord); 
		aWord.text = TUITextManager.Self.GetUIText(200383)+":";
		
		aWord = this.GetComponent<TextMesh>("Word_2");
		TDynamicTextManager.Self.AddFont(aWord); 
		aWord.text = TUITextManager.Self.GetUIText(200384)+":";
		
		aWord = this.GetComponent<TextMesh>("Word_3");
		TDynamicTextManager.Self.AddFont(aWord); 
		aWord.text = TUITextManager.Self.GetUIText(200385)+":";
		
		aWord = this.GetComponent<TextMesh>("Word_Title");
		TDynamicTextManager.Self.AddFont(aWord); 
		aWord.text = TUITextManager.Self.GetUIText(200386).ToHtmlColor("#000000");
		
		aWord = this.GetComponent<TextMesh>("SetBtn/Word");
		TDynamicTextManager.Self.AddFont(aWord); 
		aWord.text = TUITextManager.Self.GetUIText(26);
		
		
		
	}
	
	
	
	
	private	void		Update()
	{
		if(mInPutAcount == null)
			return;
		
		mCursorBlinkTime += Time.deltaTime;
		if(mCursorBlinkTime > 0.5f)
		{
			mCursorBlinkTime--;
		}
		
		if(mInPutAcount.selected )
		{
			mInPutAcount.text = mInPutAcount.text.LimitStrLength(20);
			if(mCursorBlinkTime >= 0f)
			{
				mWordAcount.text = "<color=#000000ff>" + mInPutAcount.text  + "|</color>";
			}
			else
			{
				mWordAcount.text = "<color=#000000ff>" + mInPutAcount.text  + "</color>";
			}
		}
		else
			mWordAcount.text = "<color=#000000ff>" + mInPutAcount.text  + "</color>";
		
		
		if(mInPutPass.selected )
		{
			mInPutPass.text = mInPutPass.text.LimitStrLength(20);
			if(mCursorBlinkTime >= 0f)
			{
				mWordPass.text = "<color=#000000ff>" + new string('*', mInPutPass.text.Length) + "|</color>";
			}
			else
				mWordPass.text = "<color=#000000ff>" + new string('*', mInPutPass.text.Length) + "</color>";
		}
		else
			mWordPass.text = "<color=#000000ff>" + new string('*', mInPutPass.text.Length) + "</color>";
		
		
		if(mInPutPassCheck.selected )
		{
			mInPutPassCheck.text = mInPutPassCheck.text.LimitStrLength(20);
			if(mCursorBlinkTime >= 0f)
			{
				mWordPassCheck.text = "<color=#000000ff>" + new string('*', mInPutPassCheck.text.Length) + "|</color>";
			}
			else
			{
				mWordPassCheck.text = "<color=#000000ff>" + new string('*', mInPutPassCheck.text.Length) + "</color>";
			}
		}
		else
		{
			mWordPassCheck.text = "<color=#000000ff>" + new string('*', mInPutPassCheck.text.Length) + "</color>";
		}
	}
	
	private void CheckBtnEvent()
	{
		mIsRemeberScerct = !mIsRemeberScerct;
		mCheckObj.SetActive(mIsRemeberScerct);
		
		
	}
	
	public void	 Free()
	{
		Object.Destroy(this.gameObject);
	}
	
	
	
	private void IDSetToIDSelect()
	{
		UnShow();
		TLoginManager.Self.mUI.ReturnTitle(TLoginManager.Self.mUI.gameObject, "BindLoginBtnEvent");
	}
	
	private	void			OkBtnEvent()
	{
		
		if(mInPutPass.text != mInPutPassCheck.text)
			return;
		StartCoroutine(GIDMgr.GetSendBlindAcount(mInPutAcount.text,mInPutPass.text,"SN"));

	}
	
	public void IDSetToSeverList()
	{
		UnShow();
		TServerManager.Self.mUI.gameObject.SetActive(true);
		
		TLoginManager.Self.mUI.ReturnTitle(TServerManager.Self.mUI.gameObject, "IDSetToSeverSelect");
		
	}

	public void SeverListToIDSet()
	{
		Show();
		TLoginManager.Self.mUI.SetBackBtn(this.gameObject, "IDSetToIDSelect");
		TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(26));
	}
	
	private void IDSetToIDBind()
	{
		UnShow();
		TLoginManager.Self.mUI.ReturnTitle(TLoginManager.Self.mUI.gameObject, "FirstStartEvent");
	}
	
}
