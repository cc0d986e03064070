/// <summary>
/// 執行平台: 此版為Android
/// </summary>
public static class MPlatformDefine
{
	public static ePlatform mPlatform = ePlatform.Android;
}
