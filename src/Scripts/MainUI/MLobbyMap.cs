/*
 * Loads and swaps the 3D background room for the lobby, castle and kacha maps through one
 * MLobbyMap component kept in the static Self. Init creates that component and runs BuildMap,
 * which clears music effects, frees avatar bundle data, unloads unused assets and then picks a
 * builder from the static sNowMapState. Each builder plays a background track, loads a room bundle
 * through PuzzleConst.LoadRoom, instantiates PuzzleConst.mBundleRoom, clears that field and places
 * the 3D camera. ChangeMap tears down the current room and rebuilds behind the loading screen.
 * KachaBackProcess leaves the kacha room according to the puzzle mode, and Free destroys both the
 * room and the manager.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Value bundle for one NPC: id, position, animation, rotation angles, weapon id and a flag.
/// </summary>
public struct TNpcData
{
    public int ID;
    public Vector3 Pos;
    public eSangoAnim Anim;
    public Vector3 Angles;
    public UInt16 WeaponID;
    public bool FCard;

    public TNpcData( int iID, Vector3 iPos, eSangoAnim iAnim, Vector3 iAngles, UInt16 iWeaponID, bool iFCard ) { ID = iID; Pos = iPos; Anim = iAnim; Angles = iAngles; WeaponID = iWeaponID; FCard = iFCard; }
    /// <summary>
    /// Copies each of the six fields one by one.
    /// </summary>
    public TNpcData( TNpcData iNpcData ) { ID = iNpcData.ID; Pos = iNpcData.Pos; Anim = iNpcData.Anim; Angles = iNpcData.Angles; WeaponID = iNpcData.WeaponID; FCard = iNpcData.FCard; }
}

/// <summary>
/// Pairs an NPC's TNpcData with a kind, a main ID and a name.
/// </summary>
public struct TBuildNpcData
{
    public  int Kind;
    public uint MainID;
    public string Name;
    public TNpcData NpcData;
    public TBuildNpcData( int iKind, uint iMainID, string iName, TNpcData iNpcData ) { Kind = iKind; MainID = iMainID; Name = iName; NpcData = iNpcData; }
}

/// <summary>
/// Ties a main ID to an avatar and its Move component.
/// </summary>
public struct TPlayerNpcData
{
    public uint MainID;
    public SangoAvatar RoleAvatar;
    public Move RoleMove;
    public TPlayerNpcData( uint iMainID, SangoAvatar iRoleAvatar, Move iRoleMove ) { MainID = iMainID; RoleAvatar = iRoleAvatar; RoleMove = iRoleMove; }
}

public class MLobbyMap : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives Free and Init. BuildMap reads it and ChangeMap writes it. The Lobby
    /// default means the first Init builds the lobby.
    /// </summary>
    public static eMap sNowMapState = eMap.Lobby;
    /// <summary>
    /// Root of the instantiated room. Free and ChangeMap destroy it.
    /// </summary>
    public GameObject mMapObj = null;
    /// <summary>
    /// Set only by BuildLobby. Once its room is destroyed, Unity's overloaded == makes ShowPlane's
    /// null check pass.
    /// </summary>
    private GameObject mPlane = null;
    public GameObject mTurnEggObj = null;

    public bool mShowGUI = false;
    
    //---------------------------------------------------
    // 復活蛋
    private Material[] mEggMats;
    /// <summary>
    /// SetTurnEggMode reads indexes 5 to 7 of this array, so it needs at least eight textures, and
    /// mEggMats needs at least nineteen materials.
    /// </summary>
    private Texture2D[] mEggTextures;
    private GameObject[] mStarAy;

    private UILabel mContentName = null;
    private UIButtonMessage mScreenTouch = null;

    private bool mTouchFlag = false;
    private bool mSkipped = false;
    private eSangoAnim[] mAnimAy = new eSangoAnim[]{ eSangoAnim.Smile, eSangoAnim.Wave, eSangoAnim.Dull, eSangoAnim.Cheer, eSangoAnim.Angry, eSangoAnim.Kiss, eSangoAnim.SitDown, eSangoAnim.Surprise, eSangoAnim.Lol, eSangoAnim.Pride };

    private float mTimeCount = 0f;

    private Vector3[] mGoInStartPos = null;
    private Vector3[] mGoInTargetPos = null;
    private Vector3[] mGoOutTargetPos = null;
    private GameObject[] mIconArray;
    //--------------------------------------------------


    public static MLobbyMap Self = null;

    /// <summary>
    /// A coroutine that yields a plain value resumes a frame later. Self is assigned before
    /// BuildMap runs, so a second Init during the build returns at once.
    /// </summary>
    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null)
            yield break;

        Self = ( new GameObject( "MapManager" ) ).AddComponent<MLobbyMap>();

        yield return MGameSys.DoStartCoroutine( Self.BuildMap() );
    }

    /// <summary>
    /// Self is cleared only after one frame. mMapObj must already exist, since its gameObject is
    /// dereferenced.
    /// </summary>
    public static IEnumerator Free()
    {
        if ( Self == null )
            yield break;

        yield return true;

        Destroy( Self.mMapObj.gameObject );
        Destroy( Self.gameObject );
        Self = null;
    }

    IEnumerator BuildMap()
    {
        // Audio effects and avatar bundle data are released first, so UnloadUnusedAssets can free
        // what they held. It only frees assets nothing references.
        MGameSys.Self.mMusic.ClearAllEffect();

        SangoAvatar.FreeBundleData();
        yield return Resources.UnloadUnusedAssets();

        // Any other eMap value builds nothing and leaves mMapObj unchanged.
        if ( sNowMapState == eMap.Lobby )
        {
            yield return StartCoroutine( BuildLobby() );
        }
        else if ( sNowMapState == eMap.Castle )
        {
            yield return StartCoroutine( BuildCastle() );
        }
        else if ( sNowMapState == eMap.Kacha )
        {
            yield return StartCoroutine( BuildKacha() );
        }
    }

    IEnumerator BuildLobby()
    {
        yield return MGameSys.Self.mMusic.StartCoroutine(MGameSys.Self.mMusic.PlayBackFormBundle("BgSound/bgm_2"));
        // Quality level 0 loads the "Lobby0" bundle. Every other level loads "Lobby1".
        if (QualitySettings.GetQualityLevel()==0)
        {//低畫質
            yield return StartCoroutine(PuzzleConst.LoadRoom("Lobby0"));
            mMapObj = GBuild.BuildGameObject(PuzzleConst.mBundleRoom);
            // Each builder nulls this shared field right after instantiating, so it holds a room
            // only between LoadRoom and BuildGameObject.
            PuzzleConst.mBundleRoom = null;
        }
        else
        {//高畫質
            yield return StartCoroutine(PuzzleConst.LoadRoom("Lobby1"));
            mMapObj = GBuild.BuildGameObject(PuzzleConst.mBundleRoom);
            PuzzleConst.mBundleRoom = null;
        }

        // Both lobby bundles must contain a child named "Plane", or the .gameObject access throws.
        mPlane = mMapObj.FindChild("Plane").gameObject;
        mPlane.tag = "Plane";

        TMainUIManger.Self.mUI.ReSetUI();

        SetLobbyCamera();
    }
    IEnumerator BuildCastle()
    {
        yield return MGameSys.Self.mMusic.StartCoroutine(MGameSys.Self.mMusic.PlayBackFormBundle("BgSound/bgm_8"));
        // The integer Range excludes its upper bound, so this is 1 or 2, giving "castle1" or
        // "castle2".
        int aRandom = UnityEngine.Random.Range( 1, 3 );
        yield return StartCoroutine( PuzzleConst.LoadRoom( "castle"+aRandom.ToString() ) );
        mMapObj = GBuild.BuildGameObject(PuzzleConst.mBundleRoom);
        PuzzleConst.mBundleRoom = null;

        mMapObj.gameObject.transform.position = new Vector3( -1.428215f, -98.80952f, 35.35553f );

        // The castle reuses the lobby camera placement.
        SetLobbyCamera();
        TCutsceneMgr.Self.StartCutscene( TCutsceneType.CY_CASTLE );
    }

    IEnumerator BuildKacha()
    {
        yield return MGameSys.Self.mMusic.StartCoroutine(MGameSys.Self.mMusic.PlayBackFormBundle("BgSound/bgm_4"));
        yield return StartCoroutine( PuzzleConst.LoadRoom( "Room105" ) );
        mMapObj = GBuild.BuildGameObject(PuzzleConst.mBundleRoom);
        PuzzleConst.mBundleRoom = null;

        // The kacha lobby manager is started only after the room exists. Its UI is then shown with
        // the kind taken from TKachaManager.
        yield return MGameSys.DoStartCoroutine( TKachaLobbyManager.Init() );
        TKachaLobbyManager.Self.mUI.gameObject.SetActive(true);
        TKachaLobbyManager.Self.mUI.SetKachaKind( TKachaManager.Self.mUI.mKind );

        mMapObj.gameObject.transform.position = new Vector3( -1.428215f, -98.80952f, 35.35553f );

        SetKachaCamera();
        // KachaBackProcess later moves this state from KachaRoom to Kacha.
        TMainUIManger.sLobbyState = eLobby.KachaRoom;
    }

    /// <summary>
    /// Frees the kacha lobby manager first. PvE rebuilds the lobby map through ChangeMap. SiegePvE
    /// keeps the map and runs PVPProcess. Any other mode does nothing more. Both handled branches
    /// end in state Kacha and send "KachaBtnEvent".
    /// </summary>
    public IEnumerator KachaBackProcess()
    {
        yield return MGameSys.DoStartCoroutine( TKachaLobbyManager.Free() );

        if( MMapChanSys.Self.mMode == ePuzzleMode.PvE )
        {
            yield return MGameSys.Self.StartCoroutine( Self.ChangeMap( eMap.Lobby ) );

            // The 3D camera is re-enabled only when the camera color UI reports it is needed.
            if( TCameraColorMgr.Self.GetCameraColorUI() )
            {
                yield return MGameSys.Self.StartCoroutine( TCameraColorMgr.Self.IEEnabled3DCamera() );
            }
            TMainUIManger.Self.mUI.SwitchAllBtn( true );
            MGameSys.Self.mMaskObj.SetActive( true );
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
            TMainUIManger.Self.mUI.RightTopThreeBtn( false );
            TMainUIManger.Self.mUI.mGreenBar.gameObject.SetActive( true );
            TMainUIManger.sLobbyState = eLobby.Kacha;
            if( MNpcManager.Self != null )
            {
                MNpcManager.Self.Visible( false );
            }
            // DontRequireReceiver means a missing KachaBtnEvent handler raises no error.
            TMainUIManger.Self.mUI.SendMessage( "KachaBtnEvent", SendMessageOptions.DontRequireReceiver );
            TMainUIManger.Self.mUI.MarqueeOriginalSize();
        }
        else if( MMapChanSys.Self.mMode == ePuzzleMode.SiegePvE )
        {
            TMainUIManger.Self.mUI.SwitchAllBtn( true );
            yield return MGameSys.DoStartCoroutine( TMainUIManger.Self.mUI.PVPProcess() );
            MGameSys.Self.mMaskObj.SetActive( true );
            TMainUIManger.Self.mUI.mBlackFrame.SetActive(false);
            TMainUIManger.Self.mUI.RightTopThreeBtn( false );
            TMainUIManger.Self.mUI.mGreenBar.gameObject.SetActive( true );
            TMainUIManger.sLobbyState = eLobby.Kacha;
            if( MNpcManager.Self != null )
            {
                MNpcManager.Self.Visible( false );
            }
            TMainUIManger.Self.mUI.SendMessage( "KachaBtnEvent", SendMessageOptions.DontRequireReceiver );
        }
    }

    /// <summary>
    /// Order matters: the loading screen opens first, the old room is destroyed and unloaded, and
    /// sNowMapState is set before BuildMap because BuildMap reads it. NPCs are refreshed after the
    /// build, which needs MNpcManager.Self to exist.
    /// </summary>
    public IEnumerator ChangeMap( eMap iChangeMap )
    {
        MGameSys.Self.LoadingIsOpen(true, eLoadAnimState.None);

        // Uses Self rather than this. The two are the same object when called on the singleton.
        Destroy( Self.mMapObj );
        yield return Resources.UnloadUnusedAssets();
        
        sNowMapState = iChangeMap;
        TCutsceneMgr.Self.mCutsceneUI.FreeActiveCR();

        yield return StartCoroutine( BuildMap() );
        yield return StartCoroutine( MNpcManager.Self.ChangeNpc() );
        MGameSys.Self.LoadingIsOpen(false, eLoadAnimState.None);
    }

    private void SetLobbyCamera()
    {
        // Only the lobby camera setup also sets the 2D camera depth.
        MGameSys.Self.mCamera2D.depth = 1;

        MGameSys.Self.mCamera3D.orthographic = false;
        MGameSys.Self.mCamera3D.transform.position = new Vector3( -0.9676285f, -20.77959f, 8.256565f );
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3( 3f, 0f, 0f );
        MGameSys.Self.mCamera3D.transform.localScale = Vector3.one;
        // Full-screen viewport, in normalized coordinates from 0 to 1.
        MGameSys.Self.mCamera3D.rect = new Rect( 0, 0, 1, 1 );
    }

    private void SetCastleCamera()
    {
        MGameSys.Self.mCamera3D.orthographic = false;
        MGameSys.Self.mCamera3D.transform.position = new Vector3( 14.38322f, -80.78768f, 18.56207f );
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3( 27.91605f, 294.588f, 4.53441f );
        MGameSys.Self.mCamera3D.transform.localScale = Vector3.one;
        MGameSys.Self.mCamera3D.rect = new Rect( 0, 0, 1, 1 );
    }

    private void SetKachaCamera()
    {
        MGameSys.Self.mCamera3D.orthographic = false;
        MGameSys.Self.mCamera3D.transform.position = new Vector3( -1.54f, -97.835f, 38.06f );
        MGameSys.Self.mCamera3D.transform.eulerAngles = new Vector3( 0f, 246.7f, 0f );
        MGameSys.Self.mCamera3D.transform.localScale = Vector3.one;
        MGameSys.Self.mCamera3D.rect = new Rect( 0, 0, 1, 1 );
    }

    public void ShowPlane( bool iVisible )
    {
        // Does nothing when no lobby plane exists, for example after a castle or kacha build.
        if( mPlane == null )
            return;

        mPlane.SetActive( iVisible );
    }

    /// <summary>
    /// Mode 1 gives materials 11 to 18 textures 0 to 7 in order, for example material 14 gets
    /// texture 3. Mode 2 gives materials 11 to 16 texture 7, material 17 texture 6 and material 18
    /// texture 5. Other modes change nothing.
    /// </summary>
    private void SetTurnEggMode( int iMode )
    {
        switch( iMode )
        {
            case 1:
                for( int i = 11; i <= 18; i++ )
                {
                    mEggMats[i].mainTexture = mEggTextures[ i - 11 ];
                }
                break;
            case 2:
                for( int i = 11; i <= 16; i++ )
                {
                    mEggMats[i].mainTexture = mEggTextures[7];
                }

                mEggMats[17].mainTexture = mEggTextures[6];
                mEggMats[18].mainTexture = mEggTextures[5];
                break;
        }
    }

    private void ScreenTouchEvent()
    {
        // One touch sets both the touch flag and the skip flag.
        mTouchFlag = true;
        mSkipped = true;
    }
}
