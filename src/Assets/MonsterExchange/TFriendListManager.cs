/*
 * Keeps a single TFriendListManager that loads the FriendList bundle, builds an MFriendListUI from
 * it, and frees it. Init creates Self once and waits for LoadAsset, which calls
 * FriendListFinishData. Free undoes this in order: detach the UI, free the atlas, free the bundle,
 * destroy the UI, clear Self.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TFriendListManager
{
    public static TFriendListManager Self;

    public MFriendListUI mUI;
    
    public static IEnumerator Init()
    {
        yield return true;
        
        if (Self != null)
        {
            yield break;
        }
        
        Self = new TFriendListManager();
        
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.FriendList, Self.FriendListFinishData));
    }
    
    /// <summary>
    /// Uses Self.mUI without a check, so the load must have finished first.
    /// </summary>
    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
        yield return true;
        
        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        
        GAssetDLoad.FreeBundle(CBundle.FriendList);
        Self.mUI.Free();
        Self = null;
    }
    
    /// <summary>
    /// Shifts the list 1000 units along x during PlugBackAlta and shifts it back. It parents the
    /// list to Anchor2D, records mOrinPos and HidePos, and finally calls Init, which builds rows
    /// only when friend data already exists.
    /// </summary>
    private IEnumerator FriendListFinishData(Object[] iBundle)
    {
        yield return true;

        GameObject aMainObj = Extension.Build(iBundle, "FriendList", "FriendList");
        mUI = aMainObj.AddComponent<MFriendListUI>();
        mUI.transform.Translate(1000, 0, 0);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000, 0, 0);
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = mUI.transform.localPosition;
        mUI.HidePos = new Vector3(724.29f, 0, 0);

        mUI.Init();
    }
}
