/*
 * Picks the device layout mode at startup and maps it to the asset base type GAssetDLoad uses. A
 * mode forced by the user is persisted in two GGameMark flags: one says a choice exists, the other
 * holds which kind. Without a forced mode, the screen size decides. Setting SelfSetMode only
 * writes mSaveMode and the flags, so Mode changes only on the next Init.
 */
using UnityEngine;
using System.Xml.Serialization;

//■■■■■■硬體系統開始■■■■■■//
//類別：硬體模式
public static class GMachineSys
{
    private static eMachineMode mSaveMode;
    private static eMachineMode mNowMode;

    //初始化
    public static void Init()
    {
        mNowMode = cFindMode;
        if (mNowMode == eMachineMode.Tablet)
        {
            GAssetDLoad.AssetBaseType = EAssetBaseType.Pad;
        }
        else
        {
            GAssetDLoad.AssetBaseType = EAssetBaseType.Phone;
        }
    }

    //現在模式
    public static eMachineMode Mode
    {
        get { return mNowMode; }
    }

    //設定強制模式
    public static eMachineMode SelfSetMode
    {
        get { return mSaveMode; }
        set
        {
            mSaveMode = value;

            GGameMark.Set(EGameMark.SelfSetMode, true, true);
            switch (value)
            {
                case eMachineMode.Tablet:
                    GGameMark.Set(EGameMark.SelfModeKind, false, true);
                    break;
                case eMachineMode.Phone:
                    GGameMark.Set(EGameMark.SelfModeKind, true, true);
                    break;
            }
        }
    }

    //用各種剩下的條件尋找合適的模式
    private static eMachineMode cFindMode
    {
        get
        {
            if (GGameMark.Get(EGameMark.SelfSetMode))
            {
                return GGameMark.Get(EGameMark.SelfModeKind) ? eMachineMode.Phone : eMachineMode.Tablet;
            }
            else
            {
                // A ViewSize of 7.3 or less gives Phone; for example, 8.0 gives Tablet.
                return GSystem.ViewSize > 7.3 ? eMachineMode.Tablet : eMachineMode.Phone;
            }
        }
    }
}
