/*
 * Holds the game's global constants and switches, and picks per-build settings from tables indexed
 * by the integer value of DefineCenter.sDefineKind. Other code reads the plain static fields
 * directly: version, paths, language, item and energy limits, unlock levels and battle grade
 * tables. The URL properties first ask TDefineParmMgr for runtime data and fall back to the
 * compiled arrays here; the other properties read an array or switch on the build kind. Every
 * per-kind lookup uses the same index, so the rows of each per-kind array must stay in the enum's
 * order. A kind whose integer value is past an array's end throws IndexOutOfRangeException.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

using UnityEngine;

/**
 * @brief 系統常數
 * @date 2012/06/18
 */

public class CSystem
{
    /// <summary>
    /// A const is copied into calling code at compile time, while the static fields below are
    /// ordinary variables that can be changed at runtime.
    /// </summary>
    public const string Title = "TW";

    public static string Ver = "0.0.8";                         //遊戲版號(格式： A.B.CDD, 例 1.0.0114, 1.0.1201)
    
    public const string MusicBaseFileName = "Audio_";  //音樂基礎檔名
    public const string AudioPath = "Audio";            //音樂路徑

    public static string SaveLoadPath = "LorleTix/PuzzleData";  //儲存資料基礎路徑

    /// <summary>
    /// Only GAssetDLoadCountry reads this field; cLanguage ignores it and derives a language from
    /// the build kind instead.
    /// </summary>
    public static string Language = "TW";                           //語言別，預設為中文
    public static string[] CountryAy = new string[]{"EN","TW","SC","JP","KR","HK"}; //語言表
    
    public static string TargetFrameRate = "30";                    //Fame設定值(與檔名必須為相同字串 例 : "30")
    
    public static bool sStandaloneFlag = false;                     //獨立程式版本
    public static bool sCreatPlayerFlag = false;                    //是否要列出勾選時產生玩家
    public static bool sDebugFlag = false;                          //Debug旗標(按鈕或其它選項在Debug下顯示)

    public static bool sNewPlayerFlag = true;                       //新玩家旗標，目前用以判斷是否有酒館旋律配樂

    /// <summary>
    /// These two values form a pair: the drag interval, 0.005, is one tenth of the original
    /// interval, 0.05.
    /// </summary>
    public static float DragFixedUpdateTime = 0.005f;
    public static float OrigFixedUpdateTime = 0.05f;
    
    /// <summary>
    /// Stored in a byte, so this limit can never go above 255.
    /// </summary>
    public static byte sItemLimit = 220;                            //所持道具賣出限制(120%)
    public static byte sItemBuyLimit = 160;                         //所持道具買入限制(80%)

    /// <summary>
    /// Declared ushort because 300 is past a byte's maximum of 255; the matching buy limit, 240,
    /// still fits in a byte.
    /// </summary>
    public static ushort sEItemLimit = 300;                         //所持道具賣出限制(120%)
    public static byte sEItemBuyLimit = 240;                        //所持道具買入限制(80%)

    /// <summary>
    /// Also a byte, so the energy cap cannot exceed 255.
    /// </summary>
    public static byte sEnergyLimit = 240;                          //能量

