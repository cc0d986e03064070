/*
 * Holds the single login-screen 3D map. Init builds it once, from a room chosen by quality level,
 * and then places the camera; Free destroys the map and clears Self so that a later Init builds it
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TLoginMap
{
	public static TLoginMap Self = null;
	public GameObject mMapObj;
	public TLoginMap()
	{
	}
	
	public static IEnumerator Init()
	{
		yield return true;

		// A second Init while Self is set does nothing.
		if (Self != null)
			yield break;
		
		Self = new TLoginMap();
		yield return MGameSys.DoStartCoroutine(Self.BuildMap());

		// Runs only after BuildMap has finished, because the yield above waits for it.
		Self.SetCamera();
	}
	
	public static IEnumerator Free()
	{
		if (Self != null)
		{
			yield return true;

			Object.Destroy(Self.mMapObj);
			
			Self = null;
		}
	}
	
	private IEnumerator BuildMap()
	{
		// Quality level 0 loads room LOGIN0; any other level loads LOGIN1.
		if(QualitySettings.GetQualityLevel() == 0){
			yield return MGameSys.DoStartCoroutine(PuzzleConst.LoadRoom("LOGIN0"));
		}else{
			yield return MGameSys.DoStartCoroutine(PuzzleConst.LoadRoom("LOGIN1"));
		}
		
		mMapObj = GBuild.BuildGameObject(PuzzleConst.mBundleRoom);
		// The loaded bundle is cleared from PuzzleConst once the object is built, so it is not
		// reused.
		PuzzleConst.mBundleRoom = null;
		mMapObj.transform.position = new Vector3(0, -20, 0);
	}
	
	private void SetCamera()
	{
		var iCamera = MGameSys.Self.mCamera3D;
		
		iCamera.orthographic = false;		        
		iCamera.transform.position = new Vector3(-0.869053f, -18.34961f, 4.532658f);
		iCamera.transform.eulerAngles = new Vector3(12.298f, 203.431f, 0);
	}
}
