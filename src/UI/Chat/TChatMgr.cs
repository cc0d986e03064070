using UnityEngine;
using System.Collections;
using Bundle = UnityEngine.Object[];

/// <summary>
/// 聊天室管理: 載入聊天室(ChatPage)與解除封鎖名單(ChatUnlock)介面, 掛在聊天室攝影機下
/// </summary>
public class TChatMgr
{
    public static TChatMgr Self;
    public static eLobby mLastState;                // 開啟聊天室前的大廳狀態

    public MChatUI mChatUI;
    public MChatUnlockUI mChatUnlockUI;

    public static IEnumerator Init()
    {
        if (Self != null)
            yield break;
        Self = new TChatMgr();
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.ChatPage, Self.ChatFinishData));
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.ChatUnlock, Self.ChatUnlockFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;
        yield return true;
        Self.mChatUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mChatUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.ChatPage);
        Self.mChatUI.Free();
        Self.mChatUnlockUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mChatUnlockUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.ChatUnlock);
        Self.mChatUnlockUI.Free();
        Self = null;
    }

    IEnumerator ChatFinishData(Bundle iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("ChatPage", "ChatPage");
        mChatUI = aMainObj.AddComponent<MChatUI>();
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        MGameSys.Self.mChatAnchor2D.AddChild(aMainObj);
        mChatUI.Init();
        aMainObj.SetActive(false);
    }

    IEnumerator ChatUnlockFinishData(Bundle iBundle)
    {
        yield return true;
        GameObject aMainObj = iBundle.Build("ChatUnlock", "ChatUnlock");
        mChatUnlockUI = aMainObj.AddComponent<MChatUnlockUI>();
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
        MGameSys.Self.mChatAnchor2D.AddChild(aMainObj);
        mChatUnlockUI.Init();
    }
}
