/// <summary>
/// Keeps one shared instance that loads the SellSoldierComfirm bundle and builds a sell
/// confirmation panel from it. Init passes SellSoldierComfirmFinishData to LoadAsset as the
/// callback, and it builds the panel under Anchor2D. Free waits one step and then releases the
/// panel, its atlas and the bundle. Free finally clears Self, so Init can load the bundle again.
/// </summary>
public class TSoldierSellComfirmManager
{
	public static TSoldierSellComfirmManager Self;

	public MSoldierSellComfirmUI mUI;

	public global::UnityEngine.GameObject mObj;

	private TSoldierSellComfirmManager()
	{

	}

	public static global::System.Collections.IEnumerator Init()
	{
		// Repeated Init calls while Self is set load nothing.
		if(Self == null)
		{
			Self = new TSoldierSellComfirmManager();
			yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SellSoldierComfirm, Self.SellSoldierComfirmFinishData));
		}
	}
	public static global::System.Collections.IEnumerator Free()
	{
		if(Self == null)
		{
			yield break;
		}
		yield return true;
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.SellSoldierComfirm);
		Self.mUI.Free();
		Self = null;
	}

	private global::System.Collections.IEnumerator SellSoldierComfirmFinishData(global::UnityEngine.Object[] iBundle)
	{
		mObj = iBundle.Build("SellSoldierConfirm","SellSoldierConfirm");
		mUI = mObj.AddComponent<MSoldierSellComfirmUI>();
		// The object stays active and offset 1000 on x while its atlases are plugged back, and is
		// deactivated only after setup.
		mObj.transform.Translate(1000f,0f,0f);
		mObj.SetActive(true);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj));
		MGameSys.Self.Anchor2D.AddChild(mObj);
		mObj.LocalScale(global::UnityEngine.Vector3.one);
		// Shown and hidden positions are the same point, (0, 0, -200).
		mUI.mOrinPos = new global::UnityEngine.Vector3(0f,0f,-200f);
		mUI.HidePos = new global::UnityEngine.Vector3(0f,0f,-200f);
		mUI.Init();
		mObj.transform.localPosition = new global::UnityEngine.Vector3(0f,0f,-200f);
		mObj.SetActive(false);
	}
}
