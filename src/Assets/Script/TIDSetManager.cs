/*
 * Follows the same lifecycle for the IDSet UI: Init sets the Self singleton and loads the IDSet
 * bundle, FinishData builds and attaches an inactive MIDSetUI, and Free releases it and clears
 * Self.
 */
using UnityEngine;
using System.Collections;

public class TIDSetManager
{
	public static TIDSetManager	Self = null;
	public MIDSetUI mUI;
	
	
	public TIDSetManager()
	{
	}
	
	public static IEnumerator Init()
	{
		yield return true;
		
		if(Self != null)
			yield break;
		
		Self = new TIDSetManager();
		yield return MGameSys.Self.StartCoroutine( GAssetDLoad.LoadAsset(CBundle.IDSet, Self.FinishData));
		
	}
	
	public static IEnumerator Free()
	{
		// Free with no loaded instance does nothing, so it can be called more than once.
		if(Self == null)
			yield break;
		
		yield return true;
		Self.mUI.RemoveParent();
		GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
		GAssetDLoad.FreeBundle(CBundle.IDSet);
		Self.mUI.Free();
		Self = null;
	
	} 
	
	private IEnumerator FinishData(Object[] iBundle)
	{
		yield return true;
		
		GameObject aMainObj = Extension.Build(iBundle, "IDSet", "IDSet");
		mUI = aMainObj.AddComponent<MIDSetUI>();
		mUI.transform.Translate(1000,0,0);
		yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta( aMainObj ));
		mUI.transform.Translate(-1000,0,0);
		mUI.gameObject.SetActive(false);
		MGameSys.Self.Anchor2D.AddChild( mUI.gameObject);
		mUI.LocalScale(Vector3.one);
		// The shown and hidden positions differ only in x, 41 against 683.
		mUI.mOrinPos = new Vector3(41,92,-318);
		mUI.HidePos = new Vector3(683,92,-318);
		mUI.Init();
	}
}
