using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 共用擴充函式: 子物件查找、元件取得/加入、位置縮放、Bundle建構與資料轉換、字串數值轉換
/// </summary>
public static class Extension
{
	// 依路徑找子物件
	public static Transform FindChild(this Component iObj, string iPath)
	{
		return iObj.transform.Find(iPath);
	}
	public static Transform FindChild(this GameObject iObj, string iPath)
	{
		return iObj.transform.Find(iPath);
	}

	// 取得路徑下子物件的元件
	public static T GetComponent<T>(this Component iObj, string iPath) where T : Component
	{
		return iObj.transform.Find(iPath).GetComponent<T>();
	}
	public static T GetComponent<T>(this GameObject iObj, string iPath) where T : Component
	{
		return iObj.transform.Find(iPath).GetComponent<T>();
	}

	// 加入元件(已有則取用原有的)
	public static T AddComponent<T>(this Component iObj) where T : Component
	{
		return GetOrAdd<T>(iObj.gameObject);
	}
	public static T AddComponent<T>(this Component iObj, string iPath) where T : Component
	{
		return GetOrAdd<T>(iObj.transform.Find(iPath).gameObject);
	}
	public static T AddComponent<T>(this GameObject iObj, string iPath) where T : Component
	{
		return GetOrAdd<T>(iObj.transform.Find(iPath).gameObject);
	}
	public static T GetOrAdd<T>(GameObject iObj) where T : Component
	{
		T aCom = iObj.GetComponent<T>();
		if (aCom == null) aCom = iObj.AddComponent<T>();
		return aCom;
	}

	// 掛到父物件下: 位置歸零, 縮放為一, 圖層同父物件
	public static void AddChild(this Component iParent, GameObject iChild)
	{
		AddChild(iParent.gameObject, iChild);
	}
	public static void AddChild(this GameObject iParent, GameObject iChild)
	{
		iChild.transform.parent = iParent.transform;
		iChild.transform.localPosition = Vector3.zero;
		iChild.transform.localScale = Vector3.one;
		iChild.layer = iParent.layer;
	}

	public static void RemoveParent(this Component iObj)
	{
		iObj.transform.parent = null;
	}
	public static void RemoveParent(this GameObject iObj)
	{
		iObj.transform.parent = null;
	}

	public static void LocalPostion(this Component iObj, Vector3 iPos)
	{
		iObj.transform.localPosition = iPos;
	}
	public static void LocalPostion(this GameObject iObj, Vector3 iPos)
	{
		iObj.transform.localPosition = iPos;
	}
	public static void LocalScale(this Component iObj, Vector3 iScale)
	{
		iObj.transform.localScale = iScale;
	}
	public static void LocalScale(this GameObject iObj, Vector3 iScale)
	{
		iObj.transform.localScale = iScale;
	}

	public static void SetActiveRecursively(this Component iObj, bool iState)
	{
		iObj.gameObject.SetActiveRecursively(iState);
	}

	// 複製物件(同GBuild.BuildGameObject)
	public static GameObject BuildGameObject(this GameObject iObj)
	{
		return GBuild.BuildGameObject(iObj);
	}
	// 複製Bundle內的物件
	public static GameObject Build(this GameObject iObj)
	{
		return (GameObject)Object.Instantiate(iObj);
	}
	// 由Bundle建構物件並命名
	public static GameObject Build(this Object[] iBundle, string iName, string iNewName)
	{
		GameObject aSour = Load(iBundle, iName, typeof(GameObject)) as GameObject;
		if (aSour == null)
		{
			Debug.LogError("Bundle has no prefab " + iName);
			return null;
		}
		GameObject aObj = (GameObject)Object.Instantiate(aSour);
		aObj.name = iNewName;
		aObj.SetActive(true);
		return aObj;
	}
	// 由Bundle取出指定名稱與型別的資源
	public static Object Load(this Object[] iBundle, string iName, Type iType)
	{
		foreach (Object aObj in iBundle)
		{
			if (aObj != null && aObj.name == iName && iType.IsInstanceOfType(aObj)) return aObj;
		}
		return null;
	}
	// Bundle內的文字資料轉成資料結構
	public static T XmlToData<T>(this Object[] iBundle, string iName)
	{
		return XmlToData<T>(iBundle, iName, Type.EmptyTypes);
	}
	public static T XmlToData<T>(this Object[] iBundle, string iName, params Type[] iExtraTypes)
	{
		TextAsset aText = Load(iBundle, iName, typeof(TextAsset)) as TextAsset;
		if (aText == null)
		{
			Debug.LogError("Bundle has no data " + iName);
			return default(T);
		}
		XmlSerializer aSerializer = iExtraTypes.Length == 0 ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), iExtraTypes);
		using (StringReader aReader = new StringReader(aText.text))
		{
			return (T)aSerializer.Deserialize(aReader);
		}
	}

	// 二次貝茲曲線
	public static Vector3 QuBezier(Vector3 iSour, Vector3 iDest, Vector3 iCurve, float iT)
	{
		float aU = 1f - iT;
		return aU * aU * iSour + 2f * aU * iT * iCurve + iT * iT * iDest;
	}

	// 文字加上顏色
	public static string ToHtmlColor(this string iStr, string iColor)
	{
		return "<color=" + iColor + ">" + iStr + "</color>";
	}
	// 每行超過iLen(Big5長度)就換行
	public static string ToNewline(this string iStr, int iLen)
	{
		StringBuilder aSB = new StringBuilder();
		int aLen = 0;
		foreach (char aChar in iStr)
		{
			if (aChar == '\n')
			{
				aLen = 0;
			}
			else
			{
				int aCharLen = aChar < 0x80 ? 1 : 2;
				if (aLen + aCharLen > iLen)
				{
					aSB.Append('\n');
					aLen = 0;
				}
				aLen += aCharLen;
			}
			aSB.Append(aChar);
		}
		return aSB.ToString();
	}
	// 字串的Big5長度
	public static int GetBig5Len(this string iStr)
	{
		return GBig5Fun.sBig5.GetByteCount(iStr);
	}
	public static string LimitStrLength(this string iStr, int iLen)
	{
		return iStr.Length > iLen ? iStr.Substring(0, iLen) : iStr;
	}
	public static string Reverse(this string iStr)
	{
		char[] aAy = iStr.ToCharArray();
		Array.Reverse(aAy);
		return new string(aAy);
	}

	public static int ToInt(this string iStr)
	{
		int aValue;
		int.TryParse(iStr, out aValue);
		return aValue;
	}
	public static float ToFloat(this string iStr)
	{
		float aValue;
		float.TryParse(iStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out aValue);
		return aValue;
	}
	public static ulong ToUlong(this string iStr)
	{
		ulong aValue;
		ulong.TryParse(iStr, out aValue);
		return aValue;
	}
	public static byte ToByte(this string iStr)
	{
		byte aValue;
		byte.TryParse(iStr, out aValue);
		return aValue;
	}
	public static byte[] ToByteArray(this string iStr)
	{
		return Encoding.UTF8.GetBytes(iStr);
	}
	public static string ToMD5(this string iStr)
	{
		return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(iStr)));
	}

	// 金額加上千分位
	public static string GetMoneyStr(this int iValue)
	{
		return iValue.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
	}
	public static string ToUIText(this int iID)
	{
		return TUITextManager.Self.GetUIText(iID);
	}
}
