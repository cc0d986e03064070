using UnityEngine;

/// <summary>
/// 建構物件: 複製場上物件, 由Resources建構預製物
/// </summary>
public static class GBuild
{
	// 複製物件, 放在同一個父物件下, 位置縮放名稱相同
	public static GameObject BuildGameObject(GameObject iObj)
	{
		GameObject aObj = (GameObject)Object.Instantiate(iObj);
		aObj.name = iObj.name;
		aObj.transform.parent = iObj.transform.parent;
		aObj.transform.localPosition = iObj.transform.localPosition;
		aObj.transform.localRotation = iObj.transform.localRotation;
		aObj.transform.localScale = iObj.transform.localScale;
		return aObj;
	}

	// 由Resources建構預製物, 名稱同預製物
	public static GameObject BuildPrefab(string iPrefab)
	{
		return BuildPrefab(iPrefab, iPrefab.Substring(iPrefab.LastIndexOf('/') + 1));
	}
	public static GameObject BuildPrefab(string iPrefab, string iName)
	{
		GameObject aObj = (GameObject)Object.Instantiate(Resources.Load(iPrefab, typeof(GameObject)));
		aObj.name = iName;
		return aObj;
	}
	// 建構預製物並加上元件(已有則取用原有的)
	public static T BuildPrefab<T>(string iPrefab, string iName) where T : Component
	{
		return Extension.GetOrAdd<T>(BuildPrefab(iPrefab, iName));
	}
	// 建構預製物並取得元件
	public static T GetBuildPrefab<T>(string iPrefab, string iName) where T : Component
	{
		return BuildPrefab(iPrefab, iName).GetComponent<T>();
	}
}
