/*
 * Singleton wrapper around an MCameraColor UI. Init creates the instance once, after one frame,
 * and Free releases the attached UI and clears the singleton. The other methods test for, enable
 * or toggle that UI.
 */
using UnityEngine;
using System.Collections;

public class TCameraColorMgr 
{
	public static TCameraColorMgr Self;
	public MCameraColor mCameraColorUI;
	
	public static IEnumerator Init()
	{
		yield return true;
		if(Self != null) yield break;
		Self = new TCameraColorMgr();
	}
	
	public static IEnumerator Free()
	{
		if(Self == null) yield break;
		yield return true;
		if(Self.mCameraColorUI!=null)
		{
			Self.mCameraColorUI.Free();
		}
		Self = null;
	}

	public bool GetCameraColorUI()
	{
		if(mCameraColorUI == null)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	public IEnumerator IEEnabled3DCamera()
	{	
		yield return true;
		Self.mCameraColorUI.EnabledColor3Grading();
	}
	
	public void SwitchGUI()
	{
		Self.mCameraColorUI.bOpenGUI = !Self.mCameraColorUI.bOpenGUI;
	}
}
