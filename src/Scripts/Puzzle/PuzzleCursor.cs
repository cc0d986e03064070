using UnityEngine;

/// <summary>
/// 建議在Camera上掛這支script, 用來顯示目前滑鼠位置
/// </summary>
[RequireComponent(typeof(UISprite))]
public class PuzzleCursor : MonoBehaviour
{
    public static PuzzleCursor mInstance = null;
	public Camera uiCamera;
	private Transform	mTrans;
	private UISprite	mSprite;
	private UISlider	mSlider;
	private UIAtlas		mAtlas;
	private string		mSpriteName;
    public delegate void mEvent();
    public static event mEvent mTimeOver;
	private float		mNewTime;

	void Awake(){	//Start比Awake慢
		mInstance = this;
	}
	void OnDestroy(){
		mInstance = null;
	}

    void Start()
    {
        mTrans		= transform.parent;
        mSprite		= GetComponentInChildren<UISprite>();
        mSlider		= mTrans.gameObject.FindChild("Slider").GetComponent<UISlider>();
        mAtlas		= mSprite.atlas;
        mSpriteName	= mSprite.spriteName;
        mSprite.depth = 100;
        if ( uiCamera == null )	uiCamera = NGUITools.FindCameraForLayer( gameObject.layer );
		mSlider.gameObject.SetActiveRecursively(false);
    }

    void FixedUpdate()
    {
        if (mSprite.atlas != null)
        {
            Vector3 pos = Input.mousePosition;

			while(pos != Input.mousePosition){
				pos = Input.mousePosition;
			}

            if ( uiCamera != null)
            {
                // Since the screen can be of different than expected size, we want to convert
                // mouse coordinates to viewport space
                pos.x = Mathf.Clamp01(pos.x / Screen.width);
                pos.y = Mathf.Clamp01(pos.y / Screen.height);

                // Convert to world coordinates
                mTrans.position = uiCamera.ViewportToWorldPoint(pos);

                if ( uiCamera.isOrthoGraphic )
                {
                    // Round the coordinates so that they match the pixels on the screen as closely as possible
                    mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(mTrans.localPosition, mTrans.localScale);

                    // Slight adjustment to make it appear on top of everything
                    mTrans.localPosition = mTrans.localPosition + new Vector3( 0f, 0f, -1f);
                }
            }
            else
            {
                // Simple calculation that assumes that the camera is of fixed size
                pos.x -= Screen.width * 0.5f;
                pos.y -= Screen.height * 0.5f;

                // Round the coordinates so that they match the pixels on the screen as closely as possible
                mTrans.localPosition = NGUIMath.ApplyHalfPixelOffset(pos, mTrans.localScale);
            }
			if(MMapChanSys.Self.mTeachTable == 0 && 
			   PuzzleEleBtn.mMoveElement == true &&
			   mNewTime != 0 && mSlider != null){
				mNewTime -= Time.deltaTime;
				mNewTime = Mathf.Max(mNewTime, 0);
				if(mNewTime < PuzzleConst.DragBarTime){
					if(mSlider.gameObject.active == false){
						mSlider.SetActiveRecursively(true);
					}
					mSlider.sliderValue = mNewTime / PuzzleConst.DragBarTime;
					if(mNewTime == 0){
						mSlider.SetActiveRecursively(false);
						if(mTimeOver != null)
							mTimeOver();
					}
				}
			}
        }
    }

    public static void Clear(){
		if(mInstance == null)
			return;
		Set(mInstance.mAtlas, mInstance.mSpriteName, 0);
		mInstance.mSlider.gameObject.SetActiveRecursively(false);
	}

    public static void Set(UIAtlas atlas, string sprite, float aTime)
    {
        if ( mInstance != null )
        {
			mInstance.mSprite.color		= new Color(1f, 1f, 1f, 0.7f);
			mInstance.mSprite.atlas		= atlas;
          	mInstance.mSprite.spriteName = sprite;
           	mInstance.mSprite.MakePixelPerfect();
			mInstance.mNewTime = aTime;
			mInstance.FixedUpdate();
        }
    }
}
