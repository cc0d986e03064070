/*
 * Component holding a serializable list of entries, each wrapping one Texture2D.
 */
using UnityEngine;

public class TCameraColor : MonoBehaviour {

	[System.Serializable]
	public class TCameraColorData
	{
		public Texture2D mColor;
	}
	
	public TCameraColorData[] CameraColorAy;
}
