using UnityEngine;

public class MIDSelectUI : MBaseUI
{
	private GameObject			mLocalSoldierObj;
	private GameObject			mOtherSoldierObj;
	
	private UIButtonMessage			mLocalAcountBtn;
	private UIButtonMessage			mOtherAcountBtn;
	
	private TextMesh			mLocalAcountWord;
	public void		Init()
	{
		mLocalAcountBtn = this.AddComponent<UIButtonMessage>("MainFrame");
		mLocalAcountBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mLocalAcountBtn.target = this.gameObject;
		mLocalAcountBtn.functionName = "LocalAcountBtnEvent";
		BoxCollider aCollider = mLocalAcountBtn.AddComponent<BoxCollider>();
		aCollider.size = new Vector3(600,110,0);
		aCollider.center = new Vector3(300,0,-20);
		
		mOtherAcountBtn = this.AddComponent<UIButtonMessage>("Frame/Frame");
		mOtherAcountBtn.trigger = UIButtonMessage.Trigger.OnClick;
		mOtherAcountBtn.target = this.gameObject;
		mOtherAcountBtn.functionName = "OtherAcountBtnEvent";
		
	
		mLocalAcountWord = this.GetComponent<TextMesh>("MainFrame/Btn/Word");
		TDynamicTextManager.Self.AddFont(mLocalAcountWord);
		mLocalAcountWord.text = TUITextManager.Self.GetUIText(200378);
		
		TextMesh aWord = this.GetComponent<TextMesh>("MainFrame/Word_1");
		TDynamicTextManager.Self.AddFont(aWord);
		aWord.text = TUITextManager.Self.GetUIText(200376).ToHtmlColor("#FFFF99");
		
		TextMesh aWord_2 = this.GetComponent<TextMesh>("MainFrame/Word_2");
		TDynamicTextManager.Self.AddFont(aWord_2);
		aWord_2.text = TUITextManager.Self.GetUIText(200377).ToHtmlColor("#66FFff");
		
		TextMesh aWord_3 = this.GetComponent<TextMesh>("Frame/Frame/Btn/Word");
		TDynamicTextManager.Self.AddFont(aWord_3);
		aWord_3.text = TUITextManager.Self.GetUIText(200382);
		
		TextMesh aWord_4 = this.GetComponent<TextMesh>("Frame/Frame/Word_1");
		TDynamicTextManager.Self.AddFont(aWord_4);
		aWord_4.text = TUITextManager.Self.GetUIText(200380).ToHtmlColor("#FFFF99");
		
		TextMesh aWord_5 = this.GetComponent<TextMesh>("Frame/Frame/Word_2");
		TDynamicTextManager.Self.AddFont(aWord_5);
		aWord_5.text = TUITextManager.Self.GetUIText(200381).ToHtmlColor("#66FF00");
	
		TIDSetData aData = GIDMgr.GetData();
		
		if( aData.LocalAcount != null && aData.LocalAcount != string.Empty )
		{
			aWord.text = aData.LocalAcount.ToHtmlColor("#FFFF99");
			mLocalAcountWord.text = TUITextManager.Self.GetUIText(29);
		}

		GameObject aMonster = new GameObject("Soldier");
		mLocalAcountBtn.AddChild(aMonster);
		
		aMonster.LocalScale( new Vector3(0.9f,0.9f,1f));
		aMonster.LocalPostion( new Vector3(69.84891f,  -16.50348f ,0f));
		
		MGameSys.Self.StartCoroutine(TSoldierPicManager.Self.SetMonterPic(aMonster,1));

		
		//加入註冊帳號
		for(int i=0;i<aData.AccountAy.Length;++i)
		{
			if(aData.AccountAy[i] == string.Empty || 
				aData.AccountAy[i] == null )
				continue;
			
			MItem aItem = GBuild.BuildGameObject(mLocalAcountBtn.gameObject).AddComponent<MItem>();
			
			aItem.mIdx = i;
			UIButtonMessage aMsgBtn = aItem.GetComponent<UIButtonMessage>();
			aMsgBtn.functionName = "SignUpEvent";
		}
		
		
		
	}
	
	public void	 Free()
	{
		Object.Destroy(this.gameObject);
	}
	
	
	private void LocalAcountBtnEvent()
	{
		TLoginManager.Self.mUI.ReturnTitle(this.gameObject, "ToIDSet");
		
		UnShow();
	}
	
	private void OtherAcountBtnEvent()
	{
		
		TLoginManager.Self.mUI.ReturnTitle(this.gameObject, "ToBind");
		UnShow();
		
	}
	
	private void ToBind()
	{
		TLoginManager.Self.mUI.mNowUI = TIDBindMgr.Self.mUI;
		TIDBindMgr.Self.mUI.SetKind(1);
		TIDBindMgr.Self.mUI.Show();
		
		TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(27));
		TLoginManager.Self.mUI.SetBackBtn(TIDBindMgr.Self.mUI.gameObject,"ToIDSelect");
		
	}
	
	private void ToIDInput()
	{
		TLoginManager.Self.mUI.mNowUI = TIDInputManager.Self.mUI;
		TIDInputManager.Self.mUI.Show();
		
		TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(27));
		TLoginManager.Self.mUI.SetBackBtn(TIDInputManager.Self.mUI.gameObject,"IDInputToIDSelect");
		
	}
	
	private void ToIDSet()
	{
		TLoginManager.Self.mUI.mNowUI = TIDSetManager.Self.mUI;
		TIDSetManager.Self.mUI.Show();
		
		TLoginManager.Self.mUI.ShowTitle(TUITextManager.Self.GetUIText(26));
		TLoginManager.Self.mUI.SetBackBtn(TIDSetManager.Self.mUI.gameObject,"IDSetToIDSelect");

		
	}
	
	private void SignUpEvent(GameObject iObj)
	{
		int aIdx = iObj.GetComponent<MItem>().mIdx;
		GIDMgr.AlreadySignUp(aIdx);
	}
	
	
}
