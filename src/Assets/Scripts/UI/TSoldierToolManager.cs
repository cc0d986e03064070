/*
 * Singleton that loads the SoldierToolInfo bundle into one MSoldierTool panel and frees it again.
 * Init creates Self once and waits for the load. The finish callback builds the prefab, attaches
 * MSoldierTool and plugs back the atlas while the panel is shifted 1000 units on x. It then shifts
 * it back, parents it under Anchor2D, records the shown and hidden positions and calls Init.
 */
using UnityEngine;
using System.Collections;

public class TSoldierToolManager
{
    public static TSoldierToolManager Self;
    public MSoldierTool mUI;

    public TSoldierToolManager()
    {
    }

    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;
        Self = new TSoldierToolManager();

        yield return MGameSys.Self.StartCoroutine(
            GAssetDLoad.LoadAsset(CBundle.SoldierToolInfo, Self.SoldierToolFinishData));

    }


    /// <summary>
    /// Does nothing when Self is null; otherwise detaches, frees the atlas and bundle, destroys the
    /// panel and clears Self.
    /// </summary>
    static public IEnumerator Free()
    {
        if (Self == null)
            yield break;
        Extension.RemoveParent(Self.mUI);
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SoldierToolInfo);
        Self.mUI.Free();
        Self = null;

        yield break;
    }

    IEnumerator SoldierToolFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("SoldierToolInfo", "SoldierToolInfo");
        mUI = aMainObj.AddComponent<MSoldierTool>();

        mUI.transform.Translate(1000, 0, 0);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        Extension.AddChild(MGameSys.Self.Anchor2D, mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        // The shown position is taken only after the shift back and parenting, so it is the
        // panel's resting spot under Anchor2D.
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0f, 0f);
        mUI.Init();


    }


}
/// <summary>
/// Five soldier slots for a team row: IDAy starts as five zeros, and each slot object is a child of
/// the given object, carries an MItem with its index and sits in one row.
/// </summary>
public struct TTeamData
{
    public int[] IDAy;
    public GameObject[] SoldierAy;

    public TTeamData(GameObject aObj)
    {
        IDAy = new int[5];
        SoldierAy = new GameObject[5];

        for (int i = 0; i < SoldierAy.Length; i++)
        {
            SoldierAy[i] = new GameObject("Soldier" + i);
            Extension.AddChild(aObj, SoldierAy[i]);
            Extension.LocalScale(SoldierAy[i], Vector3.one);
            SoldierAy[i].AddComponent<MItem>().mIdx = i;
        }
        Extension.LocalPostion(SoldierAy[0], new Vector3(-259.5309f, 78.80095f, 0f));
        Extension.LocalPostion(SoldierAy[1], new Vector3(-126.6393f, 78.80095f, 0f));
        Extension.LocalPostion(SoldierAy[2], new Vector3(-9.407356f, 78.80095f, 0f));
        Extension.LocalPostion(SoldierAy[3], new Vector3(108.4f, 78.80095f, 0f));
        Extension.LocalPostion(SoldierAy[4], new Vector3(225.4f, 78.80095f, 0f));
    }
}
