/*
 * Builds and refreshes a scrolling list of reward rows. Outside newbie mode (GameMark bit 1 set),
 * gifts from the server come first, then achievement bonuses from the bonus table. In newbie mode,
 * only guide prize rows show. Init takes the child "Frame/Frame" as a row template, and
 * BuildContent clones it until there is one row per bonus and gift; every per-row array shares the
 * same slot index. SetContent hides every row, then fills and re-stacks only the rows that should
 * show, 130 units apart. Clicks reach ItemEvent or GiftEvent, and GetBonusResult or GetGiftResult
 * credit the reward and rebuild the list through SetContent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A row has two indexes: its array slot i is its on-screen position, while MItem.mIdx is the index
/// into the gift list, the bonus table or the newbie prize table.
/// </summary>
public class MAwardUI : MBaseUI
{
	
	/// <summary>
	/// The row whose claim was last sent or granted. GetBonusResult and GetGiftResult read its
	/// mIdx, mID and mLevel, so it must be set before either runs.
	/// </summary>
	public MItem mSelectItem;
	
	/// <summary>
	/// Number of bonus rows. It is 30 only until Init replaces it with the bonus table count less
	/// three.
	/// </summary>
	private int mMaxCount = 30;
	/// <summary>
	/// Sprite names indexed by a bonus tier's IKind, 0 to 15. The empty entries at 6 and 7 are not
	/// read, because those kinds draw a soldier or equipment model instead.
	/// </summary>
	private string[] mKindToPicStr = new string[]
	{
		"0",
		"ThingPic_0001",
		"ThingPic_0002",
		"ThingPic_0003",
		"ThingPic_0004",
		"ThingPic_0005",
		"",
		"",
		"ThingPic_0021",
		"ThingPic_0007",
		"ThingPic_0006",
		"ThingPic_0011",
		"ThingPic_0008",
		"STAPlusTool_0001",
		"STAPlusTool_0002",
		"STAPlusTool_0003",
	};
	
	/// <summary>
	/// Sprite names indexed by a gift's Kind, 0 to 17. Kinds 5 to 12 draw a model instead of a
	/// sprite, so their entries are empty.
	/// </summary>
	private string[] mKindToGiftStr = new string[]
	{
		"0",
		"ThingPic_0002",
		"ThingPic_0003",
		"ThingPic_0004",
		"ThingPic_0005",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"",
		"ThingPic_0001",//13
		"STAPlusTool_0001",
		"STAPlusTool_0002",
		"STAPlusTool_0003",
		"ThingPic_0021",
	};
	/// <summary>
	/// The per-row arrays below all share one index and one length, which BuildContent keeps equal.
	/// </summary>
	private UIButtonMessage[] mItemAy;
	/// <summary>
	/// Rows already built. It starts at 1 because Init builds row 0, the template.
	/// </summary>
	private int mNowItemNum = 1;
	private UIGrid mGrid;
	private MDragUI mDragUI;
	private TextMesh[] mBonusTilteAy;
	private TextMesh[] mBonusInfoAy;
	private TextMesh[] mBonusConditionAy;
	private UISprite[] mBonusPicAy;
	private MItem[] mItemDataAy;
	private UISprite[] mStampAy;//0未集 1已集
	private ParticleSystem[] mLightAy;//光效
	
	private const string cXMLPath = "GiftData.xml";
	/// <summary>
	/// Gift titles loaded by LoadXml and merged by TextAssetToDataList. SetContent matches each
	/// gift's TextID against their IDs.
	/// </summary>
	private List<TGiftWebData> mGiftWebData;
	
	/// <summary>
	/// Set while SetContent runs, so a call that overlaps a running pass does nothing instead of
	/// refilling rows between yields.
	/// </summary>
	private bool mIsBuilding;
	/// <summary>
	/// Background sprite of the template row. Its atlas is borrowed for reward pictures that do not
	/// use the stamp atlas.
	/// </summary>
	private UISlicedSprite mBG;
	
	public void Init ()
	{
		// Example: a bonus table of 20 entries gives 17 bonus rows, and SetContent reads them as
		// table entries 0 to 16.
		mMaxCount = TFileBonus.Self.mData.Count - 3;//拔掉怪物，裝備，技能
		mDragUI = AddComponent<MDragUI> (this);
		mDragUI.mDragPanel = GetComponent<UIDraggablePanel> (this, "Frame");
		mGrid = GetComponent<UIGrid> (this, "Frame");
		// Rows are placed by hand at multiples of -130 rather than laid out by the grid.
		mGrid.enabled = false;
		// Each array holds only the template row for now; BuildContent grows them.
		mDragUI.mDragContentAy = new UIDragPanelContents[1];
		mStampAy = new UISprite[1];
		mItemDataAy = new MItem[1];
		mItemAy= new UIButtonMessage[1];
		mLightAy = new ParticleSystem[1];
		// Row 0 is the template for every other row. BuildContent reads MItem, UIDragPanelContents
		// and the named children from each clone, so they must exist on this object.
		mItemAy [0] = AddComponent<UIButtonMessage> (this, "Frame/Frame");
		mItemAy [0].GetComponent<BoxCollider>().size = new Vector3(650,130,1);//因為道具長度不一定，用Panel來指定
		mItemDataAy[0]= AddComponent<MItem>(mItemAy [0]);
		mItemDataAy[0].mIdx = 0;
		mItemAy[0].trigger = UIButtonMessage.Trigger.OnClick;
		mItemAy[0].target = gameObject;
		// Default handler. SetContent switches gift rows to GiftEvent and bonus rows back to
		// ItemEvent on each pass.
		mItemAy[0].functionName = "ItemEvent";
		mLightAy[0] = GetComponent<ParticleSystem>(mItemAy[0],"Light");
		mDragUI.mDragContentAy [0] = mItemAy [0].GetComponent<UIDragPanelContents> ();

		mBonusTilteAy = new TextMesh[1];
		mBonusTilteAy [0] = GetComponent<TextMesh> (mItemAy [0], "Word_PlayerName");		
		// Only row 0's text meshes are registered here. SetContent registers the bonus rows'
		// meshes on each pass.
		TDynamicTextManager.Self.AddFont( mBonusTilteAy [0]);
		
		mBonusInfoAy = new TextMesh[1];
		mBonusInfoAy [0] = GetComponent<TextMesh> (mItemAy [0], "Word_Info");
		TDynamicTextManager.Self.AddFont( mBonusInfoAy [0]);
		
		mBonusConditionAy = new TextMesh[1];
		mBonusConditionAy [0] = GetComponent<TextMesh> (mItemAy [0], "Word_Num");
		TDynamicTextManager.Self.AddFont( mBonusConditionAy [0]);
		
		mBonusPicAy = new UISprite[1];
		mBonusPicAy [0] = GetComponent<UISprite> (mItemAy [0], "Pic");
		mBonusPicAy [0].LocalPostion(new Vector3(-284.596f,47.56836f,-19.33112f));
		
		mStampAy [0] = GetComponent<UISprite> (mItemAy [0], "Stamp");

		mBG = GetComponent<UISlicedSprite> (mItemAy [0], "Bg");
		
		// Builds rows for the gifts and bonuses known now. ShowProcess calls BuildContent again
		// once gifts have arrived.
		BuildContent ();
	}
	
	public void Free ()
	{
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Makes this the current UI before Show, which either builds the list at once or asks the
	/// server for data.
	/// </summary>
	public void ToAward ()
	{
		TMainUIManger.Self.mUI.mNowUI = this;
		Show ();
	}
	
	/// <summary>
	/// Grows the row arrays to mMaxCount plus the gift count and clones the template into each new
	/// slot. Existing rows are kept, so a repeat call only adds rows. Example: 17 bonuses and 2
	/// gifts on the first call clone slots 1 to 18, and mNowItemNum becomes 19.
	/// </summary>
	private void BuildContent ()
	{
		// The arrays never shrink. When gifts are removed, the spare rows stay and SetContent
		// hides them.
		if (mItemAy.Length < mMaxCount + GManData.mGiftList.Count) {
			System.Array.Resize (ref mItemAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mItemDataAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mDragUI.mDragContentAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mBonusTilteAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mBonusInfoAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mBonusConditionAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mBonusPicAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mStampAy, mMaxCount + GManData.mGiftList.Count);
			System.Array.Resize (ref mLightAy, mMaxCount + GManData.mGiftList.Count);
		}
		for (int i = mNowItemNum; i < mMaxCount + GManData.mGiftList.Count; i++) {
			mItemAy [i] = GBuild.BuildGameObject (mItemAy[0].gameObject).GetComponent<UIButtonMessage>();
			mItemDataAy[i]= mItemAy [i].GetComponent<MItem>();
			mItemDataAy[i].mIdx = i;
			mDragUI.mDragPanel.AddChild(mItemAy [i].gameObject);
			mItemAy [i].LocalScale (Vector3.one);
			// Starting position only; SetContent re-stacks the visible rows on each pass.
			mItemAy [i].LocalPostion (new Vector3 (0, -130 * i, 0));
			mDragUI.mDragContentAy [i] = mItemAy [i].GetComponent<UIDragPanelContents> ();
			
			mBonusTilteAy [i] = GetComponent<TextMesh> (mItemAy [i], "Word_PlayerName");
			mBonusInfoAy [i] = GetComponent<TextMesh> (mItemAy [i], "Word_Info");
			mBonusConditionAy [i] = GetComponent<TextMesh> (mItemAy [i], "Word_Num");
		
			mBonusPicAy [i] = GetComponent<UISprite> (mItemAy [i], "Pic");
			
			mStampAy [i] = GetComponent<UISprite> (mItemAy [i], "Stamp");
			mLightAy [i] = GetComponent<ParticleSystem>(mItemAy [i], "Light");
			
		}
		
		// Because the arrays only grow, this is the number of rows built so far.
		mNowItemNum = mItemAy.Length;
		
	}
	
	/// <summary>
	/// Coroutine that refreshes every row from current player data. It yields while soldier or
	/// equipment models load, so the rows fill in over several frames.
	/// </summary>
	public IEnumerator SetContent()
	{
		if(mIsBuilding == false)
		{
			mIsBuilding = true;
			// Counts the gift rows shown. Bonus rows start at this slot and stack below the gifts.
			int aGiftNum = 0;
			//重設大小預防更新
			//以免超出畫面空間 停用所有
			for(int i = 0;i < mItemDataAy.Length;i++)
			{
				// Everything is hidden first, so rows left from a longer gift list or from unmet
				// bonuses do not stay on screen.
				mItemDataAy[i].gameObject.SetActive(false);
				mDragUI.mDragContentAy[i].enabled = false;
			}
			//礼物列
			if(GMark.Is(GManData.mPlayer.GameMark,1) == true)
			{
				// Gifts are listed only outside newbie mode. In newbie mode aGiftNum stays 0 and
				// the bonus rows start at slot 0.
				for (int i = 0; i < GManData.mGiftList.Count; i++) {
					mBonusTilteAy [i].text = string.Empty;
					// Linear search of the cached titles. With no match, the title stays empty and
					// falls back to text 200190.
					for(int j = 0;j < mGiftWebData.Count;j++)
					{
						if(GManData.mGiftList[i].TextID == mGiftWebData[j].ID)
						{
							mBonusTilteAy [i].text = mGiftWebData[j].Tilte.ToHtmlColor("#ffff99");
							break;
						}
					}
					if(mBonusTilteAy [i].text == string.Empty)
						
						mBonusTilteAy [i].text = TUITextManager.Self.GetUIText (200190).ToHtmlColor ("#ffff99");
					// The info line is a label plus "X" and Value1 for countable kinds. Kinds 5
					// and 6 instead name the monster or equipment looked up by Value1.
					switch (GManData.mGiftList [i].Kind) {
					case 1:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200201) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 2:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200202) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 3:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200203) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 4:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200204) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 5:
						var aMonster = TFileMonster.Self.mMonster.FindData (GManData.mGiftList [i].Value1);
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200205) + TUITextManager.Self.GetUIText (aMonster.NameID).ToHtmlColor ("#66FFFF");
						break;
					case 6:
						var aEquip = TEquip.Self.mData.FindData (GManData.mGiftList [i].Value1);
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200206) + TUITextManager.Self.GetUIText (aEquip.NameID).ToHtmlColor ("#66FFFF");
						break;
					case 7:
					case 8:
					case 9:
					case 10:
					case 11:
					case 12:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200207) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 13:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200208) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 14:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200209) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 15:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200210) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 16:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200211) + "X" + GManData.mGiftList [i].Value1;
						break;
					case 17:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (25907) + "X" + GManData.mGiftList [i].Value1;
						break;
					default:
						mBonusInfoAy [i].text = TUITextManager.Self.GetUIText (200190);
						break;
					}
					// Gifts have no progress condition and can always be claimed, so they get the
					// Stamp_0002 look and the glow.
					mBonusConditionAy [i].gameObject.SetActive (false);
					mStampAy [i].spriteName = "Stamp_0002";
					mLightAy[i].gameObject.SetActive(true);
					mItemAy [i].LocalPostion (new Vector3 (0, -130 * aGiftNum, 0));
					aGiftNum++;
					mItemAy[i].functionName = "GiftEvent";
					// Rewritten on every pass so that mIdx matches the gift's current list index
					// after GetGiftResult removes an entry.
					mItemDataAy[i].mIdx = i;
					mItemDataAy[i].gameObject.SetActive(true);
					mDragUI.mDragContentAy[i].enabled = true;
					//士兵pic or 一般pic
					if(GManData.mGiftList [i].Kind >= 5 && GManData.mGiftList [i].Kind <= 12){
						mBonusPicAy [i].gameObject.SetActive(false);
						GameObject aChar;
						if(mItemAy [i].FindChild("Soldier")==null){
							aChar = new GameObject("Soldier");
							mItemAy[i].AddChild(aChar);
							aChar.LocalScale(new Vector3(0.95f,0.95f,1));
							aChar.LocalPostion(new Vector3(-233.4067F,-6.935638F,0.0F));
						}else{
							aChar = mItemAy[i].FindChild("Soldier").gameObject;
						}
						if(aChar != null)
							aChar.SetActive(true);
						switch(GManData.mGiftList [i].Kind){
						case 5:
							// A non-zero Value2 marks flag 1 in the command byte. A non-zero
							// Value3 of n marks hair flag n - 1; for example, Value3 3 marks flag
							// 2.
							byte aCmd= 0;
							byte aHairType=0;
							if(GManData.mGiftList [i].Value2 != 0){
								GMark.Is(ref aCmd,1,true);
							}
							if(GManData.mGiftList [i].Value3 !=0){
								GMark.Is(ref aHairType,GManData.mGiftList[i].Value3 - 1,true);
							}
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(aChar,GManData.mGiftList[i].Value1,true,true,0,0,(byte)GManData.mGiftList[i].Value3,aHairType,aCmd));
							break;
						case 6:
							byte aMark= 0;
							if(GManData.mGiftList [i].Value2 != 0){
								GMark.Is(ref aMark,1,true);
							}
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,GManData.mGiftList[i].Value1,true,false,0,aMark));
							break;
						case 7:
							// Kinds 7 to 12 show fixed equipment models, 8011 to 8016 in order.
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,8011,false,false,0,0));
							break;
						case 8:
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,8012,false,false,0,0));
							break;
						case 9:
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,8013,false,false,0,0));
							break;
						case 10:
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,8014,false,false,0,0));
							break;
						case 11:
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,8015,false,false,0,0));
							break;
						case 12:
							yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,8016,false,false,0,0));
							break;
						}
					}else{
						mBonusPicAy [i].gameObject.SetActive(true);
						if(mItemAy [i].FindChild("Soldier")!=null){
							mItemAy [i].FindChild("Soldier").gameObject.SetActive(false);
						}
						// Kinds 3 and 4 take their sprite from the stamp atlas, the rest from the
						// background atlas.
						if(GManData.mGiftList [i].Kind == 3 || GManData.mGiftList [i].Kind == 4){
							mBonusPicAy [i].atlas = mStampAy[0].atlas;
							mBonusPicAy [i].spriteName = mKindToGiftStr [GManData.mGiftList [i].Kind];
						}else{
							mBonusPicAy [i].atlas = mBG.atlas;
							mBonusPicAy [i].spriteName = mKindToGiftStr [GManData.mGiftList [i].Kind];
						}
					}
				}
			}
			// Next free vertical slot. Only rows that pass the tier check take one.
			int aObjMaxColNum = aGiftNum;
		
			// Table index. It advances for every slot, even hidden ones, so slot aGiftNum + k
			// always maps to entry k.
			int aItemRewardIdx = 0;
			for (int i = aGiftNum; i < mMaxCount + aGiftNum; i++) {
				
				TFileBonusPrizeDataC aData;
				if(GMark.Is(GManData.mPlayer.GameMark,1) == false)
				{
					//新手獎勵Item3會在後面開啟
					var aFlag = i;
					if(i > 1)
						aFlag = 1;
					aData = MNewUserGuide.Self.GetPrizeTable(aFlag);
					
				}
				else
				{
					aData = TFileBonus.Self.mData.Items(aItemRewardIdx);
				}
				// This table index is what ItemEvent and GetBonusResult look up later.
				mItemDataAy[i].mIdx = aItemRewardIdx;
				aItemRewardIdx++;
				TDynamicTextManager.Self.AddFont( mBonusTilteAy [i]);
				TDynamicTextManager.Self.AddFont( mBonusInfoAy [i]);
				TDynamicTextManager.Self.AddFont( mBonusConditionAy [i]);
				// Tier of the bonus to show, or -1 to hide the row.
				var aLv = -1;
				if(GMark.Is(GManData.mPlayer.GameMark,1) == false)
				{
					// In newbie mode only slots 0 and 1 can show, and only when the first tier's
					// IValue is non-zero. Slot 0 shows tier 1 when PrizeFlag is 1 and tier 0
					// otherwise. Slot 1 hides when PrizeFlag is 3 and shows tier 0 otherwise.
					if(i < 2 && aData.ItemAy[0].IValue != 0)
					{
						if(i == 0)
						{
							if(MNewUserGuide.Self.PrizeFlag == 1)
							{
								aLv = 1;
							}else{//2 4
								aLv = 0;
							}
						}else if( i == 1 && MNewUserGuide.Self.PrizeFlag == 3){
							aLv = -1;
						}else{
							aLv = 0;
						}
					}else{
						aLv = -1;
					}
				}else{
					// Outside newbie mode, GetBonusLevel picks the first tier still to claim.
					aLv = MAwardUI.GetBonusLevel(aData);
				}
				if(aLv < 0)//有未滿足的條件則跳出
				{
					mItemDataAy[i].gameObject.SetActive (false);
					mDragUI.mDragContentAy [i].enabled = false;
					continue;
				}
				mItemAy [i].functionName = "ItemEvent";
				mItemAy [i].LocalPostion (new Vector3 (0, -130 * aObjMaxColNum, 0));
				aObjMaxColNum++;
				var aStr		= string.Empty;
				mItemDataAy[i].mID = aData.ItemAy[aLv].MarkID;
				mItemDataAy[i].mLevel = aLv;
				// mIsBool marks the row as claimable. It starts false here, and only a met
				// condition below sets it.
				mItemDataAy[i].mIsBool = false;
				
				mBonusTilteAy [i].text = TUITextManager.Self.GetUIText		(aData.ItemAy[aLv].TitleID)		.ToHtmlColor ("#ffff99");
				mBonusInfoAy [i].text = TUITextManager.Self.GetUIText		(aData.ItemAy[aLv].ExplainID)	.ToHtmlColor ("#ffffff");
				// Each row starts in the unreached look; a met condition swaps in Stamp_0002 and
				// turns on the glow.
				mStampAy [i].spriteName = "Stamp_0001";
				mLightAy[i].gameObject.SetActive(false);
				//預設為啟動
				mDragUI.mDragContentAy[i].enabled = true;
				mItemDataAy[i].gameObject.SetActive (true);
				// Each kind compares a player value with the tier's RValue. Below it, the row
				// shows label 200040 with current/required; for example, LV 7 against 10 reads
				// ":7/10". At or above it, the row shows text 200041 and becomes claimable. An
				// RKind outside these cases leaves the condition line empty and the row
				// unclaimable.
				switch (aData.RKind) {
				case 1://累積登入N天
					if (GManData.mPlayer.ADay < aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.ADay +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 2://連續登入N天
					if (GManData.mPlayer.CDay < aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.CDay +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 3://達到等級N
					if (GManData.mPlayer.LV < aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.LV +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 4://累積消費N鑽
					if (GManData.mPlayer.KeepData.AddDia < aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.KeepData.AddDia +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 5://取得N個NPC
					// Here the row becomes claimable only when NFID is strictly greater than
					// RValue, and the progress always reads 0/1; kinds 11 to 14 follow the same
					// pattern.
					if (GManData.mPlayer.NFID <= aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ 0 +"/"
							+ 1;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 6:
					if (GManData.mPlayer.KeepData.VIP < aData.ItemAy[aLv].RValue) {
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.KeepData.VIP +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 7://佣兵團額度達到額度N
					if (GManData.mPlayer.NowFNum < aData.ItemAy[aLv].RValue) {
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.NowFNum +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 8://收集N個優良士兵
					var aSNum = GManData.SCollectNum ();
					if (aSNum < aData.ItemAy[aLv].RValue) {
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ aSNum +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				// Daily rows always read 0/RValue and never become claimable in this method.
				case 9://每日
					aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
						+ 0 +"/"
						+ aData.ItemAy[aLv].RValue;
					break;
				case 10://聲望值
					if (GManData.mPlayer.Reputation < aData.ItemAy[aLv].RValue) {
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ GManData.mPlayer.Reputation +"/"
							+ aData.ItemAy[aLv].RValue;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 11://取得N個PLAYER
					if (GManData.mPlayer.NPID <= aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ 0 +"/"
							+ 1;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 12://連線至社交網路N個
					if (GManData.mPlayer.SPID <= aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ 0 +"/"
							+ 1;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 13:
					// Kinds 13 and 14 test the same HPID field.
					if (GManData.mPlayer.HPID <= aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ 0 +"/"
							+ 1;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 14:
					if (GManData.mPlayer.HPID <= aData.ItemAy[aLv].RValue)
					{
						aStr	= TUITextManager.Self.GetUIText (200040) + ":" 
							+ 0 +"/"
							+ 1;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				case 15:
					// Kind 15 ignores RValue and is met once EverMark bit 2 is set. Its progress
					// label is 200313.
					if (GMark.Is(GManData.mPlayer.KeepData.EverMark,2) == false)
					{
						aStr	= TUITextManager.Self.GetUIText (200313) + ":" 
							+ 0 +"/"
							+ 1;
					} else {
						aStr = TUITextManager.Self.GetUIText (200041);
						mItemDataAy[i].mIsBool = true;
						mStampAy[i].spriteName = "Stamp_0002";
						mLightAy[i].gameObject.SetActive(true);
					}
					break;
				}
				mBonusConditionAy [i].text = aStr.ToHtmlColor ("#66FFFF");
				mBonusConditionAy [i].gameObject.SetActive (true);
				mBonusPicAy [i].gameObject.SetActive(true);
				//如果是角色的話 or 一般
				if(aData.ItemAy[aLv].IKind == 6 || aData.ItemAy[aLv].IKind == 7)
				{
					mBonusPicAy [i].gameObject.SetActive(false);
					GameObject aChar;
					if(mItemAy [i].FindChild("Soldier")==null){
						aChar = new GameObject("Soldier");
						mItemAy[i].AddChild(aChar);
						aChar.LocalScale(new Vector3(0.95f,0.95f,1));
						aChar.LocalPostion(new Vector3(-233.4067F,-6.935638F,0.0F));
					}else{
						aChar = mItemAy[i].FindChild("Soldier").gameObject;
					}
					aChar.SetActive(true);
					
					if(aData.ItemAy[aLv].IKind == 6){
						// SP equal to 1 sets the command byte to 2, and a non-zero SP2 marks one
						// hair flag. Both go to SetMonterPic along with IValue and SP2.
						byte aCmd= 0;
						byte aHairType=0;
						
						// 目前獎勵集沒有帽子面具(值為1或0)，之後有這個需求時再加入判斷
						if(aData.ItemAy[aLv].SP == 1){
							aCmd = 2;
						}
						if(aData.ItemAy[aLv].SP2 != 0)
						{
							//因為表中是從(2)~(11)開始，flag是從(0)~(9)開始對應，所以需要-1
							GMark.Is(ref aHairType,aData.ItemAy[aLv].SP2 - 1,true);
						}
						
						yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(aChar,aData.ItemAy[aLv].IValue,true,true,0,0,aData.ItemAy[aLv].SP2,aHairType,aCmd));
					}else{
						// For equipment, SP equal to 1 sets the mark byte to 2.
						byte aMark= 0;
						if(aData.ItemAy[aLv].SP == 1){
							aMark=2;
						}
						yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(aChar,aData.ItemAy[aLv].IValue,true,true,0,aMark));
					}
				}else{//特殊獎勵
					mBonusPicAy [i].gameObject.SetActive(true);
					if(mItemAy [i].FindChild("Soldier")!=null){
						mItemAy [i].FindChild("Soldier").gameObject.SetActive(false);
					}
					// IKind 4, 5 and 11 take their sprite from the stamp atlas, the rest from the
					// background atlas.
					if(aData.ItemAy[aLv].IKind == 4 || aData.ItemAy[aLv].IKind == 5 || aData.ItemAy[aLv].IKind == 11){
						mBonusPicAy [i].atlas = mStampAy[0].atlas;
						mBonusPicAy [i].spriteName =mKindToPicStr[aData.ItemAy[aLv].IKind];
					}else{
						mBonusPicAy [i].atlas = mBG.atlas;
						mBonusPicAy [i].spriteName =mKindToPicStr[aData.ItemAy[aLv].IKind];
					}
				}
			}

			// The scroll range spans all built rows less four, at 130 units each. For example, 21
			// rows put the limit 130 * 17 = 2210 past mUpLimit. Hidden bonus rows are counted too.
			mDragUI.mDownLimit = mDragUI.mUpLimit + 130 * (mMaxCount + GManData.mGiftList.Count - 4);
			//如果禮物list有超出時回抓
			if(mMaxCount + GManData.mGiftList.Count > 4 && GMark.Is(GManData.mPlayer.GameMark, 1))
				mDragUI.mDragPanel.enabled = true;
			else
				mDragUI.mDragPanel.enabled = false;

			// Cleared only at the end, so any call made while models were loading was dropped.
			mIsBuilding = false;
		}
	}
	/// <summary>
	/// Click handler for bonus rows. Outside newbie mode it only sends a claim, and only for
	/// claimable rows, passing the row's mark ID and the table entry's ID; GetBonusResult is not
	/// called here, and mSelectItem keeps the row for it. In newbie mode the reward is granted at
	/// once with no server message.
	/// </summary>
	private void ItemEvent(GameObject iObj){
		var aItem = iObj.GetComponent<MItem>();
		if (GMark.Is (GManData.mPlayer.GameMark, 1)) {
			if (aItem.mIsBool) {
				var aData = TFileBonus.Self.mData.Items (aItem.mIdx);
				GMsgGiftBouns.Send_GetBouns_Msg ((ushort)aItem.mID, (byte)aData.ID);
				mSelectItem = aItem;
			}
		}else{
			mSelectItem = aItem;
			GetBonusResult();
			MNewUserGuide.Self.DeMarkArea();
		}
	}
	
	/// <summary>
	/// Click handler for gift rows. It sends the gift's list index as a byte and keeps the row in
	/// mSelectItem for GetGiftResult.
	/// </summary>
	private void GiftEvent(GameObject iObj){
		var aItem = iObj.GetComponent<MItem> ();
		GMsgGiftBouns.Send_GetGift_Msg ((byte)aItem.mIdx);
		mSelectItem = aItem;
	}
	
	/// <summary>
	/// Newbie mode builds at once. Otherwise Show only requests gift or bonus data from the server
	/// and fills no rows here.
	/// </summary>
	public override void Show (){
		if (GMark.Is (GManData.mPlayer.GameMark, 1) == false) {
			MGameSys.DoStartCoroutine (ShowProcess ());
		} else if (GManData.mIsGift) {
			GMsgCommon.Send_GetPlayerData_Msg ((ushort)GMsgCommon.GetPlayerData.GiftData);
		} else {
			GMsgCommon.Send_GetPlayerData_Msg ((ushort)GMsgCommon.GetPlayerData.BonusData);
		}
	}

	/// <summary>
	/// When gifts exist, the title cache is loaded, updated from the web, and rows are added for
	/// the gifts before SetContent fills them. base.Show runs only after SetContent finishes, with
	/// ShowFinish as its callback.
	/// </summary>
	public IEnumerator ShowProcess()
	{
		if(GManData.mIsGift)
		{
			LoadXml();
			yield return MGameSys.DoStartCoroutine(UpdateXML());
			BuildContent();
		}
		yield return MGameSys.DoStartCoroutine(SetContent());
		mDragUI.AutoSet();
		base.Show (gameObject, "ShowFinish");
		// Registers AwardToStore on this object, by name, as the back-button handler.
		TMainUIManger.Self.BackBtn ("AwardToStore", gameObject, TUITextManager.Self.GetUIText (10142));
	}

	private void AwardToStore ()
	{
		// Reactivates the store UI, returns the main UI to it through "ToStore", then hides this
		// UI.
		TStoreManager.Self.mUI.gameObject.SetActive (true);
		
		TMainUIManger.Self.mUI.RetrunBack (TStoreManager.Self.mUI.gameObject, "ToStore");
		UnShow();
	}
	/// <summary>
	/// Returns the tier index to display, or -1 for none. Tiers are scanned in order, and a MarkID
	/// of 0 ends the scan with -1. For RKind other than 2, the first tier whose BPMAy bit (MarkID -
	/// 1) is clear is returned. For RKind 2, a tier is returned if its bit is set or CDay is below
	/// its RValue. Example: RKind 1, MarkIDs 5 and 6, bit 4 set and bit 5 clear, returns 1.
	/// </summary>
	public static int GetBonusLevel (TFileBonusPrizeDataC iData)
	{
		var aCount = iData.ItemAy.Length;
		for (int i = 0; i < aCount; i++) {
			if (iData.ItemAy[i].MarkID == 0) {
				return -1;
			}
			//2是每日獎勵
			if (GMark.Is (GManData.mPlayer.BPMAy ,iData.ItemAy[i].MarkID - 1 ) == false && iData.RKind != 2) {
				return i;
			}
			
			if(iData.RKind == 2){
				
				if(GMark.Is(GManData.mPlayer.BPMAy,iData.ItemAy[i].MarkID - 1)){
					return i;
				}else{
					if((int)GManData.mPlayer.CDay < iData.ItemAy[i].RValue){
						return i;
					}else{
						continue;
					}
				}

			}
		}
		return -1;
	}
	/// <summary>
	/// Grants the reward at mSelectItem's shown tier, records the claim and refreshes the list. In
	/// newbie mode the prize table is used and PrizeFlag advances, which changes the tiers
	/// SetContent shows next. Otherwise the tier's BPMAy bit (MarkID - 1) is set, or cleared for
	/// RKind 2, and GetBonusLevel reads that bit.
	/// </summary>
	public void GetBonusResult()
	{
		TFileBonusPrizeDataC aData;
		//新手獎勵Item3會在後面開啟
		if(GMark.Is(GManData.mPlayer.GameMark,1) == false)
		{
			aData = MNewUserGuide.Self.GetPrizeTable(mSelectItem.mIdx);
			MNewUserGuide.Self.PrizeFlag++;
		}
		else
		{
			aData = TFileBonus.Self.mData.Items(mSelectItem.mIdx);
			if(aData.RKind == 2){
				GMark.Is(ref GManData.mPlayer.BPMAy,mSelectItem.mID - 1,false);
			}else{
				GMark.Is(ref GManData.mPlayer.BPMAy,mSelectItem.mID - 1,true);
			}
		}
		// IKind 6 and 7 grant nothing here. IKind 13 to 15 map to energy item slots 0 to 2.
		switch (aData.ItemAy[mSelectItem.mLevel].IKind) {
		case 1://鑽石
			GManData.AddBonusDimond (aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 2://金幣
			GManData.AddMoney (aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 3://身分
			GManData.AddSilver (aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 4://軍令
			GManData.AddGBrand (aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 5://勳章
			GManData.AddEdicts (aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 6://士兵
			break;
		case 7://裝備
			break;
		case 8:
			GManData.AddReputation(aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 9:
			GManData.AddMaxEnergy(aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 10:
			//傭兵團人數上限提升
			GManData.AddFShip(aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 11://階級
			GManData.AddLeadPower(aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 12:
			GManData.AddMaxFNum(aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 13://時光齒輪
			GManData.AddEngeryItem(0,aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 14://汽油
			GManData.AddEngeryItem(1,aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		case 15://補給品
			GManData.AddEngeryItem(2,aData.ItemAy[mSelectItem.mLevel].IValue);
			break;
		}
		//新手模式
		if(GMark.Is(GManData.mPlayer.GameMark,1) == false)
		{
			MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200042),string.Empty, NewbieChangeState);
		}
		else
		{
			MInfoBox.Self.ShowMessage (TUITextManager.Self.GetUIText (200042), string.Empty, null);
		}
		// Rebuilds the list so the claimed row moves to its next tier or hides.
		MGameSys.DoStartCoroutine(SetContent());
	}
		
	/// <summary>
	/// Grants the selected gift by Kind, removes it from the gift list and refreshes. Kinds 5, 6
	/// and 12, and any unlisted kind, add nothing here, but the gift is still removed. Kinds 7 to
	/// 11 map to material slots 0 to 4.
	/// </summary>
	public void GetGiftResult()
	{
		switch (GManData.mGiftList[mSelectItem.mIdx].Kind) {
		case 1://金幣
			GManData.AddMoney (GManData.mGiftList [mSelectItem.mIdx].Value1);
			break;
		case 2://身分
			GManData.AddSilver (GManData.mGiftList [mSelectItem.mIdx].Value1);
			break;
		case 3://人脈
			GManData.AddGBrand (GManData.mGiftList [mSelectItem.mIdx].Value1);
			break;
		case 4://義勇徽章
			GManData.AddEdicts (GManData.mGiftList [mSelectItem.mIdx].Value1);
			break;
		case 5://怪物

			break;
		case 6:
			break;
		case 7:
			GManData.AddMtarial(0,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 8:
			GManData.AddMtarial(1,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 9:
			GManData.AddMtarial(2,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 10:
			GManData.AddMtarial(3,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 11:
			GManData.AddMtarial(4,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 13://鑽石
			GManData.AddBonusDimond (GManData.mGiftList [mSelectItem.mIdx].Value1);
			break;
		case 14://時光齒輪
			GManData.AddEngeryItem(0,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 15://汽油
			GManData.AddEngeryItem(1,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 16://補給品
			GManData.AddEngeryItem(2,GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		case 17:
			GManData.AddReputation(GManData.mGiftList[mSelectItem.mIdx].Value1);
			break;
		}
		// Removing an entry shifts later gifts down by one. SetContent rewrites each gift row's
		// mIdx, so clicks stay matched to the right gift.
		GManData.mGiftList.RemoveAt(mSelectItem.mIdx);
		if(GManData.mGiftList.Count == 0)
		{
			// With no gifts left, later Show calls request bonus data instead of gift data.
			GManData.mIsGift = false;
		}
		MInfoBox.Self.ShowMessage (TUITextManager.Self.GetUIText (200042), string.Empty, null);
		MGameSys.DoStartCoroutine(SetContent());
	}
	
	
	/// <summary>
	/// Asks the gift URL for titles after the ID of the cache's last entry, or 0 when the cache is
	/// empty, and merges the reply. On a request error it logs the error and leaves the cache
	/// unchanged.
	/// </summary>
	private IEnumerator UpdateXML()
	{
		int aNum=0;
		if(mGiftWebData.Count>0){
			aNum= mGiftWebData[mGiftWebData.Count-1].ID;
		}
		var aWWW = new WWW(CSystem.WebGiftURL +"?lastcode="+ aNum);
		Debug.Log(CSystem.WebGiftURL +"?lastcode="+ aNum);
		yield return aWWW;
		if (aWWW.error != null && aWWW.error != string.Empty) {
			Debug.Log(aWWW.error);
			aWWW.Dispose ();
			yield break;
		}
		
		TextAssetToDataList(aWWW.text);
		
		aWWW.Dispose ();
	}
	
	private void LoadXml()
	{
		// If nothing can be loaded, an empty list is used so the lookups and merges that follow
		// still work.
		mGiftWebData = XmlSaveLoad<List<TGiftWebData>>.LoadXml(cXMLPath);
		if(mGiftWebData == null)
		{
			mGiftWebData = new List<TGiftWebData>();
		}
	}
	//ID |Title||
	private void TextAssetToDataList(string iText)
	{
		// Reads one gift per line: carriage returns and tabs are stripped, then each line is split
		// on '|' into an ID and a title. Lines with fewer than two fields are skipped. A cached ID
		// gets its title replaced, a new ID is appended, and the whole list is saved. Example:
		// "7|Gift title|" gives ID 7 and title "Gift title". An empty reply returns before saving.
		if(iText == string.Empty)
			return;
		var aStr = iText.Replace("\r",string.Empty).Replace("\t",string.Empty).Split('\n');
		var aMaxCount = aStr.Length;
		for (int i= 0;i <aMaxCount;i++) {
			var aData = aStr[i].Split('|');
			if(aData.Length < 2)
				continue;
			var aNewData = new TGiftWebData();
			aNewData.ID = aData[0].ToInt();
			aNewData.Tilte = aData[1];
			var aIsFind = false;
			for(int j =0;j <mGiftWebData.Count;j++)
			{
				if(aNewData.ID == mGiftWebData[j].ID)//找到
				{
					mGiftWebData[j] = aNewData;
					aIsFind = true;
					break;
				}
			}
			//沒找到
			if(aIsFind == false)
				mGiftWebData.Add(aNewData);
		}
		XmlSaveLoad<List<TGiftWebData>>.SaveXML(cXMLPath,mGiftWebData);
	}
			
	/// <summary>
	/// Picks the guide step after a newbie claim. WarStepTmp of 3 or less goes to Run2_3; otherwise
	/// PrizeFlag 2 goes to Run2_2; anything else goes to Run3_1. PrizeFlag already includes the
	/// increment made in GetBonusResult.
	/// </summary>
	private void NewbieChangeState()
	{
		if(MNewUserGuide.Self.WarStepTmp <= 3)
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_3;
		}
		else if (MNewUserGuide.Self.PrizeFlag == 2)
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_2;
		}
		else
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run3_1;
		}
	}
	
	//結束
	private void ShowFinish()
	{
		// Named as the finish callback in ShowProcess. In newbie mode it sets the guide to
		// Lobby_Step_Run2_2.
		if(GMark.Is(GManData.mPlayer.GameMark,1) == false)
		{
			MNewUserGuide.Self.mStep = MNewUserGuide.NewUserGuideStep.Lobby_Step_Run2_2;
		}
	}
}
