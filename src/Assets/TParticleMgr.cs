/*
 * On its first Init, this singleton creates a ParticleMgr object carrying MParticle, then waits
 * while the WParticle bundle loads and MParticle.Finish builds its holder. Free releases that
 * object and clears the singleton, and SwitchGUI toggles its on-screen panel.
 */
using UnityEngine;
using System.Collections;

public class TParticleMgr 
{
	public static TParticleMgr Self;
	public MParticle mParticleUI = null;
	
	public static IEnumerator Init()
	{
		yield return true;
		if(Self != null) yield break;
		Self = new TParticleMgr();
		
		Self.mParticleUI = new GameObject("ParticleMgr").AddComponent<MParticle>();
		
		yield return MGameSys.Self.StartCoroutine(GAssetDLoad.LoadAsset(CBundle.WParticle,Self.mParticleUI.Finish));
	}
	
	public static IEnumerator Free()
	{
		if(Self == null) yield break;
		yield return true;
		if(Self.mParticleUI!=null)
		{
			Self.mParticleUI.Free();
		}
		Self = null;
	}

	public bool GetParticleUI()
	{
		if(mParticleUI == null)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	public void SwitchGUI()
	{
		Self.mParticleUI.bOpenGUI = !Self.mParticleUI.bOpenGUI;
	}
}
