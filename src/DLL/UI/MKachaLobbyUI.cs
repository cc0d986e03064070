/*
 * Runs the capsule-draw lobby screen. Init hooks the back and go buttons, loads a capsule machine
 * model from an asset bundle, and builds the pieces the draw animations move: the avatar holder,
 * Bado, an effect, 11 icons, the egg materials and a full-screen tap catcher. GoBtnEvent checks
 * the player's balance for mKind, then either sends the draw request at once or opens a confirm
 * box whose OK handler hides the UI and sends it. The public PlayTurnEgg* coroutines take the draw
 * results, retexture the eggs, play Bado's walk-up and the machine clip under fixed camera poses
 * and cutscenes, and reveal the result as a 3D avatar or as moving icons. mSkipped and mTouchFlag
 * are shared by those coroutines and ScreenTouchEvent, so one tap ends the current wait and skips
 * the rest of the intro; Free destroys these objects and this UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Init expects child objects named BackBtn (with a Word label), KachaBtn (with KachaTurnArrow),
/// Word_Title and TitleBg, and looks each one up by that name.
/// </summary>
public class MKachaLobbyUI : MBaseUI
{
    GameObject mBackBtn;
    GameObject mGoBtn;
    UILabel mTitle;
    GameObject mTitleBg;
    UIButtonMessage mBackBtnMsg;
    /// <summary>
    /// Disabled while a message box or a draw is in progress, so repeat presses are ignored,
    /// because NGUI's UIButtonMessage sends nothing while disabled. OnMsgBoxOk and the end of each
    /// PlayTurnEgg* coroutine enable it again.
    /// </summary>
    public UIButtonMessage mGoBtnMsg;
    /// <summary>
    /// Created by PrepareTouchScreen. It stays disabled except while a coroutine waits for a tap,
    /// and its message goes to ScreenTouchEvent.
    /// </summary>
    public UIButtonMessage mScreenTouch;

    //Capsule/////////
    GameObject mTurnEggMachine = null;
    /// <summary>
    /// Filled by PrepareEggMats. Slots 0–10 are the egg materials that the draw animations
    /// retexture, and slots 11–18 are source materials whose textures seed mEggTextures.
    /// </summary>
    private Material[] mEggMats = null;
    /// <summary>
    /// Eight textures read from mEggMats[11..18] when the materials are prepared, before any egg is
    /// retextured. They form the palette that the egg texture rule picks from.
    /// </summary>
    private Texture2D[] mEggTextures = null;
    /// <summary>
    /// Effect loaded from Resources and parented to the machine. It is hidden until the reveal,
    /// when it is placed where the capsule content stops.
    /// </summary>
    GameObject mEffectObj = null;
    /// <summary>
    /// Holder under the machine that carries the revealed avatar. Its TweenPosition and TweenScale
    /// lift it out of the machine and later carry it away.
    /// </summary>
    GameObject mCapsuleContent = null;
    /// <summary>
    /// Shows the drawn monster, or only the drawn weapon in the equipment animations.
    /// </summary>
    SangoAvatar mAvatar = null;
    /// <summary>
    /// Character that walks to the machine and back in every draw animation. Its model id comes
    /// from the result's EME or Status value.
    /// </summary>
    SangoAvatar mBado = null;
    /// <summary>
    /// Set by ScreenTouchEvent and cleared at the start of each draw animation. Once it is true,
    /// the remaining intro stages of that animation are skipped.
    /// </summary>
    bool mSkipped = false;
    /// <summary>
    /// Exit flag shared by WaitForTouchOrTime, the tap waits and ScreenTouchEvent. A tap sets it,
    /// and so does a timeout where one exists.
    /// </summary>
    bool mTouchFlag = false;
    /// <summary>
    /// Timer for the random idle poses during the monster reveal waits.
    /// </summary>
    float mTimeCount = 0;

    //10Capsule/////////
    GameObject[] mIconArray = null;
    /// <summary>
    /// Start, middle and end positions per icon, read only by PlayTurnEgg11Anim.
    /// PreparePosArray_Rectangle or PreparePosArray_Circle fills them; Init calls neither for kind
    /// 1 or an unknown kind, so the three arrays stay null then.
    /// </summary>
    private Vector3[] mPosAy1;
    private Vector3[] mPosAy2;
    private Vector3[] mPosAy3;

    /// <summary>
    /// Draw kind read by GoBtnEvent and SetKachaKind. Values 1 to 5 are handled and any other value
    /// sends the player back. Init does not read this field; it reads TKachaManager.Self.mUI.mKind.
    /// </summary>
    public int mKind;
    /// <summary>
    /// When true, GoBtnEvent sends the draw request directly and opens no confirm box.
    /// </summary>
    bool mSkipCheck = false;

    public bool mDebugUI = false;

    //閒置動畫
    eSangoAnim[] mAnimAy = new eSangoAnim[]{eSangoAnim.Smile,
        eSangoAnim.Wave, eSangoAnim.Dull, eSangoAnim.Cheer, eSangoAnim.Angry,
        eSangoAnim.Kiss ,eSangoAnim.SitDown,eSangoAnim.Surprise,eSangoAnim.Lol,
        eSangoAnim.Pride};

    //非同步讀取模型紀錄用
    private static readonly string[] PrefabNameAy =
    {
        "capsule_toy_01",
        "capsule_toy_02",
        "capsule_toy_03",
    };

    private static string BundleBaseURL//實際下載路徑
    {
        get { return "file://" +Application.temporaryCachePath + "/" + CSystem.SaveLoadPath + "/"; }
    }

    private static string BundleBaseURL_Default//預設路徑
    {
        get
        {
            if (!Application.isEditor)
            {
                return "jar:file://" + Application.dataPath + "!/assets/Android/";
            }
            return "file://" + Application.dataPath + "/StreamingAssets/Android/";
        }
    }

    /// <summary>
    /// Coroutine that has to finish before any other member is used. Order matters: the icon pool
    /// is built before a layout because PreparePosArray_Circle moves icons 0 and 10. PrepareAvatars
    /// and PrepareEggMats run after the machine is built because they parent objects to
    /// mTurnEggMachine and read its materials.
    /// </summary>
    public IEnumerator Init()
    {
        // Back button caption from UI text 10009.
        UILabel lLabel = this.GetComponent<UILabel>("BackBtn/Word");
        lLabel.text = TUITextManager.Self.GetUIText(10009);

        mBackBtn = gameObject.FindChild("BackBtn").gameObject;
        mGoBtn = gameObject.FindChild("KachaBtn").gameObject;
        // Fixed placement of the go button and its arrow in this UI's local units.
        mGoBtn.transform.localPosition = new Vector3(85f, -320f, 0f);
        mGoBtn.FindChild("KachaTurnArrow").localPosition = new Vector3(-52f,4f,0f);

        // Each UIButtonMessage sends functionName to target on click. These two route taps to
        // BackBtnEvent and GoBtnEvent on this object.
        mBackBtnMsg = mBackBtn.AddComponent<UIButtonMessage>();
        mGoBtnMsg = mGoBtn.AddComponent<UIButtonMessage>();

        mBackBtnMsg.target = gameObject;
        mBackBtnMsg.functionName = "BackBtnEvent";

        mGoBtnMsg.target = gameObject;
        mGoBtnMsg.functionName = "GoBtnEvent";

        (mGoBtn.collider as BoxCollider).center = new Vector3(-47.4f, 200f, 0f);
        (mGoBtn.collider as BoxCollider).size = new Vector3(300.0f, 600f, 250f);

        // The title label is centered so that titles of any length, set by SetKachaKind, stay
        // centered on TitleBg.
        GameObject lObj = this.FindChild("Word_Title").gameObject;
        mTitle = lObj.GetComponent<UILabel>();
        mTitle.pivot = UIWidget.Pivot.Center;

        mTitleBg = this.FindChild("TitleBg").gameObject;

        // Both button colliders get a depth of 250. For the go button this keeps the z of the size
        // assigned just above.
        BoxCollider lBox = mBackBtn.GetComponent<BoxCollider>();
        Vector3 lVec3 = lBox.size;
        lVec3.z = 250;
        lBox.size = lVec3;

        lBox = mGoBtn.GetComponent<BoxCollider>();
        lVec3 = lBox.size;
        lVec3.z = 250;
        lBox.size = lVec3;

        // Turns off the main UI's buttons while this screen is in use.
        TMainUIManger.Self.mUI.SwitchAllBtn(false);

        PrepareIconArray();

        // Picks the machine bundle and icon layout by kind. Machine n loads PrefabNameAy[n-1].
        // Kind 2 uses machine 3 with the rectangle layout, kind 3 machine 2 with the rectangle
        // layout, kinds 4 and 5 machine 1 with the ring layout, and kind 1 or any other value
        // machine 1 with no layout.
        switch (TKachaManager.Self.mUI.mKind)
        {
            case 1:
                // Yielding on the started coroutine holds Init until the bundle has loaded and the
                // machine is placed, or the load has given up.
                yield return MGameSys.DoStartCoroutine(this.BuildKachaMachine(1));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(this.BuildKachaMachine(3));
                PreparePosArray_Rectangle();
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(this.BuildKachaMachine(2));
                PreparePosArray_Rectangle();
                break;
            case 4:
                yield return MGameSys.DoStartCoroutine(this.BuildKachaMachine(1));
                PreparePosArray_Circle();
                break;
            case 5:
                yield return MGameSys.DoStartCoroutine(this.BuildKachaMachine(1));
                PreparePosArray_Circle();
                break;
            default:
                yield return MGameSys.DoStartCoroutine(this.BuildKachaMachine(1));
                break;
        }

        // PrepareTouchScreen runs last; the tap catcher it creates stays disabled until a draw
        // animation waits for a tap.
        PrepareAvatars();
        PrepareEggMats();
        PrepareTouchScreen();
	}
	
	/// <summary>
	/// Releases what Init built and then this UI. The machine and Bado sit under the lobby map and
	/// the tap catcher under the 2D anchor, so they are not children of this object and need their
	/// own Destroy calls. Materials and textures are only dropped, not destroyed, since they belong
	/// to the machine model. Needs a completed Init, because every array and object is used without
	/// a null check.
	/// </summary>
	public void Free()
    {
        for (int i = 0; i < mEggMats.Length; i++)
        {
            mEggMats[i] = null;
        }
        mEggMats = null;

        for (int i = 0; i < mEggTextures.Length; i++)
        {
            mEggTextures[i] = null;
        }
        mEggTextures = null;

        for (int i = 0; i < mIconArray.Length; i++)
        {
            Destroy(mIconArray[i]);
        }
        mIconArray = null;

        mPosAy1 = null;
        mPosAy2 = null;
        mPosAy3 = null;

        Destroy(mAvatar.gameObject);
        Destroy(mBado.gameObject);
        Destroy(mEffectObj);
        Destroy(mCapsuleContent);
        Destroy(mTurnEggMachine);
        Destroy(mScreenTouch.gameObject);
        Destroy(gameObject);
	}

    /// <summary>
    /// Loads machine iMachineNo (1-based) from an asset bundle, builds it and places it under the
    /// lobby map. It tries the download folder first and falls back to the packaged copy when the
    /// first attempt does not load. If neither loads, or the bundle holds no GameObject of that
    /// name, mTurnEggMachine is left unchanged. Example: 3 becomes index 2, requests
    /// capsule_toy_03.unity3d and loads the asset named capsule_toy_03 from it.
    /// </summary>
    private IEnumerator BuildKachaMachine(int iMachineNo)
    {
        //計算陣列編號
        iMachineNo--;

        //防呆
        if(iMachineNo < 0)
        {
            yield break;
        }
        if(PrefabNameAy[iMachineNo] == null)
        {
            yield break;
        }

        string aPath = BundleBaseURL;
        bool aLoaded = false;
        WWW aWWW = null;
        bool aExist = isFileExist(aPath.Replace("file://",string.Empty).Replace("jar:",string.Empty) + PrefabNameAy[iMachineNo]+"."+"unity3d");

        if(!aExist)
        {
            Debug.Log("Find Download" + PrefabNameAy[iMachineNo] + " Error");
        }
        else
        {
            //讀取目錄的檔案
            aWWW = new WWW(aPath + PrefabNameAy[iMachineNo] + "." + "unity3d");
            // Yielding the WWW suspends until the request completes. Only a non-empty error string
            // marks the attempt as failed.
            yield return aWWW;
            if ((aWWW.error != null) && (aWWW.error != string.Empty))
            {
                Debug.Log(aWWW.url + " " + aWWW.error);
                aWWW.Dispose();
                Debug.Log("Load Download" + PrefabNameAy[iMachineNo] + " Error");
            }
            else
            {
                aLoaded = true;
            }
        }
        
        if(!aLoaded)
        {
            // Second attempt: the same file name under the packaged bundle location.
            aPath = BundleBaseURL_Default;
            aExist = isFileExist(aPath.Replace("file://",string.Empty).Replace("jar:",string.Empty) + PrefabNameAy[iMachineNo]+"."+"unity3d");

            if(!aExist)
            {
                Debug.Log("Find" + PrefabNameAy[iMachineNo] + " Error");
            }
            else
            {
                //讀取內容中檔案
                aWWW = new WWW(aPath + PrefabNameAy[iMachineNo] + "." + "unity3d");
                yield return aWWW;
                if ((aWWW.error != null) && (aWWW.error != string.Empty))
                {
                    Debug.Log(aWWW.url + " " + aWWW.error);
                    aWWW.Dispose();
                    Debug.Log("Load" + PrefabNameAy[iMachineNo] + " Error");
                }
                else
                {
                    aLoaded = true;
                } 
            }
        }

        // Neither location loaded, so no machine is built.
        if(!aLoaded)
        {
            yield break;
        }

        AssetBundleRequest aRequest = null;
        // Loads the asset whose name matches the bundle file name, typed as a GameObject, and
        // waits for it.
        aRequest = aWWW.assetBundle.LoadAsync(PrefabNameAy[iMachineNo], typeof(UnityEngine.GameObject));
        yield return aRequest;    

        try
        {
            GameObject lGO = aRequest.asset as GameObject;

            if(lGO == null)
            {
                yield break;
            }

            // mTurnEggMachine is built from the loaded prefab. Any exception is logged and ends
            // the coroutine.
            mTurnEggMachine = GBuild.BuildGameObject(lGO);
        }
        catch( System.Exception e )
        {
            Debug.Log(PrefabNameAy[iMachineNo] + "  "+ e);
            yield break;
        }

        aRequest = null;
        // Unload(false) frees the bundle's own data but keeps objects already loaded from it, so
        // the built machine survives. The WWW is disposed after the bundle it owns is released.
        aWWW.assetBundle.Unload(false);
        aWWW.Dispose();
        aWWW = null;

        // In the editor only, materials on j4001_k whose shader name contains custom (any case) or
        // echoLogin get their shader replaced by the editor shader of the same name.
        if(Application.isEditor)
        {
            SkinnedMeshRenderer[] aRAy = mTurnEggMachine.FindChild("j4001_k").GetComponents<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer aR in aRAy)
            {
                foreach (Material aM in aR.materials)
                {
                    if (aM.shader.name.ToLower().Contains("custom") || aM.shader.name.Contains("echoLogin"))
                    {
                        aM.shader = UnityEngine.Shader.Find(aM.shader.name);
                    }
                }
            }
        }
        
        // Placed under the lobby map object with a fixed local position and rotation and a scale
        // of 0.1.
        Extension.AddChild(MLobbyMap.Self.mMapObj, mTurnEggMachine);

        mTurnEggMachine.gameObject.LocalPostion(new Vector3(-0.198423f, -0.1902745f, 0.0f));
        mTurnEggMachine.gameObject.transform.localEulerAngles = new Vector3(23.42784f,90.0f,90.0f);
        mTurnEggMachine.gameObject.LocalScale(new Vector3(0.1f, 0.1f, 0.1f));
    }

    /// <summary>
    /// Collects 19 materials from the j4001_k renderer. Slots 0–10 map to renderer materials 2 and
    /// 11–20, and slots 11–18 to materials 3–10. The draw animations write mainTexture only on
    /// slots 0–10, through aConvertArray.
    /// </summary>
    private void PrepareEggMats()
    {
        mEggMats = new Material[19];
        mEggMats[0] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[2] as Material;
        mEggMats[1] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[11] as Material;
        mEggMats[2] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[12] as Material;
        mEggMats[3] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[13] as Material;
        mEggMats[4] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[14] as Material;
        mEggMats[5] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[15] as Material;
        mEggMats[6] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[16] as Material;
        mEggMats[7] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[17] as Material;
        mEggMats[8] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[18] as Material;
        mEggMats[9] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[19] as Material;
        mEggMats[10] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[20] as Material;
        mEggMats[11] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[3] as Material;
        mEggMats[12] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[4] as Material;
        mEggMats[13] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[5] as Material;
        mEggMats[14] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[6] as Material;
        mEggMats[15] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[7] as Material;
        mEggMats[16] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[8] as Material;
        mEggMats[17] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[9] as Material;
        mEggMats[18] = mTurnEggMachine.FindChild("j4001_k").renderer.materials[10] as Material;

        // mEggTextures[k] comes from slot k+11; for k = 0 that is the texture of renderer material
        // 3. These references are taken before any retexturing, so later writes to slots 0–10
        // leave the palette intact.
        mEggTextures = new Texture2D[8];
        for ( int i = 0;  i < 8 ; ++i )
        {
            mEggTextures[i] = mEggMats[i+11].mainTexture as Texture2D;
        }
    }

    /// <summary>
    /// Builds three things: the capsule content holder under the machine with the avatar inside it,
    /// Bado under the lobby map, and the hidden effect under the machine. The tweens added here are
    /// the ones the PlayTurnEgg* coroutines fetch with GetComponent, so they must exist before any
    /// draw animation runs.
    /// </summary>
    private void PrepareAvatars()
    {
        mCapsuleContent = new GameObject("Capsule_Content");
        Extension.AddChild( mTurnEggMachine, mCapsuleContent );
        mCapsuleContent.LocalPostion(Vector3.zero);
        // A scale of 0.0001 keeps the holder practically invisible until its scale tween enlarges
        // it.
        mCapsuleContent.LocalScale(new Vector3(0.0001f,0.0001f,0.0001f));
        mCapsuleContent.AddComponent<TweenScale>();
        mCapsuleContent.AddComponent<TweenPosition>();

        GameObject lGO = new GameObject("Avatar");
        Extension.AddChild(mCapsuleContent, lGO);

        lGO.LocalPostion(Vector3.zero);
        lGO.LocalScale(Vector3.one);
        // Avatar is added before SangoAvatar. The next line expects a child named shadow(Clone) to
        // exist right after that, and hides it.
        lGO.AddComponent<Avatar>();

        mAvatar = lGO.AddComponent<SangoAvatar>();
        mAvatar.gameObject.FindChild("shadow(Clone)").gameObject.SetActive(false);

        lGO = new GameObject("Bado");
        Extension.AddChild(MLobbyMap.Self.mMapObj, lGO);
        lGO.LocalPostion(Vector3.zero);
        // Bado is scaled 0.1 to match the machine, which also sits under the lobby map at scale
        // 0.1.
        lGO.LocalScale(new Vector3(0.1f, 0.1f, 0.1f));
        lGO.AddComponent<Avatar>();

        mBado = lGO.AddComponent<SangoAvatar>();
        mBado.gameObject.FindChild("shadow(Clone)").gameObject.SetActive(false);
        mBado.AddComponent<TweenPosition>();

        // The effect is built from the Resources prefab Puzzle/E00619_e and stays hidden until a
        // reveal.
        lGO = Resources.Load("Puzzle/E00619_e") as GameObject;
        mEffectObj = GBuild.BuildGameObject(lGO);
        Extension.AddChild(mTurnEggMachine, mEffectObj);
        mEffectObj.SetActive(false);
    }

    /// <summary>
    /// Creates 11 hidden icons under this UI at the origin, each with a disabled TweenPosition and
    /// TweenScale. PlayTurnEgg11Anim uses index 10 as the featured icon, and PreparePosArray_Circle
    /// uses icon 0 as a helper transform.
    /// </summary>
    private void PrepareIconArray()
    {
        mIconArray = new GameObject[11];

        for (int i = 0; i < mIconArray.Length; i++)
		{
            mIconArray[i] = new GameObject("Icon_" + i.ToString());
            mIconArray[i].transform.parent = transform;
            mIconArray[i].LocalScale(Vector3.one);
            mIconArray[i].LocalPostion(Vector3.zero);
            mIconArray[i].AddComponent<TweenPosition>().enabled = false;
            mIconArray[i].AddComponent<TweenScale>().enabled = false;
            mIconArray[i].SetActive(false);
		}
    }

    /// <summary>
    /// Lays out 11 icons in rows of five, 110 apart horizontally and 125 apart vertically, at three
    /// x origins: start 890, middle -210, end -1210. Example: i = 7 is column 2, row 1, so
    /// mPosAy1[7] = (1110, -145) and mPosAy2[7] = (10, -145). i = 10 begins a third row at column
    /// 0, y = -270.
    /// </summary>
    private void PreparePosArray_Rectangle()
    {
        mPosAy1 = new Vector3[11];
        mPosAy2 = new Vector3[11];
        mPosAy3 = new Vector3[11];
        for (int i = 0; i < 11; i++)
        {
            mPosAy1[i] = new Vector3(890f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            mPosAy2[i] = new Vector3(-210f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            mPosAy3[i] = new Vector3(-1210f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
        }
    }

    /// <summary>
    /// Ring layout for the eleven-draw. Icons 0–9 start at the center, fan out to ring positions
    /// and then gather at (0, -240). Icon 10 goes from the center to (0, -240) and ends at (0,
    /// -255).
    /// </summary>
    private void PreparePosArray_Circle()
    {
        mPosAy1 = new Vector3[11];
        mPosAy2 = new Vector3[11];
        mPosAy3 = new Vector3[11];
        
        for (int i = 0; i < 10; i++)
        {
            mPosAy1[i] = new Vector3(0f, 0f, 0);
            mPosAy3[i] = new Vector3(0f, -240f, 0);
        }
        // Icon 0 serves as a scratch transform. Each pass resets it to (0, 240), rotates it about
        // this object's position around Vector3.back by 30*i - 135 degrees, and copies its
        // resulting local position. The angles run from -135 for i = 0 to 135 for i = 9 in
        // 30-degree steps.
        for (int i = 0; i < 10; i++)
        {
            mIconArray[0].LocalPostion(new Vector3(0f, 240f, 0));
            mIconArray[0].transform.RotateAround(this.transform.position, Vector3.back, (30 * i - 135));          
            mPosAy2[i] = mIconArray[0].transform.localPosition;
        }

        // Icon 10 is doubled in size. Icon 0 is left rotated by 180 degrees, but PlayTurnEgg11Anim
        // moves it to mPosAy1[0] before showing it.
        mIconArray[10].LocalScale(new Vector3(2f, 2f, 2f));
        mIconArray[0].LocalPostion(new Vector3(0f, 240f, 0));
        mIconArray[0].transform.RotateAround(this.transform.position, Vector3.back, (180));
        mPosAy1[10] = new Vector3(0f, 0f, 0);
        mPosAy2[10] = new Vector3(0f, -240f, 0);
        mPosAy3[10] = new Vector3(0f, -255f, 0);
    }

    /// <summary>
    /// Makes the tap catcher under the 2D anchor. A BoxCollider on an object with no mesh has unit
    /// size, so the 660 by 1000 scale sets its area.
    /// </summary>
    private void PrepareTouchScreen()
    {
        //開啟場景觸碰畫面的功能
        GameObject lGO = new GameObject("KachaTouchScreen");
        BoxCollider lCollider = lGO.AddComponent<BoxCollider>();
        Extension.AddChild(MGameSys.Self.Anchor2D, lGO);
        lGO.LocalPostion(Vector3.zero);
        
        lGO.LocalScale(new Vector3(660f, 1000f, 1));
        mScreenTouch = lGO.AddComponent<UIButtonMessage>();
        mScreenTouch.target = gameObject;
        mScreenTouch.functionName = "ScreenTouchEvent";

        // Starts disabled; WaitForTouchOrTime and the tap waits switch it on.
        mScreenTouch.enabled = false;
    }

    private void SetTurnEggMode( int iMode)
    {
        switch(iMode)
        {
            case 1:
                break;
            case 2:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles the go button in two passes over mKind. The first pass checks the balance; a
    /// shortfall disables the button and shows a message whose callback, OnMsgBoxOk, enables it
    /// again. The second pass either sends the request at once when mSkipCheck is set, or opens a
    /// confirm box. Kinds 2 and 3 switch to their ten-draw request once the balance reaches ten
    /// times the minimum checked in the first pass.
    /// </summary>
    public void GoBtnEvent()
    {
        bool aIsFree = false;

        switch (mKind)
        {
               // With Edicts above 0 the draw counts as free and the 150-diamond check is skipped.
               // The flag only changes the confirm text further down.
               case 1:
                    if (GManData.mPlayer.Edicts > 0)
                    {
                        aIsFree = true;
                    }
                    else if (GManData.mPlayer.KeepData.Diamond < 150)
                    {
                        mGoBtnMsg.enabled = false;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200053), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                        return;
                    }
                    break;
               // Kinds 4 and 5 check VIP first and then 1500 diamonds. A player below VIP 3 gets
               // text 200428 even with enough diamonds.
               case 4:
                    if (GManData.mPlayer.KeepData.VIP < 3)
                    {
                        mGoBtnMsg.enabled = false;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200428), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                        return;
                    }
                    if (GManData.mPlayer.KeepData.Diamond < 1500)
                    {
                        mGoBtnMsg.enabled = false;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200053), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                        return;
                    }
                    break;
               case 5:
                    if (GManData.mPlayer.KeepData.VIP < 3)
                    {
                        mGoBtnMsg.enabled = false;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200428), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                        return;
                    }
                    if (GManData.mPlayer.KeepData.Diamond < 1500)
                    {
                        mGoBtnMsg.enabled = false;
                        MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200053), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                        return;
                    }
                    break;
               case 2:
                   if (GManData.mPlayer.FShip < 100)
                   {
                       mGoBtnMsg.enabled = false;
                       MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200054), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                       return;
                   }
                   break;
               case 3:
                   if (GManData.mPlayer.SMoney < 1000)
                   {
                       mGoBtnMsg.enabled = false;
                       MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200055), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                       return;
                   }
                   break;
               // An unknown kind goes straight back to the lobby.
               default:
                   BackBtnEvent();
                   return;
        }


        // Sends the same request ids as the confirm handlers, but leaves the go button enabled.
        if (mSkipCheck)
        {
            SetUiVisible(false);

            switch( mKind )
            {
                case 1:
                    GMsgStore.Send_CapsuleToy_Msg(1);
                    break;
                case 2:
                    if(GManData.mPlayer.FShip >= 1000)
                        GMsgStore.Send_CapsuleToy_Msg(5);
                    else
                        GMsgStore.Send_CapsuleToy_Msg(2);
                    break;
                case 3:
                    if(GManData.mPlayer.SMoney >= 10000)
                        GMsgStore.Send_CapsuleToy_Msg(6);
                    else
                        GMsgStore.Send_CapsuleToy_Msg(3);
                    break;
                case 4:
                    GMsgStore.Send_CapsuleToy_Msg(4);
                    break;
                case 5:
                    GMsgStore.Send_CapsuleToy_Msg(7);
                    break;
                default:
                    BackBtnEvent();
                    return;
            }

            return;
        }

        // Declared without new, so every field has to be assigned before ShowBox; each case below
        // completes it by setting OkEvent. Cancel routes to OnMsgBoxOk, which enables the go
        // button again.
        TInfoBoxData lData;
        lData.BoxType = eBoxType.TwoBtn;
        lData.OkText = TUITextManager.Self.GetUIText(100001);
        lData.CancelText = TUITextManager.Self.GetUIText(100002);
        lData.TitleText = string.Empty;
        lData.IsTitle = true;
        lData.IsBlack = true;
        lData.IsTextMiddle = false;
        lData.ContentText = string.Empty;
        lData.CancelEvent = OnMsgBoxOk;

        switch (mKind)
        {
               case 1:
                   mGoBtnMsg.enabled = false;
                    lData.TitleText = TUITextManager.Self.GetUIText(10053);
                    if(aIsFree)
                        lData.ContentText = (TUITextManager.Self.GetUIText(200113)).ToNewline(26);
                    else
                        lData.ContentText = (TUITextManager.Self.GetUIText(200108)).ToNewline(26);
                    lData.OkEvent = OnComfirmRareKacha;
                    MInfoBox.Self.ShowBox(lData);

                    break;
               case 4:
                    mGoBtnMsg.enabled = false;
                    lData.TitleText = TUITextManager.Self.GetUIText(10053);
                    lData.ContentText = (TUITextManager.Self.GetUIText(200124)).ToNewline(26);
                    lData.OkEvent = OnComfirmRareKacha10;
                    MInfoBox.Self.ShowBox(lData);
                    break;
               case 5:
                   mGoBtnMsg.enabled = false;
                   lData.TitleText = TUITextManager.Self.GetUIText(10053);
                   lData.ContentText = (TUITextManager.Self.GetUIText(200124)).ToNewline(26);
                   lData.OkEvent = OnComfirmRareKacha10_2;
                   MInfoBox.Self.ShowBox(lData);
                   break;
               case 2:
                   mGoBtnMsg.enabled = false;
                   lData.TitleText = TUITextManager.Self.GetUIText(10054);

                   // Example: with FShip = 1200 the box shows text 200125 and OK calls
                   // OnComfirmFriendKacha10, which sends request 5. With FShip = 500 it shows
                   // 200109 and sends request 2.
                   if (GManData.mPlayer.FShip >= 1000)
                   {
                       lData.ContentText = (TUITextManager.Self.GetUIText(200125)).ToNewline(26);
                       lData.OkEvent = OnComfirmFriendKacha10;
                       MInfoBox.Self.ShowBox(lData);
                   }
                   else
                   {
                       lData.ContentText = (TUITextManager.Self.GetUIText(200109)).ToNewline(26);
                       lData.OkEvent = OnComfirmFriendKacha;
                       MInfoBox.Self.ShowBox(lData);
                   }

                   break;
               case 3:
                   mGoBtnMsg.enabled = false;
                   lData.TitleText = TUITextManager.Self.GetUIText(10055);

                   // At 10000 SMoney or more, OK sends request 6 through OnComfirmSilverKacha10;
                   // below that amount it sends request 3.
                   if (GManData.mPlayer.SMoney >= 10000)
                   {
                       lData.ContentText = (TUITextManager.Self.GetUIText(200126)).ToNewline(26);
                       lData.OkEvent = OnComfirmSilverKacha10;
                       MInfoBox.Self.ShowBox(lData);
                   }
                   else
                   {
                       lData.ContentText = (TUITextManager.Self.GetUIText(200110)).ToNewline(26);
                       lData.OkEvent = OnComfirmSilverKacha;
                       MInfoBox.Self.ShowBox(lData);
                   }
                   break;
               default:
                   BackBtnEvent();
                   return;
        }


    }

    /// <summary>
    /// Reports no player action, then starts the lobby map's KachaBackProcess coroutine, which
    /// takes the player out of this screen.
    /// </summary>
    public void BackBtnEvent()
    {
        GMsgCommon.Send_PlayerAction_Msg(StatusIcon.None);
        MGameSys.DoStartCoroutine(MLobbyMap.Self.KachaBackProcess());        
    }

    /// <summary>
    /// Callback for closed messages and cancelled confirms. It restores the go button and the UI
    /// that GoBtnEvent or a confirm handler may have disabled or hidden.
    /// </summary>
    public void OnMsgBoxOk()
    {
        mGoBtnMsg.enabled = true;
        SetUiVisible(true);
    }

    /// <summary>
    /// Stores the kind read by GoBtnEvent and sets the title. Kinds 1, 4 and 5 share text 10053, 2
    /// uses 10054, 3 uses 10055, and any other value clears it.
    /// </summary>
    public void SetKachaKind( int iKind)
    {
        mKind = iKind;

        switch (iKind)
        {
            case 1:
                mTitle.text = TUITextManager.Self.GetUIText(10053);
                break;
            case 4:
                mTitle.text = TUITextManager.Self.GetUIText(10053);
                break;
            case 5:
                mTitle.text = TUITextManager.Self.GetUIText(10053);
                break;
            case 2:
                mTitle.text = TUITextManager.Self.GetUIText(10054);
                break;
            case 3:
                mTitle.text = TUITextManager.Self.GetUIText(10055);
                break;
            default:
                mTitle.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Each confirm handler hides the buttons and title and sends one request id; the draw
    /// animation shows them again when it ends. Ids: 0 here, 1 single rare, 4 and 7 the two
    /// ten-draw rare kinds, 2 and 5 friend, 3 and 6 silver.
    /// </summary>
    public void OnComfirmKacha()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(0);
    }

    public void OnComfirmRareKacha()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(1);
    }

    public void OnComfirmRareKacha10()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(4);
    }

    public void OnComfirmRareKacha10_2()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(7);
    }

    public void OnComfirmFriendKacha()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(2);
    }

    public void OnComfirmFriendKacha10()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(5);
    }

    public void OnComfirmSilverKacha()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(3);
    }

    public void OnComfirmSilverKacha10()
    {
        SetUiVisible(false);
        GMsgStore.Send_CapsuleToy_Msg(6);
    }	

    void OnGUI()
    {
    }

    private void Test()
    {
        byte aK = TKachaManager.Self.mUI.mKind;
        bool aIsFree = false;
        switch (aK)
        {
            case 1:
                if (GManData.mPlayer.KeepData.Diamond < 1500)
                {
                    mGoBtnMsg.enabled = false;
                    MInfoBox.Self.ShowMessage(TUITextManager.Self.GetUIText(200053), TUITextManager.Self.GetUIText(100009), OnMsgBoxOk);
                    return;
                }
                break;
            default:
                BackBtnEvent();
                return;
        }


        if (mSkipCheck)
        {
            mGoBtnMsg.enabled = false;
            GMsgStore.Send_CapsuleToy_Msg(4);

            gameObject.SetActive(false);
            return;
        }

        TInfoBoxData lData;
        lData.BoxType = eBoxType.TwoBtn;
        lData.OkText = TUITextManager.Self.GetUIText(100001);
        lData.CancelText = TUITextManager.Self.GetUIText(100002);
        lData.TitleText = string.Empty;
        lData.IsTitle = true;
        lData.IsBlack = true;
        lData.IsTextMiddle = false;
        lData.ContentText = string.Empty;
        lData.CancelEvent = OnMsgBoxOk;

        switch (aK)
        {
            case 1:
                mGoBtnMsg.enabled = false;
                lData.TitleText = TUITextManager.Self.GetUIText(10053);
                lData.ContentText = (TUITextManager.Self.GetUIText(200124)).ToNewline(26);
                lData.OkEvent = OnComfirmRareKacha10;
                MInfoBox.Self.ShowBox(lData);
                break;
        }
    }

    private bool isFileExist(string iPath)
    {
        return true;
    }

    /// <summary>
    /// Waits until iTime seconds of scaled frame time have passed or a tap arrives, whichever comes
    /// first. It switches the tap catcher on and leaves it on when it returns. Because
    /// Time.deltaTime is scaled, a 0.5 s wait under Time.timeScale 0.35 lasts about 0.5 / 0.35 ≈
    /// 1.43 real seconds.
    /// </summary>
    IEnumerator WaitForTouchOrTime(float iTime)
    {
        float aTime = 0f;
        float aTargetTime = iTime;
        mTouchFlag = false;
        mScreenTouch.enabled = true;

        while (!mTouchFlag)
        {
            aTime += Time.deltaTime;
            if (aTime >= aTargetTime)
            {
                // A timeout sets only mTouchFlag; mSkipped stays unchanged, so the next stage
                // still runs.
                mTouchFlag = true;
            }

            yield return true;
        }
    }

    /// <summary>
    /// Called by mScreenTouch. It ends whatever wait is running and marks the current animation as
    /// skipped.
    /// </summary>
    private void ScreenTouchEvent()
    {
        mTouchFlag = true;
        mSkipped = true;
    }

    /// <summary>
    /// Shows or hides the go and back buttons, the title and its background together.
    /// </summary>
    public void SetUiVisible(bool iVisible)
    {
        mGoBtn.SetActive(iVisible);
        mBackBtn.SetActive(iVisible);
        mTitle.gameObject.SetActive(iVisible);
        mTitleBg.SetActive(iVisible);
    }

    /// <summary>
    /// Single monster draw of iGetID holding weapon iGetWID. It retextures egg slot 0, loads the
    /// avatar, runs the intro stages, raises the avatar out of the machine with the name panel, and
    /// waits for a tap or 10 seconds. The avatar then slides out and the lobby UI returns. A tap
    /// during any intro wait jumps straight to the reveal with a fixed camera pose.
    /// </summary>
    public IEnumerator PlayTurnEggAnim(ushort iGetID, ushort iGetWID, byte iWFlag, byte iMark)
    {
        TFileMonsterDataC lData = TFileMonster.Self.mMonster.FindData(iGetID);
        TweenScale lContentScale = mCapsuleContent.GetComponent<TweenScale>();
        TweenPosition lContentPos = mCapsuleContent.GetComponent<TweenPosition>();
        TweenPosition lBadoPos = mBado.GetComponent<TweenPosition>();

        int aCount = 0;
        // Counts how many of the checks 1 to 8 GMark.Is reports for iWFlag. With 3 hits, the name
        // reads as the monster name followed by (+3).
        for (int i = 1; i <= 8; i++)
        {
            if (GMark.Is(iWFlag, i))
            {
                aCount++;
            }
        }

        if (aCount > 0)
        {
            TKachaLobbyManager.Self.mOpenUI.SetName(TUITextManager.Self.GetUIText(lData.NameID) + "(+" + aCount.ToString() + ")");
        }
        else
        {
            TKachaLobbyManager.Self.mOpenUI.SetName(TUITextManager.Self.GetUIText(lData.NameID));
        }
        TKachaLobbyManager.Self.mOpenUI.SetStarCount(lData.STAR);

        // SetStarCount above receives the raw STAR. The clamp to 0–10 only affects the egg choice
        // and the slow-motion check below.
        if (lData.STAR < 0)
        {
            lData.STAR = 0;
        }
        if (lData.STAR > 10)
        {
            lData.STAR = 10;
        }

        // Egg texture rule shared by the draw animations. Up to 3 stars picks by EME (1→2, 2→1,
        // 3→0, 4→4, 5→3, other→0), 4 stars uses texture 6, and 5 or more uses texture 5. Example:
        // STAR 2 with EME 4 gives mEggTextures[4].
        if(lData.STAR <= 3)
        {
            switch (lData.EME)
            {
                case 1:
                    mEggMats[0].mainTexture = mEggTextures[2];
                    break;
                case 2:
                    mEggMats[0].mainTexture = mEggTextures[1];
                    break;
                case 3:
                    mEggMats[0].mainTexture = mEggTextures[0];
                    break;
                case 4:
                    mEggMats[0].mainTexture = mEggTextures[4];
                    break;
                case 5:
                    mEggMats[0].mainTexture = mEggTextures[3];
                    break;
                default:
                    mEggMats[0].mainTexture = mEggTextures[0];
                    break;
            }
        }
        else if (lData.STAR == 4)
        {
            mEggMats[0].mainTexture = mEggTextures[6];
        }
        else
        {
            mEggMats[0].mainTexture = mEggTextures[5];
        }

        // Both content tweens are set up now but stay disabled until the reveal. Once enabled, the
        // position tween raises the content from y 0.01 to 0.28 over 2 s. The scale tween waits 2
        // s and then grows it from 0.0002 to 0.002 in 0.1 s, so the 2.1 s wait at the reveal
        // covers both.
        lContentScale.from = new Vector3(0.0002f,0.0002f,0.0002f);
        lContentScale.to = new Vector3(0.002f,0.002f,0.002f);
        lContentScale.duration = 0.1f;
        lContentScale.delay = 2f;
        lContentScale.enabled = false;   
        
        lContentPos.from = new Vector3(0.1022435f,0.01f,0.864431f);
        lContentPos.to = new Vector3(0.1022435f,0.28f,0.864431f);
        lContentPos.duration = 2f;
        lContentPos.method = UITweener.Method.EaseInOut;
        lContentPos.enabled = false;

        mSkipped = false;
        // Puts the holder back at the machine's origin at near-zero scale, because the previous
        // draw left it at the end of its slide.
        mCapsuleContent.LocalPostion(Vector3.zero);
        mCapsuleContent.LocalScale(new Vector3(0.0001f,0.0001f,0.0001f));
        mCapsuleContent.SetActive(true);
        mEffectObj.SetActive(false);

        mAvatar.Clear();
        // SetNPCID and SetWeapon are awaited so the model exists before its scale and shadow are
        // changed. The Idle animation is started without waiting for it.
        yield return MGameSys.DoStartCoroutine(mAvatar.SetNPCID(iGetID,GMark.Is(iMark, 1)));
        yield return MGameSys.DoStartCoroutine(mAvatar.SetWeapon(iGetWID));
        mAvatar.mAvatar.LocalScale(mAvatar.mAvatar.mOrigScale);
        //輸入空白動作
        MGameSys.DoStartCoroutine(mAvatar.PlayAnim(eSangoAnim.Idle));
        mAvatar.mShadow.SetActive(false);
        //關掉魔王角色身上的法陣
        mAvatar.SetBossParticleVisible(false);

        mBado.LocalPostion(new Vector3(0.2286675f,0f,0f));
        mBado.gameObject.SetActive(true);

        // Bado's model id comes from EME: 1→59, 2→51, 3→55, 4→67, 5→63, and 55 for anything else.
        // The other draw animations use the same table, keyed by EME or by Status.
        switch (lData.EME)
        {
            case 1:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(59));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(51));
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
            case 4:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(67));
                break;
            case 5:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(63));
                break;
            default:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
        }

        // Scale, position and rotation are applied after the model is loaded, so that they act on
        // the new model.
        mBado.oRole.LocalScale(mBado.mAvatar.mOrigScale);

        mBado.mShadow.SetActive(false);
        mBado.LocalPostion(new Vector3(0.2286675f,0f,0f));
        mBado.transform.localRotation = Quaternion.Euler(new Vector3(47f,270f,270f));

        // Starts the opening cutscene and moves the 3D camera to a fixed pose. It then waits for
        // the cutscene's total time or a tap.
        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_3);

        MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.056653f,-97.34373f,42.43713f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f,180f,0f);

        yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime()));

        // The walk-in tween is started before the skip test; when skipped, the branch further down
        // moves Bado away and hides it.
        lBadoPos.from = new Vector3(0.2286675f,0f,0f);
        lBadoPos.to = new Vector3(-0.03630665f,-0.260291f,0f);
        lBadoPos.duration = 1.3f;
        lBadoPos.Reset();
        lBadoPos.enabled = true;

        // Intro stages, each run only while no tap has arrived: Bado runs in (1.3 s), turns with
        // cutscene CY_Kacha_1 (2.5 s), the machine plays CAPSULE TOY 01 (1 s), Bado walks back and
        // is hidden (1.5 s), a slow-motion beat plays for 5 stars or more (0.5 s), and a last
        // pause follows (1 s).
        if (!mSkipped)
        {
            mBado.gameObject.SetActive(true);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Run));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.3f));
        }
        if (!mSkipped)
        {
            TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Turn));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(2.5f));
        }
        if (!mSkipped)
        {
            mTurnEggMachine.animation.Play("CAPSULE TOY 01");
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1f));
        }
        if(!mSkipped)
        {
            mBado.mAvatar.StopAnim();
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Idle));
            lBadoPos.from = new Vector3(-0.03630665f,-0.260291f,0f);
            lBadoPos.to = new Vector3(0.2286675f,0f,0f);
            lBadoPos.duration = 1.5f;
            lBadoPos.Reset();
            lBadoPos.enabled = true;
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
            mBado.gameObject.SetActive(false);
        }
        if(!mSkipped)
        {
            // Time.timeScale 0.35 stretches the 0.5 s wait to about 1.43 real seconds. The scale
            // is set back to 1 right after, whether the wait timed out or was tapped.
            if(lData.STAR >= 5)
            {
                Time.timeScale = 0.35f;
            }
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(0.5f));
            Time.timeScale = 1f;
        }
        if(!mSkipped)
        {
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1f));
        }

        // After a tap, Bado is moved away and hidden, the camera jumps to a fixed pose, and the
        // running cutscene coroutine is freed.
        if(mSkipped)
        {
            mBado.gameObject.LocalPostion(new Vector3(3.5f,-98.8f,32f));
            mBado.gameObject.SetActive(false);
            MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.447815f,-98.50779f,38.13783f);
            MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(337.7472f,190.8534f,0f);
            TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        }

        // Reset rewinds each tween to its start before it is enabled, so the same components can
        // replay for every draw.
        lContentPos.Reset();
        lContentScale.Reset();
        lContentPos.enabled = true;
        lContentScale.enabled = true;
        mAvatar.SetBossParticleVisible(false);

        yield return new WaitForSeconds(2.1f);

        // The effect appears at the content tween's end point, (0.1022435, 0.28, 0.864431), in the
        // machine space that both objects share.
        mEffectObj.LocalPostion(new Vector3(0.1022435f,0.28f,0.864431f));
        mEffectObj.LocalScale(new Vector3(0.2f,0.2f,0.2f));
        mEffectObj.SetActive(true);
        yield return new WaitForSeconds(1f);
        // The name and star panel filled at the start is shown only now, 1 s after the effect.
        TKachaLobbyManager.Self.mOpenUI.Show();

        yield return new WaitForSeconds(2f);
        // Reveal wait. mTimeCount starts at 3, so the first random idle pose from mAnimAy plays
        // after about 2 s and then every 5 s. After 10 s without a tap the loop ends by itself;
        // the timeout is checked after each yield, once per frame.
        mTimeCount = 3f;
        mTouchFlag = false;
        mScreenTouch.enabled = true;

        float mWaitCount = 0f;
        while (!mTouchFlag)
        {
            mTimeCount += Time.deltaTime;
            mWaitCount += Time.deltaTime;
            if (mTimeCount > 5f)
            {
                int aIdx = Random.Range(0, mAnimAy.Length);
                MGameSys.DoStartCoroutine(mAvatar.PlayAnim(mAnimAy[aIdx]));
                mTimeCount = 0f;
            }
            yield return true;

            //10秒沒點,就自動播放後段動畫
            if (mWaitCount > 10f)
            {
                mTouchFlag = true;
            }
        }
        mScreenTouch.enabled = false;

        TKachaLobbyManager.Self.mOpenUI.UnShow();
        // Sets the clip time to 0 and samples it, so the machine is posed at its first frame
        // before the animation stops.
        mTurnEggMachine.animation["CAPSULE TOY 01"].time = 0f;
        mTurnEggMachine.SampleAnimation(mTurnEggMachine.animation["CAPSULE TOY 01"].clip, 0f);
        mTurnEggMachine.animation.Stop();
        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        // Outro: cutscene CY_Kacha_1_2 plays while the content slides 5 units along x in 0.5 s.
        // The coroutine waits for the cutscene's total time before it restores the camera, hides
        // the content and effect, and returns control to the go button.
        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_2);
        lContentPos.from = new Vector3( 0.1022435f, 0.21f, 0.864431f);
        lContentPos.to = new Vector3(5.1022434f, 0.21f, 0.864431f);
        lContentPos.duration = 0.5f;

        lContentPos.Reset();
        lContentPos.enabled = true;
        yield return new WaitForSeconds(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime());

        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        mCapsuleContent.SetActive(false);
        MGameSys.Self.mCamera3D.transform.position = new Vector3(-1.54f,-97.835f,38.06f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f,246.7f,0f);
        mEffectObj.SetActive(false);
        lBadoPos.enabled = false;

        mGoBtnMsg.enabled = true;
        SetUiVisible(true);
        yield break;
    }

    /// <summary>
    /// Ten-draw of monsters shown as icons; iGetID and iMark need at least 10 entries. The eggs are
    /// retextured and the icons filled, and Bado runs the same intro with cutscene CY_Kacha_10 and
    /// the CAPSULE TOY 10 clip. The icons then drop into a 2 by 5 grid and stay there until a tap,
    /// with no timeout.
    /// </summary>
    public IEnumerator PlayTurnEgg10Anim(ushort[] iGetID, ushort[] iGetWID, byte[] iWFlag, byte[] iMark)
    {
        // Maps draw position i to an egg slot in mEggMats. For example, result 3 colors slot 7
        // (renderer material 17), and result 6 colors slot 10 (material 20).
        ushort[] aConvertArray = new ushort[10] { 0, 1, 2, 7, 3, 8, 10, 4, 5, 9 };
        
        TFileMonsterDataC[] lData = new TFileMonsterDataC[10];
        for (int i = 0; i < 10; i++)
        {
            lData[i] = TFileMonster.Self.mMonster.FindData(iGetID[i]);
        }

        TweenPosition lBadoPos = mBado.GetComponent<TweenPosition>();

        TweenPosition[] lIconPos = new TweenPosition[11];
        for (int i = 0; i < 11; i++)
        {
            lIconPos[i] = mIconArray[i].GetComponent<TweenPosition>();
        }
        
        //魔王盒子
        for (int i = 0; i < 10; i++)
        {
            if (lData[i].STAR < 0)
            {
                lData[i].STAR = 0;
            }
            if (lData[i].STAR > 10)
            {
                lData[i].STAR = 10;
            }

            if (lData[i].STAR <= 3)
            {
                switch (lData[i].EME)
                {
                    case 1:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[2];
                        break;
                    case 2:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[1];
                        break;
                    case 3:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[0];
                        break;
                    case 4:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[4];
                        break;
                    case 5:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[3];
                        break;
                    default:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[0];
                        break;
                }
            }
            else if (lData[i].STAR == 4)
            {
                mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[6];
            }
            else
            {
                mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[5];
            }
        }

        // All 11 icons are hidden first, including index 10, which this animation does not show.
        for (int i = 0; i < 11; i++)
        {
            mIconArray[i].SetActive(false);
        }        
		for (int i = 0; i < 10; i++)
        {
            // Each icon picture is awaited in turn, so all ten are ready before the intro begins.
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mIconArray[i], iGetID[i], true, true, 1, iMark[i]));
		}

        mSkipped = false;
        // This mode has no capsule reveal: the content holder stays hidden and the avatar is
        // cleared.
        mCapsuleContent.SetActive(false);
        mEffectObj.SetActive(false);

        //ANIMATOR
        mAvatar.Clear();

        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.gameObject.SetActive(true);

        // Bado follows the first result's EME.
        switch (lData[0].EME)
        {
            case 1:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(59));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(51));
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
            case 4:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(67));
                break;
            case 5:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(63));
                break;
            default:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
        }

        mBado.oRole.LocalScale(mBado.mAvatar.mOrigScale);

        mBado.mShadow.SetActive(false);
        mBado.LocalPostion(new Vector3(0.2286675f,0f,0f));
        mBado.transform.localRotation = Quaternion.Euler(new Vector3(47f,270f,270f));

        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_3);

        MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.056653f, -97.34373f, 42.43713f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 180f, 0f);

        yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime()));

        lBadoPos.from = new Vector3(0.2286675f, 0f, 0f);
        lBadoPos.to = new Vector3(-0.03630665f, -0.260291f, 0f);
        lBadoPos.duration = 1.3f;
        lBadoPos.Reset();
        lBadoPos.enabled = true;

        if (!mSkipped)
        {
            mBado.gameObject.SetActive(true);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Run));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.3f));
        }
        if (!mSkipped)
        {
            // The handle turn and the ten-egg machine clip start together here, whereas the single
            // draw plays its clip in a later stage.
            TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_10);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Turn));
            mTurnEggMachine.animation.Play("CAPSULE TOY 10");
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(2.5f));
        }
        if (!mSkipped)
        {
            mBado.mAvatar.StopAnim();
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Idle));
            lBadoPos.from = new Vector3(-0.03630665f,-0.260291f,0f);
            lBadoPos.to = new Vector3(0.2286675f,0f,0f);
            lBadoPos.duration = 1.5f;
            lBadoPos.Reset();
            lBadoPos.enabled = true;
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
            mBado.gameObject.SetActive(false);
        }
        if (!mSkipped)
        {
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
        }

        if (mSkipped)
        {
            mBado.gameObject.LocalPostion(new Vector3(3.5f, -98.8f, 32f));
            mBado.gameObject.SetActive(false);
            MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.447815f, -98.50779f, 38.13783f);
            MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(337.7472f, 190.8534f, 0f);
            TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        }
        // One second passes before the icons appear, whether or not the intro was skipped.
        yield return new WaitForSeconds(1f);

        // Each icon jumps, with a 0.00001 s tween, from x = 890 + 110*column to -240 + 110*column,
        // with a 0.25 s delay per index. Icon 9 therefore lands at 2.25 s, which the following
        // wait matches. Example: i = 6 is column 1, row 1, moving from (1000, -145) to (-130,
        // -145).
        for (int i = 0; i < 10; i++)
        {
            mIconArray[i].LocalPostion(new Vector3(890f + (i % 5) * 110f, -20f - 125f * (i / 5), 0));
            lIconPos[i].from = new Vector3(890f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].to = new Vector3(-240f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].duration = 0.00001f;
            lIconPos[i].delay = i * 0.25f;
            lIconPos[i].Reset();
            lIconPos[i].enabled = true;
            mIconArray[i].SetActive(true);
        }
        yield return new WaitForSeconds(2.25f);

        mTouchFlag = false;
        mScreenTouch.enabled = true;
        // Waits for a tap with no timeout.
        while (!mTouchFlag)
        {
            yield return true;
        }
        mScreenTouch.enabled = false;

        // The icons jump off to x = -1210 + 110*column with a 0.002 s stagger. The last one starts
        // at 0.018 s, inside the 0.022 s wait.
        for (int i = 0; i < 10; i++)
        {
            lIconPos[i].from = new Vector3(-240f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].to = new Vector3(-1210f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].duration = 0.00001f;
            lIconPos[i].delay = i * 0.002f;
            lIconPos[i].Reset();
            lIconPos[i].enabled = true;
        }
        yield return new WaitForSeconds(0.022f);

        // Rewinds the ten-egg clip to its first frame before stopping, as in the single draw.
        mTurnEggMachine.animation["CAPSULE TOY 10"].time = 0f;
        mTurnEggMachine.SampleAnimation(mTurnEggMachine.animation["CAPSULE TOY 10"].clip, 0f);
        mTurnEggMachine.animation.Stop();
        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_2);
        yield return new WaitForSeconds(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime());

        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        mCapsuleContent.SetActive(false);
        MGameSys.Self.mCamera3D.transform.position = new Vector3(-1.54f, -97.835f, 38.06f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 246.7f, 0f);
        mEffectObj.SetActive(false);
        lBadoPos.enabled = false;

        mGoBtnMsg.enabled = true;
        SetUiVisible(true);
        yield break;
    }


    /// <summary>
    /// Eleven-draw: results 0–9 become icons following mPosAy1–3, and result 10 is the featured
    /// draw shown as the avatar with name and stars. Every array needs 11 entries, and mPosAy1–3
    /// must have been filled by Init, which happens for kinds 2 to 5.
    /// </summary>
    public IEnumerator PlayTurnEgg11Anim(ushort[] iGetID, ushort[] iGetWID, byte[] iWFlag, byte[] iMark)
    {
        // Result 0 colors egg slot 6, and results 1–10 follow the ten-draw order. For example,
        // result 10 colors slot 9.
        ushort[] aConvertArray = new ushort[11] { 6, 0, 1, 2, 7, 3, 8, 10, 4, 5, 9 };
               
        TFileMonsterDataC[] lData = new TFileMonsterDataC[11];
        for (int i = 0; i < 11; i++)
        {
            lData[i] = TFileMonster.Self.mMonster.FindData(iGetID[i]);
        }
        
        TweenScale lContentScale = mCapsuleContent.GetComponent<TweenScale>();
        TweenPosition lContentPos = mCapsuleContent.GetComponent<TweenPosition>();
        TweenPosition lBadoPos = mBado.GetComponent<TweenPosition>();

        TweenScale[] lIconScale = new TweenScale[11];
        for (int i = 0; i < 11; i++)
        {
            lIconScale[i] = mIconArray[i].GetComponent<TweenScale>();
        }

        TweenPosition[] lIconPos = new TweenPosition[11];
        for (int i = 0; i < 11; i++)
        {
            lIconPos[i] = mIconArray[i].GetComponent<TweenPosition>();
        }

        // The name suffix counts the hits of the featured result's iWFlag[10], in the same way as
        // the single draw.
        int aCount = 0;
        for (int i = 1; i <= 8; i++)
        {
            if (GMark.Is(iWFlag[10], i))
            {
                aCount++;
            }
        }

        if (aCount > 0)
        {
            TKachaLobbyManager.Self.mOpenUI.SetName(TUITextManager.Self.GetUIText(lData[10].NameID) + "(+" + aCount.ToString() + ")");
        }
        else
        {
            TKachaLobbyManager.Self.mOpenUI.SetName(TUITextManager.Self.GetUIText(lData[10].NameID));
        }
        TKachaLobbyManager.Self.mOpenUI.SetStarCount(lData[10].STAR);

        //魔王盒子
        for (int i = 0; i < 11; i++)
        {
            if (lData[i].STAR < 0)
            {
                lData[i].STAR = 0;
            }
            if (lData[i].STAR > 10)
            {
                lData[i].STAR = 10;
            }

            if (lData[i].STAR <= 3)
            {
                switch (lData[i].EME)
                {
                    case 1:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[2];
                        break;
                    case 2:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[1];
                        break;
                    case 3:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[0];
                        break;
                    case 4:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[4];
                        break;
                    case 5:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[3];
                        break;
                    default:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[0];
                        break;
                }
            }
            else if (lData[i].STAR == 4)
            {
                mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[6];
            }
            else
            {
                mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[5];
            }
        }
        
        for (int i = 0; i < 11; i++)
        {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetMonterPic(mIconArray[i], iGetID[i], true, true, 1, iMark[i]));
        }

        // The content rises from y 0.1 to 0.23 over 1.5 s at x = -0.3937947. After a 2 s delay it
        // grows from 0.0002 to 0.0015 in 0.2 s.
        lContentScale.from = new Vector3(0.0002f, 0.0002f, 0.0002f);
        lContentScale.to = new Vector3(0.0015f, 0.0015f, 0.0015f);
        lContentScale.duration = 0.2f;
        lContentScale.delay = 2f;
        lContentScale.enabled = false;

        lContentPos.from = new Vector3(-0.3937947f, 0.1f, 0.9341955f);
        lContentPos.to = new Vector3(-0.3937947f, 0.23f, 0.9341955f);
        lContentPos.duration = 1.5f;
        lContentPos.method = UITweener.Method.EaseInOut;
        lContentPos.enabled = false;

        mSkipped = false;
        mCapsuleContent.LocalPostion(Vector3.zero);
        mCapsuleContent.LocalScale(new Vector3(0.0001f, 0.0001f, 0.0001f));
        mCapsuleContent.SetActive(true);
        mEffectObj.SetActive(false);

        //ANIMATOR
        mAvatar.Clear();
        // The avatar and Bado both follow the featured result at index 10.
        yield return MGameSys.DoStartCoroutine(mAvatar.SetNPCID((int)iGetID[10], GMark.Is(iMark[10], 1)));
        yield return MGameSys.DoStartCoroutine(mAvatar.SetWeapon(iGetWID[10]));
        mAvatar.mAvatar.LocalScale(mAvatar.mAvatar.mOrigScale);
        //輸入空白動作
        MGameSys.DoStartCoroutine(mAvatar.PlayAnim(eSangoAnim.Idle));
        mAvatar.mShadow.SetActive(false);
        //關掉魔王角色身上的法陣
        mAvatar.SetBossParticleVisible(false);

        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.gameObject.SetActive(true);

        switch (lData[10].EME)
        {
            case 1:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(59));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(51));
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
            case 4:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(67));
                break;
            case 5:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(63));
                break;
            default:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
        }

        mBado.oRole.LocalScale(mBado.mAvatar.mOrigScale);

        mBado.mShadow.SetActive(false);
        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.transform.localRotation = Quaternion.Euler(new Vector3(47f, 270f, 270f));

        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_3);

        MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.056653f, -97.34373f, 42.43713f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 180f, 0f);

        yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime()));

        lBadoPos.from = new Vector3(0.2286675f, 0f, 0f);
        lBadoPos.to = new Vector3(-0.03630665f, -0.260291f, 0f);
        lBadoPos.duration = 1.3f;
        lBadoPos.Reset();
        lBadoPos.enabled = true;

        if (!mSkipped)
        {
            mBado.gameObject.SetActive(true);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Run));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.3f));
        }
        if (!mSkipped)
        {
            TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_10);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Turn));
            // The eleven-egg clip plays together with the handle turn.
            mTurnEggMachine.animation.Play("CAPSULE TOY 11");
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(2.5f));
        }
        if (!mSkipped)
        {
            mBado.mAvatar.StopAnim();
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Idle));
            lBadoPos.from = new Vector3(-0.03630665f, -0.260291f, 0f);
            lBadoPos.to = new Vector3(0.2286675f, 0f, 0f);
            lBadoPos.duration = 1.5f;
            lBadoPos.Reset();
            lBadoPos.enabled = true;
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
            mBado.gameObject.SetActive(false);
        }
        if (!mSkipped)
        {
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
        }

        if (mSkipped)
        {
            mBado.gameObject.LocalPostion(new Vector3(3.5f, -98.8f, 32f));
            mBado.gameObject.SetActive(false);
            // The skip pose for the camera here differs from the one used by the single and
            // ten-draw animations.
            MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.419564f, -98.26398f, 38.69468f);
            MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(12.06315f, 202.5815f, 0f);
            TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        }

        // Icons 0–9 move from mPosAy1 to mPosAy2 and grow from 0.001 to 1 in 0.15 s each,
        // staggered by 0.1 s, so icon 9 finishes at 0.9 + 0.15 = 1.05 s.
        for (int i = 0; i < 10; i++)
        {
            mIconArray[i].LocalPostion(mPosAy1[i]);
            lIconPos[i].from = mPosAy1[i];
            lIconPos[i].to = mPosAy2[i];
            lIconPos[i].duration = 0.15f;
            lIconPos[i].delay = i * 0.1f;
            lIconPos[i].Reset();
            lIconPos[i].enabled = true;

            lIconScale[i].from = new Vector3(0.001f,0.001f,0.001f);
            lIconScale[i].to = new Vector3(1.0f,1.0f,1.0f);
            lIconScale[i].duration = 0.15f;
            lIconScale[i].delay = i * 0.1f;
            lIconScale[i].Reset();
            lIconScale[i].enabled = true;

            mIconArray[i].SetActive(true);
        }

        // Icon 10 starts after 1 s and grows to 2 in x and y, finishing at 1.15 s. After the 1.75
        // s wait it moves on from mPosAy2[10] to mPosAy3[10] over 1 s, and the 1.25 s wait covers
        // that move.
        mIconArray[10].LocalPostion(mPosAy1[10]);
        lIconPos[10].from = mPosAy1[10];
        lIconPos[10].to = mPosAy2[10];
        lIconPos[10].duration = 0.15f;
        lIconPos[10].delay = 1f;
        lIconPos[10].Reset();
        lIconPos[10].enabled = true;

        lIconScale[10].from = new Vector3(0.001f, 0.001f, 0.001f);
        lIconScale[10].to = new Vector3(2.0f, 2.0f, 1.0f);
        lIconScale[10].duration = 0.15f;
        lIconScale[10].delay = 1f;
        lIconScale[10].Reset();
        lIconScale[10].enabled = true;
        mIconArray[10].SetActive(true);        

        yield return new WaitForSeconds(1.75f);
        lIconPos[10].from = mPosAy2[10];
        lIconPos[10].to = mPosAy3[10];
        lIconPos[10].duration = 1f;
        lIconPos[10].delay = 0;
        lIconPos[10].Reset();
        lIconPos[10].enabled = true;

        yield return new WaitForSeconds(1.25f);        

        lContentPos.Reset();
        lContentScale.Reset();
        lContentPos.enabled = true;
        lContentScale.enabled = true;
        mAvatar.SetBossParticleVisible(false);

        yield return new WaitForSeconds(2.1f);

        mEffectObj.LocalPostion(new Vector3(0.1022435f, 0.28f, 0.864431f));
        mEffectObj.LocalScale(new Vector3(0.2f, 0.2f, 0.2f));
        mEffectObj.SetActive(true);
        yield return new WaitForSeconds(1f);
        TKachaLobbyManager.Self.mOpenUI.Show();

        yield return new WaitForSeconds(2f);
        // Same reveal wait as the single draw: a random idle pose every 5 s after the first 2 s,
        // and an automatic continue after 10 s.
        mTimeCount = 3f;
        mTouchFlag = false;
        mScreenTouch.enabled = true;

        float mWaitCount = 0f;
        while (!mTouchFlag)
        {
            mTimeCount += Time.deltaTime;
            mWaitCount += Time.deltaTime;
            if (mTimeCount > 5f)
            {
                int aIdx = Random.Range(0, mAnimAy.Length);
                MGameSys.DoStartCoroutine(mAvatar.PlayAnim(mAnimAy[aIdx]));
                mTimeCount = 0f;
            }
            yield return true;

            //10秒沒點,就自動播放後段動畫
            if (mWaitCount > 10f)
            {
                mTouchFlag = true;
            }
        }
        mScreenTouch.enabled = false;
        
        // Icons 0–9 move from mPosAy2 to mPosAy3 while shrinking back to 0.001, with the same 0.1
        // s stagger. Icon 10 shrinks after a further 1 s wait.
        for (int i = 0; i < 10; i++)
        {
            mIconArray[i].LocalPostion(mPosAy2[i]);
            lIconPos[i].from = mPosAy2[i];
            lIconPos[i].to = mPosAy3[i];
            lIconPos[i].duration = 0.15f;
            lIconPos[i].delay = i * 0.1f;
            lIconPos[i].Reset();
            lIconPos[i].enabled = true;

            lIconScale[i].from = new Vector3(1.0f, 1.0f, 1.0f);
            lIconScale[i].to = new Vector3(0.001f, 0.001f, 0.001f);
            lIconScale[i].duration = 0.15f;
            lIconScale[i].delay = i * 0.1f;
            lIconScale[i].Reset();
            lIconScale[i].enabled = true;
            
            mIconArray[i].SetActive(true);
        }

        yield return new WaitForSeconds(1f);
        lIconScale[10].from = new Vector3(2.0f, 2.0f, 1.0f);
        lIconScale[10].to = new Vector3(0.001f, 0.001f, 0.001f);
        lIconScale[10].duration = 0.15f;
        lIconScale[10].delay = 0.15f;
        lIconScale[10].Reset();
        lIconScale[10].enabled = true;
        mIconArray[10].SetActive(true);        

        // The content drops from y 0.16 to -1.34 and shrinks to 0.0002 in 0.2 s. The EaseInOut
        // method set at the start still applies, and the holder is hidden after 1 s.
        lContentPos.from = new Vector3(-0.3937947f, 0.16f, 0.9341955f);
        lContentPos.to = new Vector3(-0.3937947f, -1.34f, 0.9341955f);
        lContentPos.duration = 0.2f;
        lContentScale.from = new Vector3(0.0015f, 0.0015f, 0.0015f);
        lContentScale.to = new Vector3(0.0002f, 0.0002f, 0.0002f);
        lContentScale.duration = 0.2f;
        lContentScale.delay = 0f;

        lContentPos.Reset();
        lContentScale.Reset();
        lContentPos.enabled = true;
        lContentScale.enabled = true;

        yield return new WaitForSeconds(1f);
        mCapsuleContent.SetActive(false);

        TKachaLobbyManager.Self.mOpenUI.UnShow();
        mTurnEggMachine.animation["CAPSULE TOY 11"].time = 0f;
        mTurnEggMachine.SampleAnimation(mTurnEggMachine.animation["CAPSULE TOY 11"].clip, 0f);
        mTurnEggMachine.animation.Stop();
        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_2);
        yield return new WaitForSeconds(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime());

        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        MGameSys.Self.mCamera3D.transform.position = new Vector3(-1.54f, -97.835f, 38.06f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 246.7f, 0f);
        mEffectObj.SetActive(false);
        lBadoPos.enabled = false;

        mGoBtnMsg.enabled = true;
        SetUiVisible(true);
        yield break;
    }

    /// <summary>
    /// Single equipment draw of iGetWID. It follows PlayTurnEggAnim, but the name and stars come
    /// from TEquip data, the avatar receives only the weapon, Bado follows the item's Status, and
    /// the reveal wait plays no idle poses.
    /// </summary>
    public IEnumerator PlayTurnEggWeaponAnim(ushort iGetWID)
    {
        TFileEquipDataC lData = TEquip.Self.mData.FindData(iGetWID);
        TweenScale lContentScale = mCapsuleContent.GetComponent<TweenScale>();
        TweenPosition lContentPos = mCapsuleContent.GetComponent<TweenPosition>();
        TweenPosition lBadoPos = mBado.GetComponent<TweenPosition>();

        TKachaLobbyManager.Self.mOpenUI.SetName(TUITextManager.Self.GetUIText(lData.NameID));
        TKachaLobbyManager.Self.mOpenUI.SetStarCount(lData.StarLv);

        lContentScale.from = new Vector3(0.0002f, 0.0002f, 0.0002f);
        lContentScale.to = new Vector3(0.002f, 0.002f, 0.002f);
        lContentScale.duration = 0.1f;
        lContentScale.delay = 2f;
        lContentScale.enabled = false;

        lContentPos.from = new Vector3(0.1022435f, 0.01f, 0.864431f);
        lContentPos.to = new Vector3(0.1022435f, 0.28f, 0.864431f);
        lContentPos.duration = 2f;
        lContentPos.method = UITweener.Method.EaseInOut;
        lContentPos.enabled = false;

        mSkipped = false;
        mCapsuleContent.LocalPostion(Vector3.zero);
        mCapsuleContent.LocalScale(new Vector3(0.0001f, 0.0001f, 0.0001f));
        mCapsuleContent.SetActive(true);
        mEffectObj.SetActive(false);

        mAvatar.Clear();        
        yield return MGameSys.DoStartCoroutine(mAvatar.SetWeapon(iGetWID));
        mAvatar.mShadow.SetActive(false);

        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.gameObject.SetActive(true);

        // Same Bado table as the monster draws, keyed here by the item's Status instead of EME.
        switch (lData.Status)
        {
            case 1:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(59));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(51));
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
            case 4:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(67));
                break;
            case 5:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(63));
                break;
            default:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
        }

        mBado.oRole.LocalScale(mBado.mAvatar.mOrigScale);

        mBado.mShadow.SetActive(false);
        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.transform.localRotation = Quaternion.Euler(new Vector3(47f, 270f, 270f));

        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_3);

        MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.056653f, -97.34373f, 42.43713f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 180f, 0f);

        yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime()));

        lBadoPos.from = new Vector3(0.2286675f, 0f, 0f);
        lBadoPos.to = new Vector3(-0.03630665f, -0.260291f, 0f);
        lBadoPos.duration = 1.3f;
        lBadoPos.Reset();
        lBadoPos.enabled = true;

        if (!mSkipped)
        {
            mBado.gameObject.SetActive(true);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Run));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.3f));
        }
        if (!mSkipped)
        {
            TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Turn));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(2.5f));
        }
        if (!mSkipped)
        {
            mTurnEggMachine.animation.Play("CAPSULE TOY 01");
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1f));
        }
        if (!mSkipped)
        {
            mBado.mAvatar.StopAnim();
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Idle));
            lBadoPos.from = new Vector3(-0.03630665f, -0.260291f, 0f);
            lBadoPos.to = new Vector3(0.2286675f, 0f, 0f);
            lBadoPos.duration = 1.5f;
            lBadoPos.Reset();
            lBadoPos.enabled = true;
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
            mBado.gameObject.SetActive(false);
        }
        if (!mSkipped)
        {
            // The slow-motion beat here is triggered by StarLv 5 or more.
            if (lData.StarLv >= 5)
            {
                Time.timeScale = 0.35f;
            }
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(0.5f));
            Time.timeScale = 1f;
        }
        if (!mSkipped)
        {
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1f));
        }

        if (mSkipped)
        {
            mBado.gameObject.LocalPostion(new Vector3(3.5f, -98.8f, 32f));
            mBado.gameObject.SetActive(false);
            MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.447815f, -98.50779f, 38.13783f);
            MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(337.7472f, 190.8534f, 0f);
            TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        }

        lContentPos.Reset();
        lContentScale.Reset();
        lContentPos.enabled = true;
        lContentScale.enabled = true;
        mAvatar.SetBossParticleVisible(false);
        yield return new WaitForSeconds(2.1f);

        mEffectObj.LocalPostion(new Vector3(0.1022435f, 0.28f, 0.864431f));
        mEffectObj.LocalScale(new Vector3(0.2f, 0.2f, 0.2f));
        mEffectObj.SetActive(true);
        yield return new WaitForSeconds(1f);
        TKachaLobbyManager.Self.mOpenUI.Show();

        yield return new WaitForSeconds(2f);
        mTouchFlag = false;
        mScreenTouch.enabled = true;

        // The reveal wait ends on a tap or after 10 s; this version plays no random poses, because
        // the avatar holds only a weapon.
        float mWaitCount = 0f;
        while (!mTouchFlag)
        {
            mWaitCount += Time.deltaTime;
            yield return true;
            //10秒沒點,就自動播放後段動畫
            if (mWaitCount > 10f)
            {
                mTouchFlag = true;
            }
        }
        mScreenTouch.enabled = false;

        TKachaLobbyManager.Self.mOpenUI.UnShow();
        mTurnEggMachine.animation["CAPSULE TOY 01"].time = 0f;
        mTurnEggMachine.SampleAnimation(mTurnEggMachine.animation["CAPSULE TOY 01"].clip, 0f);
        mTurnEggMachine.animation.Stop();
        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_2);
        lContentPos.from = new Vector3(0.1022435f, 0.21f, 0.864431f);
        lContentPos.to = new Vector3(5.1022434f, 0.21f, 0.864431f);
        lContentPos.duration = 0.5f;

        lContentPos.Reset();
        lContentPos.enabled = true;
        yield return new WaitForSeconds(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime());

        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        mCapsuleContent.SetActive(false);
        MGameSys.Self.mCamera3D.transform.position = new Vector3(-1.54f, -97.835f, 38.06f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 246.7f, 0f);
        mEffectObj.SetActive(false);
        lBadoPos.enabled = false;

        mGoBtnMsg.enabled = true;
        SetUiVisible(true);
        yield break;
    }

    /// <summary>
    /// Ten-draw of equipment, following PlayTurnEgg10Anim. The eggs are colored by StarLv and
    /// Status, the icons are built by SetEquipPic, and Bado follows lData[0].Status.
    /// </summary>
    public IEnumerator PlayTurnEggWeapon10Anim(ushort[] iGetWID, byte[] iMark)
    {
        ushort[] aConvertArray = new ushort[10] { 0, 1, 2, 7, 3, 8, 10, 4, 5, 9 };
        
        TFileEquipDataC[] lData = new TFileEquipDataC[10];
        for (int i = 0; i < 10; i++)
        {
            lData[i] = TEquip.Self.mData.FindData(iGetWID[i]);
        }

        TweenPosition lBadoPos = mBado.GetComponent<TweenPosition>();

        TweenPosition[] lIconPos = new TweenPosition[10];
        for (int i = 0; i < 10; i++)
        {
            lIconPos[i] = mIconArray[i].GetComponent<TweenPosition>();
        }

        //魔王盒子
        for (int i = 0; i < 10; i++)
        {
            if (lData[i].StarLv < 0)
            {
                lData[i].StarLv = 0;
            }
            if (lData[i].StarLv > 10)
            {
                lData[i].StarLv = 10;
            }

            // Same egg texture rule as the monster draws, with StarLv in place of STAR and Status
            // in place of EME.
            if (lData[i].StarLv <= 3)
            {
                switch (lData[i].Status)
                {
                    case 1:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[2];
                        break;
                    case 2:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[1];
                        break;
                    case 3:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[0];
                        break;
                    case 4:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[4];
                        break;
                    case 5:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[3];
                        break;
                    default:
                        mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[0];
                        break;
                }
            }
            else if (lData[i].StarLv == 4)
            {
                mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[6];
            }
            else
            {
                mEggMats[(int)aConvertArray[i]].mainTexture = mEggTextures[5];
            }
        }

		// Hides all 11 icons, though only 10 are filled and shown here.
		for (int i = 0; i < 11; i++)
        {
            mIconArray[i].SetActive(false);
        }
        for (int i = 0; i < 10; i++)
        {
            yield return MGameSys.DoStartCoroutine(TSoldierPicManager.Self.SetEquipPic(mIconArray[i], iGetWID[i], true, true, 0, iMark[i]));
        }

        mSkipped = false;
        mCapsuleContent.LocalPostion( Vector3.zero);
        mCapsuleContent.LocalScale(new Vector3(0.0001f, 0.0001f, 0.0001f));
        // The content holder is reset and kept hidden, since this mode reveals no single item.
        mCapsuleContent.SetActive(false);
        mEffectObj.SetActive(false);

        //ANIMATOR
        mAvatar.Clear();
        mAvatar.mShadow.SetActive(false);

        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.gameObject.SetActive(true);

        switch (lData[0].Status)
        {
            case 1:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(59));
                break;
            case 2:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(51));
                break;
            case 3:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
            case 4:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(67));
                break;
            case 5:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(63));
                break;
            default:
                yield return MGameSys.DoStartCoroutine(mBado.SetNPCID(55));
                break;
        }

        mBado.oRole.LocalScale(mBado.mAvatar.mOrigScale);

        mBado.mShadow.SetActive(false);
        mBado.LocalPostion(new Vector3(0.2286675f, 0f, 0f));
        mBado.transform.localRotation = Quaternion.Euler(new Vector3(47f, 270f, 270f));

        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_3);

        MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.056653f, -97.34373f, 42.43713f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 180f, 0f);

        yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime()));

        lBadoPos.from = new Vector3(0.2286675f, 0f, 0f);
        lBadoPos.to = new Vector3(-0.03630665f, -0.260291f, 0f);
        lBadoPos.duration = 1.3f;
        lBadoPos.Reset();
        lBadoPos.enabled = true;

        if (!mSkipped)
        {
            mBado.gameObject.SetActive(true);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Run));
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.3f));
        }
        if (!mSkipped)
        {
            TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_10);
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Turn));
            mTurnEggMachine.animation.Play("CAPSULE TOY 10");
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(2.5f));
        }
        if (!mSkipped)
        {
            mBado.mAvatar.StopAnim();
            MGameSys.DoStartCoroutine(mBado.PlayAnim(eSangoAnim.Idle));
            lBadoPos.from = new Vector3(-0.03630665f, -0.260291f, 0f);
            lBadoPos.to = new Vector3(0.2286675f, 0, 0f);
            lBadoPos.duration = 1.5f;
            lBadoPos.Reset();
            lBadoPos.enabled = true;
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
            mBado.gameObject.SetActive(false);
        }
        if (!mSkipped)
        {
            yield return MGameSys.DoStartCoroutine(WaitForTouchOrTime(1.5f));
        }

        if (mSkipped)
        {
            mBado.gameObject.LocalPostion(new Vector3(3.5f, -98.8f, 32f));
            mBado.gameObject.SetActive(false);
            MGameSys.Self.mCamera3D.transform.position = new Vector3(-2.447815f, -98.50779f, 38.13783f);
            MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(337.7472f, 190.8534f, 0f);
            TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        }
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < 10; i++)
        {
            mIconArray[i].LocalPostion(new Vector3(890f + (i % 5) * 110f, -20f - 125f * (i / 5), 0));
            lIconPos[i].from = new Vector3(890f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].to = new Vector3(-240f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].duration = 0.00001f;
            lIconPos[i].delay = i * 0.25f;
            lIconPos[i].Reset();
            lIconPos[i].enabled = true;
            mIconArray[i].SetActive(true);
        }
        yield return new WaitForSeconds(2.25f);

        // The main UI's black-frame collider is switched off only for the tap wait and switched
        // back on right after it.
        TMainUIManger.Self.mUI.mBlackFrame.collider.enabled = false;

        mTouchFlag = false;
        mScreenTouch.enabled = true;
        while (!mTouchFlag)
        {
            yield return true;
        }
        mScreenTouch.enabled = false;

        TMainUIManger.Self.mUI.mBlackFrame.collider.enabled = true;

        // The exit jump goes to x = -1200 + 110*column, with the same 0.002 s stagger as the
        // monster ten-draw.
        for (int i = 0; i < 10; i++)
        {
            lIconPos[i].from = new Vector3(-240f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].to = new Vector3(-1200f + (i % 5) * 110f, -20f - 125f * (i / 5), 0);
            lIconPos[i].duration = 0.00001f;
            lIconPos[i].delay = i * 0.002f;
            lIconPos[i].Reset();
            lIconPos[i].enabled = true;
        }
        yield return new WaitForSeconds(0.022f);

        mTurnEggMachine.animation["CAPSULE TOY 10"].time = 0f;
        mTurnEggMachine.SampleAnimation(mTurnEggMachine.animation["CAPSULE TOY 10"].clip, 0f);
        mTurnEggMachine.animation.Stop();
        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        TCutsceneMgr.Self.StartCutscene(TCutsceneType.CY_Kacha_1_2);
        yield return new WaitForSeconds(TCutsceneMgr.Self.mCutsceneUI.GetTotalTime());

        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();
        mCapsuleContent.SetActive(false);
        MGameSys.Self.mCamera3D.transform.position = new Vector3(-1.54f, -97.835f, 38.06f);
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3(0f, 246.7f, 0f);
        mEffectObj.SetActive(false);
        lBadoPos.enabled = false;
        
        // Control returns to the go button and the UI is shown again, as at the end of every draw
        // animation.
        mGoBtnMsg.enabled = true;
        SetUiVisible(true);
        yield break;
    }
}
