// Stand-in for NGUI 2's helper classes NGUITools and NGUIMath (the members the game calls).
using UnityEngine;

public static class NGUITools
{
	// The camera that draws a layer: in an NGUI scene the event camera (UICamera) sits on the layer it draws.
	public static Camera FindCameraForLayer(int iLayer)
	{
		UICamera.sList.RemoveAll(iCam => iCam == null);
		foreach (UICamera aCam in UICamera.sList)
		{
			if (aCam.gameObject.layer == iLayer && aCam.camera != null) return aCam.camera;
		}
		return null;
	}
}

public static class NGUIMath
{
	// Direct3D 9 (the Windows player) samples texels half a pixel off: there a widget of odd size moves back half a
	// pixel so that it lands on whole pixels. Other players (this game runs as its Android build) need no offset.
	public static Vector3 ApplyHalfPixelOffset(Vector3 iPos, Vector3 iScale)
	{
		if (Application.platform != RuntimePlatform.WindowsPlayer) return iPos;
		if (Mathf.RoundToInt(iScale.x) % 2 != 0) iPos.x -= 0.5f;
		if (Mathf.RoundToInt(iScale.y) % 2 != 0) iPos.y += 0.5f;
		return iPos;
	}
}
