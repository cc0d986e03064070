using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using System.Text;

public class MStoreUI : MBaseUI
{
	private GameObject mNumFrame;
	private UILabel mBounsNum;

	private UIButtonMessage mJewelBtnEvent;

	private UIButtonMessage mSecretBtnEvent;

	private UIButtonMessage mAwardBtnEvent;
	private UIButtonMessage mVTCBtnEvent;
	private UIDraggablePanel mDragPanel;
	private UIButtonMessage[] mPointCardEventAy;
	public static int mMaxPointKindCount = 0;
	private TextMesh[] mTitleTextAy;
	public static PointKind mCardKind;
	public static MPointCard[] mPointCardAy;
	
	private UIButtonMessage mPointExplainEvent;

	private int mCount = 0;

	private bool mIsFromWebStore;
	
	public void Init()
	{


		mCount = 0;
		mDragPanel = this.GetComponent<UIDraggablePanel>("Frame");
		mDragPanel.enabled = true;


		UIButtonMessage wVIP = this.AddComponent<UIButtonMessage>("Frame/Frame_VIP");
		wVIP.trigger = UIButtonMessage.Trigger.OnClick;
		wVIP.target = gameObject;
		wVIP.functionName = "VIPBtnEvent";
		wVIP.GetComponent<BoxCollider>().size = new Vector3(650, 130, 1);
		wVIP.LocalPostion(new Vector3(0f, -309.1808f, 0f));

		
		this.mJewelBtnEvent = this.AddComponent<UIButtonMessage>("Frame/Frame_2");
		this.mJewelBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		this.mJewelBtnEvent.target = gameObject;
		this.mJewelBtnEvent.functionName = "JewelBtnEvent";
		this.mJewelBtnEvent.GetComponent<BoxCollider>().size = new Vector3(650, 130, 1);
		this.mJewelBtnEvent.LocalPostion(new Vector3(0f, -439.1808f, 0f));




		
		if (GManData.mIsStoredValue)
		{ 
			if (DefineCenter.sDefineKind != eDefineKind.Puzle_Android_HKMyCard 
				&& DefineCenter.sDefineKind != eDefineKind.Puzle_Android_TWMyCard
				&& DefineCenter.sDefineKind != eDefineKind.Puzle_Android_HKMyCardFull)
			{
				this.mCount++;
				this.mJewelBtnEvent.gameObject.SetActive(true);
			}
			else
			{
				this.mJewelBtnEvent.gameObject.SetActive(false);
			}
		}
		else
		{
			this.mJewelBtnEvent.gameObject.SetActive(false);
		}
		
		this.mAwardBtnEvent = this.AddComponent<UIButtonMessage>("Frame/Frame_1");
		this.mAwardBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		this.mAwardBtnEvent.target = gameObject;
		this.mAwardBtnEvent.functionName = "AwardBtnEvent";
		this.mAwardBtnEvent.GetComponent<BoxCollider>().size = new Vector3(650, 130, 1);
		this.mAwardBtnEvent.LocalPostion(new Vector3(0f, -439.1808f - this.mCount * 130, 0f));		
		
		this.mSecretBtnEvent = this.AddComponent<UIButtonMessage>("Frame/Frame_3");
		this.mSecretBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
		this.mSecretBtnEvent.target = gameObject;
		this.mSecretBtnEvent.functionName = "SecretBtnEvent";
		this.mSecretBtnEvent.GetComponent<BoxCollider>().size = new Vector3(650, 130, 1);
		this.mSecretBtnEvent.LocalPostion(new Vector3(0f, -569.1808f - this.mCount * 130, 0f));

		
		if(TFileWeb.Self.IsOpen(0))
		{
			mCount++;
			this.mVTCBtnEvent = GBuild.BuildGameObject(mAwardBtnEvent.gameObject).GetComponent<UIButtonMessage>();
			
			var iSprite = this.GetComponent<UISprite>(mVTCBtnEvent,"Pic_1/Pic");
			iSprite.spriteName = "Box_1_2";
			this.mVTCBtnEvent.gameObject.name = "Frame_4";
				
			mDragPanel.AddChild(this.mVTCBtnEvent.gameObject);
			this.mVTCBtnEvent.LocalScale(Vector3.one);
			this.mVTCBtnEvent.LocalPostion(new Vector3(0f, -569.1808f - (mCount) * 130f, 0f));
			this.mVTCBtnEvent.trigger = UIButtonMessage.Trigger.OnClick;
			this.mVTCBtnEvent.target = this.gameObject;
			this.mVTCBtnEvent.functionName = "VTCEvent";
			
			var _Titletext = this.GetComponent<TextMesh>("Frame/Frame_4/Word_TitleName");
			TDynamicTextManager.Self.AddFont(_Titletext);
			_Titletext.text = TUITextManager.Self.GetUIText(200325).ToHtmlColor("#ffff99");
			
			mDragPanel.enabled = true;
		}

		var t_PointWebData = TFileWeb.Self.mDataAy;
		if (t_PointWebData.Length >= 5 && TFileWeb.Self.IsOpen(4) && CSystem.IsMyCard)
		{
			mCount++;
			this.mPointExplainEvent = GBuild.BuildGameObject(mAwardBtnEvent.gameObject).GetComponent<UIButtonMessage>();
			
			var iSprite = this.GetComponent<UISprite>(mPointExplainEvent,"Pic_1/Pic");
			iSprite.spriteName = "ThingPic_0018";
			this.mPointExplainEvent.gameObject.name = "Frame_5";
				
			mDragPanel.AddChild(this.mPointExplainEvent.gameObject);
			this.mPointExplainEvent.LocalScale(Vector3.one);
			this.mPointExplainEvent.LocalPostion(new Vector3(0f, -569.1808f - (mCount ) * 130f, 0f));
			this.mPointExplainEvent.trigger = UIButtonMessage.Trigger.OnClick;
			this.mPointExplainEvent.target = this.gameObject;
			this.mPointExplainEvent.functionName = "PointExplainEvent";
			
			var _Titletext = this.GetComponent<TextMesh>("Frame/Frame_5/Word_TitleName");
			TDynamicTextManager.Self.AddFont(_Titletext);
			_Titletext.text = TUITextManager.Self.GetUIText(200440).ToHtmlColor("#ffff99");
			
			mDragPanel.enabled = true;
		}


		
		mNumFrame = GBuild.BuildGameObject(TMainUIManger.Self.mUI.FindChild("MainUi_Down/FightBtn/NumFrame").gameObject);
		mBounsNum = GBuild.BuildGameObject(TMainUIManger.Self.mUI.FindChild("MainUi_Down/FightBtn/Word_1").gameObject).GetComponent<UILabel>();
		mAwardBtnEvent.AddChild(this.mNumFrame);
		mNumFrame.LocalScale(new Vector3(35f,35f,1f));
		mNumFrame.LocalPostion(new Vector3(271.3005f,-0.2345886f,-156.2931f));

		mAwardBtnEvent.AddChild(mBounsNum.gameObject);
		mBounsNum.LocalScale(new Vector3(30f,30f,1f));
		mBounsNum.LocalPostion(new Vector3(252.2768f,0.3984985f,-173.6395f));
		
		var _text = this.GetComponent<TextMesh>("Frame/Frame_1/Word_TitleName");
		_text.text = TUITextManager.Self.GetUIText(200148).ToHtmlColor("#FFFF99") ;
		TDynamicTextManager.Self.AddFont(_text);
		
		_text = this.GetComponent<TextMesh>("Frame/Frame_2/Word_TitleName");
		_text.text =TUITextManager.Self.GetUIText(200149).ToHtmlColor("#FFFF99");
		TDynamicTextManager.Self.AddFont(_text);
		
		_text = this.GetComponent<TextMesh>("Frame/Frame_3/Word_TitleName");
		_text.text = TUITextManager.Self.GetUIText(200150).ToHtmlColor("#FFFF99");
		TDynamicTextManager.Self.AddFont(_text);

		_text = this.GetComponent<TextMesh>("Frame/Frame_3/Word_Buy");
		_text.text = TUITextManager.Self.GetUIText(200151).ToHtmlColor("#66FFFF");
		TDynamicTextManager.Self.AddFont(_text);
		
		_text = this.GetComponent<TextMesh>("Frame/Frame_VIP/Btn/Word");
		_text.text = TUITextManager.Self.GetUIText(200314).ToHtmlColor("#FFFFFF");
		TDynamicTextManager.Self.AddFont(_text);

		if(DefineCenter.sDefineKind != eDefineKind.Puzle_Android_TWMyCardEast)
		{
			this.buildCashStore();
		}


	}
	