    /// <summary>
    /// Ascending lower bounds that pair index by index with sEvaluateAy, and both arrays hold 19
    /// entries. A new grade therefore needs a bound and a label inserted at the same position.
    /// Example: a score of 2600 is at least 2500 (index 3) but below 3000, so it takes label index
    /// 3, "E+". The last value, 99999999, is the floor for the top grade.
    /// </summary>
    public static int[] sFightRangeAy = new int[]{1000,1500,2000,2500,3000,3500,4000,4500,5000,6000,8000,10000,15000,20000,30000,50000,70000,100000,99999999}; //戰鬥評分區間(值為下限值)
    /// <summary>
    /// Each label is wrapped by Extension.ToHtmlColor when the class initialises, so entries
    /// already hold colour markup rather than bare text. The ten grades from F to B+ share one
    /// colour, and the nine from A to XXX share another.
    /// </summary>
    public static string[] sEvaluateAy = new string[]{Extension.ToHtmlColor("F","#99CC33") , Extension.ToHtmlColor("F+","#99CC33") , Extension.ToHtmlColor("E","#99CC33") , Extension.ToHtmlColor("E+","#99CC33") , Extension.ToHtmlColor("D","#99CC33") , Extension.ToHtmlColor("D+","#99CC33") , Extension.ToHtmlColor("C","#99CC33") , Extension.ToHtmlColor("C+","#99CC33") , Extension.ToHtmlColor("B","#99CC33") , Extension.ToHtmlColor("B+","#99CC33"), 
                                                      Extension.ToHtmlColor("A","#FF0000") , Extension.ToHtmlColor("AA","#FF0000") , Extension.ToHtmlColor("AAA","#FF0000") , Extension.ToHtmlColor("S","#FF0000") , Extension.ToHtmlColor("SS","#FF0000") , Extension.ToHtmlColor("SSS","#FF0000")  , Extension.ToHtmlColor("X","#FF0000"), Extension.ToHtmlColor("XX","#FF0000") , Extension.ToHtmlColor("XXX","#FF0000")}; //戰鬥評價顯示文字

    /// <summary>
    /// The player level that unlocks the castle. The PVP unlock on the next line comes five levels
    /// later.
    /// </summary>
    public static int sLimitCastleLV = 10;                                          //解鎖城堡的等級
    public static int sLimitPVPLV = 15;                                             //解鎖PVP的等級

    public static int sEntertainCodeMax = 20;                                       //娛樂場各有幾種種類可以遊玩

    public static uint sConstCode = 9340372;                              //建構代號:模擬遊戲世界代號

    // 根目錄路徑
    public static string[][] LoadResourcesPathAy = new string[][] {
            // 3.5 Inch
            new string[] {  "iphone_960x640/Other/",
                            "iphone_960x640/Language/En/",
                            "iphone_960x640/Language/Tw/",
                            "iphone_960x640/Language/Sc/",
                            "iphone_960x640/Language/Jp/",
                            "iphone_960x640/Language/Kr/"},

            // IPAD
            new string[] {  "ipad_1024x768/Other/",
                            "ipad_1024x768/Language/En/",
                            "ipad_1024x768/Language/Tw/",
                            "ipad_1024x768/Language/Sc/",
                            "ipad_1024x768/Language/Jp/",
                            "ipad_1024x768/Language/Kr/"}
    };

    #region Tapjoy
    //Tapjoy開發者平台使用的參數
    static string[] TapjoyAppIDAy = new string[] {  "YOUR_TAPJOY_IOS_APP_ID",
                                                    "YOUR_TAPJOY_IOS_APP_ID",
                                                    "YOUR_TAPJOY_IOS_APP_ID",
                                                    "YOUR_TAPJOY_IOS_APP_ID",
                                                    "YOUR_TAPJOY_IOS_APP_ID",
                                                    "YOUR_TAPJOY_IOS_APP_ID",

                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",

                                                    "YOUR_TAPJOY_IOS_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID",
                                                    "YOUR_TAPJOY_ANDROID_APP_ID"
                                                    };
        
    /// <summary>
    /// Parallel to TapjoyAppIDAy: row n of both arrays belongs to the build kind whose integer
    /// value is n, and TapjoyAppKey reads this one.
    /// </summary>
    static string[] TapjoyAppKeyAy = new string[] { "YOUR_TAPJOY_IOS_APP_KEY",
                                                    "YOUR_TAPJOY_IOS_APP_KEY",
                                                    "YOUR_TAPJOY_IOS_APP_KEY",
                                                    "YOUR_TAPJOY_IOS_APP_KEY",
                                                    "YOUR_TAPJOY_IOS_APP_KEY",
                                                    "YOUR_TAPJOY_IOS_APP_KEY",

                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",

                                                    "YOUR_TAPJOY_IOS_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY",
                                                    "YOUR_TAPJOY_ANDROID_APP_KEY"
                                                    };
    #endregion
	
