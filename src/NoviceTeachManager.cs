/*
 * Owns the single teaching page. Init creates the manager once and loads the TeachPage bundle,
 * whose callback builds the page object, attaches MNoviceTeachUI, re-plugs atlases, parents it
 * under the 2D anchor and calls the UI's Init. Free undoes these steps. TPlot, TStep, TTalkSolder
 * and TSceneSolder are plain data records for plot steps, each step pairing one talking soldier
 * with a list of scene soldiers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TNoviceTeachManager
{
    public static TNoviceTeachManager Self = null;

    public MNoviceTeachUI mUI = null;

    public static IEnumerator Init()
    {
        yield return true;
        // A second Init while Self exists does nothing, so the page is built only once.
        if (Self != null)
            yield break;

        Self = new TNoviceTeachManager();

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.TeachPage, Self.TeachFinishData));
    }

    public static IEnumerator Free()
    {
        // Returns at once when Init never created the manager.
        if (Self == null)
            yield break;
        yield return true;

        // Detaching and freeing the atlases and bundle come before mUI.Free, which destroys the
        // page object.
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.TeachPage);
        Self.mUI.Free();

        Self = null;
    }

    private IEnumerator TeachFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = Extension.Build(iBundle, "TeachPage", "TeachPage");

        mUI = aMainObj.AddComponent<MNoviceTeachUI>();
        // The page is moved 1000 units aside and activated only while its atlases are plugged
        // back, then hidden and moved back before parenting.
        mUI.transform.Translate(1000, 0, 0);
        mUI.gameObject.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        // Init runs after parenting and scaling, so the local positions it sets apply under
        // Anchor2D.
        mUI.Init();
    }
}

public struct TPlot
{
    public ushort ID;
    public string PlotName;
    public List<int> SceneSolderList;
    public List<int> TalkSolderList;
    public List<TStep> StepList;

    /// <summary>
    /// All three lists start empty, so steps and soldier IDs are added after construction.
    /// </summary>
    public TPlot(ushort iID, string iPlotName)
    {
        ID = iID;
        PlotName = iPlotName;
        StepList = new List<TStep>();
        SceneSolderList = new List<int>();
        TalkSolderList = new List<int>();
    }
}

public struct TStep
{
    public TTalkSolder Talk;
    public List<TSceneSolder> SceneList;
    /// <summary>
    /// Fills SceneList with iSceneSolderCount idle entries numbered from 0; for example, 3 gives
    /// indices 0, 1 and 2, each with eScenePos.None.
    /// </summary>
    public TStep(TTalkSolder iTalk, int iSceneSolderCount)
    {
        Talk = iTalk;
        SceneList = new List<TSceneSolder>();
        for (int i = 0; i < iSceneSolderCount; i++)
        {
            SceneList.Add(new TSceneSolder(i, eSangoAnim.Idle, eFace.Idle, eScenePos.None));
        }
    }
}

public struct TTalkSolder
{
    public int Idx;
    public eSangoAnim SolderAnim;
    public int SolderTalkID;
    public eFace SolderFace;
    public TTalkSolder(int iIdx, eSangoAnim iSolderAnim, int iSolderTalkID, eFace iSolderFace)
    {
        Idx = iIdx;
        SolderAnim = iSolderAnim;
        SolderTalkID = iSolderTalkID;
        SolderFace = iSolderFace;
    }
}

public struct TSceneSolder
{
    public int Idx;
    public eSangoAnim SolderAnim;
    public eFace SolderFace;
    public eScenePos ScenePos;
    public TSceneSolder(int iIdx, eSangoAnim iSolderAnim, eFace iSolderFace, eScenePos iScenePos)
    {
        Idx = iIdx;
        SolderAnim = iSolderAnim;
        SolderFace = iSolderFace;
        ScenePos = iScenePos;
    }
}
