/*
 * Drives camera cutscenes through one MCutsceneUI. Init creates a GameObject holding it.
 * StartCutscene maps a TCutsceneType to a CameraRoot path and placement vectors, passes them to
 * SetACR and plays. IEStartCutscene does the same and also waits for the first login cutscene. The
 * chosen type is kept in mCutsceneType, and any active camera root is freed before a new one is
 * set. Free releases the UI and clears Self.
 */
using System.Collections;
using UnityEngine;

public class TCutsceneMgr
{
	public static TCutsceneMgr Self;
	public MCutsceneUI mCutsceneUI;
	public TCutsceneType mCutsceneType;

	public static IEnumerator Init()
	{
		yield return true;
		if (Self != null)
		{
			yield break;
		}
		Self = new TCutsceneMgr();
		Self.mCutsceneType = TCutsceneType.CY_NULL;
		MCutsceneUI cutsceneUI = new GameObject("CutsceneMgr").AddComponent<MCutsceneUI>();
		Self.mCutsceneUI = cutsceneUI;
		Self.mCutsceneUI.Init();
	}

	public static IEnumerator Free()
	{
		if (Self == null)
		{
			yield break;
		}
		yield return true;
		Self.mCutsceneUI.Free();
		Self = null;
	}

	/// <summary>
	/// Coroutine wrapper: for CY_LOGIN_1 it yields frame by frame until mCutsceneUI reports
	/// bLoginRootFinish. Other types return after the first frame.
	/// </summary>
	public IEnumerator IEStartCutscene(TCutsceneType iCutsceneType)
	{
		yield return true;
		Self.StartCutscene(iCutsceneType);
		if (iCutsceneType == TCutsceneType.CY_LOGIN_1)
		{
			while (!Self.mCutsceneUI.bLoginRootFinish)
			{
				yield return true;
				if (Self.mCutsceneUI.bLoginRootFinish)
				{
					break;
				}
			}
		}
	}

