using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// The start-up from Program.cs's scene - settings, base data, the install-size choice, the asset update,
// the server list - to the title screen and its Start button.
public class StartTests
{
	[Fact]
	public void StartReachesTheTitleAndStartShowsTheServerList()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.ToTitle();
			aRun.Tap("StartBtn");
			aRun.Assert(aRun.WaitFor("ServerSelect/Frame_2/Word_2: GameServer"), "the stand-in's server is not listed");
		}
	}

	[Fact]
	public void OnlyTheFirstRunAsksForTheInstallSize()
	{
		string aUserPath;
		using (GameRun aRun = new GameRun())
		{
			aUserPath = aRun.UserPath;
			aRun.Assert(aRun.WaitFor("InstallMode/Title_Word"), "no install-size choice on a first run");
			aRun.Do("click InstallMode/Button_1");
			aRun.Assert(aRun.WaitFor("LoginMenu/Ver"), "no title after the choice");
		}
		using (GameRun aRun = new GameRun(aUserPath))
		{
			Assert.False(aRun.WaitFor("InstallMode/", 20f), "a later run asked for the install size again");
			aRun.Assert(aRun.WaitFor("LoginMenu/Ver"), "no title on a later run");
			Assert.Equal("s", aRun.Get("GAssetDLoad.sSetData.SizeKind"));
		}
	}

	// A first start, of either install size, downloads the server's update (one bundle, a table in it changed)
	// and unzips it into the user's cache; the game then loads that bundle from there; a later start is up to date.
	[Fact]
	public void AFirstStartDownloadsTheUpdateAndALaterStartFindsItUpToDate()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.Tap("InstallMode/Button_2");
			aRun.Assert(aRun.WaitForLog("end update Phone_SangoGemRandomNameTW"), "no update for the full install size");
		}
		string aUserPath;
		using (GameRun aRun = new GameRun())
		{
			aUserPath = aRun.UserPath;
			LoginTests.ToPlayerName(aRun);
			Assert.True(File.Exists(Path.Combine(aUserPath, "cache/LorleTix/PuzzleData/Phone_SangoGemRandomNameTW.unity3d")), "the update was not unzipped");
			Assert.Equal("Zhu", GameRun.Member(((Array)aRun.Get("TPlayerRandomName.Self.mDataAy")).GetValue(0), "FirstStr"));
		}
		using (GameRun aRun = new GameRun(aUserPath))
		{
			aRun.ToTitle();
			Assert.DoesNotContain("start update", aRun.Log.ToString());
			Assert.DoesNotContain("Exception", aRun.Log.ToString());
		}
	}

	// A server list that holds "Error" gets the message box; its OK asks again, and the real list comes.
	[Fact]
	public void AServerListErrorShowsTheBoxAndRetries()
	{
		using (ErrorOnceProxy aProxy = new ErrorOnceProxy("Get_ServerList.aspx"))
		using (GameRun aRun = new GameRun(iGameHost: aProxy.Host))
		{
			aRun.Tap("InstallMode/Button_1");
			aRun.Assert(aRun.WaitFor("The server list could not"), "no box for the server list error");
			aRun.Tap("InfoBox/SystemFrame/Button_2");
			aRun.ToTitle();
			Assert.Equal(2, aProxy.Asked);
		}
	}

	// Answers "Error" to the first request for iPage, and passes every other request on to the server stand-in.
	sealed class ErrorOnceProxy : IDisposable
	{
		readonly HttpListener mListener = new HttpListener();
		readonly HttpClient mClient = new HttpClient();
		readonly string mPage;
		public readonly string Host;
		public int Asked;

		public ErrorOnceProxy(string iPage)
		{
			mPage = iPage;
			TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
			aProbe.Start();
			Host = "127.0.0.1:" + ((IPEndPoint)aProbe.LocalEndpoint).Port;
			aProbe.Stop();
			mListener.Prefixes.Add("http://" + Host + "/");
			mListener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					HttpListenerContext aContext = mListener.GetContext();
					byte[] aReply;
					if (aContext.Request.Url.AbsolutePath.EndsWith(mPage) && Asked++ == 0)
						aReply = System.Text.Encoding.UTF8.GetBytes("Error");
					else
						aReply = mClient.GetByteArrayAsync("http://127.0.0.1:" + GameRun.Server.mWebPort + aContext.Request.Url.PathAndQuery).Result;
					aContext.Response.OutputStream.Write(aReply, 0, aReply.Length);
					aContext.Response.Close();
				}
			}
			catch (Exception) { }
		}

		public void Dispose() { mListener.Close(); }
	}
}
