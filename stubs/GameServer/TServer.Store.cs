// The game server's stand-in: the store paid in game currency (main 6); real-money purchases are never granted.
namespace GameServer
{
	public partial class TServer
	{
		// 6/1: B buy kind -> B eSRe_Sus, B kind, D diamonds left; or B eSRe_Lack, B kind (not enough, or over the limit)
		void RecStoreBuy(TSession iSession, TNetMsg iMsg)
		{
			byte aKind = iMsg.GetMsgToByte();
			TAccount aAccount = iSession.mAccount;
			TKeepData aKeep = aAccount.mPlayer.KeepData;
			int aPrice = -1;
			switch ((eBuyType)aKind)
			{
				case eBuyType.btEnerge:
					byte aVIP = aKeep.VIP;
					if (aAccount.mPlayer.BEC < (aVIP == 0 ? 1 : aVIP < 4 ? 4 : aVIP < 6 ? 10 : aVIP < 8 ? 20 : 40))
						aPrice = aAccount.mPlayer.BEC < 4 ? 40 : aAccount.mPlayer.BEC < 10 ? 80 : aAccount.mPlayer.BEC < 20 ? 120 : aAccount.mPlayer.BEC < 30 ? 160 : 200;
					break;
				case eBuyType.btSItemBox:
					if (aKeep.BuyBoxNum < CSystem.sItemBuyLimit)
						aPrice = (aKeep.BuyBoxNum / 5 / 4 + 1) * 30;
					break;
				case eBuyType.btEItemBox:
					if (aKeep.BuyEBoxNum < CSystem.sEItemBuyLimit)
						aPrice = (aKeep.BuyEBoxNum / 5 / 6 + 1) * 20;
					break;
				case eBuyType.btPVPChanllege:
					aPrice = 30;
					break;
			}
			if (aPrice < 0 || aPrice > aKeep.Diamond)
			{
				iSession.Send(6, 1, Data((byte)eSRetMsg.eSRe_Lack, aKind));
				return;
			}
			aAccount.mPlayer.KeepData.Diamond -= (uint)aPrice;
			switch ((eBuyType)aKind)
			{
				case eBuyType.btEnerge:
					aAccount.mPlayer.BEC++;
					aAccount.mPlayer.Energy = aAccount.mPlayer.MaxEnergy;
					break;
				case eBuyType.btSItemBox:
					aAccount.mPlayer.KeepData.BuyBoxNum += 5;
					break;
				case eBuyType.btEItemBox:
					aAccount.mPlayer.KeepData.BuyEBoxNum += 5;
					break;
				case eBuyType.btPVPChanllege:
					aAccount.mPlayer.BPVPCHNum++;
					break;
			}
			ByteArray aData = Data((byte)eSRetMsg.eSRe_Sus, aKind);
			aData.PushDWord(aAccount.mPlayer.KeepData.Diamond);
			iSession.Send(6, 1, aData);
		}
	}
}