	public void StartCutscene(TCutsceneType iCutsceneType)
	{
		// CY_NULL leaves the running cutscene and mCutsceneType untouched.
		if (iCutsceneType == TCutsceneType.CY_NULL)
		{
			return;
		}
		string iPath = string.Empty;
		// Second vector for the three-argument SetACR. It is reassigned only for the castle, fight
		// and Kacha types.
		Vector3 zero = Vector3.one;
		Vector3 one = Vector3.one;
		Self.mCutsceneType = iCutsceneType;
		if (Self.mCutsceneUI.mActiveCRObj != null)
		{
			Self.mCutsceneUI.FreeActiveCR();
		}
		switch (iCutsceneType)
		{
		case TCutsceneType.CY_LOGIN_1:
			// The first login cutscene also sets the FirstCutScene game mark and hides LOGIN TABLE
			// 1 on the login map; CY_LOGIN_3 shows it again.
			GGameMark.Set(EGameMark.FirstCutScene, true, true);
			iPath = "CameraRoot/LoginRoot_1";
			if (TLoginMap.Self.mMapObj.FindChild("LOGIN TABLE 1") != null)
			{
				TLoginMap.Self.mMapObj.FindChild("LOGIN TABLE 1").gameObject.SetActive(value: false);
			}
			break;
		case TCutsceneType.CY_LOGIN_2:
			iPath = "CameraRoot/LoginRoot_2";
			break;
		case TCutsceneType.CY_LOGIN_3:
			if (TLoginMap.Self.mMapObj.FindChild("LOGIN TABLE 1") != null)
			{
				TLoginMap.Self.mMapObj.FindChild("LOGIN TABLE 1").gameObject.SetActive(value: true);
			}
			iPath = "CameraRoot/LoginRoot_3";
			break;
		case TCutsceneType.CY_SUNQUAN:
			iPath = "CameraRoot/SunQuanRoot";
			break;
		case TCutsceneType.CY_LOW_CY_SUNQUAN:
			iPath = "CameraRoot/Low_SunQuanRoot";
			break;
		case TCutsceneType.CY_CAOCAO:
			iPath = "CameraRoot/CaoCaoRoot";
			break;
		case TCutsceneType.CY_LIUBEI:
			iPath = "CameraRoot/LiuBeiRoot";
			break;
		case TCutsceneType.CY_CASTLE:
			iPath = "CameraRoot/CastleRoot";
			break;
		case TCutsceneType.CY_FIGHT:
			iPath = "CameraRoot/FightRoot";
			break;
		case TCutsceneType.CY_Kacha_1:
			iPath = "CameraRoot/Kacha_1";
			break;
		case TCutsceneType.CY_Kacha_1_2:
			iPath = "CameraRoot/Kacha_1_2";
			break;
		case TCutsceneType.CY_Kacha_1_3:
			iPath = "CameraRoot/Kacha_1_3";
			break;
		case TCutsceneType.CY_Kacha_10:
			iPath = "CameraRoot/Kacha_10";
			break;
		}
		// Types with no case keep an empty path, skip every SetACR call and still reach
		// PlayCutscene.
		if (iCutsceneType == TCutsceneType.CY_LOGIN_1 || iCutsceneType == TCutsceneType.CY_LOGIN_2 || iCutsceneType == TCutsceneType.CY_LOGIN_3)
		{
			// Login and castle cutscenes raise the 2D camera depth to 11. The SUNQUAN, CAOCAO,
			// LIUBEI and low SUNQUAN types share the login position but leave depth as it is.
			MGameSys.Self.mCamera2D.depth = 11f;
			one = new Vector3(1.65f, -18.55f, 6.75f);
			Self.mCutsceneUI.SetACR(iPath, one);
		}
		else if (iCutsceneType == TCutsceneType.CY_SUNQUAN || iCutsceneType == TCutsceneType.CY_CAOCAO || iCutsceneType == TCutsceneType.CY_LIUBEI || iCutsceneType == TCutsceneType.CY_LOW_CY_SUNQUAN)
		{
			one = new Vector3(1.65f, -18.55f, 6.75f);
			Self.mCutsceneUI.SetACR(iPath, one);
		}
		else if (iCutsceneType == TCutsceneType.CY_CASTLE)
		{
			MGameSys.Self.mCamera2D.depth = 11f;
			// Castle, fight and the four Kacha types use the three-argument SetACR with (2, 1, 2)
			// as the second vector; all four Kacha types share one position.
			one = new Vector3(-1.5f, -96.4642f, 49.84705f);
			zero = new Vector3(2f, 1f, 2f);
			Self.mCutsceneUI.SetACR(iPath, one, zero);
		}
		else if (iCutsceneType == TCutsceneType.CY_FIGHT)
		{
			one = new Vector3(-1.464133f, -91.70572f, 68.46659f);
			zero = new Vector3(2f, 1f, 2f);
			Self.mCutsceneUI.SetACR(iPath, one, zero);
		}
		else if (iCutsceneType == TCutsceneType.CY_Kacha_1)
		{
			one = new Vector3(-2.056653f, -97.34373f, 42.43713f);
			zero = new Vector3(2f, 1f, 2f);
			Self.mCutsceneUI.SetACR(iPath, one, zero);
		}
		else if (iCutsceneType == TCutsceneType.CY_Kacha_1_2)
		{
			one = new Vector3(-2.056653f, -97.34373f, 42.43713f);
			zero = new Vector3(2f, 1f, 2f);
			Self.mCutsceneUI.SetACR(iPath, one, zero);
		}
		else if (iCutsceneType == TCutsceneType.CY_Kacha_1_3)
		{
			one = new Vector3(-2.056653f, -97.34373f, 42.43713f);
			zero = new Vector3(2f, 1f, 2f);
			Self.mCutsceneUI.SetACR(iPath, one, zero);
		}
		else if (iCutsceneType == TCutsceneType.CY_Kacha_10)
		{
			one = new Vector3(-2.056653f, -97.34373f, 42.43713f);
			zero = new Vector3(2f, 1f, 2f);
			Self.mCutsceneUI.SetACR(iPath, one, zero);
		}
		// Plays whatever root SetACR has just set up.
		Self.mCutsceneUI.PlayCutscene();
	}
}