	#region 帳號驗證	
    /// <summary>
    /// Used by AcountSignUpURL only when TDefineParmMgr has no data. The iOS and Android grouping
    /// comments are for reading only; the row is chosen by the kind's integer value alone.
    /// </summary>
    static string[] AcountSignUpAy = new string[] {
                                                    // ios版
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.20/Account_SignUp.aspx",
                                                    "http://203.0.113.20/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",

                                                    // Android版
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.20/Account_SignUp.aspx",
                                                    "http://203.0.113.20/Account_SignUp.aspx",
                                                    "http://203.0.113.20/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",

                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx",
                                                    "http://203.0.113.10/Account_SignUp.aspx"
    };
    #endregion
	
    #region WebGift
    /// <summary>
    /// Fallback table for WebGiftURL, used only when TDefineParmMgr or its data array is missing.
    /// </summary>
    static string[] WebGiftUrlAy = new string[]
    {
        // ios版
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.20/get_giftList.aspx",
        "http://203.0.113.20/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",

        // Android版
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.20/get_giftList.aspx",
        "http://203.0.113.20/get_giftList.aspx",
        "http://203.0.113.20/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",
    
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx",
        "http://203.0.113.10/get_giftList.aspx"
    };
    #endregion
	
    #region MoneyServiceUrl
    /// <summary>
    /// Fallback table for WebServiceURL, even though the name refers to money; the runtime value
    /// comes from the Money field instead.
    /// </summary>
    static string[] MoneyUrlAy = new string[]
    {
        // ios 版
        "http://applemoney.example/appleaddpoint.aspx",
        "http://applemoney.example/appleaddpoint.aspx",
        "http://applemoney.example/appleaddpoint.aspx",
        "http://applemoney.example/appleaddpoint.aspx",
        "http://applemoney.example/appleaddpoint.aspx",
        "http://applemoney.example/appleaddpoint.aspx",
        // Android 版
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
    
        "http://applemoney.example/appleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx",
        "http://googlemoney.example/googleaddpoint.aspx"
    };
    #endregion

    #region ServerListUrl
    /// <summary>
    /// Fallback table for SeverListURL, used only when the runtime parameter data is absent.
    /// </summary>
    static string[] SeverListUrlAy = new string[]
    {
        // ios 版
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.20/Get_ServerList.aspx",
        "http://203.0.113.20/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",

        // Android版
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.20/Get_ServerList.aspx",
        "http://203.0.113.20/Get_ServerList.aspx",
        "http://203.0.113.20/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",
    
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx",
        "http://203.0.113.10/Get_ServerList.aspx"
    };
    #endregion

