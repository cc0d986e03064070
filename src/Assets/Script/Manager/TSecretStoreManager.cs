/*
 * Creates and tears down the single secret-store panel held in the static Self. Init waits one
 * frame, creates Self and loads the JewelStore bundle. The load callback builds an MSecretStoreUI
 * from it, restores its atlases while the object is active and shifted, then hides it under the 2D
 * anchor. It also gives the object a fixed HidePos and runs its Init. Free releases the atlases
 * and bundle and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class TSecretStoreManager
{

    public static TSecretStoreManager Self;
    public MSecretStoreUI mUI;
    public TSecretStoreManager()
    {
    }

    public static IEnumerator Init()
    {
        yield return true;
        if (Self != null)
        {
            yield break;
        }
        Self = new TSecretStoreManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.JewelStore, new GAssetDLoad.TOnAssetBundle(Self.SecretStoreFinishData)));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.JewelStore);
        Self.mUI.Free();
        Self = null;
    }

    private IEnumerator SecretStoreFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("JewelStore", "JewelStore");
        this.mUI = aMainObj.AddComponent<MSecretStoreUI>();
        this.mUI.transform.Translate(1000f, 0f, 0f);
        // This panel is switched on before PlugBackAlta runs and switched off again as soon as it
        // returns.
        this.mUI.gameObject.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        this.mUI.gameObject.SetActive(false);
        this.mUI.transform.Translate(-1000f, 0f, 0f);
        MGameSys.Self.Anchor2D.AddChild(this.mUI.gameObject);
        this.mUI.LocalScale(Vector3.one);
        this.mUI.mOrinPos = this.mUI.transform.localPosition;
        this.mUI.HidePos = new Vector3(724.29f, 0f, 0f);
        this.mUI.Init();
        // The object is built from the JewelStore bundle but is renamed SecretStore once setup is
        // done.
        aMainObj.name = "SecretStore";
    }
}
