// The game server's stand-in: a plain console program on 127.0.0.1 that lets the client's code run.
// Its socket face (port 15800, the port the client names) answers each message the client sends with the message
// that the client's registered handler (GSocketMsg.Init) reads, computed from the request and the run's in-memory
// state (accounts, players, soldiers, tools, teams, friends). Its web face (the port in GAME_HOST, default 15801)
// serves the addresses the client requests (TServer.Web.cs). It uses the game's own wire format (ByteArray,
// TNetMsg, FirePanda_Extension) and data types (TBaseType, TSaveItem, ...), so client and server agree by construction.
// Run: dotnet run --project stubs/GameServer [socket port] [web port]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	// An account and its player (mHavePlayer false until the create-player message)
	public class TAccount
	{
		public string mAccount;         // the game account the client logs in with
		public string mPassword;
		public string mSignUpName;      // "name@kind" of a web sign-up
		public string mSignUpPassword;  // md5 of the sign-up password
		public bool mHavePlayer;
		public TBaseType mPlayer;
		public List<TGiftType> mGiftAy = new List<TGiftType>();
		public bool mStoredValue;
		public byte[] mSeeCollectAy = new byte[305];
		public byte[] mHaveCollectAy = new byte[305];
		public DateTime mDayTime;       // when the server last brought the player's day up to date (KeepTime)
	}

	// One client connection
	public class TSession
	{
		public TcpClient mClient;
		public TAccount mAccount;       // after log-in
		public bool mInLobby;

		public void Send(int iMsgNo, int iSubNo, ByteArray iData)
		{
			byte[] aPacket = iData.ToPacket(iMsgNo, iSubNo);
			try { mClient.GetStream().Write(aPacket, 0, aPacket.Length); }
			catch (Exception) { }
		}
	}

	public partial class TServer
	{
		public const int cSocketPort = 15800;
		public string mVer = CSystem.Ver;                               // the version the client must send
		public string mFtpPath = Path.Combine(AppContext.BaseDirectory, "Ftp"); // the asset update files
		public List<TAccount> mAccountAy = new List<TAccount>();
		public List<string> mBulletinAy = new List<string>();           // system bulletin shown on entering the lobby
		public List<TGiftWebData> mGiftTitleAy = new List<TGiftWebData>(); // web gift titles (get_giftList.aspx)
		public int mSocketPort;
		public int mWebPort;
		uint mNextManID = 10001;
		TcpListener mListener;
		HttpListener mWeb;
		List<TSession> mSessionAy = new List<TSession>();

		public static void Main(string[] iArgs)
		{
			string aHost = Environment.GetEnvironmentVariable("GAME_HOST") ?? "127.0.0.1:15801";
			int aWebPort = iArgs.Length > 1 ? int.Parse(iArgs[1]) : int.Parse(aHost.Substring(aHost.LastIndexOf(':') + 1));
			TServer aServer = Start(iArgs.Length > 0 ? int.Parse(iArgs[0]) : cSocketPort, aWebPort);
			System.Console.WriteLine("GameServer: socket 127.0.0.1:" + aServer.mSocketPort + ", web http://127.0.0.1:" + aServer.mWebPort + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		// Starts both faces on loopback (port 0: a free port)
		public static TServer Start(int iSocketPort, int iWebPort)
		{
			THandleMsg.sLanguage = DefineCenter.IsServerLanguageUTF8 ? EExtLanguage.UTF8 : EExtLanguage.ASCII;
			TServer aServer = new TServer();
			aServer.mListener = new TcpListener(IPAddress.Loopback, iSocketPort);
			aServer.mListener.Start();
			aServer.mSocketPort = ((IPEndPoint)aServer.mListener.LocalEndpoint).Port;
			aServer.StartWeb(iWebPort);
			new Thread(aServer.Accept) { IsBackground = true }.Start();
			return aServer;
		}

		public void Stop()
		{
			mListener.Stop();
			mWeb.Close();
			DropAll();
		}

		// Closes every client connection (the clients see a lost link)
		public void DropAll()
		{
			lock (this)
				foreach (TSession aSession in mSessionAy.ToArray())
					aSession.mClient.Close();
		}

		// An account with a player, for runs and tests that start past player creation
		public TAccount AddPlayer(string iAccount, string iPassword, string iName, ushort iFirstSoldierID)
		{
			lock (this)
			{
				TAccount aAccount = FindAccount(iAccount) ?? NewAccount(iAccount, iPassword);
				CreatePlayer(aAccount, iName, iFirstSoldierID);
				return aAccount;
			}
		}

		// True when no client message waits to be read or answered (a test host steps the game's frames in lockstep with it)
		public bool Idle()
		{
			lock (this)
				return mSessionAy.TrueForAll(s => Unread(s.mClient) == 0);
		}

		public static int Unread(TcpClient iClient)
		{
			try { return iClient.Available; }
			catch (Exception) { return 0; }
		}

		void Accept()
		{
			while (true)
			{
				TSession aSession = new TSession();
				try { aSession.mClient = mListener.AcceptTcpClient(); }
				catch (Exception) { return; }
				lock (this)
					mSessionAy.Add(aSession);
				new Thread(ServeSession) { IsBackground = true }.Start(aSession);
			}
		}

		void ServeSession(object iSession)
		{
			TSession aSession = (TSession)iSession;
			try
			{
				TNetMsg.ReadPackets(aSession.mClient.GetStream(), aMsg => { lock (this) Handle(aSession, aMsg); });
			}
			catch (Exception aEx)
			{
				if (!(aEx is IOException || aEx is ObjectDisposedException))
					System.Console.WriteLine("GameServer: " + aEx);
			}
			lock (this)
			{
				LeaveLobby(aSession);
				mSessionAy.Remove(aSession);
			}
			aSession.mClient.Close();
		}

		// One client message: its (main, sub) pair picks the answer
		void Handle(TSession iSession, TNetMsg iMsg)
		{
			if (iSession.mAccount != null && iSession.mAccount.mHavePlayer)
				KeepTime(iSession.mAccount);
			switch (iMsg.MsgNo * 256 + iMsg.SubNo)
			{
				case 1 * 256 + 5: RecReset(iSession, iMsg); break;
				case 1 * 256 + 6: RecCheckName(iSession, iMsg); break;
				case 1 * 256 + 51: RecConnectCheck(iSession, iMsg); break;
				case 1 * 256 + 71: RecLogin(iSession, iMsg); break;
				case 1 * 256 + 72: RecCreateRole(iSession, iMsg); break;
				case 1 * 256 + 77: RecCreateLookAnimaFin(iSession, iMsg); break;
				case 1 * 256 + 79: RecNewPlayerTeachFin(iSession, iMsg); break;
				case 1 * 256 + 120: RecGetPlayerData(iSession, iMsg); break;
				case 1 * 256 + 122: RecControlSwitch(iSession, iMsg); break;
				case 2 * 256 + 1: EnterLobby(iSession); break;
				case 2 * 256 + 2: RecExitLobby(iSession, iMsg); break;
				case 2 * 256 + 3: RecMove(iSession, iMsg); break;
				case 2 * 256 + 6: RecPlayerAction(iSession, iMsg); break;
				case 3 * 256 + 1: RecSellSoldier(iSession, iMsg); break;
				case 3 * 256 + 2: RecTeamBuild(iSession, iMsg); break;
				case 3 * 256 + 4: RecChangeTeam(iSession, iMsg); break;
				case 3 * 256 + 6: RecPowerMix(iSession, iMsg, false); break;
				case 3 * 256 + 7: RecPowerMix(iSession, iMsg, true); break;
				case 3 * 256 + 8: RecItemEquip(iSession, iMsg); break;
				case 3 * 256 + 9: RecAddSTA(iSession, iMsg); break;
				case 3 * 256 + 10: RecToolPowerMix(iSession, iMsg); break;
				case 3 * 256 + 11: RecToolDecompose(iSession, iMsg); break;
				case 3 * 256 + 12: RecToolMassDecompose(iSession, iMsg); break;
				case 5 * 256 + 1: RecIntoNormalWar(iSession, iMsg); break;
				case 5 * 256 + 2: RecGetWarBonus(iSession, iMsg); break;
				case 5 * 256 + 3: RecIntoSiegeWar(iSession, iMsg); break;
				case 5 * 256 + 6: RecIntoYYWar(iSession, iMsg); break;
				case 6 * 256 + 1: RecStoreBuy(iSession, iMsg); break;
				case 6 * 256 + 2: RecCapsuleToy(iSession, iMsg); break;
				case 6 * 256 + 4: RecLoginGift(iSession, iMsg); break;
				case 6 * 256 + 5: RecGetPrizeBox(iSession, iMsg); break;
				case 6 * 256 + 6: RecRevive(iSession, iMsg); break;
				case 6 * 256 + 8: RecBuyPoint(iSession, iMsg); break;
				case 7 * 256 + 1: RecChat(iSession, iMsg); break;
				case 7 * 256 + 8: RecOfflineChat(iSession, iMsg); break;
				case 8 * 256 + 1: RecGetBonus(iSession, iMsg); break;
				case 8 * 256 + 2: RecGetGift(iSession, iMsg); break;
				case 8 * 256 + 6: RecPVPBonus(iSession, iMsg); break;
				case 8 * 256 + 7: RecActivityGift(iSession, iMsg); break;
				case 11 * 256 + 1: RecAddFriend(iSession, iMsg); break;
				case 11 * 256 + 2: RecDelFriend(iSession, iMsg); break;
				case 11 * 256 + 5: RecSearch(iSession, iMsg); break;
				case 11 * 256 + 9: RecReplyBeFriend(iSession, iMsg); break;
				case 11 * 256 + 55: RecGetRank(iSession, iMsg); break;
				case 11 * 256 + 56: RecGetMonData(iSession, iMsg); break;
				case 11 * 256 + 57: RecEntertainCode(iSession, iMsg); break;
				case 11 * 256 + 58: RecCheckCode(iSession, iMsg); break;
				case 11 * 256 + 59: RecSimulatePVP(iSession, iMsg); break;
				case 13 * 256 + 1: RecPVP(iSession, iMsg); break;
				default: System.Console.WriteLine("GameServer: no answer for message " + iMsg.MsgNo + "/" + iMsg.SubNo); break;
			}
		}

		TAccount FindAccount(string iAccount)
		{
			return mAccountAy.Find(a => a.mAccount == iAccount);
		}

		TAccount NewAccount(string iAccount, string iPassword)
		{
			TAccount aAccount = new TAccount { mAccount = iAccount, mPassword = iPassword };
			mAccountAy.Add(aAccount);
			return aAccount;
		}

		TSession FindSession(TAccount iAccount)
		{
			return mSessionAy.Find(s => s.mAccount == iAccount);
		}

		// The server's clock: the machine's, moved by sClockShift (a test sets the time of day it needs)
		public static TimeSpan sClockShift;
		static DateTime Clock()
		{
			return DateTime.Now + sClockShift;
		}

		static TDateTime Now()
		{
			return new TDateTime { DotNETDateTime = Clock() };
		}

		static ByteArray Data(params byte[] iByteAy)
		{
			ByteArray aData = new ByteArray();
			aData.Push(iByteAy, 0, iByteAy.Length);
			return aData;
		}
	}
}
