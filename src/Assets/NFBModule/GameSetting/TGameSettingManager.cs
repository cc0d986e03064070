/*
 * Holds the game option flags as a singleton. The constructor reads them from GameSet.xml and
 * writes defaults back when the stored bGameSet flag is false. InitUI creates Self through Init if
 * needed and loads the Setting bundle only while mUI is null, and SettingFinishData builds and
 * places the UI. Free releases the UI, its atlases and the bundle, then clears Self so a later
 * Init builds a new instance. The setters only change in-memory values, so SaveSetting must be
 * called to write them out.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TGameSettingManager
{
    public static TGameSettingManager Self                 = null;
    public MGameSettingUI             mUI                  = null;	
    private sGameSetting              mSettings;              //用于储存游戏内选项设定



    public TGameSettingManager()
    {
        LoadSetting();
        ApplySetting();
    }

	
	
    public static IEnumerator Init()
    {
        if ( Self != null )
        {
            yield break;
        }

        Self = new TGameSettingManager();
    }

    public static IEnumerator InitUI()
    {
        if ( Self == null )
        {
            yield return MGameSys.DoStartCoroutine(Init());
        }
        if(Self.mUI == null)
        {
            yield return MGameSys.DoStartCoroutine(GAssetDLoad.LoadAsset(CBundle.Setting, Self.SettingFinishData));
        }

    }

    public static IEnumerator Free()
    {
        if ( Self == null )
        {
            yield break;
        }

        // The UI is detached and its atlases freed before the bundle is released, and only then is
        // the UI object itself freed.
        if ( Self.mUI != null )
        {
            Self.mUI.RemoveParent();
            GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        }
        GAssetDLoad.FreeBundle(CBundle.Setting);
        if ( Self.mUI != null )
        {
            Self.mUI.Free();
        }
        Self = null;
    }

    public void ApplySetting()
    {
    }

    public void LoadSetting()
    {
        mSettings = XmlSaveLoad<sGameSetting>.LoadXml(EXMLKind.EXMLKind_Config, "GameSet.xml", 0);
        // bGameSet marks that defaults were written. While it is false, both view options are
        // turned on and saved at once.
        if (!mSettings.bGameSet)
        {
            mSettings.bGameSet = true;
            mSettings.bViewOtherPlayer  = true;
            mSettings.bViewPVPFight     = true;
            SaveSetting();
        }
    }

    public void SaveSetting()
    {
        XmlSaveLoad<sGameSetting>.SaveXML(EXMLKind.EXMLKind_Config, "GameSet.xml", mSettings, 0);
    }

    public bool isOtherPlayer()
    {
        return mSettings.bViewOtherPlayer;
    }

    public bool isViewPVP()
    {
        return mSettings.bViewPVPFight;
    }

    public void SetOtherPlayer(bool iBool)
    {
        mSettings.bViewOtherPlayer = iBool;
    }

    public void SetViewPVP(bool iBool)
    {
        mSettings.bViewPVPFight = iBool;
    }

    public sGameSetting GetSettings()
    {
        return mSettings;
    }


    private IEnumerator SettingFinishData(UnityEngine.Object []iBundle)
    {
        yield return true;
        GameObject aObj = Extension.Build(iBundle, "Setting", "Setting"); 
        mUI = aObj.AddComponent<MGameSettingUI>();
        // The built object is moved by 1000 on x, matching HidePos. It stays active while atlases
        // are plugged back and Init runs, and is deactivated afterwards.
        aObj.transform.Translate(1000,0,0);
        aObj.SetActive(true);

        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));
        
        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = new Vector3(0,0,-100);
        mUI.HidePos  = new Vector3(1000,0,-100);

        mUI.Init();
        aObj.SetActive(false);
        aObj.name = "GameSetting";


    }

}
