/*
 * Singleton that loads the WarConfirm bundle, builds the panel with an MWarConfirmUI on it, and
 * releases both again. Self is assigned before the load finishes, so mUI stays null until the load
 * callback completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TWarConfirmManager
{
    public static TWarConfirmManager Self;
    public MWarConfirmUI mUI;


    #region StaticFun

	//把整个界面的布景放出出来
    public static IEnumerator Init()
    {
        if (Self != null)
        {
            yield break;
        }
        Self = new TWarConfirmManager();
        // The load result is handed to WarConfirmFinishData, which builds the panel.
        yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WarConfirm, Self.WarConfirmFinishData));
    }

    public static IEnumerator Free()
    {
        if (Self == null)
        {
            yield break;
        }
		//从父级对象中移除，参数只能是Component类型
        Extension.RemoveParent(Self.mUI);
		//释放Altas资源
        GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		//释放bundle资源
        GAssetDLoad.FreeBundle(CBundle.WarConfirm);
        Self.mUI.Free();
        Self = null;

    }

    IEnumerator WarConfirmFinishData(UnityEngine.Object[] iBundle)
    {
        yield return true;
        //取出Prefab包里面的WarConfirm数据
        GameObject aMainObj = Extension.Build(iBundle, "WarConfirm", "WarConfirm");
        mUI = aMainObj.AddComponent<MWarConfirmUI>();
        // The panel is moved 1000 units aside while its atlases are re-attached, then hidden and
        // moved back.
        mUI.transform.Translate(1000f, 0f, 0f);
		//重新挂上altas
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aMainObj));
	
        mUI.gameObject.SetActive(false);
        mUI.transform.Translate(-1000f, 0f, 0f);
		//阵法页面添加到Anchor2D下
        Extension.AddChild(MGameSys.Self.Anchor2D, mUI.gameObject);
		//界面相似是1
        mUI.LocalScale(Vector3.one);
		//保存view的相对坐标，切换界面时需要他
        mUI.mOrinPos = mUI.transform.localPosition;

        mUI.HidePos = new Vector3(724.29f, 0f, 0f);

        // Init runs last, after the panel is parented under Anchor2D and its home position is
        // saved.
        mUI.Init();
    }
    



    #endregion
}
