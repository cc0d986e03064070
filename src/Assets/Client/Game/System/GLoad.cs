using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 讀取Resources下的資源
/// </summary>
public static class GLoad
{
	// 讀取Resources/iPath下的所有音效
	public static void LoadSound(ref AudioClip[] iClipAy, string iPath)
	{
		string aFolder = Application.dataPath + "/Resources/" + iPath;
		string[] aFileAy = Directory.Exists(aFolder) ? Directory.GetFiles(aFolder).Where(f => !f.EndsWith(".meta")).ToArray() : new string[0];
		iClipAy = new AudioClip[aFileAy.Length];
		for (int i = 0; i < aFileAy.Length; i++)
		{
			iClipAy[i] = (AudioClip)Resources.Load(iPath + "/" + Path.GetFileNameWithoutExtension(aFileAy[i]), typeof(AudioClip));
			iClipAy[i].name = Path.GetFileNameWithoutExtension(aFileAy[i]);
		}
	}
}
