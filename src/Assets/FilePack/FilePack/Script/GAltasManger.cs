using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 圖集管理: 建好的UI接回共用圖集(同名圖集只留一份), UI釋放時一起釋放
/// </summary>
public static class GAltasManger
{
	public static MonoBehaviour sMono;

	private static Dictionary<string, UIAtlas> sAtlasAy = new Dictionary<string, UIAtlas>();   // 共用圖集
	private static Dictionary<string, int> sUseCountAy = new Dictionary<string, int>();        // 使用數
	private static Dictionary<GameObject, List<string>> sUIAtlasAy = new Dictionary<GameObject, List<string>>(); // 各UI使用的圖集

	// 把UI上的圖集換成共用的圖集
	public static IEnumerator PlugBackAlta(GameObject iObj)
	{
		List<string> aNameList = new List<string>();
		foreach (UISprite aSprite in iObj.GetComponentsInChildren<UISprite>(true))
		{
			if (aSprite.atlas == null) continue;
			string aName = aSprite.atlas.name;
			if (!sAtlasAy.ContainsKey(aName))
			{
				sAtlasAy[aName] = aSprite.atlas;
				sUseCountAy[aName] = 0;
			}
			aSprite.atlas = sAtlasAy[aName];
			if (!aNameList.Contains(aName))
			{
				aNameList.Add(aName);
				sUseCountAy[aName]++;
			}
		}
		sUIAtlasAy[iObj] = aNameList;
		yield return true;
	}

	// 釋放UI使用的圖集, 沒人使用的圖集移除
	public static void FreeAltasBundle(GameObject iObj)
	{
		List<string> aNameList;
		if (!sUIAtlasAy.TryGetValue(iObj, out aNameList)) return;
		sUIAtlasAy.Remove(iObj);
		foreach (string aName in aNameList)
		{
			if (--sUseCountAy[aName] > 0) continue;
			sUseCountAy.Remove(aName);
			sAtlasAy.Remove(aName);
		}
	}
}
