/*
 * A singleton that owns the player's music, sound-effect and quality settings. It loads them from
 * Config.xml, writing defaults on first run, applies them to MMusic and QualitySettings, and saves
 * them back. It also builds or frees the MSettingUI panel from its asset bundle. Because the
 * constructor loads and applies at once, MMusic.Self and MGameSys.Self must exist before Init
 * runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class TSettingManager
{
    public static TSettingManager Self;
    public MSettingUI mUI;

    /// <summary>
    /// Read and written through the accessors below. MSettingUI passes confirmed values here before
    /// it calls SaveSetting and ApplySetting.
    /// </summary>
    private sConfigSetting mSettings;
	
	public TSettingManager()
	{
        LoadSetting();
        ApplySetting();
	}

    public static IEnumerator Init()
    {
        // The manager is created once; later calls keep the existing instance.
        if (Self != null)
            yield break;

        Self = new TSettingManager();
    }
    public static IEnumerator InitUI()
    {
        if (Self == null)
        {
            yield return MGameSys.DoStartCoroutine(TSettingManager.Init());
        }
        // The panel is built only once; SettingFinishData assigns mUI when the bundle has finished
        // loading.
        if (Self.mUI == null)
        {
            yield return MGameSys.DoStartCoroutine(GAssetDLoad.LoadAsset(CBundle.Setting, Self.SettingFinishData));
        }
    }


    public static IEnumerator Free()
    {
        if (Self == null)
            yield break;

        // Atlases are released while the panel object still exists. The panel is destroyed last,
        // and then Self is cleared so the next Init builds a fresh manager.
        if (Self.mUI != null)
        {
            Self.mUI.RemoveParent();
            GAltasManger.FreeAltasBundle(Self.mUI.gameObject);
        }
        GAssetDLoad.FreeBundle(CBundle.Setting);
            
        if (Self.mUI != null)
            Self.mUI.Free();
        Self = null;
    }

    public void ApplySetting()
    {
        //音乐
        if (mSettings.mIsMusicOn )
        {
            // Music is started or stopped only when MMusic's flag differs, so applying an
            // unchanged music setting does not call PlayBack again.
            if (MMusic.Self.mPlayMusic != mSettings.mIsMusicOn)
            {
                MMusic.Self.mPlayMusic = mSettings.mIsMusicOn;
                MMusic.Self.PlayBack();
            }
        }
        else
        {
            if (MMusic.Self.mPlayMusic != mSettings.mIsMusicOn)
            {
                MMusic.Self.mPlayMusic = mSettings.mIsMusicOn;
                MMusic.Self.StopBack();
            }
        }
        //音效
        MMusic.Self.mPlayEffect = mSettings.mIsSeOn;
        // The effects flag is always copied; turning effects off also stops any effect that is
        // playing.
        if (!mSettings.mIsSeOn)
        {
            MMusic.Self.StopEff();
        }
        //画质
        if (mSettings.mIsQualityHigh)
        {
            //非默认高画质的平台都自动降为low画质。
            if (MGameSys.Self.IsDefaultQualityHigh)
                QualitySettings.SetQualityLevel(1);
            else
                QualitySettings.SetQualityLevel(0);
        }
        else
        {
            // Quality level index 1 is chosen only when the stored setting is high and the
            // platform default is high. Every other combination, including high on a non-default
            // platform, ends at index 0.
            QualitySettings.SetQualityLevel(0);
        }
        
    }

    #region Config存档
    /// <summary>
    /// 从Config.xml读取配置文件
    /// </summary>
    public  void LoadSetting()
    {
        sConfigSetting iSetting = XmlSaveLoad<sConfigSetting>.LoadXml(EXMLKind.Client, "Config.xml");
        mSettings = iSetting;
        // mIsConfig false marks a file that was never configured. Defaults are filled in and
        // written at once, with quality following the platform default.
        if (!mSettings.mIsConfig)
        {
            mSettings.mIsConfig = true;
            mSettings.mIsMusicOn = true;
            mSettings.mIsSeOn = true;
            mSettings.mIsQualityHigh = MGameSys.Self.IsDefaultQualityHigh;
            SaveSetting();
        }
        
    }
    /// <summary>
    /// 保存config的设置
    /// </summary>
    public  void SaveSetting()
    {
        XmlSaveLoad<sConfigSetting>.SaveXML(EXMLKind.Client, "Config.xml", mSettings);
    }
    #endregion

    #region 对外接口
    public bool isMusicOn()
    {
        return mSettings.mIsMusicOn;
    }
    public bool isSoundEffectOn()
    {
        return mSettings.mIsSeOn;
    }
    public bool isHighQuality()
    {
        return mSettings.mIsQualityHigh;
    }

    public void SetMusic(bool iBool)
    {
        mSettings.mIsMusicOn = iBool;
    }
    public void SetSoundEffect(bool iBool)
    {
        mSettings.mIsSeOn = iBool;
    }
    public void SetHighQuality(bool iBool)
    {
        mSettings.mIsQualityHigh = iBool;
    }
    public sConfigSetting GetSettings()
    {
        return mSettings;
    }
    #endregion


    private IEnumerator SettingFinishData(UnityEngine.Object[] iBundle)
    {
        // Waits one frame before building the panel from the loaded bundle.
        yield return true;

        GameObject aObj = Extension.Build(iBundle,"Setting","Setting");
        mUI = aObj.AddComponent<MSettingUI>();
        // The panel starts 1000 units along x, the same offset later stored as HidePos. It stays
        // active while its atlases are plugged back.
        aObj.transform.Translate(1000, 0, 0);
        aObj.SetActive(true);
        yield return MGameSys.Self.StartCoroutine(GAltasManger.PlugBackAlta(aObj));

        MGameSys.Self.Anchor2D.AddChild(mUI.gameObject);
        mUI.LocalScale(Vector3.one);
        mUI.mOrinPos = new Vector3(0f, 0f, -100);
        mUI.HidePos = new Vector3(1000, 0f, -100);
        // Init runs after the object is parented and its positions are set. The object is then
        // deactivated so it stays hidden until ToSetting calls Show.
        mUI.Init();
        aObj.SetActive(false);
    }   
	
}
