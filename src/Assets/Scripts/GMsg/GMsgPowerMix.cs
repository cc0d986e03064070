/*
 * Builds and sends the client requests for soldier power mixing (standard and Pro), tool power
 * mixing, single tool decompose and mass tool decompose, and handles each server reply. Each Send
 * method pushes its fields through TPacket in a fixed order after GSocket.Clear, then calls
 * GSocket.SendMsg with a pair of codes. Each Rec method reads a result byte first and branches on
 * it. A Send and its Rec share state only through the UI managers' selection fields (main index,
 * sub indices, cost, material amounts). The reply applies its change to whatever those fields hold
 * when it arrives, so they must stay unchanged until then. TConnectManager is opened before most
 * sends and closed in the matching reply; the tool power mix pair never touches it.
 */
using System;
using UnityEngine;

public class GMsgPowerMix
{
	
	/// <summary>
	/// Packs the main soldier slot index and its NumStack, then a material count, then one slot
	/// index and NumStack pair per material, all read from mUI. It is sent with the pair 3, 6;
	/// Rec_PowerMixResult_Msg handles the reply.
	/// </summary>
	public static void Send_PowerMix_Msg()
	{
		Byte material_num = 0;
		
		// Opened here and closed in Rec_PowerMixResult_Msg before any result is examined.
		if (TConnectManager.Self != null)
		{
			TConnectManager.Self.Open(true);
		}
		
		//取得有用的素材
		for (int index = 0; index < 5; index++)
		{
			// Counts the sub slots, out of five, that are not -1. For example, with slots 0 and 1
			// filled and slots 2 to 4 at -1, the count is 2.
			if (TSoldierPowerMixManager.Self.mUI.mSoldierIndexSub[index] != -1)
				material_num++;
		}
		
		// The pushes below follow GSocket.Clear, and their order is the field order of the packet.
		GSocket.Clear();
		
		// Convert.ToUInt16 throws on a negative value, so mSoldierIndexMain must hold a real slot,
		// not -1, when this runs.
		TPacket.PushWord(Convert.ToUInt16(TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain));
		TPacket.PushDWord(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain].NumStack);
		TPacket.PushByte(material_num);
		// Only the first material_num entries of mSoldierIndexSub are sent, so filled sub slots
		// are expected at the front of the array.
		for (int index = 0; index < material_num; index++)
		{
			TPacket.PushWord(Convert.ToUInt16(TSoldierPowerMixManager.Self.mUI.mSoldierIndexSub[index]));
			TPacket.PushDWord(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mUI.mSoldierIndexSub[index]].NumStack);
		}
		// The receive side logs this pair as 003_006.
		GSocket.SendMsg(3, 6);
	}

	
	/// <summary>
	/// Results 1, 2 and 3 are success levels and read an updated TSaveItem. Result 255 reads a
	/// reason byte. Any other value reads one more byte and shows a generic error box.
	/// </summary>
	public static void Rec_PowerMixResult_Msg(ref TNetMsg iMsg)
	{
		Byte tResult = iMsg.GetMsgToByte();
		
		if (TConnectManager.Self != null)
		{
			// Closed before the switch, so the indicator is off in every branch.
			TConnectManager.Self.Open(false);
		}

		switch (tResult)
		{
			//強化合成成功
		case 1:
		{
			// The remainder of the message is parsed as the new state of the main soldier item.
			TSaveItem mPowerMixSuccess_Item = iMsg.GetMsgToJsonType<TSaveItem>(false);
			
			Debug.Log("成功 Get 003_006 : " + tResult);
			
			// SetOldInfo must run before GManData.SetItem below, because it reads the main slot of
			// ItemAy that SetItem then overwrites with the new item.
			TSoldierPowerMixManager.Self.mMixEndUI.SetOldInfo(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain]);
			TSoldierPowerMixManager.Self.mMixEndUI.SetNewInfo(mPowerMixSuccess_Item);
			TSoldierPowerMixManager.Self.mMixEndUI.ResetState();
			
			GManData.SetItem(TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain, mPowerMixSuccess_Item);
			//扣金錢
			GManData.SetMoney(-TSoldierPowerMixManager.Self.mUI.mCost);
			
			// The level word matches the branch: 1 here, 2 in case 2 and 3 in case 3, while the
			// Pro reply passes 101.
			TSoldierPowerMixManager.Self.mAnimationUI.SetSuccessLevelWord(1);
			
			//播放強化動畫
			MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mUI.PowerMixToPowerMixAnimation_Coroutine());
		}
		break;
			//強化合成大成功
		case 2:
		{
			// Same order of steps as case 1; only the level word passed to SetSuccessLevelWord
			// differs.
			TSaveItem mPowerMixVerySuccess_Item = iMsg.GetMsgToJsonType<TSaveItem>(false);
			
			Debug.Log("大成功 Get 003_006 : " + tResult);
			
			TSoldierPowerMixManager.Self.mMixEndUI.SetOldInfo(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain]);
			TSoldierPowerMixManager.Self.mMixEndUI.SetNewInfo(mPowerMixVerySuccess_Item);
			TSoldierPowerMixManager.Self.mMixEndUI.ResetState();
			
			GManData.SetItem(TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain, mPowerMixVerySuccess_Item);
			//扣金錢
			GManData.SetMoney(-TSoldierPowerMixManager.Self.mUI.mCost);
			
			TSoldierPowerMixManager.Self.mAnimationUI.SetSuccessLevelWord(2);
			
			//播放強化動畫
			MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mUI.PowerMixToPowerMixAnimation_Coroutine());
		}
		break;
			//強化合成超大成功
		case 3:
		{
			TSaveItem mPowerMixExtremeSuccess_Item = iMsg.GetMsgToJsonType<TSaveItem>(false);
			
			Debug.Log("超成功 Get 003_006 : " + tResult);
			
			TSoldierPowerMixManager.Self.mMixEndUI.SetOldInfo(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain]);
			TSoldierPowerMixManager.Self.mMixEndUI.SetNewInfo(mPowerMixExtremeSuccess_Item);
			TSoldierPowerMixManager.Self.mMixEndUI.ResetState();
			
			GManData.SetItem(TSoldierPowerMixManager.Self.mUI.mSoldierIndexMain, mPowerMixExtremeSuccess_Item);
			//扣金錢
			GManData.SetMoney(-TSoldierPowerMixManager.Self.mUI.mCost);
			
			TSoldierPowerMixManager.Self.mAnimationUI.SetSuccessLevelWord(3);
			//播放強化動畫
			MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mUI.PowerMixToPowerMixAnimation_Coroutine());
		}
		break;
		//強化失敗
		case 255:
		{
			TInfoBoxData MsgData;
			
			// A second byte gives the failure reason. Reasons 1 to 16 map to UI texts, with 10 and
			// 11 sharing one text and 12 and 13 sharing another. Any other reason is shown as its
			// number, so reason 20 displays "20".
			Byte mRetn = iMsg.GetMsgToByte();
			Debug.Log("失敗 Get 003_006 : " + tResult + "_" + mRetn);
			
			string msg;
			switch(mRetn)
			{
			case 1:  msg = TUITextManager.Self.GetUIText(10192);  break;
			case 2:  msg = TUITextManager.Self.GetUIText(10193);  break;
			case 3:  msg = TUITextManager.Self.GetUIText(10194);  break;
			case 4:  msg = TUITextManager.Self.GetUIText(10195);  break;
			case 5:  msg = TUITextManager.Self.GetUIText(10196);  break;
			case 6:  msg = TUITextManager.Self.GetUIText(10197);  break;
			case 7:  msg = TUITextManager.Self.GetUIText(10198);  break;
			case 8:  msg = TUITextManager.Self.GetUIText(10199);  break;
			case 9:  msg = TUITextManager.Self.GetUIText(10200);  break;
			case 10: msg = TUITextManager.Self.GetUIText(10201);  break;
			case 11: msg = TUITextManager.Self.GetUIText(10201);  break;
			case 12: msg = TUITextManager.Self.GetUIText(10202);  break;
			case 13: msg = TUITextManager.Self.GetUIText(10202);  break;
			case 14: msg = TUITextManager.Self.GetUIText(10203);  break;
			case 15: msg = TUITextManager.Self.GetUIText(10204);  break;
			case 16: msg = TUITextManager.Self.GetUIText(10210);  break;
			default: msg = mRetn.ToString(); break;
			}
			// The heading text gets ": " appended before the reason, and the OK button calls
			// mUI.OnMsgBoxOk.
			MsgData = new TInfoBoxData( eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(10037), //傳輸錯誤
				null, ""+ TUITextManager.Self.GetUIText(10208) + ": ", msg, new TOnEvent(TSoldierPowerMixManager.Self.mUI.OnMsgBoxOk), null, true, true, true);
			MInfoBox.Self.ShowBox(MsgData);
			//需要跟新玩家數據
			GMsgCommon.Send_GetPlayerData_Msg(9, 0);
			
			// Together with the player data request just above, this re-shows the mix UI after a
			// failure; the Pro reply does neither.
			TSoldierPowerMixManager.Self.mUI.Show();
		}
		break;
			
		default:
		{
			TInfoBoxData MsgData;
			
			// Unknown results still read one more byte, but it is used only for the log; the box
			// shows the fixed text 10209 in place of a reason.
			Byte mRetn = iMsg.GetMsgToByte();
			Debug.Log("錯誤 Get " + tResult + "_" + mRetn);
			
			MsgData = new TInfoBoxData( eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(10037), //傳輸錯誤
				null, TUITextManager.Self.GetUIText(10208), TUITextManager.Self.GetUIText(10209), new TOnEvent(TSoldierPowerMixManager.Self.mUI.OnMsgBoxOk), null, true, true, true);
			MInfoBox.Self.ShowBox(MsgData);
		}
		break;
		}
	}

	
	/// <summary>
	/// Uses the same packet layout as Send_PowerMix_Msg, but the main and sub indices come from
	/// mMixProUI (mSubIndexAy) and it is sent with the pair 3, 7.
	/// </summary>
	public static void Send_PowerMixPro_Msg()
	{
		Byte material_num = 0;
		
		if (TConnectManager.Self != null)
		{
			TConnectManager.Self.Open(true);
		}
		
		//取得有用的素材
		for (int index = 0; index < 5; index++)
		{
			if (TSoldierPowerMixManager.Self.mMixProUI.mSubIndexAy[index] != -1)
				material_num++;
		}
		
		GSocket.Clear();
		
		
		// As in the standard send, the main index must be non-negative for Convert.ToUInt16, and
		// only the leading material_num sub entries are packed.
		TPacket.PushWord(Convert.ToUInt16(TSoldierPowerMixManager.Self.mMixProUI.mSoldierIndexMain));
		TPacket.PushDWord(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mMixProUI.mSoldierIndexMain].NumStack);
		TPacket.PushByte(material_num);
		for(int i=0;i<material_num;i++)
		{
			TPacket.PushWord(Convert.ToUInt16(TSoldierPowerMixManager.Self.mMixProUI.mSubIndexAy[i]));
			TPacket.PushDWord(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mMixProUI.mSubIndexAy[i]].NumStack);
		}
		
		GSocket.SendMsg(3, 7);
	}

	
	/// <summary>
	/// Only result 1 counts as success here; it applies the item and cost held in mMixProUI. Result
	/// 255 reads a reason byte, and other values fall to a generic box.
	/// </summary>
	public static void Rec_PowerMixProResult_Msg(ref TNetMsg iMsg)
	{
		Byte tResult = iMsg.GetMsgToByte();
		
		if (TConnectManager.Self != null)
		{
			TConnectManager.Self.Open(false);
		}
		
		switch (tResult)
		{
			//強化合成成功
		case 1:
		{
			TSaveItem mPowerMixProSuccess_Item = iMsg.GetMsgToJsonType<TSaveItem>(false);
			
			Debug.Log("成功 Get 003_007 : " + tResult);
			
			// The old item is read before SetItem below replaces it, the same ordering rule as in
			// the standard reply.
			TSoldierPowerMixManager.Self.mMixEndUI.SetOldInfo(GManData.mPlayer.ItemAy[TSoldierPowerMixManager.Self.mMixProUI.mSoldierIndexMain]);
			TSoldierPowerMixManager.Self.mMixEndUI.SetNewInfo(mPowerMixProSuccess_Item);
			TSoldierPowerMixManager.Self.mMixEndUI.ResetState();
			
			GManData.SetItem(TSoldierPowerMixManager.Self.mMixProUI.mSoldierIndexMain, mPowerMixProSuccess_Item);
			//扣金錢
			GManData.SetMoney(-TSoldierPowerMixManager.Self.mMixProUI.mCost);
			
			// 101 is the level word for a Pro success, and the animation coroutine comes from
			// mMixProUI rather than mUI.
			TSoldierPowerMixManager.Self.mAnimationUI.SetSuccessLevelWord(101);
			//播放強化動畫
			MGameSys.Self.StartCoroutine(TSoldierPowerMixManager.Self.mMixProUI.PowerMixProToPowerMixProAnimation_Coroutine());
		}
		break;

			//強化合成失敗
		case 255:
		{
			TInfoBoxData MsgData;
			
			Byte mRetn = iMsg.GetMsgToByte();
			
			Debug.Log("失敗 Get 003_007 : " + tResult + "_" + mRetn);
			
			string msg;
			// Reasons 1 to 15 use the same texts as the standard reply; 16 to 19 use their own
			// texts. Unknown reasons are shown as their number.
			switch(mRetn)
			{
			case 1:  msg = TUITextManager.Self.GetUIText(10192);  break;
			case 2:  msg = TUITextManager.Self.GetUIText(10193);  break;
			case 3:  msg = TUITextManager.Self.GetUIText(10194);  break;
			case 4:  msg = TUITextManager.Self.GetUIText(10195);  break;
			case 5:  msg = TUITextManager.Self.GetUIText(10196);  break;
			case 6:  msg = TUITextManager.Self.GetUIText(10197);  break;
			case 7:  msg = TUITextManager.Self.GetUIText(10198);  break;
			case 8:  msg = TUITextManager.Self.GetUIText(10199);  break;
			case 9:  msg = TUITextManager.Self.GetUIText(10200);  break;
			case 10: msg = TUITextManager.Self.GetUIText(10201);  break;
			case 11: msg = TUITextManager.Self.GetUIText(10201);  break;
			case 12: msg = TUITextManager.Self.GetUIText(10202);  break;
			case 13: msg = TUITextManager.Self.GetUIText(10202);  break;
			case 14: msg = TUITextManager.Self.GetUIText(10203);  break;
			case 15: msg = TUITextManager.Self.GetUIText(10204);  break;
			case 16: msg = TUITextManager.Self.GetUIText(10205);  break;
			case 17: msg = TUITextManager.Self.GetUIText(10206);  break;
			case 18: msg = TUITextManager.Self.GetUIText(10207);  break;
			case 19: msg = TUITextManager.Self.GetUIText(10210);  break;		//自己合自己的解释
			default: msg = mRetn.ToString();                      break;
			}
			
			// No OK callback is passed, so closing this box does not call into mMixProUI, unlike
			// the standard failure box.
			MsgData = new TInfoBoxData(eBoxType.OnlyBtn, 
				TUITextManager.Self.GetUIText(10037),	//传输错误
				null, 
				TUITextManager.Self.GetUIText(10208), 
				msg, 
				null,
				null,
				true, true, true);
			MInfoBox.Self.ShowBox(MsgData);
		}
		break;
			
		//错误(还不知道是什么错误)
		default:
		{
			TInfoBoxData MsgData;
			
			Byte mRetn = iMsg.GetMsgToByte();
			Debug.Log("錯誤 Get " + tResult + "_" + mRetn);
			
			// Same generic box as the standard default branch, but without a callback.
			MsgData = new TInfoBoxData( eBoxType.OnlyBtn, TUITextManager.Self.GetUIText(10037), //传输错误
				null, TUITextManager.Self.GetUIText(10208), TUITextManager.Self.GetUIText(10209), null, null, true, true, true);
			MInfoBox.Self.ShowBox(MsgData);
		}
		break;
		}
	}

	
	/// <summary>
	/// Returns without sending if TToolPowerMixManager.Self is null. Otherwise it packs the main
	/// equipment slot index, that equipment's No and the target level, and sends them with 3, 10.
	/// </summary>
	public static void Send_ToolPowerMix_Msg()
	{
		if(TToolPowerMixManager.Self == null)
			return;

		GSocket.Clear();

		TPacket.PushWord(Convert.ToUInt16(TToolPowerMixManager.Self.mUI.mIndexMain));
		TPacket.PushDWord(GManData.mPlayer.EItemAy[TToolPowerMixManager.Self.mUI.mIndexMain].No);
		TPacket.PushWord(Convert.ToUInt16(TToolPowerMixManager.Self.mUI.mTargetLv));
		
		GSocket.SendMsg(3, 10);
	}

	
	/// <summary>
	/// Result 1 stores the new equipment, charges the cost and deducts materials, and 255 shows a
	/// reason. Any other result is not handled and reads nothing further.
	/// </summary>
	public static void Rec_ToolPowerMixResult_Msg(ref TNetMsg iMsg)
	{
		Byte tResult = iMsg.GetMsgToByte();
		
		switch (tResult)
		{
			case 1:
			{
				TInfoBoxData MsgData;

				TSaveEItem mResultEItem = iMsg.GetMsgToJsonType<TSaveEItem>(false);
				// The parsed equipment is written straight into EItemAy at the main index.
				GManData.mPlayer.EItemAy[TToolPowerMixManager.Self.mUI.mIndexMain] = mResultEItem;
				
				// The charge is made by passing the negated mCost to AddMoney.
				GManData.AddMoney(-TToolPowerMixManager.Self.mUI.mCost);
				
				byte[] powerRes=new byte[5];
				for(int ia=0;ia<5;ia++)
				{
					// Each of the five material costs is clamped to 0..255, because Convert.ToByte
					// throws OverflowException outside that range; for example, 300 becomes 255
					// and -2 becomes 0.
					int powerCost = TToolPowerMixManager.Self.mUI.mMaterialCost[ia];
					
					if(powerCost > 255)
					{
						powerCost = 255;
					}
					else if(powerCost < 0)
					{
						powerCost = 0;
					}
					
					powerRes[ia] = Convert.ToByte(powerCost);
				}
				// DelMtarial receives the clamped amounts as a five-byte array, one byte per
				// material slot.
				GManData.DelMtarial(powerRes);
				
				//refresh info
				MGameSys.DoStartCoroutine(TToolPowerMixManager.Self.mUI.SetToolInfo(TToolPowerMixManager.Self.mUI.mIndexMain));
				
				// Text 200349 serves as both the heading and the body of the success box, and no
				// callback is attached.
				MsgData = new TInfoBoxData( eBoxType.OnlyBtn,  TUITextManager.Self.GetUIText(10037) 
						, null, TUITextManager.Self.GetUIText(200349)
						, TUITextManager.Self.GetUIText(200349), null, null, true, true, true);
				MInfoBox.Self.ShowBox(MsgData);
			}
			break;

			//強化合成失敗
			case 255:
			{
				TInfoBoxData MsgData;

				// Reasons 1 to 14 map to texts 200328 to 200341 in order. Any other reason is
				// shown as its number.
				Byte mRetn = iMsg.GetMsgToByte();
				
				string msg;
				switch(mRetn)
				{
					//合成主素材不存在 
					case 1:  msg = TUITextManager.Self.GetUIText(200328);  break;
					//合成副素材不存在 
					case 2:  msg = TUITextManager.Self.GetUIText(200329);  break;
					//target lv小於1 or no target lv interval
					case 3:  msg = TUITextManager.Self.GetUIText(200330);  break;
					//合成主素材為空
					case 4:  msg = TUITextManager.Self.GetUIText(200331);  break;
					//合成主素材 超過等級上限
					case 5:  msg = TUITextManager.Self.GetUIText(200332);  break;
					//合成副素材為空
					case 6:  msg = TUITextManager.Self.GetUIText(200333);  break;
					//讀取TFileEquipDataC數據出錯
					case 7:  msg = TUITextManager.Self.GetUIText(200334);  break;
					//target lv >= TFileEquipDataC[主素材].MLV
					case 8:  msg = TUITextManager.Self.GetUIText(200335);  break;
					//target lv < 主素材LV
					case 9:  msg = TUITextManager.Self.GetUIText(200336);  break;
					//本archive計算獲得金額數值溢位
					case 10: msg = TUITextManager.Self.GetUIText(200337);  break;
					//餘剩archive計算獲得金額數值溢位
					case 11: msg = TUITextManager.Self.GetUIText(200338);  break;
					//消耗archive計算金額數值溢位
					case 12: msg = TUITextManager.Self.GetUIText(200339);  break;
					//獲得物計算精煉石素材數值溢位
					case 13: msg = TUITextManager.Self.GetUIText(200340);  break;
					//餘剩物計算精煉石素材數值溢位
					case 14: msg = TUITextManager.Self.GetUIText(200341);  break;
					default: msg = mRetn.ToString();                       break;
				}
				
				MsgData = new TInfoBoxData( eBoxType.OnlyBtn, 
				                           TUITextManager.Self.GetUIText(10037), //傳輸錯誤
				                           null, 
				                           TUITextManager.Self.GetUIText(200350), 
				                           msg, 
				                           null, null, 
				                           true, true, true);
				MInfoBox.Self.ShowBox(MsgData);
			}
			break;
		}
	}

	
	/// <summary>
	/// Returns if TToolDecomposeManager.Self is null. Otherwise it opens the indicator and packs
	/// the main equipment slot index and its No, sent with 3, 11.
	/// </summary>
	public static void Send_ToolDecompose_Msg()
	{
		if(TToolDecomposeManager.Self == null)
			return;
		
		// The reply closes this in both of its handled branches, 1 and 255.
		TConnectManager.Self.Open(true);
		
		GSocket.Clear();
		
		TPacket.PushWord(Convert.ToUInt16(TToolDecomposeManager.Self.mUI.mIndexMain));
		TPacket.PushDWord(GManData.mPlayer.EItemAy[TToolDecomposeManager.Self.mUI.mIndexMain].No);

		GSocket.SendMsg(3, 11);
	}

	
	public static void Rec_ToolDecomposeResult_Msg(ref TNetMsg iMsg)
	{
		Byte tResult = iMsg.GetMsgToByte();
		
		switch (tResult)
		{
			case 1:
				{
					TInfoBoxData MsgData;

					// The decomposed equipment is removed by its slot index before the returned
					// materials are added.
					GManData.RemoveEItem(TToolDecomposeManager.Self.mUI.mIndexMain);
					
					byte[] powerRes=new byte[5];
					for(int ia=0;ia<5;ia++)
					{
						// mMaterialGet amounts get the same 0..255 clamp as the mix costs; for
						// example, 256 becomes 255.
						int powerCost = TToolDecomposeManager.Self.mUI.mMaterialGet[ia];
						
						if(powerCost > 255)
						{
							powerCost = 255;
						}
						else if(powerCost < 0)
						{
							powerCost = 0;
						}
						
						powerRes[ia] = Convert.ToByte(powerCost);
					}
					// AddMtarial adds the amounts, whereas the tool mix reply uses DelMtarial to
					// subtract them.
					GManData.AddMtarial(powerRes);
					
					//指令推送側在這步操作連線關閉
					TConnectManager.Self.Open(false);
					
					//final return process
					MsgData = new TInfoBoxData( eBoxType.OnlyBtn,  TUITextManager.Self.GetUIText(10037) 
						, null, TUITextManager.Self.GetUIText(200322)
						, TUITextManager.Self.GetUIText(200322), new TOnEvent(TToolDecomposeManager.Self.mUI.ToolDecomposeToToolList), null, true, true, true);
					// Pressing OK runs mUI.ToolDecomposeToToolList, which is passed as the box
					// callback.
					MInfoBox.Self.ShowBox(MsgData);
				}
				break;

				//強化合成失敗
			case 255:
				{
					TInfoBoxData MsgData;

					// Reasons 1 to 7 map to texts 200342 to 200348; the mass decompose reply uses
					// the same table.
					Byte mRetn = iMsg.GetMsgToByte();
					
					string msg;
					switch(mRetn)
					{
						//解体対象が存在しない
						case 1:  msg = TUITextManager.Self.GetUIText(200342);  break;
						//装備レベルを取得できない
						case 2:  msg = TUITextManager.Self.GetUIText(200343);  break;
						//返却素材データ　　取得できない
						case 3:  msg = TUITextManager.Self.GetUIText(200344);  break;
						//本アーカイブへの値代入に失敗
						case 4:  msg = TUITextManager.Self.GetUIText(200345);  break;
						//余りアーカイブへの値代入に失敗
						case 5:  msg = TUITextManager.Self.GetUIText(200346);  break;
						//解体不能（生存率０）
						case 6:  msg = TUITextManager.Self.GetUIText(200347);  break;
						//解体対象の装備重量不正検出（<= 0）
						case 7:  msg = TUITextManager.Self.GetUIText(200348);  break;
						default: msg = mRetn.ToString();                       break;
					}
					
					//指令推送側在這步操作連線關閉
					TConnectManager.Self.Open(false);
					
					// The indicator is closed just before this box, as in the success branch.
					MsgData = new TInfoBoxData( eBoxType.OnlyBtn, 
					                           TUITextManager.Self.GetUIText(10037), //傳輸錯誤
					                           null, 
					                           TUITextManager.Self.GetUIText(200323), 
					                           msg, 
					                           null, null, 
					                           true, true, true);
					MInfoBox.Self.ShowBox(MsgData);
				}
				break;
		}
	}

	
	/// <summary>
	/// Returns if TToolListManager.Self is null. Otherwise it sends every selected tool in one
	/// TDecomposeDataType with 3, 12. mSelectedList holds positions in mToolAy, and each position
	/// is turned into its EItemIdx slot and that equipment's No.
	/// </summary>
	public static void Send_ToolMassDecompose_Msg()
	{
		if(TToolListManager.Self == null)
			return;
		
		TConnectManager.Self.Open(true);
		
		GSocket.Clear();
		
		TDecomposeDataType mSendData = new TDecomposeDataType();
		// Convert.ToByte throws when the count exceeds 255, and IDXAy and NoAy hold ten entries,
		// so the loop can pack at most ten selections.
		mSendData.Num = Convert.ToByte(TToolListManager.Self.mUI.mSelectedList.Count);
		// The arrays are always allocated with ten entries whatever Num is, so entries past Num
		// stay zero.
		mSendData.IDXAy = new ushort[10];
		mSendData.NoAy = new uint[10];

		for(int ir=0;ir<mSendData.Num;ir++)
		{
			int mSelectedIdx = 0;
			
			mSelectedIdx =  TToolListManager.Self.mUI.mSelectedList[ir];
			mSendData.IDXAy[ir] = Convert.ToUInt16(TToolListManager.Self.mUI.mToolAy[mSelectedIdx].EItemIdx);
			mSendData.NoAy[ir] = GManData.mPlayer.EItemAy[TToolListManager.Self.mUI.mToolAy[mSelectedIdx].EItemIdx].No;
		}
		
		// The whole structure is pushed as one value rather than field by field.
		TPacket.PushType(mSendData);
		
		GSocket.SendMsg(3, 12);
	}

	
	/// <summary>
	/// Result 1 removes every selected tool and adds the returned materials, and 255 shows a
	/// reason. Other results read nothing further.
	/// </summary>
	public static void Rec_ToolMassDecomposeResult_Msg(ref TNetMsg iMsg)
	{
		Byte tResult = iMsg.GetMsgToByte();
		
		switch (tResult)
		{
			case 1:
			{
				TInfoBoxData MsgData;
				
				// The reply walks the same mSelectedList that was used for sending, so the
				// selection must not change before the reply arrives.
				for(int tmpIdx=0;tmpIdx<TToolListManager.Self.mUI.mSelectedList.Count;tmpIdx++)
				{
					int mSelectedIdx = 0;
					int  mSelectedEquipIdx = 0;
					
					mSelectedIdx =  TToolListManager.Self.mUI.mSelectedList[tmpIdx];
					mSelectedEquipIdx =  TToolListManager.Self.mUI.mToolAy[mSelectedIdx].EItemIdx;
					GManData.RemoveEItem(mSelectedEquipIdx);
				}
				
				//UI事後処理2
				byte[] powerRes=new byte[5];
				for(int ia=0;ia<5;ia++)
				{
					// Clamped to 0..255 as in the single decompose reply, so Convert.ToByte cannot
					// overflow.
					int powerCost = TToolListManager.Self.mUI.mMaterialGet[ia];
					
					if(powerCost > 255)
					{
						powerCost = 255;
					}
					else if(powerCost < 0)
					{
						powerCost = 0;
					}
					
					powerRes[ia] = Convert.ToByte(powerCost);
				}
				GManData.AddMtarial(powerRes);
				
				// The tool list object is re-activated before the result box is shown.
				TToolListManager.Self.mUI.gameObject.SetActive(true);
				
				//指令推送側在這步操作連線關閉
				TConnectManager.Self.Open(false);

				//final return process
				MsgData = new TInfoBoxData( eBoxType.OnlyBtn,  TUITextManager.Self.GetUIText(10037) 
					, null, TUITextManager.Self.GetUIText(200322)
					, TUITextManager.Self.GetUIText(200322)
						, new TOnEvent(TToolListManager.Self.mUI.SoldierMenuToToolList_MassDecompose), null, true, true, true);
				// Pressing OK runs mUI.SoldierMenuToToolList_MassDecompose.
				MInfoBox.Self.ShowBox(MsgData);
			}
			break;

			//強化合成失敗
			case 255:
			{
				TInfoBoxData MsgData;

				// Uses the same reason table as the single decompose reply, and the indicator is
				// closed below before the box.
				Byte mRetn = iMsg.GetMsgToByte();
				
				string msg;
				switch(mRetn)
				{
					//解体対象が存在しない
					case 1:  msg = TUITextManager.Self.GetUIText(200342);  break;
					//装備レベルを取得できない
					case 2:  msg = TUITextManager.Self.GetUIText(200343);  break;
					//返却素材データ　　取得できない
					case 3:  msg = TUITextManager.Self.GetUIText(200344);  break;
					//本アーカイブへの値代入に失敗
					case 4:  msg = TUITextManager.Self.GetUIText(200345);  break;
					//余りアーカイブへの値代入に失敗
					case 5:  msg = TUITextManager.Self.GetUIText(200346);  break;
					//解体不能（生存率０）
					case 6:  msg = TUITextManager.Self.GetUIText(200347);  break;
					//解体対象の装備重量不正検出（<= 0）
					case 7:  msg = TUITextManager.Self.GetUIText(200348);  break;
					default: msg = mRetn.ToString();                       break;
				}
				
				//指令推送側在這步操作連線關閉
				TConnectManager.Self.Open(false);
				
				MsgData = new TInfoBoxData( eBoxType.OnlyBtn, 
				                           TUITextManager.Self.GetUIText(10037), //傳輸錯誤
				                           null, 
				                           TUITextManager.Self.GetUIText(200323), 
				                           msg, 
				                           null, null, 
				                           true, true, true);
				MInfoBox.Self.ShowBox(MsgData);
			}
			break;
		}
	}
}
