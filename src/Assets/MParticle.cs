/*
 * Weather particle switcher. TParticleMgr creates this component, then the asset loader runs
 * Finish, which builds a hidden holder whose TParticle lists the effect prefabs. SetParticle
 * replaces the single live effect with a fresh copy placed under a camera. While bOpenGUI is on
 * and quality level 1 is active, OnGUI draws buttons that cycle or reset the index through
 * TextSetParticle, which picks the camera for the current scene.
 */
using UnityEngine;
using System.Collections;

public class MParticle : MonoBehaviour {

	GameObject mParticle=null;
	GameObject mParticleObj=null;
	public bool bOpenGUI = false;
	/// <summary>
	/// Index shown and stepped by the GUI; it starts at 0.
	/// </summary>
	eWeatherParticle mWPIndex = 0;
	
	void Update()
	{
	
	}
	void OnGUI()
	{
		// Drawn only at quality level index 1 and after TParticleMgr.SwitchGUI has turned bOpenGUI
		// on.
		if(QualitySettings.GetQualityLevel()==1 && bOpenGUI)
		{
			if(GUI.Button (new Rect(100,240,120,30),"Weather"))
			{
				mWPIndex = mWPIndex + 1;
				// Each press adds one; once the value reaches 17 it is set back to WP_Null, so
				// only values below 17 are passed on.
				if ( (int)mWPIndex >= 17 )
				{
					mWPIndex = eWeatherParticle.WP_Null;
				}
				TextSetParticle(mWPIndex);
			}
			if(GUI.Button (new Rect(230,240,50,30),"Reset"))
			{
				mWPIndex = eWeatherParticle.WP_Null;
				TextSetParticle(mWPIndex);
			}
			
			string aString="目前粒子:";
			string aString2 = "  編號:";
			if(mParticle!=null)aString+=mParticle.name;
			switch(mWPIndex)
			{
			case eWeatherParticle.WP_Null:
				aString+="無";
				break;
			case eWeatherParticle.WP_Leaf_Green:
				aString+="(落葉)";
				break;
			case eWeatherParticle.WP_Cloudy:
				aString+="(霧)";
				break;
			case eWeatherParticle.WP_Rain:
				aString+="(下雨)";
				break;
			case eWeatherParticle.WP_Snow:
				aString+="(下雪)";
				break;
			case eWeatherParticle.WP_Storm:
				aString+="(沙塵)";
				break;
			case eWeatherParticle.WP_Leaf_Trash:
				aString+="(枯葉)";
				break;
			case eWeatherParticle.WP_Sakura:
				aString+="(櫻花)";
				break;
			case eWeatherParticle.WP_BigRain:
				aString+="(大雨)";
				break;
			case eWeatherParticle.WP_Clover:
				aString+="(四葉草)";
				break;
			case eWeatherParticle.WP_Firefly:
				aString+="(螢火)";
				break;
			case eWeatherParticle.WP_FireWork:
				aString+="(煙火)";
				break;
			case eWeatherParticle.WP_Flower:
				aString+="(花瓣)";
				break;
			case eWeatherParticle.WP_GhostFire:
				aString+="(鬼火)";
				break;
			case eWeatherParticle.WP_Lightning1:
				aString+="(小閃電)";
				break;
			case eWeatherParticle.WP_Lightning2:
				aString+="(大閃電)";
				break;
			case eWeatherParticle.WP_Maple:
				aString+="(楓葉)";
				break;
			}
			// The byte cast prints the index as a number after the label, for example 3 rather
			// than a name.
			GUI.Label (new Rect(100,270,250,20),aString+aString2+(byte)mWPIndex);
		}
	}
	public void Free()
	{
		Destroy(gameObject);
		Destroy(mParticle);
		Destroy(mParticleObj);
	}
	
	public IEnumerator Finish(Object[] iBundle)
	{
		yield return true;
		// Must complete before SetParticle, which reads TParticle from this holder; it is kept
		// inactive so only copies made from its list appear.
		mParticleObj = iBundle.Build("WeatherParticle","WeatherParticle");
		this.AddChild(mParticleObj);
		mParticleObj.SetActive(false);
	}
	
	public void SetParticle(eWeatherParticle iPIndex,Camera iParentCamera, Vector3 iPos)
	{
		// Only one effect lives at a time; the old copy is destroyed at once so it never overlaps
		// the new one.
		if(mParticle != null)
		{
			DestroyImmediate(mParticle);
			mParticle = null;
		}			
		// WP_Null only clears the current effect.
		if(iPIndex==eWeatherParticle.WP_Null) return;

		TParticle aData = mParticleObj.GetComponent<TParticle>();
		
		// The list starts at value 1: value 1 uses ParticleAy[0], value 5 uses ParticleAy[4].
		mParticle = Instantiate(aData.ParticleAy[(int)iPIndex-1].mParticle) as GameObject;
		
		if(Application.isEditor)
		{
			ParticleRenderer[] aPAy = mParticle.GetComponentsInChildren<ParticleRenderer>(true);
			foreach (ParticleRenderer aItem in aPAy)
			{
				foreach (Material aItem2 in aItem.materials)
				{
					// Editor only: shaders whose name contains "custom" in any case, or
					// "echoLogin" exactly, are swapped for what Shader.Find returns for the same
					// name.
					if (aItem2.shader.name.ToLower().Contains("custom") || aItem2.shader.name.Contains("echoLogin"))
						aItem2.shader = Shader.Find(aItem2.shader.name);
				}
			}
		}
		
		iParentCamera.gameObject.AddChild(mParticle);
		// localPosition is relative to the parent that AddChild gave it.
		mParticle.transform.localPosition = iPos;
        var Particles = mParticle.GetComponentsInChildren<ParticleSystem>();
        if (Particles != null)
        {
            foreach (ParticleSystem Particle in Particles)
            {
                Particle.Play();
            }
        }
	}
	
	public void TextSetParticle(eWeatherParticle aWPIndex)
	{
		Camera aCamera = new Camera();
		// The game scene and any non-castle lobby state both use the 3D game camera; only the
		// castle map uses the active cutscene's camera.
		if(MMapChanSys.Self.mScene == EScene.Game)
		{
			aCamera = MGameSys.Self.mCamera3D;
		}
		else if(MLobbyMap.sNowMapState == eMap.Castle)
		{
			aCamera = TCutsceneMgr.Self.mCutsceneUI.mActiveCRObj.gameObject.GetComponent<Camera>("Camera");
		}
		else
		{
			aCamera = MGameSys.Self.mCamera3D;
		}
		
		// (0,0,2) places the effect two units along the camera's local z axis.
		SetParticle(aWPIndex,aCamera,new Vector3(0,0,2));
	}
}
