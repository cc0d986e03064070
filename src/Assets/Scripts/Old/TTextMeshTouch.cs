/*
 * Lets the player edit a 3D TextMesh by touching it. Update watches for a new touch, and
 * TouchTextMesh raycasts from the 2D camera and opens the on-screen keyboard when this object's
 * collider is hit. A later Update copies the finished text back.
 */
using UnityEngine;

public class TTextMeshTouch : MonoBehaviour {
    private TouchScreenKeyboard mKeyboard;
    private RaycastHit mHit;
    private TextMesh m3DText;
    private Camera mCamera;
	// Use this for initialization
    public TTextMeshTouch(Camera iCamera)
    {
        mCamera = iCamera;
    }
	void Awake () 
    {
        // Shows the TextMesh in place of the UILabel child.
        if (gameObject.GetComponentInChildren<UILabel>())
        {
            gameObject.GetComponentInChildren<UILabel>().gameObject.SetActive(false);
        }
        if (gameObject.GetComponentInChildren<TextMesh>())
        {
            gameObject.GetComponentInChildren<TextMesh>().gameObject.SetActive(true);
        }
	}

    // Update is called once per frame
    void Update () 
    {
        if (Input.touchCount > 0)
        {
            Touch aT = Input.GetTouch(0);
            if (aT.phase == TouchPhase.Began)
            {
                this.TouchTextMesh();
            }
        }
        
        if (mKeyboard != null && mKeyboard.done && m3DText!=null)
        {
            // Clearing mKeyboard applies the text once per opening.
            m3DText.text=mKeyboard.text;
            mKeyboard = null;
        }
    }
    
    public void TouchTextMesh()
    {
        Camera aCamera = MGameSys.Self.mCamera2D;
        Ray ray = aCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out mHit, 10000.0f))
        {
            if (mHit.collider.gameObject == gameObject)
            {
                m3DText = gameObject.GetComponentInChildren<TextMesh>();
                TouchScreenKeyboard.hideInput = true;
                // The keyboard opens holding the current text.
                mKeyboard = TouchScreenKeyboard.Open(m3DText.text, TouchScreenKeyboardType.Default);
            }
        }
    }
}
