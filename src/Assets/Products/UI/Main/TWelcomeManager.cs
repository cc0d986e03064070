/*
 * Loads the Welcome bundle into a single MWelcomeUI and frees it again. Init does nothing when a
 * manager already exists or there are no bulletins. Free tears down in order: detach, free the
 * atlas, free the bundle, destroy.
 */
using UnityEngine;
using System.Collections;

public class TWelcomeManager
{
    public static TWelcomeManager Self;
    public MWelcomeUI mUI;

    public static IEnumerator Init()
    {
        yield return true;

        if (Self != null || MWelcomeUI.mSystemBulletinAy == null || MWelcomeUI.mSystemBulletinAy.Length == 0)
        {
            yield break;
        }
        Self = new TWelcomeManager();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Welcome, Self.WelcomeFinishData));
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
        GAssetDLoad.FreeBundle(CBundle.Welcome);
        Self.mUI.Free();
        Self = null;
    }

    IEnumerator WelcomeFinishData(Object[] iBundle)
    {
        yield return true;
        GameObject aMainObj = Extension.Build(iBundle, "Welcome", "Welcome");
        
        mUI = aMainObj.AddComponent<MWelcomeUI>();

        // The panel is moved 1000 units aside while its atlas is plugged back, then deactivated
        // and moved back before parenting; MWelcomeUI.Init activates it again.
        mUI.transform.Translate(new Vector3(1000f, 0f, 0f));
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(new Vector3(-1000f, 0f, 0f));
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);

        mUI.LocalScale(Vector3.one);
        mUI.Init();

    }


}
