/*
 * Sends a request to sell the soldiers selected in the soldier list and applies the server's
 * answer. Send_SellSolier_Msg packs each selected slot index together with its NumStack.
 * Rec_SellSoldier_Msg reads a result byte; on success it walks the same mSelectedList to price and
 * remove the soldiers, so the selection must stay unchanged between the two calls. Every branch of
 * the reply clears the selection, refreshes the icons and returns to the soldier list.
 */
using System;
using UnityEngine;

public class GMsgSell
{
	public GMsgSell()
	{
	}
	
	
	public static void Send_SellSolier_Msg()
	{
		if (TConnectManager.Self != null)
		{
			TConnectManager.Self.Open(true);
		}
		
		GSocket.Clear();
		
		TSellDataType mSendData = new TSellDataType();
		// The count is converted to a byte and only ten index/NumStack slots exist, so at most ten
		// selections are packed; slots past Num stay zero.
		mSendData.Num = Convert.ToByte(TSoldierListManager.Self.mUI.mSelectedList.Count);
		mSendData.IDXAy = new ushort[10];
		mSendData.NoAy = new uint[10];
		
		for(int index = 0; index < mSendData.Num; index ++)
		{
			int mSelectedIdx = 0;
			
			mSelectedIdx =  TSoldierListManager.Self.mUI.mSelectedList[index];
			// mSelectedList holds positions in mSoldierIconArray, and each icon's mIndex is the
			// ItemAy slot that gets sent.
			mSendData.IDXAy[index] = Convert.ToUInt16(TSoldierListManager.Self.mUI.mSoldierIconArray[mSelectedIdx].mIndex);
			mSendData.NoAy[index] = GManData.mPlayer.ItemAy[TSoldierListManager.Self.mUI.mSoldierIconArray[mSelectedIdx].mIndex].NumStack;
		}
		
		TPacket.PushType(mSendData);
		// The reply logs show this pair as 003_001.
		GSocket.SendMsg(3, 1);
	}

	
	public static void Rec_SellSoldier_Msg(ref TNetMsg iMsg)
	{
		Byte tResult = iMsg.GetMsgToByte();

		if (TConnectManager.Self != null)
		{
			// Closed before the switch, so every result ends with the indicator off.
			TConnectManager.Self.Open(false);
		}
		
		switch (tResult)
		{
			//販売成功
		case 1:
		{
			int totalPrice = 0;
			for(int ia=0;ia<TSoldierListManager.Self.mUI.mSelectedList.Count;ia++)
			{
				int mSelectedIdx = 0;
				int  mSelectedTeamIdx = 0;
				
				mSelectedIdx =  TSoldierListManager.Self.mUI.mSelectedList[ia];
				mSelectedTeamIdx =  TSoldierListManager.Self.mUI.mSoldierIconArray[mSelectedIdx].mIndex;
				
				TSaveItem mTargetItem = GManData.mPlayer.ItemAy[mSelectedTeamIdx];

				{
					TFileMonsterDataC targetSoldier = TFileMonster.Self.mMonster.FindData(mTargetItem.ID);
					// The price is SEC from the monster data times the item level, summed over the
					// selection; for example, SEC 40 at level 3 plus SEC 10 at level 5 gives 170.
					totalPrice += targetSoldier.SEC * mTargetItem.Lv;
				}
				
				// The item is removed only after its ID and Lv have been read for the price.
				GManData.RemoveItem(mSelectedTeamIdx);
			}
			
			// Money is added once, for the whole sale, after the loop.
			GManData.AddMoney(totalPrice);
			
			//refresh UI
			
			TSoldierListManager.Self.mUI.ClearMultiSelection();
			TSoldierListManager.Self.mUI.ResetIconState();
			TSoldierListManager.Self.mUI.UpdateBoxNum();
			TSoldierListManager.Self.mUI.UpdatePanel2Info_SellSoldier();
			
			//show parents soldier list ui
			TSoldierListManager.Self.mObj.SetActive(true);
			//桌面返回
			TMainUIManger.Self.mUI.RetrunBack(
				TSoldierListManager.Self.mObj, "SoldierMenuToSoldierList_SellSoldier");
		}
		break;

		//販売失敗
		case 2:
		{
			TInfoBoxData DataSellEr = default;
			
			// Reasons 1 to 3 map to texts 10211 to 10213, and any other reason is shown as its
			// number.
			Byte mSellReturnValue = iMsg.GetMsgToByte();
			Debug.Log("失敗 Get 003_001 : " + tResult + "_" + mSellReturnValue);
			
			string msg;
			switch(mSellReturnValue)
			{
			//傳送數據錯誤(暫時)
			case 1:  msg = TUITextManager.Self.GetUIText(10211);  break;
			//交換式戰術陣型無法取得
			case 2:  msg = TUITextManager.Self.GetUIText(10212);  break;
			//未開放陣型
			case 3:  msg = TUITextManager.Self.GetUIText(10213);  break;
			default: msg = mSellReturnValue.ToString(); break;
			}
			//"販売失敗"	  " 錯誤識別碼:"
			DataSellEr = new TInfoBoxData(eBoxType.OnlyBtn, 
			                              TUITextManager.Self.GetUIText(10037), null,
			                              TUITextManager.Self.GetUIText(10214) + ": ", msg, 
				null, null, true, true, true);
			MInfoBox.Self.ShowBox(DataSellEr);
			
			TSoldierListManager.Self.mUI.ClearMultiSelection();
			TSoldierListManager.Self.mUI.ResetIconState();
			TSoldierListManager.Self.mUI.UpdateBoxNum();
			
			//show parents soldier list ui
			TSoldierListManager.Self.mObj.SetActive(true);
			//桌面返回
			TMainUIManger.Self.mUI.RetrunBack(
				TSoldierListManager.Self.mObj, "SoldierMenuToSoldierList_SellSoldier");
		}
		break;
			
			
		//販売失敗的 5XX 錯誤
		default:
		{
			// Other results only log and reset the list, with no message box.
			Debug.Log("失敗 Get 003_001 : " + tResult);
			
			TSoldierListManager.Self.mUI.ClearMultiSelection();
			TSoldierListManager.Self.mUI.ResetIconState();
			TSoldierListManager.Self.mUI.UpdateBoxNum();
			
			//show parents soldier list ui
			TSoldierListManager.Self.mObj.SetActive(true);
			//桌面返回
			TMainUIManger.Self.mUI.RetrunBack(
				TSoldierListManager.Self.mObj, "SoldierMenuToSoldierList_SellSoldier");
		}
		break;
		}
	}
}
