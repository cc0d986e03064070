/*
 * Loads the role information screen from its asset bundle as one shared instance and frees it
 * again. Init skips when Self is already set, the bundle callback builds, parents and initializes
 * the screen, and Free releases the atlas and bundle before destroying the screen and clearing
 * Self.
 */
using System;
using System.Collections;
using UnityEngine;

public class TSortInfoManager
{
    //這是 unity的指標
    public static TSortInfoManager Self;

    //資訊
    public MSortInfoUI mUI;

    #region 程式進入點
    /// <summary>
    /// 建立並載入角色資訊介面。
    /// </summary>
    public static IEnumerator Init()
    {
        //這讓程式碼分幀執行
        yield return true;

        if (Self != null)
            yield break;

        Self = new TSortInfoManager();

		// FinishData receives the loaded bundle objects.
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SortInfo, Self.FinishData));
    }

    /// <summary>
    /// 釋放角色資訊介面。
    /// </summary>
    public static IEnumerator Free()
    {
        //若沒有資料則回傳
        if (Self == null)
            yield break;

        //這讓程式碼分幀執行
        yield return true;

        Self.mUI.RemoveParent();
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        GAssetDLoad.FreeBundle(CBundle.SortInfo);

        Self.mUI.Free();
        // Clearing Self lets a later Init load the screen again.
        Self = null;
    }

    private IEnumerator FinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;

        //取得Bundle的物件
        GameObject aMainObj = iBundle.Build("SortInfo", "SortInfo");

        //這是載入UI完成
        mUI = aMainObj.AddComponent<MSortInfoUI>();

        //移到初始顯示位置
        mUI.transform.Translate(1000, 0, 0);

        //這是搬入要隔時間
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));

        //移回第一次顯示位置
        mUI.transform.Translate(-1000, 0, 0);

        // Stays hidden after loading.
        mUI.gameObject.SetActive(false);

        //設定到2DRoot物件底下
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);

        //設定Scale
        mUI.transform.localScale = Vector3.one;

        // Init runs last, so the labels and buttons it looks up are already under the 2D root with
        // the atlas restored.
        mUI.Init();
    }
    #endregion
}