    #region Flurry
    //Flurry開發者平台使用的API，請不要隨便更動
    public static string[][] cFlurryAs = new string[][] {           new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },

                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }, // Android

                                                                    new string[] { "YOUR_FLURRY_IOS_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty },
                                                                    new string[] { "YOUR_FLURRY_ANDROID_API_KEY", string.Empty }
                                                                };
    #endregion

    #region Google Product ID
    //Google上下架產品ID
    public static string[][] productIdentifierAy = new string[][] {        new string[] {  "com.lorletix.puzzle.dm64","com.lorletix.puzzle.dm336","com.lorletix.puzzle.dm540","com.lorletix.puzzle.dm958","com.lorletix.puzzle.dm4000"  },
                                                                                    new string[] {  "com.980X.puzzle.dm64","com.980X.puzzle.dm336","com.980X.puzzle.dm540","com.980X.puzzle.dm958","com.980X.puzzle.dm4000"  },
                                                                                      
                                                                                    new string[] {  "com.980X.puzzleint.dm64","com.980X.puzzleint.dm336","com.980X.puzzleint.dm540","com.980X.puzzleint.dm958","com.980X.puzzleint.dm4000"  },
        
                                                                                    new string[] {  "com.lorletix.puzzle.dm64","com.lorletix.puzzle.dm336","com.lorletix.puzzle.dm540","com.lorletix.puzzle.dm958","com.lorletix.puzzle.dm4000"  },
        
                                                                                    new string[] {  "com.lorletix.puzzleint.dm64","com.lorletix.puzzleint.dm336","com.lorletix.puzzleint.dm540","com.lorletix.puzzleint.dm958","com.lorletix.puzzleint.dm4000"  },

                                                                                    new string[] {  "com.lorletix.puzzle.dm64","com.lorletix.puzzle.dm336","com.lorletix.puzzle.dm540","com.lorletix.puzzle.dm958","com.lorletix.puzzle.dm4000"  }, 

                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },
                                                                                
                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },  
                                                                               
                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },  

                                                                                    new string[] {  "android.x980.puzzle.dm64","android.x980.puzzle.dm336","android.x980.puzzle.dm540","android.x980.puzzle.dm958","android.x980.puzzle.dm4000"  },
                                                                                    
                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },
                                                                            
                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },

                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },

                                                                                    new string[] {  "com.980X.puzzle.dm64","com.980X.puzzle.dm336","com.980X.puzzle.dm540","com.980X.puzzle.dm958","com.980X.puzzle.dm4000"  },

                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  },   

                                                                                    new string[] {  "android.lorletix.puzzle.dm64","android.lorletix.puzzle.dm336","android.lorletix.puzzle.dm540","android.lorletix.puzzle.dm958","android.lorletix.puzzle.dm4000"  }
															                        };
    #endregion

    #region DownloadUrl
    /// <summary>
    /// Unlike the other URL tables, this one has no TDefineParmMgr override, so DownloadURL reads
    /// this array in every case.
    /// </summary>
    static string[] DownloadURLAy = new string[]
    {
        "http://192.168.38.10/OPWEB/get_FtpList.aspx",

        "http://203.0.113.30/tspuzzle/get_FtpList.aspx",
														              
        "http://203.0.113.30/tspuzzle/get_FtpList.aspx",	                  
														          	  
        "http://203.0.113.40/tspuzzle/get_FtpList.aspx",			  
														              
        "http://203.0.113.40/tspuzzle/get_FtpList.aspx",		  
														              
        "http://ftp.puzzle-cn.example/tspuzzle/get_FtpList.aspx",	          
														                  	
        "http://192.168.38.10/OPWEB/get_FtpList.aspx",

        "http://203.0.113.30/tspuzzle/get_FtpList.aspx",
        									                  
        "http://203.0.113.30/tspuzzle/get_FtpList.aspx",	                  
        									                  	
        "http://203.0.113.30/tspuzzle/get_FtpList.aspx",	                  
        										                  
        "http://203.0.113.40/tspuzzle/get_FtpList.aspx",	                  
        										                  
        "http://203.0.113.40/tspuzzle/get_FtpList.aspx",	                  
        											                  
        "http://ftp.puzzle-cn.example/tspuzzle/get_FtpList.aspx",	          
        							                  
        "http://192.168.36.249/get_FtpList.aspx",						 
        							                  
        "http://192.168.36.249/get_FtpList.aspx",						 
        							                  
        "http://203.0.113.40/tspuzzle/get_FtpList.aspx"			
    };
    /// <summary>
    /// 依渠道版本不同取得不同的網站
    /// </summary>
    public static string DownloadURL { get { return DownloadURLAy[(int)DefineCenter.sDefineKind]; } }
    #endregion

    #region Gallop
    /// <summary>
    /// Prefers the WebGift field of the runtime entry for the current kind. The compiled array is
    /// used only when the manager instance or its mDataAy is null, so once runtime data is loaded
    /// the array values are ignored.
    /// </summary>
    public static string WebGiftURL
    {
        get
        {
            // Both checks are needed: if the manager exists but its data array is still null,
            // indexing it would throw.
            if (TDefineParmMgr.Self != null && TDefineParmMgr.Self.mDataAy != null)
            {
                return TDefineParmMgr.Self.mDataAy[(int)DefineCenter.sDefineKind].WebGift;
            }
            else
            {
                return WebGiftUrlAy[(int)DefineCenter.sDefineKind];
            }
        }
    }
    /// <summary>
    /// Resolves the runtime Money field, or MoneyUrlAy when no runtime data exists, through the
    /// same two-step check as WebGiftURL.
    /// </summary>
    public static string WebServiceURL
    {
        get
        {
            if (TDefineParmMgr.Self != null && TDefineParmMgr.Self.mDataAy != null)
            {
                return TDefineParmMgr.Self.mDataAy[(int)DefineCenter.sDefineKind].Money;
            }
            else
            {
                return MoneyUrlAy[(int)DefineCenter.sDefineKind];
            }
        }
    }

    /// <summary>
    /// Same pattern again: the runtime SeverList field first, and the compiled SeverListUrlAy only
    /// when the manager or its data is missing.
    /// </summary>
    public static string SeverListURL
    {
        get
        {
            if (TDefineParmMgr.Self != null && TDefineParmMgr.Self.mDataAy != null)
            {
                return TDefineParmMgr.Self.mDataAy[(int)DefineCenter.sDefineKind].SeverList;
            }
            else
            {
                return SeverListUrlAy[(int)DefineCenter.sDefineKind];
            }
        }
    }
    /// <summary>
    /// Maps the Language field, not cLanguage, to an ECountry value.
    /// </summary>
    public static ECountry GAssetDLoadCountry 
    { 
        get
        {
            // Only "TW" and "SC" have their own case. Any other code falls through to the final
            // return, so Language = "JP" or "HK" also gives ECountry.TW.
            switch ( Language )
            {
                case "TW":    return ECountry.TW;
                case "SC":    return ECountry.SC;
            }
            return ECountry.TW;
        }
    } 
   
    /// <summary>
    /// Takes the AcountSign field of the runtime entry when present, otherwise the compiled
    /// AcountSignUpAy row for the same kind.
    /// </summary>
    public static string AcountSignUpURL
    {
        get
        {
            if (TDefineParmMgr.Self != null && TDefineParmMgr.Self.mDataAy != null)
            {
                return TDefineParmMgr.Self.mDataAy[(int)DefineCenter.sDefineKind].AcountSign;
            }
            else
            {
                return AcountSignUpAy[(int)DefineCenter.sDefineKind];
            }
        }
    }

    /// <summary>
    /// The Tapjoy values have no runtime override and always come from the compiled tables.
    /// </summary>
    public static string TapjoyAppID { get { return TapjoyAppIDAy[(int)DefineCenter.sDefineKind]; } }

    public static string TapjoyAppKey { get { return TapjoyAppKeyAy[(int)DefineCenter.sDefineKind]; } }

    /// <summary>
    /// Reads column 0 of the kind's two-element row; this property never reads column 1.
    /// </summary>
    public static string cFlurry_API_Key { get{ return cFlurryAs[(int)DefineCenter.sDefineKind][0]; } }

    /// <summary>
    /// Returns the array stored in productIdentifierAy itself, not a copy, so a caller that writes
    /// into it changes what later reads see.
    /// </summary>
    public static string[] productIdentifier { get { return productIdentifierAy[(int)DefineCenter.sDefineKind]; } }

    public static string cDeviceUniqueIdentifier
    {
        get
        {
            // Reads Unity's SystemInfo.deviceUniqueIdentifier on every access; nothing is cached
            // here.
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    // 取得程式使用語言
    public static string cLanguage
    {
        get
        {
            // The TW kinds and both Debug kinds give "TW", the HK kinds give "HK" and the two SC
            // kinds give "SC". Any kind not listed skips the switch and also gets "TW" from the
            // final return.
            switch (DefineCenter.sDefineKind)
            {
                case eDefineKind.Puzle_IOS_TW:
                case eDefineKind.Puzle_IOS_TWFinal:
                case eDefineKind.Puzle_Android_TWMyCard:
                case eDefineKind.Puzzle_Android_TWGooglePlay:
                case eDefineKind.Puzle_IOS_Debug:
                case eDefineKind.Puzle_Android_Debug:
                case eDefineKind.Puzle_Android_TWMyCardEast: return "TW";
                    
                case eDefineKind.Puzle_IOS_HK:
                case eDefineKind.Puzle_IOS_HKFinal:
                case eDefineKind.Puzle_Android_HKMyCard:
                case eDefineKind.Puzle_Android_HKMyCardFull:
                case eDefineKind.Puzle_Android_HKGoogle:
                                                            return "HK";                                            
                    
                case eDefineKind.Puzle_IOS_SC:
                case eDefineKind.Puzle_Android_SC:          return "SC";
            }

            return "TW";
        }
    }

    public static bool cUseGoogleIAB
    {
        get
        {
            // True only for the HK Google, TW Google Play and Android Debug kinds. Every other
            // kind, including all iOS kinds, gets false.
            switch (DefineCenter.sDefineKind)
            {
                case eDefineKind.Puzle_Android_HKGoogle:    
                case eDefineKind.Puzzle_Android_TWGooglePlay:
                case eDefineKind.Puzle_Android_Debug:
                    return true;
                default:
                    return false;
            }
        }
    }

    public static string AndroidIABKey
    {
        get
        {
            // Only Puzle_Android_HKGoogle has its own key. The TW Google Play and Debug cases
            // return the same string as the default, so any other kind also receives that key.
            switch (DefineCenter.sDefineKind)
            {
                case eDefineKind.Puzle_Android_HKGoogle:        return "YOUR_GOOGLE_PLAY_LICENSE_KEY_HK";
                case eDefineKind.Puzzle_Android_TWGooglePlay:
                case eDefineKind.Puzle_Android_Debug:       return "YOUR_GOOGLE_PLAY_LICENSE_KEY";
                default:                                    return "YOUR_GOOGLE_PLAY_LICENSE_KEY";
            }
        }
    }

    public static eStoreVersion AndroidCash
    {
        get
        {
            // Groups the Android kinds by payment route; for example, Puzle_Android_HKMyCardFull
            // gives AndroidHK. iOS kinds and any kind not listed return AndroidNone.
            switch (DefineCenter.sDefineKind)
            {
                case eDefineKind.Puzle_Android_Debug:
                    return eStoreVersion.AndroidDebug;

                case eDefineKind.Puzle_Android_HKGoogle:
                case eDefineKind.Puzzle_Android_TWGooglePlay:
                    return eStoreVersion.AndroidGoogle;

                case eDefineKind.Puzle_Android_TWMyCard:
                case eDefineKind.Puzle_Android_TWMyCardEast:
                    return eStoreVersion.AndroidTW;

                case eDefineKind.Puzle_Android_HKMyCard:
                case eDefineKind.Puzle_Android_HKMyCardFull:
                    return eStoreVersion.AndroidHK;
                default:
                    return eStoreVersion.AndroidNone;
            }
        }
    }

    public static bool IsMyCard
    {
        get
        {
            // Puzle_Android_Debug appears here too, while cUseGoogleIAB also returns true for it,
            // so the debug kind answers yes to both payment checks.
            switch (DefineCenter.sDefineKind)
            {
                case eDefineKind.Puzle_Android_HKMyCard:
                case eDefineKind.Puzle_Android_HKMyCardFull:
                case eDefineKind.Puzle_Android_TWMyCard:
                case eDefineKind.Puzle_Android_Debug:
                case eDefineKind.Puzle_Android_TWMyCardEast:
                    return true;

                default:
                    return false;
            }
        }
    }
    #endregion
}
