/// <summary>
/// Keeps one shared instance that loads the Dismantle bundle and builds a tool decompose
/// confirmation panel from it. It follows the same steps as the sell confirm manager, but with
/// MToolDecomposeComfirmUI. Init passes ToolDecomposeComfirmFinishData to LoadAsset as the
/// callback. The panel is set up under Anchor2D and left inactive. Free detaches the panel and
/// releases its atlas and the bundle. It then clears Self, so Init can load again.
/// </summary>
public class TToolDecomposeComfirmManager
{
	public static TToolDecomposeComfirmManager Self;

	public MToolDecomposeComfirmUI mUI;

	public global::UnityEngine.GameObject mObj;

	private TToolDecomposeComfirmManager()
	{

	}

	public static global::System.Collections.IEnumerator Init()
	{
		// While Self is set, Init does nothing.
		if(Self == null)
		{
			Self = new TToolDecomposeComfirmManager();
			yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.Dismantle, Self.ToolDecomposeComfirmFinishData));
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
		GAssetDLoad.FreeBundle(CBundle.Dismantle);
		Self.mUI.Free();
		Self = null;
	}

	private global::System.Collections.IEnumerator ToolDecomposeComfirmFinishData(global::UnityEngine.Object[] iBundle)
	{
		mObj = iBundle.Build("Dismantle","Dismantle");
		mUI = mObj.AddComponent<MToolDecomposeComfirmUI>();
		// The object is kept active and shifted 1000 on x while atlases are plugged back, then
		// placed at (0, 0, -200) and deactivated.
		mObj.transform.Translate(1000f,0f,0f);
		mObj.SetActive(true);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj));
		MGameSys.Self.Anchor2D.AddChild(mObj);
		mObj.LocalScale(global::UnityEngine.Vector3.one);
		mUI.mOrinPos = new global::UnityEngine.Vector3(0f,0f,-200f);
		mUI.HidePos = new global::UnityEngine.Vector3(0f,0f,-200f);
		mUI.Init();
		mObj.transform.localPosition = new global::UnityEngine.Vector3(0f,0f,-200f);
		mObj.SetActive(false);
	}
}
