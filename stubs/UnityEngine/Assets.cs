// Stand-ins for UnityEngine.Resources, AssetBundle, TextAsset and WWW. A bundle is a folder named as the game asks for
// it (NAME.unity3d), or a file that is such a folder zipped (what the asset update downloads); its data files are
// TextAssets, its empty NAME.prefab files placeholder GameObjects, its art files blank objects of their type.
// Missing art is a blank placeholder. WWW reads file:// from disk and sends http(s):// to Host.GameHost.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return CoreText.Decode(bytes); } }
		internal TextAsset(string iName, byte[] iBytes) { name = iName; bytes = iBytes; }
	}

	static class CoreText
	{
		// UTF-8, without a byte-order mark.
		public static string Decode(byte[] iBytes)
		{
			if (iBytes == null) return "";
			using (var aReader = new StreamReader(new MemoryStream(iBytes), Encoding.UTF8, true)) return aReader.ReadToEnd();
		}
	}

	public static class Resources
	{
		public static Object Load(string iPath) { return Load(iPath, null); }
		// Data comes from DataPath/Resources/PATH.*; anything else is a blank placeholder of the asked type.
		public static Object Load(string iPath, Type iType)
		{
			string aDir = Path.Combine(Host.DataPath, "Resources", Path.GetDirectoryName(iPath) ?? "");
			string aName = Path.GetFileName(iPath);
			if (iType == null || iType == typeof(TextAsset))
			{
				string[] aFiles = Directory.Exists(aDir) ? Directory.GetFiles(aDir, aName + ".*") : new string[0];
				Object aObj = aFiles.Length > 0 ? CoreAsset.FromFile(aFiles[0]) : null;
				if (aObj != null && (iType == null || iType.IsInstanceOfType(aObj))) return aObj;
				if (iType != null) return null;
			}
			return CoreAsset.Blank(aName, iType);
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	static class CoreAsset
	{
		// A blank asset: a placeholder prefab (or the asked component on one), or a new object of the asked art type.
		public static Object Blank(string iName, Type iType)
		{
			if (iType == null || iType == typeof(Object) || iType == typeof(GameObject)) return GameObject.Asset(iName);
			if (typeof(Component).IsAssignableFrom(iType)) return GameObject.Asset(iName).GetComponent(iType);
			var aObj = (Object)Activator.CreateInstance(iType, true);
			aObj.name = iName;
			return aObj;
		}

		public static Object FromFile(string iFile) { return FromFile(iFile, () => File.ReadAllBytes(iFile)); }
		public static Object FromFile(string iFile, Func<byte[]> iRead)
		{
			string aName = Path.GetFileNameWithoutExtension(iFile);
			switch (Path.GetExtension(iFile).ToLowerInvariant())
			{
				case ".prefab": return GameObject.Asset(aName);
				case ".png": case ".jpg": case ".tga": return Blank(aName, typeof(Texture2D));
				case ".mat": return Blank(aName, typeof(Material));
				case ".anim": return Blank(aName, typeof(AnimationClip));
				case ".wav": case ".ogg": case ".mp3": return Blank(aName, typeof(AudioClip));
				case ".ttf": case ".otf": return Blank(aName, typeof(Font));
				default: return new TextAsset(aName, iRead());
			}
		}
	}

	public class AssetBundle : Object
	{
		string mDir;
		byte[] mZip;    // a bundle file: the folder zipped
		internal AssetBundle(string iDir) { mDir = iDir; name = Path.GetFileName(iDir); }
		internal AssetBundle(string iFile, byte[] iZip) : this(iFile) { mZip = iZip; }

		// The bundle's files in name order, each with the reader of its bytes
		(string, Func<byte[]>)[] Files()
		{
			if (mZip != null)
				return new ZipArchive(new MemoryStream(mZip)).Entries.OrderBy(e => e.FullName, StringComparer.Ordinal)
					.Select(e => (e.FullName, (Func<byte[]>)(() => { MemoryStream aBytes = new MemoryStream(); using (Stream aEntry = e.Open()) aEntry.CopyTo(aBytes); return aBytes.ToArray(); }))).ToArray();
			string[] aFiles = Directory.GetFiles(mDir);
			Array.Sort(aFiles, StringComparer.Ordinal);
			return aFiles.Select(f => (f, (Func<byte[]>)(() => File.ReadAllBytes(f)))).ToArray();
		}

		public Object[] LoadAll() { return Files().Select(f => CoreAsset.FromFile(f.Item1, f.Item2)).ToArray(); }
		public Object Load(string iName) { return Load(iName, typeof(Object)); }
		public Object Load(string iName, Type iType)
		{
			foreach ((string aFile, Func<byte[]> aRead) in Files())
				if (Path.GetFileNameWithoutExtension(aFile) == iName)
				{
					Object aObj = CoreAsset.FromFile(aFile, aRead);
					if (iType.IsInstanceOfType(aObj)) return aObj;
				}
			return null;
		}
		public AssetBundleRequest LoadAsync(string iName, Type iType) { return new AssetBundleRequest { asset = Load(iName, iType) }; }
		public void Unload(bool iUnloadAllLoadedObjects) { }
	}

	// Every request is made when the WWW is made (disk or loopback), so it is done at once.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public AssetBundle assetBundle { get; private set; }
		public string text { get { return CoreText.Decode(bytes); } }
		public int size { get { return bytes.Length; } }
		public float progress { get { return 1f; } }
		public bool isDone { get { return true; } }

		public WWW(string iUrl) : this(iUrl, null) { }
		public WWW(string iUrl, byte[] iPostData)
		{
			url = iUrl;
			if (iUrl.StartsWith("http://") || iUrl.StartsWith("https://")) Request(iPostData);
			else if (iUrl.StartsWith("jar:file://") && iUrl.Contains("!/assets/"))
			{
				int i = iUrl.IndexOf("!/assets/");
				ReadDisk(iUrl.Substring(11, i - 11) + "/StreamingAssets/" + iUrl.Substring(i + 9));
			}
			else if (iUrl.StartsWith("file://")) ReadDisk(iUrl.Substring(7));
			else error = "unsupported URL " + iUrl;
		}

		void ReadDisk(string iPath)
		{
			iPath = Uri.UnescapeDataString(iPath);
			if (Directory.Exists(iPath)) assetBundle = new AssetBundle(iPath);
			else if (File.Exists(iPath))
			{
				bytes = File.ReadAllBytes(iPath);
				if (bytes.Take(4).SequenceEqual(new byte[] { 0x50, 0x4B, 3, 4 })) assetBundle = new AssetBundle(iPath, bytes);  // a zip
			}
			else error = "Couldn't open file " + iPath;
		}

		// The stand-in for name service: every web request goes to Host.GameHost, keeping path and query.
		void Request(byte[] iPostData)
		{
			try
			{
				var aUri = new Uri(url);
				var aReq = new HttpRequestMessage(iPostData == null ? HttpMethod.Get : HttpMethod.Post, "http://" + Host.GameHost + aUri.PathAndQuery);
				if (iPostData != null)
				{
					aReq.Content = new ByteArrayContent(iPostData);
					aReq.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (HttpResponseMessage aRes = sHttp.Send(aReq))
				{
					bytes = aRes.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!aRes.IsSuccessStatusCode) error = (int)aRes.StatusCode + " " + aRes.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
		}

		public void Dispose() { }
		public static string EscapeURL(string iText, Encoding iEncoding) { return System.Web.HttpUtility.UrlEncode(iText, iEncoding); }
	}
}
