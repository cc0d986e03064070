/*
 * Builds small portrait cards for equipment, monsters and skills by cloning one offscreen template
 * and restyling each clone: frame, character sprite, stars, weapon badge, and level and strength
 * labels. Init must finish first. It creates the singleton, builds the template from one bundle,
 * then adds the LV, Strenth and USE labels from a font bundle, so later clones carry those labels.
 * Each Set*Pic call removes the target's old "SoldierFrame" child and then runs SetPic. SetPic
 * loads the sprite atlas through LoadPicFinishData and registers some of the clone's widgets in
 * lists. Update, called from outside each frame, drops destroyed widgets from those lists and
 * pulses their alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TSoldierPicManager
{
	/// <summary>
	/// Set by Init and cleared by Free; FreeWeaponPic and the instance methods assume it is set.
	/// </summary>
	public static TSoldierPicManager Self=null;
	/// <summary>
	/// Hand-off between SetPic and LoadPicFinishData: SetPic stores the bundle name here before
	/// loading, the load callback fills mTempAltas, and SetPic gives that atlas to the clone's
	/// Soldier sprite and resets it to null.
	/// </summary>
	string mTempPicName;
	UIAtlas mTempAltas=null;
	/// <summary>
	/// Template card built by LoadSoldierFinishData; every card shown is a clone of it.
	/// </summary>
	GameObject mSoldierObj;
	/// <summary>
	/// Names of ToolPic and SkillPic bundles loaded while the memory level is 0, kept so
	/// FreeWeaponPic can release them.
	/// </summary>
	List<string> mWeaponList=new List<string>();
	List<string> mSkillList=new List<string>();
	//UI State
	List<UILabel> mStateList=new List<UILabel>();
	/// <summary>
	/// Widgets Update animates each frame: USE labels held at alpha 1, strength labels, pulsing
	/// card backgrounds and level labels.
	/// </summary>
	List<UILabel> mStranthList=new List<UILabel>();
	List<UISprite> mFCardList=new List<UISprite>();
	List<UILabel> mLVList=new List<UILabel>();
	float mStateAlpha=0;
	/// <summary>
	/// Phase accumulators for the sine pulses; starting strength at 1 and level at 4 puts the two
	/// label kinds about 3 radians apart, nearly opposite.
	/// </summary>
	float mStranthAlpha=1;
	float mLvAlpha=4;
	float mFCardAlpha=2;
	string[] mFrameEMEAy=new string[]{"FrameSilver","FrameGreen","FrameFire","FrameWater","FrameDark","FrameLight","FrameHeart","FrameSilver"};
	string[] mFrameEMEProAy=new string[]{"FrameSilverPro","FrameGreenPro","FrameFirePro","FrameWaterPro","FrameDarkPro","FrameLightPro","FrameHeartPro","FrameSilverPro"};
	string[] mCardAy=new string[]{"WhiteFrame_3","CardBg_Green","CardBg_Red","CardBg_Blue","CardBg_Dark","CardBg_Light","CardBg_Silver",
		"CardBg_Green","CardBg_Red","CardBg_Blue","CardBg_Dark","CardBg_Light","CardBg_Silver"};
	public void Update()
	{
		// Pruning runs first so the loops below work on lists without destroyed entries.
		this.ClearListForNull();
		this.UpdateState();
		this.UpdateFCard();
		this.UpdateStranth();
		this.UpdateLV();
	}
	private void UpdateState()
	{
		for(int i=0;i<this.mStateList.Count;i++)
		{
			if(this.mStateList[i]!=null && this.mStateList[i].gameObject.activeSelf)
			{
				this.mStateList[i].alpha=1;
			}
		}
	}
	private void UpdateStranth()
	{
		this.mStranthAlpha+=Time.deltaTime;
		// The phase grows one radian per second, so alpha follows 2·sin(t) between -2 and 2, a
		// cycle of about 6.3 s.
		float aAlpha=Mathf.Sin(this.mStranthAlpha)*2;
		for(int i=0;i<this.mStranthList.Count;i++)
		{
			if(this.mStranthList[i]!=null  && this.mStranthList[i].gameObject.activeSelf)
			{
				this.mStranthList[i].alpha=aAlpha;
			}
		}
	}
	private void UpdateLV()
	{
		this.mLvAlpha+=Time.deltaTime;
		float aAlpha=Mathf.Sin(this.mLvAlpha)*2;
		for(int i=0;i<this.mLVList.Count;i++)
		{
			if(this.mLVList[i]!=null && this.mLVList[i].gameObject.activeSelf)
			{
				this.mLVList[i].alpha=aAlpha;
			}
		}
	}
	private void UpdateFCard()
	{
		this.mFCardAlpha+=Time.deltaTime*2;
		// The phase advances two radians per second and (sin+1)/2 maps it into 0..1, so
		// backgrounds fade fully in and out about every 3.1 s.
		float aAlpha=(Mathf.Sin(this.mFCardAlpha)+1)/2;
		for(int i=0;i<this.mFCardList.Count;i++)
		{
			if(this.mFCardList[i]!=null && this.mFCardList[i].gameObject.activeSelf)
			{
				this.mFCardList[i].alpha=aAlpha;
			}
		}
	}
	private void ClearListForNull()
	{
		for(int i=0;i<this.mStateList.Count;i++)
		{
			// Destroyed Unity objects compare equal to null, so entries drop out once their card
			// is destroyed; stepping i back re-checks the element RemoveAt shifted into slot i, so
			// with [null, null, a] both nulls go.
			if(this.mStateList[i]==null)
			{
				this.mStateList.RemoveAt(i);
				i--;
			}
		}
		for(int i=0;i<this.mLVList.Count;i++)
		{
			if(this.mLVList[i]==null)
			{
				this.mLVList.RemoveAt(i);
				i--;
			}
		}
		for(int i=0;i<this.mStranthList.Count;i++)
		{
			if(this.mStranthList[i]==null)
			{
				this.mStranthList.RemoveAt(i);
				i--;
			}
		}
		for(int i=0;i<this.mFCardList.Count;i++)
		{
			if(this.mFCardList[i]==null)
			{
				this.mFCardList.RemoveAt(i);
				i--;
			}
		}
	}
	//初始化
	public static IEnumerator Init()
	{
		yield return true;
		// After a one-frame wait, a repeated Init while the singleton exists does nothing.
		if(Self!=null)
			yield break;
		Self=new TSoldierPicManager();
		// The template must exist before LoadTextFinishData runs, because the labels are parented
		// to it, so the two loads are awaited in this order.
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SoldierFrame, Self.LoadSoldierFinishData));
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Msjhbd_SharingAllPic_32_7, Self.LoadTextFinishData));			
	}
	//釋放
	public static IEnumerator Free()
	{
		if(Self==null)
			yield break;
		yield return true;
		// Requires Init to have completed, since it dereferences the template.
		GameObject.Destroy(Self.mSoldierObj.gameObject);
		Self=null;
	}
	IEnumerator LoadSoldierFinishData(Object[] iBundle)
	{
		yield return true;
		this.mSoldierObj=Extension.Build(iBundle,"SoldierFrame","SoldierFrame");
		// The far-off position keeps the template out of view while it sits under Anchor2D.
		this.mSoldierObj.transform.position=new Vector3(1000,1000,1000);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(this.mSoldierObj));
		// The weapon badge group starts hidden, so clones show it only when SetPic turns it on.
		Extension.FindChild(this.mSoldierObj,"Frame2").gameObject.SetActive(false);
		Extension.AddChild(MGameSys.Self.Anchor2D,this.mSoldierObj.gameObject);
		Extension.LocalScale(this.mSoldierObj,Vector3.one);
		UISprite aSprite=Extension.GetComponent<UISprite>(this.mSoldierObj,"BlackBg");
		aSprite.spriteName="WhiteFrame_3";
	}
	IEnumerator LoadTextFinishData(Object[] iBundle)
	{
		yield return true;
		UILabel aLabel;
		GameObject aObj=Extension.Load(iBundle,"Msjhbd_SharingAllPic_32_7",typeof(GameObject)) as GameObject;
		// LV and Strenth share one position; Strenth text stays empty unless SetPic counts marks.
		aLabel=(new GameObject("LV")).AddComponent<UILabel>();
		aLabel.font=aObj.GetComponent<UIFont>();
		Extension.AddChild(this.mSoldierObj,aLabel.gameObject);
		Extension.LocalPostion(aLabel,new Vector3(-7.690384f,-31.19086f,-74.30054f));
		Extension.LocalScale(aLabel,new Vector3(30,30,1));
		//Strenth
		aLabel=(new GameObject("Strenth")).AddComponent<UILabel>();
		aLabel.font=aObj.GetComponent<UIFont>();
		Extension.AddChild(this.mSoldierObj,aLabel.gameObject);
		Extension.LocalPostion(aLabel,new Vector3(-7.690384f,-31.19086f,-74.30054f));
		Extension.LocalScale(aLabel,new Vector3(30,30,1));
		//USE
		aLabel=(new GameObject("USE")).AddComponent<UILabel>();
		aLabel.font=aObj.GetComponent<UIFont>();
		Extension.AddChild(this.mSoldierObj,aLabel.gameObject);
		Extension.LocalPostion(aLabel,new Vector3(-8,0,-74.30054f));
		Extension.LocalScale(aLabel,new Vector3(40,40,1));
		// USE starts inactive, and UpdateState only touches active labels.
		aLabel.gameObject.SetActive(false);
	}
	IEnumerator LoadPicFinishData(Object[] iBundle)
	{
		yield return true;
		GameObject aObj=Extension.Load(iBundle,mTempPicName,typeof(GameObject)) as GameObject;
		if(aObj==null)
		{
			Debug.Log("LoadPicFinishData Error:"+mTempPicName);
		}
		// This atlas is what SetPic assigns to the Soldier sprite.
		this.mTempAltas=aObj.GetComponent<UIAtlas>();
	}
	//設置裝備圖片
	public IEnumerator SetEquipPic(GameObject iObj,int iID,bool iCardFlag,bool iStar,byte iLV = 0,byte iMark = 0)
	{
		// Destroy is deferred to the end of the frame, so the old card still exists while the new
		// one is added.
		Transform aT=iObj.transform.FindChild("SoldierFrame");
		if(aT!=null)
			GameObject.Destroy(aT.gameObject);
		if(iID==0)
		{
			SetNoPic(iObj);
			yield break;
		}
		TFileEquipDataC aData=TEquip.Self.mData.FindData(iID);
		string aIconName=(string)aData.IconName;
		// Status acts as the element, AKind goes in as the weapon type with the item flag, and all
		// level caps are 0. The badge becomes WeaponFrame_{Status} and WeaponSort_{AKind}{Status},
		// e.g. AKind 3 and Status 2 give "WeaponSort_32". MaxLv is 0, so a nonzero level always
		// reads "LV:n".
		yield return MGameSys.DoStartCoroutine(SetPic(iObj,aData.Status,aIconName,(byte)aData.StarLv,iCardFlag,iStar,iLV,0,aData.AKind,0,0,0,true,1,0,0,iMark));
	}
	//設置怪物圖片
	public IEnumerator SetMonterPic(GameObject iObj,int iID,bool iCardFlag,bool iStar,byte iLV = 0)
	{
		// These overloads forward to the nine-argument version with no equipment, weapon type or
		// marks; the two- and three-argument forms also turn card and stars on.
		yield return MGameSys.DoStartCoroutine(SetMonterPic(iObj,iID,iCardFlag,iStar,iLV,0,0,0,0));
	}
	public IEnumerator SetMonterPic(GameObject iObj,int iID,bool iCardFlag,bool iStar,byte iLV,byte iMark)
	{
		yield return MGameSys.DoStartCoroutine(SetMonterPic(iObj,iID,iCardFlag,iStar,iLV,0,0,0,iMark));
	}
	public IEnumerator SetMonterPic(GameObject iObj,int iID)
	{
		yield return MGameSys.Self.StartCoroutine(SetMonterPic(iObj,iID,true,true,0));
	}
	public IEnumerator SetMonterPic(GameObject iObj,int iID,ushort iEID)
	{
		yield return MGameSys.Self.StartCoroutine(SetMonterPic(iObj,iID,true,true,0,iEID,0,0,0));
	}
	public IEnumerator SetMonterPic(GameObject iObj,int iID,bool iCardFlag,bool iStar,byte iLV,ushort iEID,byte iFWP,byte iEMK,byte iMark)
	{
		Transform aT=iObj.transform.FindChild("SoldierFrame");
		if(aT!=null)
			GameObject.Destroy(aT.gameObject);
		if(iID==0)
		{
			SetNoPic(iObj);
			yield break;
		}
		TFileMonsterDataC aMonsterData=TFileMonster.Self.mMonster.FindData(iID);
		// WPP as text is the lookup key; NLLV, LLVR and MLLV feed the level cap below.
		yield return MGameSys.DoStartCoroutine(SetPic(iObj,aMonsterData.EME,aMonsterData.WPP.ToString(),aMonsterData.STAR,iCardFlag,iStar,iLV,iEID,iFWP,iEMK,aMonsterData.NLLV,aMonsterData.GRP,false,0,aMonsterData.LLVR,aMonsterData.MLLV,iMark));
	}
	//設置技能圖片
	public IEnumerator SetSkillPic(GameObject iObj,int iID)
	{
		Transform aT=iObj.transform.FindChild("SoldierFrame");
		if(aT!=null)
			GameObject.Destroy(aT.gameObject);
		if(iID==0)
		{
			SetNoPic(iObj);
			yield break;
		}
		TFileSkillDataC aSkillData=TFileSkill.Self.mSkill.FindData(iID);
		// Skills use kind 2 with element 0, no card background, stars on and no level.
		yield return MGameSys.DoStartCoroutine(SetPic(iObj,0,aSkillData.ICN.ToString(),aSkillData.STAR,false,true,0,0,0,0,0,0,false,2,0,0,0));
	}
	//設置圖片主要執行，假如有需要修改復用的程序才能修改這一個函數
	IEnumerator SetPic(GameObject iObj,byte iEme,string iBdt,byte iSTAR,bool iCardFlag,bool iStar,byte iLV,ushort iEID,byte iFWP,byte iEMK,byte iNLLV,byte iGRP,bool iItem,int iKind,byte iLLV,byte iMLLV,byte iMark)
	{
		string aPicName=string.Empty;
		// For skills the lookup key gets an "s" prefix while the sprite keeps the raw icon text,
		// e.g. ICN 12 looks up "s12" and shows sprite "12".
		if(iKind==2)
		{
			aPicName=iBdt;
			iBdt="s"+iBdt;
		}
		if(!TArtMonsterPic.Self.mDataAy.ContainsKey(iBdt))
		{
			// An unknown key gets the empty card instead.
			SetNoPic(iObj);
			Debug.LogWarning("沒有這個體型資料:"+iBdt);
			yield break;
		}
		mTempPicName=TArtMonsterPic.Self.mDataAy[iBdt].SoldierPic;
		//讀取紀錄
		BundleInfoType aBundleType=new BundleInfoType(mTempPicName,1);
		if(aBundleType.Name.StartsWith("ToolPic") && MGameSys.Self.mMemoryLevel==0)
		{
			mWeaponList.Add(aBundleType.Name);
		}
		if(aBundleType.Name.StartsWith("SkillPic") && MGameSys.Self.mMemoryLevel==0)
		{
			mSkillList.Add(aBundleType.Name);
		}
		// Waits for the atlas before cloning, so mTempAltas is filled when read below.
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(aBundleType,Self.LoadPicFinishData));
	
		GameObject aObj=GBuild.BuildGameObject(mSoldierObj);
		UILabel aUSE = Extension.GetComponent<UILabel>(aObj,"USE");
		// Every card's USE label is registered, even while inactive.
		this.mStateList.Add(aUSE);
		aObj.name=mSoldierObj.name;
		Extension.AddChild(iObj,aObj);
		aObj.transform.localPosition=Vector3.zero;
		Extension.LocalScale(aObj,Vector3.one);
		// Removing the clone's own UIPanel leaves its widgets to a panel above iObj.
		MonoBehaviour.Destroy(aObj.GetComponent<UIPanel>());
		if(!iItem)
		{
			// For non-items, an equipment ID sets the badge from that equipment's data. Otherwise
			// a weapon type gives WeaponFrame_0 and WeaponSort_{type}0.
			if(iEID!=0)
			{
				Extension.FindChild(aObj,"Frame2").gameObject.SetActive(true);
				TFileEquipDataC aData=TEquip.Self.mData.FindData(iEID);
				UISprite aWeaponFrame=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponFrame");
				aWeaponFrame.spriteName="WeaponFrame_"+aData.Status;
				UISprite aWeaponSort=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponSort");
				aWeaponSort.spriteName="WeaponSort_"+aData.AKind+""+aData.Status;
			}
			else
			{
				if(iFWP!=0)
				{
					Extension.FindChild(aObj,"Frame2").gameObject.SetActive(true);
					UISprite aWeaponFrame=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponFrame");
					aWeaponFrame.spriteName="WeaponFrame_0";
					UISprite aWeaponSort=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponSort");
					if(iFWP==255)
					{
						aWeaponSort.spriteName="WeaponSort_2550";
					}
					else
					{
						aWeaponSort.spriteName="WeaponSort_"+iFWP+"0";
					}
				}
				// Groups 5 to 7 replace any badge set above, e.g. GRP 6 gives WeaponFrame_7 and
				// WeaponSort_160.
				if(iGRP>=5 && iGRP<=7)
				{
					Extension.FindChild(aObj,"Frame2").gameObject.SetActive(true);
					UISprite aWeaponFrame=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponFrame");
					aWeaponFrame.spriteName="WeaponFrame_7";
					UISprite aWeaponSort=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponSort");
					aWeaponSort.spriteName="WeaponSort_1"+iGRP+"0";
				}
			}
		}
		if(iItem && iFWP!=0)
		{
			Extension.FindChild(aObj,"Frame2").gameObject.SetActive(true);
			UISprite aWeaponFrame=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponFrame");
			aWeaponFrame.spriteName="WeaponFrame_"+iEme;
			UISprite aWeaponSort=Extension.GetComponent<UISprite>(aObj,"Frame2/WeaponSort");
			aWeaponSort.spriteName="WeaponSort_"+iFWP+""+iEme;
		}
		UISprite aCard=Extension.GetComponent<UISprite>(aObj,"CardBg");
		// The Pro frame and pulsing background need mark 1 and the card flag; iEme indexes 8-entry
		// frame arrays, so it must be 0 to 7.
		if(GMark.Is(iMark,1) && iCardFlag)
		{
			UISprite aFrame=Extension.GetComponent<UISprite>(aObj,"Frame");
			aFrame.spriteName=mFrameEMEProAy[iEme];
			aCard.spriteName=mCardAy[iEme];
			this.mFCardList.Add(aCard);
			aCard.gameObject.SetActive(true);
		}
		else
		{
			UISprite aFrame=Extension.GetComponent<UISprite>(aObj,"Frame");
			aFrame.spriteName=mFrameEMEAy[iEme];
			aCard.gameObject.SetActive(false);
		}
		UISprite aSoldier=Extension.GetComponent<UISprite>(aObj,"Soldier");
		aSoldier.atlas=mTempAltas;
		mTempAltas=null;
		aSoldier.spriteName=iBdt;
		if(iKind==2)
		{
			aSoldier.spriteName=aPicName;
		}
		UISprite aStar=Extension.GetComponent<UISprite>(aObj,"Star_New");
		Extension.LocalPostion(aStar,new Vector3(42.48319f,63.42523f,-50.06836f));
		// Hiding the stars ends the method here, so the level and strength labels are also left
		// unset.
		if(!iStar)
		{
			aStar.gameObject.SetActive(false);
			yield break;
		}
		// The template is star one; each extra star sits 12 units further left, wrapping every 7
		// into a row 12 units lower, e.g. iSTAR 9 puts stars 8 and 9 at offsets (0,12) and
		// (12,12).
		for(int i=1;i<iSTAR;i++)
		{
			GameObject aStarC=GBuild.BuildGameObject(aStar.gameObject);
			int aX=(12*(i%7));
			int aY=(12*(i/7));
			Extension.AddChild(aObj,aStarC);
			Extension.LocalScale(aStarC,new Vector3(18,18,1));
			Extension.LocalPostion(aStarC,new Vector3(42.48319f-aX,63.42523f-aY,-100));
		}
		UILabel aLVLabel=Extension.GetComponent<UILabel>(aObj,"LV");
		UILabel aStrenth=Extension.GetComponent<UILabel>(aObj,"Strenth");
		if(iLV!=0)
		{
			int aMarkCount=0;
			// Counts the indices 0 to 7 that GMark.Is reports as set in iEMK.
			for(int i=0;i<8;i++)
			{
				if(GMark.Is(iEMK,i))
				{
					aMarkCount++;
				}
			}
			// E.g. NLLV 50, two marks, LLVR 10 and MLLV 80 give min(70,80)=70, so level 70 reads
			// MAX.
			int MaxLv=Mathf.Min(iNLLV+aMarkCount*iLLV,iMLLV);
			aLVLabel.text="LV:"+iLV;
			if(MaxLv==iLV)
			{
				aLVLabel.text="MAX";
			}
			aLVLabel.color=new Color(255,255,0);
			Extension.LocalPostion(aLVLabel,new Vector3(-7.690384f,-31.19086f,-76.11169f));
			// With marks, the level label joins the pulsing list and the strength label shows
			// "+count" in green and pulses too.
			if(aMarkCount!=0)
			{
				aLVLabel.color=new Color(255,255,0);
				if(MaxLv!=iLV)
				{
					aLVLabel.text="LV:"+iLV;
				}
				else
				{
					aLVLabel.text="MAX";
				}
				this.mLVList.Add(aLVLabel);
				aStrenth.color=UnityEngine.Color.green;
				aStrenth.text="+"+aMarkCount;
				this.mStranthList.Add(aStrenth);
			}
		}
	}
	void SetCardBling(GameObject iObj ,float iDelay)
	{
		// Ping-pong alpha from -0.6 to 1 over 1.6 s, starting after iDelay.
		TweenAlpha aTween=iObj.AddComponent<TweenAlpha>();
		aTween.style=UITweener.Style.PingPong;
		aTween.duration=1.6f;
		aTween.from=-0.6f;
		aTween.to=1;
		aTween.delay=iDelay;
	}
	void SetCardBlingKind(GameObject iObj,float iAll ,float iKind)
	{
		TweenAlpha aTween=iObj.AddComponent<TweenAlpha>();
		aTween.style=UITweener.Style.PingPong;
		aTween.duration=iAll;
		// E.g. iAll 2 and iKind 3 give from -3.6 and a 2 s delay.
		aTween.from=-0.6f-iAll-1;
		aTween.to=1;
		aTween.delay=iKind-1;
	}
	//設置沒圖片
	void SetNoPic(GameObject iObj)
	{
		// Builds a blank silver-framed card with star, background and character sprite hidden; it
		// needs the template from Init.
		GameObject aObj=GBuild.BuildGameObject(mSoldierObj);
		aObj.name=mSoldierObj.name;
		Extension.AddChild(iObj,aObj);
		aObj.transform.localPosition=Vector3.zero;
		Extension.LocalScale(aObj,Vector3.one);
		MonoBehaviour.Destroy(aObj.GetComponent<UIPanel>());
		Extension.GetComponent<UISprite>(aObj,"Frame").spriteName="FrameSilver";
		Extension.GetComponent<UISprite>(aObj,"Soldier").spriteName="MB055";
		Extension.FindChild(aObj,"Star_New").gameObject.SetActive(false);
		Extension.FindChild(aObj,"CardBg").gameObject.SetActive(false);
		UISprite aS=Extension.GetComponent<UISprite>(aObj,"Soldier");
		aS.gameObject.SetActive(false);
	}
	// 武器裝備圖
	public static IEnumerator FreeWeaponPic()
	{
		yield return true;
		// Needs the singleton; frees each recorded name with one FreeBundle per entry, then
		// empties both lists.
		for(int i=0;i<Self.mWeaponList.Count;i++)
		{
			GAssetDLoad.FreeBundle(new BundleInfoType(Self.mWeaponList[i],1));
		}
		Self.mWeaponList.Clear();
		for(int i=0;i<Self.mSkillList.Count;i++)
		{
			GAssetDLoad.FreeBundle(new BundleInfoType(Self.mSkillList[i],1));
		}
		Self.mSkillList.Clear();
	}
}
