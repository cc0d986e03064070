/*
 * Owns the single MMainWarUI. The first Init loads the main-war bundle, builds the panel under the
 * 2D anchor and calls its Init. Free detaches the panel, releases its atlases and bundle, destroys
 * it and clears Self.
 */
using UnityEngine;
using System.Collections;

public class TMainWarUIManager
{
    public static TMainWarUIManager Self;
    public MMainWarUI mUI;

    public TMainWarUIManager()
    {
        Self = this;
    }

    // Use this for initialization
    public static IEnumerator Init()
    {
        // Later calls skip loading and only rerun mUI.Init. That call builds extra rows if the war
        // table has grown since the last one.
        if (Self != null)
        {
            Self.mUI.Init();
            yield break;
        }
        Self = new TMainWarUIManager();

        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.MainWar, Self.MainWarFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self != null)
        {
            Self.mUI.RemoveParent();
            GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
            GAssetDLoad.FreeBundle(CBundle.MainWar);
            Self.mUI.FreeUI();
            Self = null;
        }
        yield break;
    }

    IEnumerator MainWarFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("MainWar", "MainWar");
        mUI = aMainObj.AddComponent<MMainWarUI>();
        mUI.gameObject.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.gameObject.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0f, 0);
        mUI.Init();
    }

    /// <summary>
    /// Passing true starts the asynchronous BuildWar through Show. Passing false calls UnShow on
    /// the panel.
    /// </summary>
    public void Visible(bool iBool)
    {
        if (iBool)
        {
            mUI.Show();
        }
        else
        {
            mUI.UnShow();
        }
    }
}
