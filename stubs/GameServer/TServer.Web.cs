// The game server's stand-in, web face: the addresses the client requests through WWW (the engine stand-in sends
// every http:// request here), answered in the text formats the client parses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class TServer
	{
		void StartWeb(int iPort)
		{
			if (iPort == 0)     // a free port
			{
				TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
				aProbe.Start();
				iPort = ((IPEndPoint)aProbe.LocalEndpoint).Port;
				aProbe.Stop();
			}
			mWebPort = iPort;
			BuildFtp();
			mWeb = new HttpListener();
			mWeb.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
			mWeb.Start();
			new Thread(ServeWeb) { IsBackground = true }.Start();
		}

		void ServeWeb()
		{
			while (true)
			{
				HttpListenerContext aContext;
				try { aContext = mWeb.GetContext(); }
				catch (Exception) { return; }
				string aPath = aContext.Request.Url.AbsolutePath;
				NameValueCollection aQuery = aContext.Request.QueryString;
				if (aContext.Request.HasEntityBody)     // a POST's form (the purchase receipts)
					using (StreamReader aReader = new StreamReader(aContext.Request.InputStream))
						aQuery = System.Web.HttpUtility.ParseQueryString(aReader.ReadToEnd());
				byte[] aReply;
				lock (this)
					aReply = Answer(aPath, aQuery);
				if (aReply == null)
					aContext.Response.StatusCode = 404;
				else
					aContext.Response.OutputStream.Write(aReply, 0, aReply.Length);
				aContext.Response.Close();
			}
		}

		byte[] Answer(string iPath, NameValueCollection iQuery)
		{
			string aName = iPath.Substring(iPath.LastIndexOf('/') + 1);
			if (iPath.StartsWith("/Ftp/"))
				return mFtpAy.Find(f => f.mName + ".zip" == aName).mZip;
			if (aName.EndsWith("addpoint.aspx"))
				return Text(AddPoint(iQuery));
			switch (aName)
			{
				case "Get_ServerList.aspx":     // name|ip|state (1: open)
					return Text("GameServer|127.0.0.1" + (mSocketPort == cSocketPort ? "" : ":" + mSocketPort) + "|1\n");
				case "Account_SignUp.aspx":
					return Text(SignUp(iQuery));
				case "get_giftList.aspx":       // ID|Title after the last known ID
					StringBuilder aGifts = new StringBuilder();
					int aLast = int.Parse(iQuery["lastcode"] ?? "0");
					foreach (TGiftWebData aGift in mGiftTitleAy)
						if (aGift.ID > aLast)
							aGifts.Append(aGift.ID + "|" + aGift.Tilte + "\n");
					return Text(aGifts.ToString());
				case "get_FtpList.aspx":
					return Text(FtpList(iQuery));
			}
			return null;
		}

		static byte[] Text(string iText)
		{
			return Encoding.UTF8.GetBytes(iText);
		}

		// The asset update, built at start from each bundle folder NAME.unity3d in mFtpPath (the same for both install
		// sizes): NAME.zip holds one entry, the bundle file NAME.unity3d, which is the folder zipped (the engine stand-in
		// reads such a file as the folder); its version is the time of the newest file in the folders.
		List<(string mName, long mSize, byte[] mZip)> mFtpAy = new List<(string, long, byte[])>();
		ulong mFtpVer;

		void BuildFtp()
		{
			foreach (string aDir in Directory.Exists(mFtpPath) ? Directory.GetDirectories(mFtpPath) : new string[0])
			{
				string[] aFileAy = Directory.GetFiles(aDir);
				byte[] aBundle = Zip(aFileAy.ToDictionary(Path.GetFileName, File.ReadAllBytes));
				mFtpAy.Add((Path.GetFileNameWithoutExtension(aDir), aBundle.Length, Zip(new Dictionary<string, byte[]> { { Path.GetFileName(aDir), aBundle } })));
				foreach (string aFile in aFileAy)
					mFtpVer = Math.Max(mFtpVer, ulong.Parse(File.GetLastWriteTime(aFile).ToString("yyyyMMddHHmmss")));
			}
		}

		static byte[] Zip(Dictionary<string, byte[]> iFileAy)
		{
			MemoryStream aStream = new MemoryStream();
			using (ZipArchive aZip = new ZipArchive(aStream, ZipArchiveMode.Create))
				foreach (KeyValuePair<string, byte[]> aFile in iFileAy)
					using (Stream aEntry = aZip.CreateEntry(aFile.Key).Open())
						aEntry.Write(aFile.Value, 0, aFile.Value.Length);
			return aStream.ToArray();
		}

		// The asset list: "ver|ver|ver", then FileName|FileSize|FileSize2|SecondName|DLoadPath (FileSize2: the zip's
		// size) for each bundle of the update, unless the client already has this version
		string FtpList(NameValueCollection iQuery)
		{
			StringBuilder aList = new StringBuilder(mFtpVer + "|" + mFtpVer + "|" + mFtpVer + "\n");
			if (iQuery["spv"] == mFtpVer.ToString() && iQuery["fpv"] == mFtpVer.ToString() && iQuery["gpv"] == mFtpVer.ToString())
				return aList.ToString();
			foreach ((string mName, long mSize, byte[] mZip) aFile in mFtpAy)
				aList.Append(aFile.mName + "|" + aFile.mSize + "|" + aFile.mZip.Length + "|.unity3d|http://127.0.0.1:" + mWebPort + "/Ftp/" + aFile.mName + ".zip\n");
			return aList.ToString();
		}

		// Account_SignUp.aspx: new (av, ap = Encrypt(md5(pw)), as, CheckSum, ts) or old (as = name@kind,
		// ap = Encrypt(ts[8..12] + pw + ts[5..11]), ts) -> "status|acc@len|md5", acc = Encrypt(5 chars + game account)
		string SignUp(NameValueCollection iQuery)
		{
			string aAs = iQuery["as"], aAp = iQuery["ap"], aTs = iQuery["ts"], aAv = iQuery["av"];
			if (aAs == null || aAp == null || aTs == null || aTs.Length != 14)
				return "2||";
			TAccount aAccount;
			if (aAv != null)
			{
				if (iQuery["CheckSum"] != (aTs.Substring(5, 3) + aAv + aTs.Substring(8, 4) + aAs + aAp + aTs.Substring(0, 6)).ToMD5().ToLower())
					return "3||";
				if (aAs == "" || GSecurity.Decrypt(aAp) == "".ToMD5().ToLower())
					return "6||";
				string aName = aAs + aAv.Substring(aAv.LastIndexOf('@'));
				if (mAccountAy.Exists(a => a.mSignUpName == aName))
					return "0||";
				string aGameAccount = "AC" + (100000000 + mAccountAy.Count);
				aAccount = NewAccount(aGameAccount, aGameAccount.Reverse());
				aAccount.mSignUpName = aName;
				aAccount.mSignUpPassword = GSecurity.Decrypt(aAp);
			}
			else
			{
				aAccount = mAccountAy.Find(a => a.mSignUpName == aAs);
				string aPass = GSecurity.Decrypt(aAp);
				if (aAccount == null && aAs.EndsWith("@FB") && aPass.Length > 10)     // the first Facebook sign-in makes the account
				{
					string aGameAccount = "AC" + (100000000 + mAccountAy.Count);
					aAccount = NewAccount(aGameAccount, aGameAccount.Reverse());
					aAccount.mSignUpName = aAs;
					aAccount.mSignUpPassword = aPass.Substring(4, aPass.Length - 10).ToMD5().ToLower();
				}
				if (aAccount == null || aPass.Length < 10 || aPass.Substring(4, aPass.Length - 10).ToMD5().ToLower() != aAccount.mSignUpPassword)
					return "5||";
			}
			string aAcc = GSecurity.Encrypt(aTs.Substring(0, 5) + aAccount.mAccount) + "@" + aAccount.mAccount.Length;
			return "1|" + aAcc + "|" + (aTs.Substring(1, 7) + aAcc + aTs.Substring(5, 4) + "1").ToMD5().ToLower();
		}

		List<string> mOrderAy = new List<string>();     // the purchase orders already granted ("ManID/order")
		public List<string> mPaidOrderAy = new List<string>();  // the orders Google Play has been paid for: only tests add one (lock the server)

		// googleaddpoint.aspx (POST): uid, serverno, flow, signature ('+' as '_'), message (the purchase's JSON),
		// hash = md5(uid + serverno + flow + signature + key) -> "0" granted (the product's jewels, counted to the VIP level), "2" the order was
		// granted before, "1" bad data, "4" no paid order: only an order in mPaidOrderAy is paid.
		string AddPoint(NameValueCollection iQuery)
		{
			string aUid = iQuery["uid"], aSignature = (iQuery["signature"] ?? "").Replace('_', '+'), aMessage = iQuery["message"] ?? "";
			if (iQuery["hash"] != (aUid + iQuery["serverno"] + iQuery["flow"] + aSignature + "YOUR_PURCHASE_HASH_KEY").ToMD5().ToLower())
				return "1";
			TAccount aAccount = uint.TryParse(aUid, out uint aManID) ? mAccountAy.Find(a => a.mHavePlayer && a.mPlayer.ManID == aManID) : null;
			Newtonsoft.Json.Linq.JObject aPurchase = aMessage.StartsWith("{") ? Newtonsoft.Json.Linq.JObject.Parse(aMessage) : null;
			string aOrder = (string)aPurchase?["orderId"], aProduct = (string)aPurchase?["productId"] ?? "";
			if (aAccount == null || !mPaidOrderAy.Contains(aOrder))
				return "4";
			if (mOrderAy.Contains(aManID + "/" + aOrder))
				return "2";
			if (!uint.TryParse(aProduct.Substring(aProduct.LastIndexOf(".dm") + 3), out uint aJewels))
				return "1";
			mOrderAy.Add(aManID + "/" + aOrder);
			aAccount.mPlayer.KeepData.Diamond += aJewels;
			aAccount.mPlayer.KeepData.AddDia += aJewels;
			aAccount.mPlayer.KeepData.VIP = (byte)cVIPAy.Count(v => aAccount.mPlayer.KeepData.AddDia >= v);
			return "0";
		}

		static readonly uint[] cVIPAy = { 60, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 500000 };   // the jewels bought for each VIP level (GManData.SetVIP)
	}
}
