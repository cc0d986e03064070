/*
 * Keeps one loaded copy of the IDSelect UI: Init creates the Self singleton and loads the IDSelect
 * bundle, passing FinishData as the callback that builds, hides and parents the UI. Free undoes
 * this, detaching the UI and releasing its atlases and bundle before clearing Self.
 */
using UnityEngine;
using System.Collections;

public class TIDSelectManager
{
	public static TIDSelectManager	Self = null;
	public MIDSelectUI mUI;
	
	
	public TIDSelectManager()
	{
	}
	
	public static IEnumerator Init()
	{
		yield return true;
		
		// Once Self is set, later Init calls end here, so the bundle is loaded only once.
		if(Self != null)
			yield break;
		
		Self = new TIDSelectManager();
		yield return MGameSys.Self.StartCoroutine( GAssetDLoad.LoadAsset(CBundle.IDSelect, Self.FinishData));
	}
	
	public static IEnumerator Free()
	{
		if(Self == null)
			yield break;
		
		yield return true;
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.IDSelect);
		Self.mUI.Free();
		Self = null;
	
	} 
	
	private IEnumerator FinishData(Object[] iBundle)
	{
		yield return true;
		
		GameObject aMainObj = Extension.Build(iBundle, "IDSelect", "IDSelect");
		mUI = aMainObj.AddComponent<MIDSelectUI>();
		// The object is moved 1000 units along x while PlugBackAlta runs, then moved back.
		mUI.transform.Translate(1000,0,0);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta( aMainObj ));
		mUI.transform.Translate(-1000,0,0);
		mUI.gameObject.SetActive(false);
		MGameSys.Self.Anchor2D.AddChild( mUI.gameObject);
		mUI.LocalScale(Vector3.one);
		// Only z of the stored original position is overwritten; x and y keep their current
		// values.
		mUI.mOrinPos.z = -318.2741f;
		mUI.HidePos = new Vector3(683.6437f,0,-318.2741f);
		mUI.Init();
	}
}
