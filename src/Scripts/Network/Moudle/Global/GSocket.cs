using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 與遊戲伺服器的 TCP 連線: 連線與接收在背景執行緒, 事件與訊息處理在 Update (主執行緒) 中呼叫
/// </summary>
public static class GSocket
{
	public static TOnEvent sOnConnect;      // 連上
	public static TOnEvent sOnDiconnect;    // 連線中斷
	public static TOnEvent sOnLinkFail;     // 連線失敗
	public static TOnEvent sOnSystemError;  // 收到無法解讀的資料

	const int cConnect = 0, cLinkFail = 1, cDisconnect = 2, cSystemError = 3, cMsg = 4;

	// 背景執行緒交給主執行緒的事件
	class TLinkEvent
	{
		public TcpClient Client;
		public int Kind;
		public TNetMsg Msg;
	}

	static string mIP;
	static int mPort;
	static TcpClient mClient;       // 目前的連線 (null: 未連線)
	static bool mIsLink;            // 已連上
	static TNetMessageProc[,] mMsgProcs = new TNetMessageProc[256, 256];
	static Queue<TLinkEvent> mEventAy = new Queue<TLinkEvent>();
	static byte mLastKind1;         // SendMsg 保留的最後一則訊息, 重新連線後由 HandleAfterLink 補送
	static byte mLastKind2;
	static byte[] mLastMsg;

	public static void Initialization()
	{
		Finalization();
		mMsgProcs = new TNetMessageProc[256, 256];
	}

	public static void Finalization()
	{
		Disconnect();
		lock (mEventAy)
			mEventAy.Clear();
		mLastMsg = null;
	}

	public static void AddMsgProcs(int iKind1, int iKind2, TNetMessageProc iProc)
	{
		mMsgProcs[iKind1, iKind2] = iProc;
	}

	// 伺服器列表的位址可帶埠號 ("ip:port"), 優先於 iPort
	public static void SetIPPort(string iIP, int iPort)
	{
		int aColon = iIP.LastIndexOf(':');
		mIP = aColon < 0 ? iIP : iIP.Substring(0, aColon);
		mPort = aColon < 0 ? iPort : int.Parse(iIP.Substring(aColon + 1));
	}

	public static void Connect()
	{
		Disconnect();
		mClient = new TcpClient();
		Thread aThread = new Thread(Link);
		aThread.IsBackground = true;
		aThread.Start(new object[] { mClient, mIP, mPort });
	}

	public static void ReConnect()
	{
		Connect();
	}

	public static void Disconnect()
	{
		if (mClient == null)
			return;
		bool aWasLink = mIsLink;
		mClient.Close();
		mClient = null;
		mIsLink = false;
		if (aWasLink && sOnDiconnect != null)
			sOnDiconnect();
	}

	public static void Clear()
	{
		TPacket.sBuf.Clear();
	}

	// 送出 TPacket 的內容並保留一份; 未連線時先連線, 連上登入後由 HandleAfterLink 送出
	public static void SendMsg(int iKind1, int iKind2)
	{
		mLastKind1 = (byte)iKind1;
		mLastKind2 = (byte)iKind2;
		mLastMsg = TPacket.sBuf.ToArray();
		if (mIsLink)
			Send(TPacket.sBuf.ToPacket(iKind1, iKind2));
		else if (mClient == null)
			ReConnect();
	}

	// 只在已連上時送出, 不保留
	public static void SendMsgDontConnect(int iKind1, int iKind2)
	{
		if (mIsLink)
			Send(TPacket.sBuf.ToPacket(iKind1, iKind2));
		else
			Debug.Log("GSocket: not connected, message " + iKind1 + "/" + iKind2 + " dropped");
	}

	// 重新連線(登入)後補送最後一則 SendMsg 的訊息; 未連線時先連線
	public static void HandleAfterLink()
	{
		if (!mIsLink)
		{
			if (mClient == null)
				ReConnect();
			return;
		}
		if (mLastMsg == null)
			return;
		ByteArray aBuf = new ByteArray();
		aBuf.Push(mLastMsg, 0, mLastMsg.Length);
		Send(aBuf.ToPacket(mLastKind1, mLastKind2));
	}

	// 每幀: 處理背景執行緒送來的連線事件與訊息
	public static void Update()
	{
		while (true)
		{
			TLinkEvent aEvent;
			lock (mEventAy)
			{
				if (mEventAy.Count == 0)
					return;
				aEvent = mEventAy.Dequeue();
			}
			if (aEvent.Client != mClient)
				continue;   // 已關閉的連線
			switch (aEvent.Kind)
			{
				case cConnect:
					mIsLink = true;
					if (sOnConnect != null) sOnConnect();
					break;
				case cLinkFail:
					Drop(sOnLinkFail);
					break;
				case cDisconnect:
					Drop(sOnDiconnect);
					break;
				case cSystemError:
					Drop(sOnSystemError);
					break;
				default:
					TNetMessageProc aProc = mMsgProcs[aEvent.Msg.MsgNo, aEvent.Msg.SubNo];
					if (aProc != null)
						aProc(ref aEvent.Msg);
					else
						Debug.Log("GSocket: no handler for message " + aEvent.Msg.MsgNo + "/" + aEvent.Msg.SubNo);
					break;
			}
		}
	}

	static void Drop(TOnEvent iEvent)
	{
		mClient.Close();
		mClient = null;
		mIsLink = false;
		if (iEvent != null)
			iEvent();
	}

	static void Send(byte[] iPacket)
	{
		try
		{
			mClient.GetStream().Write(iPacket, 0, iPacket.Length);
		}
		catch (Exception)
		{
			Post(mClient, cDisconnect, null);
		}
	}

	static void Post(TcpClient iClient, int iKind, TNetMsg iMsg)
	{
		lock (mEventAy)
			mEventAy.Enqueue(new TLinkEvent { Client = iClient, Kind = iKind, Msg = iMsg });
	}

	// 背景執行緒: 連線, 然後接收到連線結束
	static void Link(object iArgs)
	{
		object[] aArgs = (object[])iArgs;
		TcpClient aClient = (TcpClient)aArgs[0];
		try
		{
			aClient.Connect((string)aArgs[1], (int)aArgs[2]);
		}
		catch (Exception)
		{
			Post(aClient, cLinkFail, null);
			return;
		}
		Post(aClient, cConnect, null);
		int aKind = cDisconnect;
		try
		{
			TNetMsg.ReadPackets(aClient.GetStream(), aMsg => Post(aClient, cMsg, aMsg));
		}
		catch (InvalidDataException)
		{
			aKind = cSystemError;
		}
		catch (Exception)
		{
		}
		Post(aClient, aKind, null);
	}
}
