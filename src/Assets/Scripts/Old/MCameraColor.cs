/*
 * Tints a camera's picture with a lookup-table colour grade, and offers a debug button that steps
 * through the grades. Finish builds the CameraColor object from a loaded bundle, and that object's
 * TCameraColor holds the grade textures. SetCameraColor then enables a Color3Grading on the target
 * camera, adding one if missing, and gives it one of those textures. CC_Null switches grading off
 * instead. Finish must have run before any grade other than CC_Null is applied, since that path
 * reads mColorObj.
 */
using UnityEngine;
using System.Collections;

public class MCameraColor : MonoBehaviour
{
    /// <summary>
    /// Grading component last driven on the target camera; set to null whenever grading is switched
    /// off.
    /// </summary>
    private Color3Grading mColor3Grading;
    /// <summary>
    /// Object built in Finish and kept inactive; only its TCameraColor texture table is read.
    /// </summary>
    private GameObject mColorObj;
    /// <summary>
    /// The debug buttons need this flag, global debug mode and quality level 1, all at once.
    /// </summary>
    public bool bOpenGUI;
    /// <summary>
    /// Grade picked through the debug GUI; starts at the enum's default value.
    /// </summary>
    private eCameraColor mCCIndex;
    private void Awake()
    {
    }

    void Update()
    {
    }

    private void OnGUI()
    {
        // OnGUI draws nothing unless global debug mode is on.
        if (DefineCenter.sDebugMode == false)
            return;
        if (QualitySettings.GetQualityLevel() == 1 && bOpenGUI)
        {
            if (GUI.Button(new Rect(100, 300, 120, 30), "CameraColor"))
            {
                // Stepping past the last grade before CC_Count wraps back to CC_Null, so repeated
                // presses cycle through every grade and then back to none.
                ++mCCIndex;
                if (mCCIndex >= eCameraColor.CC_Count)
                    mCCIndex = eCameraColor.CC_Null;
                this.TextSetCameraColor(mCCIndex);
            }
            if (GUI.Button(new Rect(230, 300, 50, 30), "Reset"))
            {
                mCCIndex = eCameraColor.CC_Null;
                this.TextSetCameraColor(mCCIndex);
            }
            string aInfoStr = "目前色鏡:";
            string aIndexStr = "  編號:";
            switch (mCCIndex)
            {
                case eCameraColor.CC_Null:
                    {
                        aInfoStr += "無";
                        break;
                    }
                case eCameraColor.CC_W0:
                    {
                        aInfoStr += "TB005_W0";
                        break;
                    }
                case eCameraColor.CC_W1:
                    {
                        aInfoStr += "TB005_W1";
                        break;
                    }
                case eCameraColor.CC_W2:
                    {
                        aInfoStr += "TB005_W2";
                        break;
                    }
                case eCameraColor.CC_W3:
                    {
                        aInfoStr += "TB005_W3";
                        break;
                    }
                case eCameraColor.CC_W4:
                    {
                        aInfoStr += "TB005_W4";
                        break;
                    }
            }
            // The label shows the grade's name followed by the enum's numeric value.
            GUI.Label(new Rect(100, 330, 250, 20), aInfoStr + aIndexStr + (byte)mCCIndex);
        }
    }

    /// <summary>
    /// Destroys this component's game object together with the grading component and the built
    /// colour object.
    /// </summary>
    public void Free()
    {
        GameObject.Destroy(this.gameObject);
        GameObject.Destroy(this.mColor3Grading);
        GameObject.Destroy(this.mColorObj);
    }

    public IEnumerator Finish(Object[] iBundle)
    {
        // Waits one frame before building from the bundle.
        yield return true;
        this.mColorObj = Extension.Build(iBundle, "CameraColor", "CameraColor");
        Extension.AddChild(this, this.mColorObj);
        // Stays inactive; it only supplies texture data.
        this.mColorObj.SetActive(false);
    }
    //設置相機顏色
    public void SetCameraColor(eCameraColor iCCIndex, Camera iParentCamera)
    {
        // CC_Null disables the existing component and clears its texture rather than removing it,
        // so a later grade can re-enable it.
        if (iCCIndex == eCameraColor.CC_Null)
        {
            if (iParentCamera.GetComponent<Color3Grading>())
            {
                this.mColor3Grading = null;
                iParentCamera.GetComponent<Color3Grading>().LutTexture = null;
                iParentCamera.GetComponent<Color3Grading>().enabled = false;
            }
            return;
        }
        // Reuses an existing component, re-enabling it if it was off, or adds a new one.
        if (iParentCamera.gameObject.GetComponent<Color3Grading>())
        {
            if (iParentCamera.gameObject.GetComponent<Color3Grading>().enabled == false)
            {
                iParentCamera.gameObject.GetComponent<Color3Grading>().enabled = true;
            }
        }
        else
        {
            iParentCamera.gameObject.AddComponent<Color3Grading>();
        }
        TCameraColor aCamera = mColorObj.GetComponent<TCameraColor>();
        mColor3Grading = iParentCamera.gameObject.GetComponent<Color3Grading>();
        // The array slot is the index's byte value minus one, so an index with byte value 3 reads
        // slot 2.
        this.mColor3Grading.LutTexture = aCamera.CameraColorAy[(byte)iCCIndex - 1].mColor;
    }
    //關閉色鏡
    public void EnabledColor3Grading()
    {
        // Acts on MGameSys.Self.mCamera, while TextSetCameraColor targets mCamera3D or a cutscene
        // camera.
        if (MGameSys.Self.mCamera.GetComponent<Color3Grading>())
        {
            this.mColor3Grading = null;
            MGameSys.Self.mCamera.GetComponent<Color3Grading>().LutTexture = null;
            MGameSys.Self.mCamera.GetComponent<Color3Grading>().enabled = false;
        }
    }
    //測試用
    //遊戲畫面
    public void TextSetCameraColor(eCameraColor iCCIndex)
    {
        Camera mCamera = null;
        // In the Game scene, or on any map other than Castle, the 3D game camera is graded. On the
        // Castle map, the "Camera" child of the active cutscene object is graded instead.
        if (MMapChanSys.Self.mScene == EScene.Game)
        {
            mCamera = MGameSys.Self.mCamera3D;
        }
        else if (MLobbyMap.sNowMapState == eMap.Castle)
        {
            mCamera = Extension.GetComponent<Camera>(TCutsceneMgr.Self.mCutsceneUI.mActiveCRObj.gameObject, "Camera");
        }
        else
        {
            mCamera = MGameSys.Self.mCamera3D;
        }
        SetCameraColor(iCCIndex, mCamera);
    }
}
