using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 角色模型: 由 Bundle 載入模型(oRole)掛在自己下面, 經模型的 Animation 播放動作 (SangoAvatar 包裝它)
public class Avatar : MonoBehaviour
{
	public static Dictionary<string, GameObject> mNpcAy = new Dictionary<string, GameObject>(); // 已載入的模型
	
	public GameObject oRole;
	public Role mRole;
	public Vector3 mOrigScale;
	public bool mLoadSuccess;
	
	public static IEnumerator LoadNpc(string iName)
	{
		float aTime = 0;
		if (mNpcAy.ContainsKey(iName))
		{
			while (mNpcAy.ContainsKey(iName) && mNpcAy[iName] == null)
			{
				aTime += Time.deltaTime;
				if (aTime > 20) //Load Time out
				{
					mNpcAy.Remove(iName);
					Debug.Log("Load " + iName + " Time out");
					yield break;
				}
				yield return null;
			}
			yield break;
		}
		
		mNpcAy.Add(iName, null);
		string[] aPathAy = {"file://" + Application.temporaryCachePath + "/" + GAssetDLoad.sSavePath + "/" + iName + ".unity3d",
			SangoAvatar.BundleBaseURL + "Npc/" + iName + ".unity3d"};
		GameObject aGo = null;
		foreach (string aPath in aPathAy)
		{
			WWW aWWW = new WWW(aPath);
			yield return aWWW;
			if (aWWW.error != null && aWWW.error != string.Empty)
			{
				aWWW.Dispose();
				continue;
			}
			aGo = aWWW.assetBundle.Load(iName, typeof(GameObject)) as GameObject;
			aWWW.assetBundle.Unload(false);
			aWWW.Dispose();
			break;
		}
		if (aGo == null)
		{
			mNpcAy.Remove(iName);
			Debug.Log("Load " + iName + " Error");
			yield break;
		}
		mNpcAy[iName] = aGo;
	}
	
	public static void ClearNpcAy()
	{
		foreach (KeyValuePair<string, GameObject> aPair in mNpcAy)
		{
			if (aPair.Value != null)
				DestroyImmediate(aPair.Value, true);
		}
		mNpcAy.Clear();
	}
	
	public IEnumerator SetRole(string iName)
	{
		Clear();
		yield return MGameSys.DoStartCoroutine(LoadNpc(iName));
		
		GameObject aPrefab;
		mLoadSuccess = mNpcAy.TryGetValue(iName, out aPrefab) && aPrefab != null;
		if (!mLoadSuccess)
			yield break;
		
		oRole = Instantiate(aPrefab) as GameObject;
		oRole.SetActive(true);
		oRole.transform.parent = transform;
		oRole.transform.localPosition = Vector3.zero;
		oRole.transform.localRotation = Quaternion.identity;
		mOrigScale = aPrefab.transform.localScale;
		oRole.transform.localScale = mOrigScale;
		mRole = oRole.GetComponent<Role>();
		if (mRole == null)
			mRole = oRole.AddComponent<Role>();
	}
	
	// 低模 (大廳NPC用)
	public IEnumerator SetLowRole(string iName)
	{
		return SetRole("Low_" + iName);
	}
	
	public void Clear()
	{
		if (oRole != null)
			Destroy(oRole);
		oRole = null;
		mRole = null;
		mLoadSuccess = false;
	}
	
	public void PlayAnim(string iAnim)
	{
		PlayAnimSpeed(iAnim, 1);
	}
	
	// 在 iTime 秒內播完
	public void PlayAnim(string iAnim, float iTime)
	{
		if (oRole == null)
			return;
		PlayAnimSpeed(iAnim, oRole.animation[iAnim].length / iTime);
	}
	
	public void PlayAnimSpeed(string iAnim, float iSpeed)
	{
		if (oRole == null)
			return;
		oRole.animation[iAnim].speed = iSpeed;
		oRole.animation.Play(iAnim, PlayMode.StopSameLayer);
	}
	
	// 播放並等到播完
	public IEnumerator CoPlayAnimSpeed(string iAnim, float iSpeed)
	{
		if (oRole == null)
			yield break;
		PlayAnimSpeed(iAnim, iSpeed);
		yield return new WaitForSeconds(GetAnimTime(iAnim) / iSpeed);
	}
	
	public bool IsPlaying(string iAnim)
	{
		return oRole != null && oRole.animation.IsPlaying(iAnim);
	}
	
	public float GetAnimTime(string iAnim)
	{
		if (oRole == null)
			return 0;
		return oRole.animation[iAnim].length;
	}
	
	public int GetAnimLayer(string iAnim)
	{
		if (oRole == null)
			return 0;
		return oRole.animation[iAnim].layer;
	}
	
	public void StopAnim()
	{
		if (oRole != null)
			oRole.animation.Stop();
	}
}
