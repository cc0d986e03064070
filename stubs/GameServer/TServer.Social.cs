// The game server's stand-in: chat (main 7) and friends (main 11).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class TServer
	{
		TSession SessionOf(uint iManID)
		{
			return mSessionAy.Find(s => s.mAccount != null && s.mAccount.mHavePlayer && s.mAccount.mPlayer.ManID == iManID);
		}

		TAccount AccountOf(uint iManID)
		{
			return mAccountAy.Find(a => a.mHavePlayer && a.mPlayer.ManID == iManID);
		}

		Dictionary<TAccount, List<ByteArray>> mOfflineChatAy = new Dictionary<TAccount, List<ByteArray>>();     // private messages kept for a player who is away

		// 7/1: S text, B channel, (private: S target) -> world: everyone B 0, D ManID, S name, S text, W 0;
		// private: the target B 3 and the same (kept until 7/8 when away), the sender B 2 (single message), B 3, B 1;
		// no such player: 7/9 B 2
		void RecChat(TSession iSession, TNetMsg iMsg)
		{
			string aText = iMsg.GetMsgToWordLenStr();
			byte aChannel = iMsg.GetMsgToByte();
			TBaseType aPlayer = iSession.mAccount.mPlayer;
			ByteArray aData = new ByteArray();
			aData.PushByte(aChannel);
			aData.PushDWord(aPlayer.ManID);
			aData.PushStringByWordLen(aPlayer.Name);
			aData.PushStringByWordLen(aText);
			aData.PushWord(0);
			if (aChannel != (byte)eChatChannel.Private)
			{
				foreach (TSession aSession in mSessionAy)
					if (aSession.mAccount != null && aSession.mAccount.mHavePlayer)
						aSession.Send(7, 1, aData);
				return;
			}
			string aTarget = iMsg.GetMsgToWordLenStr();
			TAccount aTo = mAccountAy.Find(a => a.mHavePlayer && (string)a.mPlayer.Name == aTarget);
			if (aTo == null)
			{
				iSession.Send(7, 9, Data(2));
				return;
			}
			TSession aToSession = FindSession(aTo);
			if (aToSession != null)
				aToSession.Send(7, 1, aData);
			else
			{
				if (!mOfflineChatAy.ContainsKey(aTo))
					mOfflineChatAy[aTo] = new List<ByteArray>();
				mOfflineChatAy[aTo].Add(aData);
			}
			iSession.Send(7, 1, Data((byte)eChatChannel.SingleMsg, (byte)eChatChannel.Private, 1));
		}

		// 7/8 (after log-in): the private messages kept while away, each as 7/1
		void RecOfflineChat(TSession iSession, TNetMsg iMsg)
		{
			if (mOfflineChatAy.TryGetValue(iSession.mAccount, out List<ByteArray> aChatAy))
				foreach (ByteArray aData in aChatAy)
					iSession.Send(7, 1, aData);
			mOfflineChatAy.Remove(iSession.mAccount);
		}

		// 11/1: D ManID -> B result; the other player gets 11/8: D ManID, S name
		void RecAddFriend(TSession iSession, TNetMsg iMsg)
		{
			uint aManID = iMsg.GetMsgToDWord();
			TBaseType aSelf = iSession.mAccount.mPlayer;
			TAccount aOther = AccountOf(aManID);
			GMsgFriendAddResult aResult;
			if (aManID == aSelf.ManID)
				aResult = GMsgFriendAddResult.GMsgFriend_ADD_ERR_1;
			else if (aOther == null)
				aResult = GMsgFriendAddResult.GMsgFriend_ADD_ERR_8;
			else if (Array.Exists(aSelf.FriendAy, f => f.ManID == aManID))
				aResult = GMsgFriendAddResult.GMsgFriend_ADD_ERR_5;
			else if (aSelf.FriendAy.Length >= aSelf.MaxFNum)
				aResult = GMsgFriendAddResult.GMsgFriend_ADD_ERR_3;
			else if (aOther.mPlayer.FriendAy.Length >= aOther.mPlayer.MaxFNum)
				aResult = GMsgFriendAddResult.GMsgFriend_ADD_ERR_2;
			else
			{
				aResult = GMsgFriendAddResult.GMsgFriend_ADD_SUCCESS_SEND;
				if (Array.IndexOf(aOther.mPlayer.ASKFAy, aSelf.ManID) < 0)
				{
					Add(ref aOther.mPlayer.ASKFAy, aSelf.ManID);
					TSession aTo = SessionOf(aManID);
					if (aTo != null)
					{
						ByteArray aInvite = new ByteArray();
						aInvite.PushDWord(aSelf.ManID);
						aInvite.PushStringByWordLen(aSelf.Name);
						aTo.Send(11, 8, aInvite);
					}
				}
			}
			iSession.Send(11, 1, Data((byte)aResult));
		}

		// 11/9: D ManID, B 1 accept / 2 refuse -> B result
		void RecReplyBeFriend(TSession iSession, TNetMsg iMsg)
		{
			uint aManID = iMsg.GetMsgToDWord();
			byte aPromise = iMsg.GetMsgToByte();
			TAccount aSelf = iSession.mAccount;
			TAccount aOther = AccountOf(aManID);
			GMsgFriendAddResult aResult;
			if (aOther == null || Array.IndexOf(aSelf.mPlayer.ASKFAy, aManID) < 0)
				aResult = GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_NO_ANSWER;
			else if (aPromise != 1)
				aResult = GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK;
			else if (aSelf.mPlayer.FriendAy.Length >= aSelf.mPlayer.MaxFNum)
				aResult = GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_MY_FULL_ERR;
			else if (aOther.mPlayer.FriendAy.Length >= aOther.mPlayer.MaxFNum)
				aResult = GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_BEAR_FULL_ERR;
			else
			{
				aResult = GMsgFriendAddResult.GMsgFriend_ANSWER_OK;
				MakeFriend(aSelf, aOther.mPlayer.ManID);
				MakeFriend(aOther, aSelf.mPlayer.ManID);
			}
			if (aResult != GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_MY_FULL_ERR && aResult != GMsgFriendAddResult.GMsgFriend_ANSWER_NOT_OK_I_BEAR_FULL_ERR)
				aSelf.mPlayer.ASKFAy = Array.FindAll(aSelf.mPlayer.ASKFAy, a => a != aManID);
			iSession.Send(11, 9, Data((byte)aResult));
		}

		static void MakeFriend(TAccount iAccount, uint iManID)
		{
			TBaseFriendDataType aFriend = new TBaseFriendDataType { ManID = iManID, LastUT = Now() };
			Add(ref iAccount.mPlayer.FriendAy, aFriend);
			iAccount.mPlayer.NowFNum = (byte)iAccount.mPlayer.FriendAy.Length;
		}

		static void Add<T>(ref T[] iAy, T iValue)
		{
			Array.Resize(ref iAy, iAy.Length + 1);
			iAy[iAy.Length - 1] = iValue;
		}

		// 11/2: D ManID -> B result (both lists lose each other)
		void RecDelFriend(TSession iSession, TNetMsg iMsg)
		{
			uint aManID = iMsg.GetMsgToDWord();
			TAccount aSelf = iSession.mAccount;
			if (!Array.Exists(aSelf.mPlayer.FriendAy, f => f.ManID == aManID))
			{
				iSession.Send(11, 2, Data((byte)GMsgFriendAddResult.GMsgFriend_DEL_ERR_3));
				return;
			}
			foreach (TAccount aAccount in new[] { aSelf, AccountOf(aManID) })
			{
				if (aAccount == null)
					continue;
				uint aDrop = aAccount == aSelf ? aManID : aSelf.mPlayer.ManID;
				aAccount.mPlayer.FriendAy = Array.FindAll(aAccount.mPlayer.FriendAy, f => f.ManID != aDrop);
				aAccount.mPlayer.NowFNum = (byte)aAccount.mPlayer.FriendAy.Length;
			}
			iSession.Send(11, 2, Data((byte)GMsgFriendAddResult.GMsgFriend_DEL_SUCCESS));
		}

		// 11/5: B 1 (D ManID) or 2 (S name) -> B result, D ManID, W LV, S name, J leader soldier
		void RecSearch(TSession iSession, TNetMsg iMsg)
		{
			TAccount aFound;
			if (iMsg.GetMsgToByte() == (byte)TSubMsgFriendData.ESHFRIEND.ID)
				aFound = AccountOf(iMsg.GetMsgToDWord());
			else
			{
				string aName = iMsg.GetMsgToWordLenStr();
				aFound = mAccountAy.Find(a => a.mHavePlayer && (string)a.mPlayer.Name == aName);
			}
			if (aFound == null)
			{
				iSession.Send(11, 5, Data((byte)GMsgFriendAddResult.GMsgFriend_SEARCH_ERR_1));
				return;
			}
			ByteArray aData = Data((byte)GMsgFriendAddResult.GMsgFriend_SEARCH_SUCCESS);
			aData.PushDWord(aFound.mPlayer.ManID);
			aData.PushWord(aFound.mPlayer.LV);
			aData.PushStringByWordLen(aFound.mPlayer.Name);
			aData.PushJson(FriendInfo(aFound.mPlayer).FMonster, false);
			iSession.Send(11, 5, aData);
		}

		// 11/55: B count -> B n, then a zipped block of n x J friend info: other players nearest in level
		void RecGetRank(TSession iSession, TNetMsg iMsg)
		{
			int aCount = iMsg.GetMsgToByte();
			TBaseType aSelf = iSession.mAccount.mPlayer;
			List<TAccount> aList = mAccountAy.FindAll(a => a.mHavePlayer && a.mPlayer.ManID != aSelf.ManID && !Array.Exists(aSelf.FriendAy, f => f.ManID == a.mPlayer.ManID));
			aList.Sort((a, b) => Math.Abs(a.mPlayer.LV - aSelf.LV).CompareTo(Math.Abs(b.mPlayer.LV - aSelf.LV)));
			if (aList.Count > aCount)
				aList.RemoveRange(aCount, aList.Count - aCount);
			ByteArray aData = Data((byte)aList.Count);
			if (aList.Count > 0)
			{
				ByteArray aBlock = new ByteArray();
				foreach (TAccount aAccount in aList)
					aBlock.PushJson(FriendInfo(aAccount.mPlayer), false);
				aData.PushBlock(aBlock.ToArray(), true);
			}
			iSession.Send(11, 55, aData);
		}

		// 11/56: D ManID -> B result, J (zipped) leader soldier
		void RecGetMonData(TSession iSession, TNetMsg iMsg)
		{
			TAccount aFound = AccountOf(iMsg.GetMsgToDWord());
			ByteArray aData = Data((byte)(aFound == null ? GResultCode.Fail : GResultCode.Success));
			if (aFound != null)
				aData.PushJson(FriendInfo(aFound.mPlayer).FMonster, true);
			iSession.Send(11, 56, aData);
		}

		// 11/57: I referrer ManID (from the entertain code) -> B Success / Fail; the referrer counts one more invitation (FCN)
		void RecEntertainCode(TSession iSession, TNetMsg iMsg)
		{
			TAccount aFound = AccountOf((uint)iMsg.GetMsgToInt());
			bool aOk = aFound != null && aFound != iSession.mAccount;
			if (aOk)
				aFound.mPlayer.FCN++;
			iSession.Send(11, 57, Data((byte)(aOk ? GResultCode.Success : GResultCode.Fail)));
		}

		// 11/58: I ManID -> I ManID, B Success / Fail
		void RecCheckCode(TSession iSession, TNetMsg iMsg)
		{
			int aManID = iMsg.GetMsgToInt();
			ByteArray aData = new ByteArray();
			aData.PushInt(aManID);
			aData.PushByte((byte)(AccountOf((uint)aManID) == null ? GResultCode.Fail : GResultCode.Success));
			iSession.Send(11, 58, aData);
		}
	}
}
