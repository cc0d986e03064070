/// <summary>
/// Keeps one shared instance that loads the SoldierInfo bundle and builds a soldier info panel from
/// it. Init passes SoldierInfoFinishData to GAssetDLoad.LoadAsset as the callback. That callback
/// builds the object, attaches MSoldierInfoUI, parents it under MGameSys.Self.Anchor2D and leaves
/// it inactive. Visible and Free both use mUI, so they expect that callback to have run.
/// </summary>
public class TSoldierInfoManager
{
	public static TSoldierInfoManager Self;

	public MSoldierInfoUI mUI;

	public global::UnityEngine.GameObject mObj;

	public TIconInfo mSoldierInfo;

	private TSoldierInfoManager()
	{
	
	}

	public static global::System.Collections.IEnumerator Init()
	{
		// While Self is set, later Init calls do nothing, so the bundle is loaded only once until
		// Free clears Self.
		if(Self == null)
		{
			// Self is created before the load starts because the callback is bound to this
			// instance.
			Self = new TSoldierInfoManager();
			yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.SoldierInfo, Self.SoldierInfoFinishData));
		}
	}
	public static global::System.Collections.IEnumerator Free()
	{
		if(Self == null)
		{yield break;}
		Self.mUI.RemoveParent();
		// Waits one step after detaching the panel before its atlas and bundle are released.
		yield return true;
		// Atlas and bundle are released before mUI.Free, while mUI.gameObject is still usable.
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.SoldierInfo);
		Self.mUI.Free();
		Self = null;
	}

	private global::System.Collections.IEnumerator SoldierInfoFinishData(global::UnityEngine.Object[] iBundle)
	{
		yield return true;
		mObj = iBundle.Build("SoldierInfo","SoldierInfo");
		mObj.transform.Translate(2000f,0f,0f);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(mObj));
		mUI = mObj.AddComponent<MSoldierInfoUI>();
		MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
		mUI.LocalScale(global::UnityEngine.Vector3.one);
		// Hidden and shown positions differ only by 1000 on x, so the panel can be moved off to
		// the side.
		mUI.mOrinPos = new global::UnityEngine.Vector3(0f,0f,-168.7473f);
		mUI.HidePos = new global::UnityEngine.Vector3(1000f,0f,-168.7473f);
		mUI.Init();
		// The panel starts inactive and becomes visible only through Visible(true).
		mObj.SetActive(false);
		mUI.gameObject.transform.localPosition = new global::UnityEngine.Vector3(0f,0f,-168.7473f);
	}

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
