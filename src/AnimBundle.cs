/*
 * Wraps an animation clip in a ScriptableObject, and pairs a game object with a byte-sized
 * reference count.
 */
using UnityEngine;

public class AnimHolder : ScriptableObject
{
	public AnimationClip mContent;
	
	public AnimHolder(AnimationClip aContent)
    {
		mContent = aContent;
	}
}

public class sBundleContent
{	
	public sBundleContent()
	{
	}
	
	public byte mReferCnt { get; set; }
	
	public GameObject mGo { get; set; }
}