	public void Free()
	{
		Destroy(this.gameObject);
	}

	public void ToStore()
	{
		this.UpdateAccuDia();

		var _count = this.BonusCount();
		if(_count == 0)
		{
			this.mNumFrame.SetActive(false);
			this.mBounsNum.gameObject.SetActive(false);
		}
		else
		{
			this.mNumFrame.SetActive(true);
			this.mBounsNum.gameObject.SetActive(true);
			
			mBounsNum.text = _count.ToString();
		}

		TMainUIManger.Self.mUI.mNowUI = this;
		this.Show();

		TMainUIManger.Self.BackBtn("StoreToLobby", gameObject, TUITextManager.Self.GetUIText(10004));
			
	}
	

	private void ShowBounsCount()
	{
	}

	private void VTCEvent() 
	{
		GEtcetraMgr.OpenWeb(TFileWeb.Self.GetWebUrl(0));
	}

	private void PointExplainEvent()
	{
		GEtcetraMgr.OpenWeb(TFileWeb.Self.GetWebUrl(4));
	}
	
	public void StoreToLobby()
	{	
		MyFlurry.logEvent(DefineCenter.sProductName + "商城關閉!", true);
		TMainUIManger.Self.mUI.ToLobby();
	}
	
	public void VIPBtnEvent(GameObject iObj)
	{
		TVIPInfoManager.Self.mUI.gameObject.SetActive(true);
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TVIPInfoManager.Self.mUI.gameObject, "StoreToVipInfo");
	}
	
	public void AwardBtnEvent()
	{
		UnShow();
		TMainUIManger.Self.mUI.GiftBtnEvent();
	}

	public void JewelBtnEvent()
	{

		if (CSystem.cUseGoogleIAB)
		{
			MGameSys.DoStartCoroutine(ToJewelStoreCoroutine_Android());
		}
		else if(DefineCenter.sDefineKind == eDefineKind.Puzle_Android_TWMyCardEast)
		{
			mIsFromWebStore = true;
            
            #if UNITY_ANDROID
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
			jo.Call("StartBilling", "YOUR_BILLING_APP_ID", 
                                "YOUR_BILLING_TEST_USER_ID", 
                                "server01",
                                "PuzzleDebug");  

			int _flow =  (int)(GManData.mPlayer.ManID%100);
			int _id =GManData.mDBID;
			string extendInfo = "{'gametype':"+3+",'serverno':" + _flow + ",'flow':" + _id + "}";
			
			jo.Call("StartBilling", "YOUR_BILLING_APP_ID", GManData.mPlayer.ManID.ToString(),
          	WWW.EscapeURL(extendInfo,Encoding.UTF8),"PuzzleMyCardEast");  
			}
            }
            #endif
		}
		else
		{
			this.UnShow();
		}



	}
	
	public void GetProudectData()
	{
		TJewelStoreManager.Self.mUI.Init();

		TJewelStoreManager.Self.mUI.gameObject.SetActive(true);
		this.UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TJewelStoreManager.Self.mUI.gameObject, "StoreToJewelStore");


	}
	
	public void SecretBtnEvent()
	{
		TSecretStoreManager.Self.mUI.gameObject.SetActive(true);
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TSecretStoreManager.Self.mUI.gameObject, "StoreToSecretStore");
	}
	
	public void UpdateAccuDia()
	{
		var _xSprite = this.GetComponent<UISprite>("Frame/Frame_VIP/VipNum_1");
		_xSprite.enabled = false;
		var _ySprite = this.GetComponent<UISprite>("Frame/Frame_VIP/VipNum_2");

		this.GetComponent<BoxCollider>("Frame/Frame_VIP/Btn").enabled = false;


		var _num = this.GetComponent<TextMesh>("Frame/Frame_VIP/Word_Num");
		TDynamicTextManager.Self.AddFont(_num);

		uint _AddDia = GManData.mPlayer.KeepData.AddDia;
		if(_AddDia >= 0 && _AddDia < 60)
		{
			_ySprite.spriteName = "SpeedNum_0001";
			_num.text = (_AddDia.ToString() + "/60").ToHtmlColor("#000000"); 
		}
		else if (_AddDia >= 60 && _AddDia < 500)
		{
			_ySprite.spriteName = "SpeedNum_0002";
			_num.text = (_AddDia.ToString() + "/500").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 500 && _AddDia < 1000)
		{
			_ySprite.spriteName = "SpeedNum_0003";
			_num.text = (_AddDia.ToString() + "/1K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 1000 && _AddDia < 2000)
		{
			_ySprite.spriteName = "SpeedNum_0004";
			_num.text = (_AddDia.ToString() + "/2K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 2000 && _AddDia < 5000)
		{
			_ySprite.spriteName = "SpeedNum_0005";
			_num.text = (_AddDia.ToString() + "/5K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 5000 && _AddDia < 10000)
		{
			_ySprite.spriteName = "SpeedNum_0006";
			_num.text = (_AddDia.ToString() + "/10K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 10000 && _AddDia < 20000)
		{
			_ySprite.spriteName = "SpeedNum_0007";
			_num.text = (_AddDia.ToString() + "/20K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 20000 && _AddDia < 50000)
		{
			_ySprite.spriteName = "SpeedNum_0008";
			_num.text = (_AddDia.ToString() + "/50K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 50000 && _AddDia < 100000)
		{
			_ySprite.spriteName = "SpeedNum_0009";
			_num.text = (_AddDia.ToString() + "/100K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 100000 && _AddDia < 500000)
		{
			_ySprite.spriteName = "SpeedNum_0010";
			_num.text = (_AddDia.ToString() + "/500K").ToHtmlColor("#000000"); 
		}
		else if(_AddDia >= 500000)
		{
			_xSprite.spriteName = "SpeedNum_0002";
			_xSprite.enabled = true;
			_ySprite.spriteName = "SpeedNum_0001";
			_num.text = (_AddDia.ToString() + "/500K").ToHtmlColor("#000000"); 
		}


	}
	
	/// <summary>
	/// 計算獎勵項目數量
	/// </summary>
	/// <returns>
	/// The bonus count.
	/// </returns>
	private int BonusCount()
	{
		var _bounsNum = 0;
		var _cound = TFileBonus.Self.mData.Count - 3;
		for(var i = 0; i < _cound ; i++)
		{
			var _item = TFileBonus.Self.mData.Items(i);
			var _level = MAwardUI.GetBonusLevel(_item);
			if(_level < 0)
				continue;

			switch(_item.RKind)
			{
			case (int)TFileBonusPrizeDataC.eKind.Register:
				if(GManData.mPlayer.ADay >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Play:
				if(GManData.mPlayer.CDay >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Level:
				if(GManData.mPlayer.LV >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Accu:
				if(GManData.mPlayer.KeepData.AddDia >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Stage:
				if(GManData.mPlayer.NFID > _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.VIP:
				if(GManData.mPlayer.KeepData.VIP >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.PluginElephant:
				if(GManData.mPlayer.NowFNum >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Elephant:
				if(GManData.mPlayer.NowFNum >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Level7TimeAward:
				
				continue;
			case (int)TFileBonusPrizeDataC.eKind.Reputation:
				if((long)GManData.mPlayer.Reputation >= _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.NPID:
				if(GManData.mPlayer.NPID > _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.SPID:
				if(GManData.mPlayer.SPID > _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			case (int)TFileBonusPrizeDataC.eKind.HPID:
				if(GManData.mPlayer.HPID > _item.ItemAy[_level].RValue)
				{
					_bounsNum++;
				}
				continue;
			}
		}
		return _bounsNum;
	}
	
	private void CheckSwitchStore()
	{
		if(GManData.mIsStoredValue)
		{
			if ( CSystem.AndroidCash == eStoreVersion.AndroidHK || CSystem.AndroidCash == eStoreVersion.AndroidTW)
			{
				this.mJewelBtnEvent.gameObject.SetActive(false);
				this.mSecretBtnEvent.LocalPostion(new Vector3(0f, -439.1808f, 0f));
				this.mAwardBtnEvent.LocalPostion(new Vector3(0f, -569.1808f, 0f));
				if (TFileWeb.Self.IsOpen(0))
				{
					this.mVTCBtnEvent.LocalPostion(new Vector3(0f, -699.1808f, 0f));
					for (var i = 0;i < mMaxPointKindCount ; i ++)
					{
						this.mPointCardEventAy[i].LocalPostion(new Vector3(0f, -699.1808f - 130*(i + 1), 0f));
						this.mPointCardEventAy[i].gameObject.SetActive(true);
					}

				}
				else
				{
					for (var i = 0;i < mMaxPointKindCount ; i ++)
					{
						this.mPointCardEventAy[i].LocalPostion(new Vector3(0f, -569.1808f - 130*(i + 1), 0f));
						this.mPointCardEventAy[i].gameObject.SetActive(true);
					}

				}
			}
			else if(CSystem.AndroidCash == eStoreVersion.AndroidDebug)
			{
				this.mJewelBtnEvent.gameObject.SetActive(true);
				this.mSecretBtnEvent.LocalPostion(new Vector3(0f, -569.1808f, 0f));
				this.mAwardBtnEvent.LocalPostion(new Vector3(0f, -699.1808f, 0f));
				if (TFileWeb.Self.IsOpen(0))
				{
					for (var i = 0;i < mMaxPointKindCount ; i ++)
					{
						this.mPointCardEventAy[i].LocalPostion(new Vector3(0f, -829.1808f - 130*(i + 1), 0f));
						this.mPointCardEventAy[i].gameObject.SetActive(true);
					}
				}
				else
				{
					for (var i = 0;i < mMaxPointKindCount ; i ++)
					{
						this.mPointCardEventAy[i].LocalPostion(new Vector3(0f, -699.1808f - 130*(i + 1), 0f));
						this.mPointCardEventAy[i].gameObject.SetActive(true);
					}
				}
			}
            else if (CSystem.AndroidCash == eStoreVersion.AndroidGoogle)
            {
                this.mJewelBtnEvent.gameObject.SetActive(true);
                this.mSecretBtnEvent.LocalPostion(new Vector3(0f, -569.1808f, 0f));
                this.mAwardBtnEvent.LocalPostion(new Vector3(0f, -699.1808f, 0f));

            }
			else
			{

				this.mJewelBtnEvent.gameObject.SetActive(false);
				this.mSecretBtnEvent.LocalPostion(new Vector3(0f, -439.1808f, 0f));
				this.mAwardBtnEvent.LocalPostion(new Vector3(0f, -569.1808f, 0f));
				if (TFileWeb.Self.IsOpen(0))
				{
					this.mVTCBtnEvent.LocalPostion(new Vector3(0f, -699.1808f, 0f));
				}
			}
		}
		else
		{
			this.mSecretBtnEvent.LocalPostion(new Vector3(0f, -439.1808f, 0f));
			this.mAwardBtnEvent.LocalPostion(new Vector3(0f, -569.1808f, 0f));
			this.mJewelBtnEvent.gameObject.SetActive(false);
			if (TFileWeb.Self.IsOpen(0))
			{
				this.mVTCBtnEvent.LocalPostion(new Vector3(0f, -699.1808f, 0f));

			}
            if (CSystem.AndroidCash == eStoreVersion.AndroidGoogle || CSystem.AndroidCash == eStoreVersion.AndroidNone)
                return;
			for (var i = 0;i < mMaxPointKindCount ; i ++)
			{
				this.mPointCardEventAy[i].gameObject.SetActive(false);
			}
		}
	}

	private void buildCashStore()
	{
		if ( CSystem.AndroidCash == eStoreVersion.AndroidDebug )
		{
			mMaxPointKindCount = 3;
		}
		else if ( CSystem.AndroidCash == eStoreVersion.AndroidTW )
		{
			mMaxPointKindCount = 1;
		}
		else if ( CSystem.AndroidCash == eStoreVersion.AndroidHK )
		{
			mMaxPointKindCount = 3;
		}
		else
		{
			return;
		}
		mCount ++;
		mPointCardEventAy = new UIButtonMessage[mMaxPointKindCount];
		mTitleTextAy = new TextMesh[mMaxPointKindCount];
		mPointCardAy = new MPointCard[mMaxPointKindCount];
		for (var i = 0;i < mMaxPointKindCount ; i ++)
		{
			mPointCardEventAy[i] = GBuild.BuildGameObject(mJewelBtnEvent.gameObject).GetComponent<UIButtonMessage>();
			mPointCardEventAy[i].transform.parent = this.mDragPanel.transform;
			mPointCardEventAy[i].LocalScale(Vector3.one);
			mPointCardEventAy[i].trigger = UIButtonMessage.Trigger.OnClick;
			mPointCardEventAy[i].target = this.gameObject;
			mPointCardEventAy[i].functionName = "PointCardEvent";
			mPointCardAy[i] = mPointCardEventAy[i].AddComponent<MPointCard>();
			this.mTitleTextAy[i] = this.GetComponent<TextMesh>(mPointCardEventAy[i],"Word_TitleName");
			TDynamicTextManager.Self.AddFont(this.mTitleTextAy[i]);
			mPointCardEventAy[i].LocalPostion(new Vector3(0f, -569.1808f - (mCount + i) * 130, 0f));
			mPointCardEventAy[i].gameObject.SetActive(true);
		}
		this.SetCashWord();
	}

	private void SetCashWord()
	{
		switch ( CSystem.AndroidCash )
		{
		case eStoreVersion.AndroidDebug:
		case eStoreVersion.AndroidHK:
			mPointCardAy[0].mKind = PointKind.MyCard;
			mPointCardAy[1].mKind = PointKind.Dragon;
			mPointCardAy[2].mKind = PointKind.NineEight;
			mTitleTextAy[0].text = (TUITextManager.Self.GetUIText(200418) + TUITextManager.Self.GetUIText(200292)).ToHtmlColor("#FFFF99");
			mTitleTextAy[1].text = (TUITextManager.Self.GetUIText(200364) + TUITextManager.Self.GetUIText(200292)).ToHtmlColor("#FFFF99");
			mTitleTextAy[2].text = (TUITextManager.Self.GetUIText(200419) + TUITextManager.Self.GetUIText(200292)).ToHtmlColor("#FFFF99");
			break;
		case eStoreVersion.AndroidTW:
			mPointCardAy[0].mKind = PointKind.MyCard;
			mTitleTextAy[0].text = (TUITextManager.Self.GetUIText(200418) + TUITextManager.Self.GetUIText(200292)).ToHtmlColor("#FFFF99");
			break;
		default:
			Debug.Log("CSystem.AndroidCash" + CSystem.AndroidCash);
			break;
		}

	}

	public void PointCardEvent(GameObject iObj)
	{
		mCardKind = iObj.GetComponent<MPointCard>().mKind;
		TBuyPointManager.Self.mUI.gameObject.SetActive(true);
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TBuyPointManager.Self.mUI.gameObject, "ToMyCardList");
	}

	/// <summary>
	/// 初始化Android IAB.
	/// </summary>
	public IEnumerator ToJewelStoreCoroutine_Android()
	{

		TConnectManager.Self.Open(true, 3); 


		TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.Start;
		var key = string.Empty;
		key = CSystem.AndroidIABKey;

		GoogleIAB.init(key);

		float aTimeOutCnt = 0;
		while((TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.InitIABComplete) && 
				(TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.InitIABFail)) 
		{
			aTimeOutCnt += Time.deltaTime;
			if (aTimeOutCnt > 10.0f)
			{
				TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.InitIABFail;
			}
			yield return true;
		}


		if (TJewelStoreManager.Self.mUI.mAndroidBuyState == MJewelStoreUI.eAndroidBuyState.InitIABFail)
		{
			TConnectManager.Self.Close();

			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200396), TUITextManager.Self.GetUIText(100009) ,null );
			yield break;
		}


		
		var aProductID = CSystem.productIdentifier;
		GoogleIAB.queryInventory(aProductID);
		
		aTimeOutCnt = 0;
		while((TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.QueryComplete) && 
				(TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.QueryFail)) 
		{
			aTimeOutCnt += Time.deltaTime;
			if (aTimeOutCnt > 10.0f)
			{
				TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.QueryFail;
			}
			yield return true;
		}
		
		if (TJewelStoreManager.Self.mUI.mAndroidBuyState == MJewelStoreUI.eAndroidBuyState.QueryFail)
		{
			TConnectManager.Self.Close();

			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200169), TUITextManager.Self.GetUIText(100009) ,null );
			yield break;
		}
		
		
		if (TJewelStoreManager.Self.mUI.purchases.Count > 0)
		{	
			TConnectManager.Self.Close();
			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200415), TUITextManager.Self.GetUIText(100009) ,new TOnEvent(OnComfirmResend) );
			while(TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.ResendComfirmed) 
			{
				yield return true;
			}


			MGameSys.DoStartCoroutine(TJewelStoreManager.Self.mUI.ProcessPurchase(TJewelStoreManager.Self.mUI.purchases[0],true));
			
			

			aTimeOutCnt = 0;

			while((TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.ProcessPurchaseComplete) && 
			      (TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.ProcessPurchaseFail)) 
			{
				aTimeOutCnt += Time.deltaTime;
				if (aTimeOutCnt > 15.0f)
				{
					TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.ProcessPurchaseFail;
				}
				yield return true;
			}
			
			if (TJewelStoreManager.Self.mUI.mAndroidBuyState == MJewelStoreUI.eAndroidBuyState.ProcessPurchaseFail)
			{
				TConnectManager.Self.Close();
				yield break;
			}

			

			aTimeOutCnt = 0;
			
			while((TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.ComsumePurchaseComplete) && 
			      (TJewelStoreManager.Self.mUI.mAndroidBuyState != MJewelStoreUI.eAndroidBuyState.ComsumePurchaseFail)) 
			{
				aTimeOutCnt += Time.deltaTime;
				if (aTimeOutCnt > 10.0f)
				{
					TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.ComsumePurchaseFail;
				}
				yield return true;
			}
			
			if (TJewelStoreManager.Self.mUI.mAndroidBuyState == MJewelStoreUI.eAndroidBuyState.ComsumePurchaseFail)
			{


				
				TConnectManager.Self.Close();

				MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200414), TUITextManager.Self.GetUIText(100009) , new TOnEvent(OnComfirmResend));

				yield break;
				
			}
			
			
		}
		if (TJewelStoreManager.Self.mUI.skus.Count != 0)
		{
			if(!TJewelStoreManager.Self.mUI.isInit)
			{
				TJewelStoreManager.Self.mUI.Init();

			}
		}
		else
		{
			TConnectManager.Self.Close();
			
			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200169), TUITextManager.Self.GetUIText(100009) ,null);

			yield break;
		}
		
		
		TJewelStoreManager.Self.mUI.gameObject.SetActive(true);
		UnShow();
		TMainUIManger.Self.mUI.RetrunBack(TJewelStoreManager.Self.mUI.gameObject, "StoreToJewelStore");
		TConnectManager.Self.Close();
	}
	

	private void OnComfirmResend()
	{
		TJewelStoreManager.Self.mUI.mAndroidBuyState = MJewelStoreUI.eAndroidBuyState.ResendComfirmed;
	}

	private void OnApplicationFocus(bool iFocused)
	{

		if(iFocused)
		{
            if (mIsFromWebStore)
			{
				GMsgCommon.Send_GetPlayerData_Msg((ushort)15, (byte)2);
                mIsFromWebStore = false;
			}

		}
	}
	
}
