/*
 * Turns touches on this object's collider into a message sent to another object. Each frame, every
 * touch that begins is cast as a ray from mCamera. A hit on this collider sends mFunctionName to
 * mTarget, but only while mTarget is active.
 */
using UnityEngine;

public class MTouchableCollider : MonoBehaviour 
{
	private Collider mCollider;
	public GameObject mTarget;
	public string mFunctionName;
	public Camera mCamera;

	// Use this for initialization
	void Start () {
		mCollider = this.gameObject.collider;
        if (mCollider == null)
        {
            // Without a collider the component disables itself, so Update stops running.
            this.enabled = false;
            return;
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (mCollider == null)
            return;

        if (mCamera == null)
            return;

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch aTouch = Input.GetTouch(i);

            if (aTouch.phase.Equals(TouchPhase.Began))
            {
                RaycastHit aHit;
                Ray aRay = mCamera.ScreenPointToRay(aTouch.position);

                if (mCollider.Raycast(aRay, out aHit, 10000.0f))
                {
                    if (mTarget.activeSelf)
                    {
                        mTarget.SendMessage(mFunctionName, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
	}

}
