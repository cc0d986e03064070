/*
 * Shared enums, delegates and plain data structs used across the game: save-state records
 * (TBaseType with its nested TKeepData, item, team and friend arrays), rows read from data tables
 * (the TFile...C types), packet and command-queue shapes, mission and event scripts, payment card
 * tables, and callback signatures. No type here has methods. Every struct is a value type, so
 * assigning one copies its fields, while arrays and Unity object references inside stay shared
 * between the copies. Array fields are null in a default-constructed struct and must be allocated
 * before they are indexed.
 */
using UnityEngine;
using System.Collections;

// 角色自訂的戰鬥速度
public struct AllFightSpeed
{
	/// <summary>
	/// Kept as two separate bytes, so each index holds 0 to 255.
	/// </summary>
	public byte PvEFightSpeedIdx;			// 角色設定的戰鬥速度
	public byte PvPFightSpeedIdx;			// 角色設定的PVP戰鬥速度
}

// 聊天訊息資料，聊天框使用
public struct ChatObjData
{
	/// <summary>
	/// Holds references to scene objects and listeners; copying the struct copies only the
	/// references, so every copy drives the same chat row.
	/// </summary>
	public GameObject ChatObj;
	public UIEventListener PrivateChatEvent;
	public UIEventListener PrivateChatEventSys;
	public UIEventListener HandleFriendEvent;
	public TextMesh Speaker;				// 說話的玩家
	public TextMesh ChatStr;				// 話語
	public UISlicedSprite Background;		// 對話框背景
    /// <summary>
    /// bNull starts false in a default-constructed struct.
    /// </summary>
    public bool bNull;
	public uint ManID;
	public string PlayerName;
    public string Winner;
	public ushort ItemID;
	public eChatChannel Kind;
	public byte Mark;                       // 判斷是否為會戰的Log
}

public enum EAssetBaseType
{
	/// <summary>
	/// Pad is 0 and Phone is 1, so a default EAssetBaseType is Pad.
	/// </summary>
	Pad,
	Phone
}

//連線狀態
public enum EConnectStatus : byte
{
	/// <summary>
	/// Byte-backed: Disconnect is 0 and is what a fresh field holds, Connect is 1, Connecting is 2
	/// and SockError is 3.
	/// </summary>
	Disconnect,
	Connect,
	Connecting,
	SockError
}

// 支援國家別
public enum ECountry
{
	/// <summary>
	/// Values run EN=0, TW=1, SC=2, JP=3, KR=4, HK=5; inserting a name mid-list would renumber any
	/// stored integers.
	/// </summary>
	EN,
	TW,
	SC,
	JP,
	KR,
	HK
}

public enum EExtLanguage : byte
{
	/// <summary>
	/// Byte-backed: ASCII is 0 and UTF8 is 1.
	/// </summary>
	ASCII,
	UTF8
}

public enum EGameMark
{
	/// <summary>
	/// Plain int values 0 to 7 in declared order; FirstCutScene is 7.
	/// </summary>
	FirstOpenGameDo,
	FirstLocalLogin,
	SecondLocalLogin,
	FirstNormalLogin,
	ShowEvaluate,
	SelfSetMode,
	SelfModeKind,
	FirstCutScene
}

//遊戲狀態
public enum EScene
{
	/// <summary>
	/// Ordered 0 to 6, with each To state placed just before the state of the same name: Zero 0,
	/// ToLogin 1, Login 2, ToLobby 3, Lobby 4, ToGame 5, Game 6.
	/// </summary>
	Zero,
	ToLogin,
	Login,
	ToLobby,
	Lobby,
	ToGame,
	Game
}

//事件模式
public enum ETimeEvtMode : byte
{
	/// <summary>
	/// Byte-backed, No=0 through Count=3.
	/// </summary>
	No,
	One,
	Loop,
	Count
}

public enum EXMLKind : byte
{
	/// <summary>
	/// Temporary is 0 and Persistent is 1. Client, Local and EXMLKind_Config are aliases with that
	/// same value 1, so they compare equal to Persistent and cannot be separate case labels in one
	/// switch, and ToString on 1 may return any of the four names.
	/// </summary>
	Temporary,
	Persistent,
	Resource,
	Client = Persistent,
	Local = Persistent,
	EXMLKind_Config = Persistent
}

// 計算Point列舉(依計算順序) 2014/5/30
public enum PointKind
{
	Dragon = 0,  // 快打卡Vip-X 快打卡Vip-W 1012卡 4實3斷架構
	MyCard = 1,  // 天堂卡 1012卡 3實4斷架構
	NineEight = 2, // 快打卡 1012卡 2實5斷架構
}

//資料交換用
public struct PuzzlePetMoveData
{
	/// <summary>
	/// Both are bytes, so source and destination indexes range 0 to 255.
	/// </summary>
	public byte mDest;
	public byte mSour;
}

// 角色狀態圖標
public enum StatusIcon
{
  /// <summary>
  /// None is 0, the default for an unset field; the other icons run from Training at 1 to Chat at
  /// 9.
  /// </summary>
  None,           //無狀態圖標
	Training,       // 聊天室圖標
	Forging,        // 打造圖標
	PvE,            // PVE戰鬥中圖標
  SiegePvE,       // 攻城戰圖標
	Kacha,          // 通天卡撒拉圖標
	PVP,            // PVP戰鬥中圖標
	LimitAct,       // 行動限制(進入戰鬥時有CD)
	FamousGeneral,  // 武將挑戰圖標
	Chat,		    // 聊天室圖標(密語等)
}

public struct TArtMonsterPicData
{
	/// <summary>
	/// Both strings stay null until assigned.
	/// </summary>
	public string SoldierBody;
	public string SoldierPic;
}

// 儲存好友的基本資訊
public struct TAskFriendBaseData
{
	/// <summary>
	/// Unlike the uint ManID in TBaseFriendDataType and TBaseType, this one is an int, so moving
	/// ids between them needs an explicit cast.
	/// </summary>
	public int ManID;
	public WideChar16 Name;
	public ushort LV;
	public ushort MID;
	public byte MLV;
	public TDateTime LastT;
}

//遊戲音效
public struct TAudioDataType
{
	/// <summary>
	/// Pairs a lookup name with a clip; Audio stays null until a clip is assigned.
	/// </summary>
	public string Name;
	public AudioClip Audio;
}

// 儲存好友的ID和下線時間
public struct TBaseFriendDataType
{
	/// <summary>
	/// Only the id and a last time are kept; TBaseType.FriendAy holds an array of these.
	/// </summary>
	public uint ManID;
	public TDateTime LastUT;
}

[System.Serializable]
public struct TBaseType
{
	/// <summary>
	/// TKeepData is a value type, so it is stored inline and copied whenever TBaseType is copied.
	/// </summary>
	public TKeepData KeepData;			// 紀錄角色不做存檔傳輸，但需要紀錄的資料
	public uint ManID;
	public WideChar16 Name;            // 名稱
	/// <summary>
	/// Like every array field in this struct, it is null in a default TBaseType.
	/// </summary>
	public byte[] GameMark;            // 遊戲過程中的旗標
	public ushort Energy;              // 體力值
	/// <summary>
	/// MaxEnergy is a byte (at most 255) while Energy is a ushort, so the type of Energy alone does
	/// not keep it at or below the cap.
	/// </summary>
	public byte MaxEnergy;             // 體力上限值
	public TDateTime CheckEnergyTime;  // 檢查體力時間
	public byte BEC;                   // 體力花費品
	public ushort LeadPower;           // 統率力
	public ushort LV;                  // 主角等級
	public uint EXP;                   // 經驗值
	public uint FShip;                 // 友情點
	/// <summary>
	/// Money and SMoney are signed ints, so they can go negative, and adding past 2147483647 wraps
	/// to a negative value in unchecked arithmetic.
	/// </summary>
	public int Money;                  // 現金
	public int SMoney;                 // 仙陰值
	/// <summary>
	/// A byte: adding 1 to 255 wraps to 0 unless checked arithmetic is used.
	/// </summary>
	public byte GBrand;                // 功勳值
	public ushort Edicts;              // 詔書
	public uint Reputation;            // 聲望
	public byte[] UGEAy;               // UnlockGameExplain 已解鎖遊戲說明
	public ushort MaxBoxNum;           // 0 - 100 // 最大道具欄數量
	/// <summary>
	/// Items and equipment use different element types, TSaveItem here and TSaveEItem in EItemAy.
	/// </summary>
	public TSaveItem[] ItemAy;         // 道具欄物品
	public ushort MaxEBoxNum;          // 0 - 100 // 最大裝備欄數量
	public TSaveEItem[] EItemAy;       // 裝備欄物品
	public byte[] MtarialAy;           // 替代素材
	public byte FightTeamIDX;          // 戰鬥DBY主力隊伍
	public TTeamDataType2[] TeamDataAy; // 紀錄戰鬥隊伍編號
	public byte[] PvPTeam;			   // PvP Team列表
	public byte[] DBattleTeam;         // DBattle隊伍列表
	/// <summary>
	/// MaxFNum and NowFNum are bytes, so neither can express more than 255 friends.
	/// </summary>
	public byte MaxFNum;               // 最大好友數
	public byte NowFNum;               // 現有好友數
	public TBaseFriendDataType[] FriendAy; // 紀錄好友
	/// <summary>
	/// Unlike FriendAy, pending requests keep only uint ids, with no time.
	/// </summary>
	public uint[] ASKFAy;              // 紀錄要求成為好友的對象
	public byte DFNum;                 // 可支援好友總數
	public byte ByNUseNum;             // 今日好友支援次數
	public byte ByFUseNum;             // 今日一般好友支援次數
	public uint ByUseValue;            // 支援值
	public ushort NFID;                // 今日戰鬥中推薦支援好友1
	public ushort NPID;                // 今日戰鬥中推薦支援武將1
	public ushort NPID2;               // 今日戰鬥中推薦支援武將1
	public byte NPNum;                 // 今日戰鬥中推薦支援武將1編號
	public ushort SPID;                // 今日戰鬥中推薦支援武將2
	public ushort SPID2;               // 今日戰鬥中推薦支援武將2
	public byte SPNum;                 // 今日戰鬥中推薦支援武將2編號
	public ushort HPID;                // 今日戰鬥中推薦支援援助武將
	public ushort HPID2;               // 今日戰鬥中推薦支援援助武將
	public byte HPNum;                 // 今日戰鬥中推薦支援援助武將編號
	public TBonusPlaySaveData[] BPSAy; // 紀錄活動關卡的進行次數(1個限制次數的活動關卡世界)
	public byte[] BClearMK;            // 活動關卡清除紀錄旗標
	public byte PvPCD;                 // PVP挑戰CD保存
	public byte RFCTN;                 // 徵武次數
	public TDateTime BronTime;         // 上線地圖時間
	public ushort ADay;                // 活動日期紀錄
	public byte CDay;                  // 瓦斯燈政紀錄次數
	public byte CDAy2;                 // 漢倉之戰挑戰次數
	public byte MCDay;                 // 大武將挑戰次數
	public byte[] BPMAy;               // 劇情小活動使用次數旗標
	public byte FGV;                   // 武將挑戰進入玩卡4碼有效
	public byte[] FGMark;              // 武將挑戰已解鎖的次數
	public byte[] PushMapTBoxMark;     // 過關斬將領取TBox的旗標
	public byte YHSPNum;               // 隨機副本尋獲寶物次數
	public byte[] DayMark;             // 每日清除旗標
	public int Diamond2;               // 虎符
	public TDateTime LoginGiftTime;    // 玩卡登入獎勵的時間(年月日)
	public byte FCN;                   // 戰鬥紀錄扣除次數(第3.0)
	public int SportPT;                // 運動會積分
    public byte BPVPCHNum;             // 戰場PVP次數
	public byte VipClearStageCD;       // VIP一鍵副本次數
}

[System.Serializable]
public struct TBonusPlaySaveData
{
	/// <summary>
	/// WID is an int and Count a byte, which caps a recorded count at 255.
	/// </summary>
	public int WID;
	public byte Count;
}

//管理道具框資料
public struct TBoxType
{
	/// <summary>
	/// UIComAy and PosAy are separate arrays; nothing in the struct keeps their lengths equal.
	/// </summary>
	public GameObject[] UIComAy;
	public Vector3[] PosAy;
	public Vector3 Scale;
}

//網路命令表
public struct TCommands
{
	/// <summary>
	/// A two-dimensional table of TNetMessageProc delegates; RecPacket holds raw bytes, and Cmds
	/// holds TNetMsg entries addressed by the int indexes CmdHead and CmdTail.
	/// </summary>
	public TNetMessageProc[,] NetMsgProcs;
	public byte[] RecPacket;
	public TNetMsg[] Cmds;
	public int CmdHead;
	public int CmdTail;
	public int Who;
	/// <summary>
	/// Same byte widths as MsgNo and SubNo in TGateHeader.
	/// </summary>
	public byte MsgNo;
	public byte SubNo;
}

//排序依據
public delegate bool TCompareFunction<T>(T Item1, T Item2);

public struct TConsole
{
	/// <summary>
	/// The time is kept as a string, not a DateTime.
	/// </summary>
	public string mTime;
	public string Content;
}

// 角色ID創立角色時的內容
public struct TCreateRole
{
	public WideChar16 Name;
	public uint ManID;
	/// <summary>
	/// Sex, Feature and PlayerKind are raw bytes; no enum in this file limits their values.
	/// </summary>
	public byte Sex;
	public byte Feature;
	public byte PlayerKind;      // 角色使用平台(Unity5對應)
}

public enum TCutsceneType
{
	/// <summary>
	/// CY_NULL is 0, the default, and the list runs to CY_Kacha_10 at 13; adding a name anywhere
	/// but the end shifts every later value.
	/// </summary>
	CY_NULL,
	CY_LOGIN_1,
	CY_LOGIN_2,
	CY_LOGIN_3,

	CY_CAOCAO,//news update
	CY_SUNQUAN,//news update
	CY_LIUBEI,//news update

	CY_LOW_CY_SUNQUAN,//news update
	CY_CASTLE,//news update

	CY_FIGHT,//news update
	CY_Kacha_1,
	CY_Kacha_1_2,
	CY_Kacha_1_3,
	CY_Kacha_10
}

/// <summary>
/// Both parameters are ref, so a decoder can fill the caller's TNetMsg and change or replace the
/// caller's ByteArray; the result is a bool.
/// </summary>
public delegate bool TDecodePacketProc(ref TNetMsg Cmd, ref ByteArray RecBuf);

//資料交換用
public struct TDecomposeDataType
{
	/// <summary>
	/// Num is a byte beside two arrays; the struct does not tie Num to their lengths. TSellDataType
	/// has the same layout.
	/// </summary>
	public byte Num;
	public ushort[] IDXAy;
	public uint[] NoAy;
}

// 玩卡資料
public struct TDefineParamData
{
	/// <summary>
	/// All six values are strings and are null in a default struct.
	/// </summary>
	public string TapjoyID;
	public string TapjoyKey;
	public string AcountSign;
	public string WebGift;
	public string SeverList;
	public string Money;
}

public struct TDragonCardData
{
	public int Index;							// 卡片編號
	public int Point;							// 卡片面額
	public int JewelCountTW;					// 台版付費寶石取得量
	public int JewelCountHK;					// 港版付費寶石取得量
	public int JewelCountCN;					// CN付費寶石取得量	// 10=10RMB
}

public struct TEnergyItemData
{
	public string ItemName;						// 物品名稱
	public int Index;							// 物品編號
	/// <summary>
	/// ReplyCount is an int, while TBaseType.Energy is a ushort.
	/// </summary>
	public int ReplyCount;						// 體力恢復值
}

[System.Serializable]
public struct TEvent
{
	/// <summary>
	/// ValueAy and TouchAy are null until filled.
	/// </summary>
	public int ID;
	public bool IsClose;
	public byte Version;
	public int[] ValueAy;
	public TEventTouch[] TouchAy;
}

[System.Serializable]
public struct TEventTouch
{
	public byte TouchIndex;
	public byte TouchOrder;
	public byte TriggerType;
	public byte MissionDirective;
	/// <summary>
	/// ConditionAy, ResultAy and AntiResultAy are jagged, so each inner row has its own length and
	/// must be allocated separately.
	/// </summary>
	public int[][] ConditionAy;
	public int[][] ResultAy;
	public int[][] AntiResultAy;
}

public struct TFaceTime
{
	/// <summary>
	/// Each FaceID is paired with the float time declared after it.
	/// </summary>
	public ushort ID;
	public ushort FaceID1;
	public float Time1;
	public ushort FaceID2;
	public float Time2;
}

// AnimEvent***************************************************
public struct TFileAnimEvent
{
	public WideChar32 ID;
	public WideChar32 Sud;
}
// AnimEvent***************************************************

//BonusPlay24***************************************************
public struct TFileBonusData
{
	public int TitleID;
	public int ExplainID;
	public int RValue;
	public byte IKind;
	public byte SP;
	public byte SP2;
	public int IValue;
	public ushort MarkID;
}

public struct TFileBonusPrizeDataC
{
	/// <summary>
	/// RKind is a byte while eKind is int-backed, so a comparison needs a cast such as
	/// (TFileBonusPrizeDataC.eKind)RKind.
	/// </summary>
	public int ID;
	public byte RKind;
	public byte Num; 
    //byte RKind只作為戰鬥單位基數挑選時使用
	public TFileBonusData[] ItemAy;

	// RKind: 獎勵條件種類
	public enum eKind
	{
		/// <summary>
		/// Values start at 1 and run to 13, so an RKind of 0 matches no named kind.
		/// </summary>
		Register = 1,			// 累積登入N天
		Play = 2,				// 連續登入N天
		Level = 3,				// 達到等級N
		Accu = 4,				// 累積儲值
		Stage = 5,				// 過關
		VIP = 6,				// VIP等級
		Elephant = 7,			// 戰力
		PluginElephant = 8,		// 戰力(外掛)
		Level7TimeAward = 9,	// 七級限時獎勵
		Reputation = 10,		// 聲望
		NPID = 11,				// 過關斬將
		SPID = 12,
		HPID = 13,
	}
}

//BonusPlay24***************************************************

public struct TFileDMMonsterDataC
{
	/// <summary>
	/// Wraps a list of monster rows under one int ID; TFileDMPushMapMonsterC has the same shape
	/// with a different row type.
	/// </summary>
	public int ID;
	public TFileDMonsterDataC[] MDataAy;
}

public struct TFileDMPushMapMonsterC
{
	public int ID;
	public TFileDPushMapMonsterC[] MDataAy;
}

public struct TFileDMonsterDataC
{
	/// <summary>
	/// ATK here is a ushort, capped at 65535, while HP, DEF and BMN are ints.
	/// </summary>
	public ushort MID;
	public ushort ATK;
	public byte FAT;
	public byte ATR;
	public int HP;
	public int DEF;
	public int BMN;
	public ushort MN;
	public ushort EXP;
	public ushort IID;
	public byte ILV;
	public ushort WID;
}

public struct TFileDPushMapMonsterC
{
	public ushort MID;
	/// <summary>
	/// ATK is an int here, wider than the ushort ATK in TFileDMonsterDataC.
	/// </summary>
	public int ATK;
	public ushort SKN;
	public byte SFR;
	public byte SRD;
	public ushort WSK;
	public byte WFR;
	public byte WSR;
	public int HP;
	public int REB;
	public int DEF;
	public ushort FMT;
	public byte FLV;
	public int BMN;
	public byte DAK;
	public ushort WID;
	public ushort DID;
}

//EquipData***************************************************
public struct TFileEquipDataC
{
	public int ID;
	public int NameID;
	public byte StarLv;
	public byte Kind;
	public byte AKind;
	public byte Status;
	public byte ACSkill;
	public byte DKind;
	public byte IKind;
	public byte PKind;
	public ushort AValue;
	public WideChar32 MeshName;
	public WideChar32 LMeshName;
	public WideChar32 IconName;
	public byte AtkAnim;
	public int CID;
}
//****************************************
//陣店排列設定表
public struct TFileFormationDataC
{
	/// <summary>
	/// SUB holds TSubFormation entries, each made of 24 byte fields.
	/// </summary>
	public ushort ID;
	public byte GRP;
	public byte EME;
	public ushort SKL;
	public byte ATC;
	public byte HTC;
	public TSubFormation[] SUB;
}

//MonsterData***************************************************
public struct TFileMMonDataC
{
	/// <summary>
	/// Shares most fields with TFileDMonsterDataC, but adds ID and MS, has no FAT, and stores DEF
	/// as a ushort instead of an int.
	/// </summary>
	public int ID;
	public int MS;
	public ushort MID;
	public ushort ATK;
	public byte ATR;
	public int HP;
	public ushort DEF;
	public int BMN;
	public ushort MN;
	public ushort EXP;
	public ushort IID;
	public byte ILV;
	public ushort WID;
}

//MissionBonusTime***************************************************
public struct TFileMissonBonusTimeC
{
	/// <summary>
	/// WStartH and WEndH are bytes, and StartT and EndT are TDateTime values; nothing in the struct
	/// checks that a start comes before its end.
	/// </summary>
	public int MID;
	public byte BKD;
	public ushort CMarkID;
	public byte UseIDX;
	public byte MUseNum;
	public byte WKD;
	public byte WStartH;
	public byte WEndH;
	public TDateTime StartT;
	public TDateTime EndT;
	public bool IsPoint;
	public byte VipLv;
}
//***************************************************

//MonsterData***************************************************
public struct TFileMonsterDataC
{
	public int ID;           // 編號
	public int NameID;       // 名字代號
	public byte GRP;         // Group,1.魏 2.蜀 3.吳 4.其他
	public byte EME;         // 元素
	public byte EQK;         // 裝備品類
	public byte SEM;         // 同系武將
	public byte STAR;        // 武將星等
	public ushort GVR;       // 綁定編號
	public byte MLV;         // 武將等級
	public byte NLLV;        // 新手強化上限
	public byte MLLV;        // 一般強化上限
	public byte LLVR;        // 轉生上限
	/// <summary>
	/// HP and MHP are uints and cannot be negative; subtracting past zero wraps to a large value in
	/// unchecked arithmetic.
	/// </summary>
	public uint HP;          // HP
	public uint MHP;         // 上限HP
	public ushort HPM;       // 補血率
	public ushort ATB;       // 基礎攻擊力
	public ushort MAT;       // 最大基礎攻擊力
	public ushort ATM;       // 武將攻擊成長率
	public ushort REB;       // 基礎防禦力
	public ushort MRE;       // 最大基礎防禦力
	public ushort REM;       // 武將防禦成長率
	public uint EXP;         // 被吸收素材時的經驗值
	public int EID;          // 裝備ID
	public int PID;          // 有天眼的裝備ID
	/// <summary>
	/// UIDAy is the only array in this row and is null until filled.
	/// </summary>
	public int [] UIDAy;     // 天賦ID
	public int EMN;          // 進化所需金錢
	public int MCN;          // 強化所需金錢
	public byte FFT;         // 部隊陣型
	public byte FTR;         // 能力系別
	public ushort LK;        // 吉
	public ushort NK;        // 凶
	public ushort ACK;       // 攻擊屬性
	public ushort KUR;       // 經驗係數
	public int SEC;          // 副陣型效果
	public int FMT;          // 陣型
	public int BEE;          // 變形所需金錢(脫胎換骨)
	public WideChar32 BDT;   // 脫胎換骨後模型名稱
	public WideChar32 WPP;   // WPosPoint
	public byte AKA;         // 攻擊時的動作編號
	public ushort WID;       // 野戰NPC ID
	public byte FCT;         // 武功方向(1:正方向 2:反方向)
	public int BEM;          // 完美變形所需金錢(脫胎換骨)
	public byte SKD;         // 無雙SE選擇(1,2)
}
//***************************************************

//PlayerData***************************************************
public struct TFilePlayerStatusAddC
{
	public ushort LV;
	public ushort LPG;
	public ushort POG;
	public ushort FRG;
	public ushort SLG;
	public byte EQG;
	public uint EXP;
}
//***************************************************

//PushWarSheet***************************************************
//Used to read. Extra data are omitted.
public struct TFilePushMapWarC
{
	public int ID;
	public int NID;
	public byte Kind;
	public ushort MWarID;
	public int MWarNameID;
	public int SWarNameID;
	public byte Reputation;
	public ushort SMoney;
	public ushort Back;
	public byte Flag;
	public byte Door;
	public byte BigObj;
	/// <summary>
	/// WAAy is the only array field and is null until filled.
	/// </summary>
	public ushort[] WAAy;
	public ushort PID;
	public ushort Boss;
	public int FRM;
	public byte PTC;
	public byte FIT;
	public byte BMU;
	public byte CBox;
};
//***************************************************

public struct TFileRandSeedType
{
	/// <summary>
	/// Two levels of arrays: NumAy holds TFileRandSeedType2 rows, each with its own ushort NumAy,
	/// which makes a jagged table of ushorts.
	/// </summary>
	public TFileRandSeedType2 [] NumAy;
}

public struct TFileRandSeedType2
{
	public ushort[] NumAy;
}

//SkillData***************************************************
public struct TFileSkillDataC
{
	public ushort ID;
	public int NameID;
	public int DPTID;
	public byte MLV;
	public byte FR;
	public byte MinCD;
	public byte EDSSD;
	public byte STAR;
	public ushort STG;
	public byte KIND;
	public byte RAG;
	public byte RC;
	public ushort Effect;
	/// <summary>
	/// Modulus is the only float in the row; every other field is an integer type.
	/// </summary>
	public float Modulus;
	public byte LDR;
	public byte NWR;
	public byte SGE;
	public ushort ICN;
}
//***************************************************

//WarData***************************************************
public struct TFileWarDataC
{
	/// <summary>
	/// This row shares ENG, MMID, Power, WAN, WAAy, FIT and Fov with TFileYYWarDataC.
	/// </summary>
	public int ID;
	public int NID;
	public byte WKD;
	public ushort WID;
	public int MWNID;
	public int SWNID;
	public byte Back;
	public byte BackSmall;
	public byte ENG;
	public int MMID;
	public ushort Power;
	public byte WAN;
	public ushort[] WAAy;
	public ushort PID;
	public byte BMU;
	public ushort Boss;
	public ushort EID;
	public byte PTC;
	public byte FIT;
	public byte Sun;
	public byte Fog;
	public byte MKind;
	public byte Fov;
}
//***************************************************
//YYWarSheet***************************************************
//Used to read. Extra data are omitted.
public struct TFileYYWarDataC
{
	public int MID;
	public byte Kind;
	public byte MWN;
	public int MNAID;
	public int SNAID;
	public byte PBK;
	public byte SBK;
	public byte ENG;
	public int NMN;
	public int RLM;
	public byte VLM;
	public int RLMS;
	public int MMID;
	public ushort Power;
	public byte WAN;
	public ushort[] WAAy;
	/// <summary>
	/// HMT entries each hold an int MID and a byte MLV.
	/// </summary>
	public TYYWarHelpDataC[] HMT;
	public byte PID;
	public byte BKM;
	public byte PAK;
	public byte FIT;
	public byte WKF;
	public byte Fov;
};
//***************************************************

public struct TFriendIndex
{
	/// <summary>
	/// Index is a byte, so it can take at most 256 distinct values.
	/// </summary>
	public uint ManID;
	public byte Index;
}

public struct TGateHeader
{
	/// <summary>
	/// PacketLen is a ushort, so a length cannot exceed 65535; MsgNo and SubNo together give 256 ×
	/// 256 = 65536 possible command pairs.
	/// </summary>
	public ushort Header;         //封包的開頭代碼
	public ushort PacketLen;		//封包長度
	public byte MsgNo;            //命令編號
	public byte SubNo;			  //副命令編號
}

public struct TGiftType
{
	/// <summary>
	/// Value1 and Value3 are ints, while Value2 and Value4 are bytes.
	/// </summary>
	public byte Kind;
	public ushort TextID;
	public int Value1;
	public byte Value2;
	public int Value3;
	public byte Value4;
}

public struct TGiftWebData
{
	public int ID; // 玩卡serverID
	public string Tilte;
}

public struct TIDSetData
{
	/// <summary>
	/// AccountAy and CodeAy are separate arrays beside the Idx int; the struct does not keep their
	/// lengths equal or Idx in range.
	/// </summary>
	public string LocalAcount;
	public string LocalCode;
	public string NowAcount;
	public string NowCode;
	public string[] AccountAy;
	public string[] CodeAy;
	public int Idx;
}

public struct TIconInfo
{
	public ushort ID;
	public ushort Index;
	public uint Serial;
	/// <summary>
	/// IsUse starts false in a default struct.
	/// </summary>
	public bool IsUse;
}

// 紀錄角色不做存檔傳輸，但需要紀錄的資料
[System.Serializable]
public struct TKeepData
{
	public WideChar64 Account;
	public bool IsLockTalk;		// 是否會理會密語
	public bool IsLockMail;		// 是否沒收到信件
	public TDateTime LoginTime;		// 登入時間
	public TDateTime LogoutTime;	// 登出時間
	public TDateTime LockIDTime;	// 帳號被鎖時間
	public WideChar16 LoginIP;		// 登入時的IP		
	public uint Diamond;		// 元寶(XB.883之前/點卷)
	public uint AddDia;			//元寶(天堂卡/點卷)
	public byte RWN;			// 獎勵闖關關卡
	public ushort BuyBoxNum;		// 剩餘購買數
	public ushort BuyEBoxNum;	// 剩餘購買數
	public uint HeapOnTime;		// 不知道幹嘛用的
	public byte LoginGiftMark;	// 紀錄登入獎勵的訊息位置
	public byte EverMark;		// 各種功能讓角色能夠查詢的旗標
	public bool PhoneLoginItem;	// 手機版登入獎勵
	public byte MemberDay;		// 玩卡的月份/年型態會員月份
	public int MallBonus;		// 玩卡的商城紅利/VIP獎勵商城紅利
	public byte[] tempAy;		// 暫時存檔區(VIP 金流發送通知因系統延遲問題，無法完整發送VIP獎勵)
	public byte VIP;			// 玩卡VIP
}

/// <summary>
/// Both loader delegates return IEnumerator so they can run as coroutines, and both end with a
/// params array, so callers may pass any number of TLoadAssetType entries, including none.
/// </summary>
public delegate System.Collections.IEnumerator TLoadOneAsset(AssetBundle iBundle, TOnEvent iOnAllLoad, int iIndex, params TLoadAssetType[] iLoadInfoAy);
public delegate System.Collections.IEnumerator TLoadOneAsset2(AssetBundle iBundle, TLoadAssetType2 iOnAllLoadData, int iIndex, params TLoadAssetType[] iLoadInfoAy);
public delegate void TLogProc(string text);

public struct TMRMonsterType
{
    public int ID;
    /// <summary>
    /// MK and EQK are bytes; TMRMonsterType2 groups these rows under one MK.
    /// </summary>
    public byte MK;
    public byte EQK;
}

public struct TMRMonsterType2
{
    public byte MK;
	public TMRMonsterType[] DataAy;
}

[System.Serializable]
public struct TMission
{
	/// <summary>
	/// StepAy, PrizeAy and DelAy are arrays, and DelAy reuses the TMissionPrize shape of Kind, ID
	/// and Num.
	/// </summary>
	public ushort ID;
	public WideChar200 TitileTextID;
	public WideChar200 SchemeTextID;
	public byte Kind;
	public ushort ProperLevel;
	public byte MissionClass;
	public byte SolvableTimes;
	public ushort SolvableTimesID;
	public int MissionShare;
	public int MissionSuggest;
	public ushort Flag;
	public TMissionStep[] StepAy;
	public TMissionPrize[] PrizeAy;
	public TMissionPrize[] DelAy;
}

[System.Serializable]
public struct TMissionHint
{
	public ushort ID;
	public byte Kind;
	public ushort Scene;
	/// <summary>
	/// X and Y are ints, so positions are whole numbers.
	/// </summary>
	public int X;
	public int Y;
	public int EventID;
	public int HintBtnID;
	public int IconNo;
	public int EffectNo;
}

[System.Serializable]
public struct TMissionPrize
{
	public byte Kind;
	public int ID;
	public int Num;
}

[System.Serializable]
public struct TMissionStep
{
	public WideChar200 HintTextID;
	public int EventID;
	public ushort EventTouchIndex;
	public WideChar200 StepTrackTextID;
	/// <summary>
	/// NpcAy lists the TMissionHint entries for this step and is null until filled.
	/// </summary>
	public TMissionHint[] NpcAy;
}

[System.Serializable]
public struct TMissonResultItem
{
	public ushort ID;
	public byte LV;
	public byte EQK;
	public uint No;
	public byte Mark;
}

[System.Serializable]
public struct TMissonResultSave
{
	/// <summary>
	/// EXP and MN are signed ints; ITAy holds TMissonResultItem entries.
	/// </summary>
	public int WID;
	public int EXP;
	public int MN;
	public TMissonResultItem[] ITAy;
	public byte Mark;
}

public struct TMissonResultType
{
	public int ID;
	public byte Bonus;
	/// <summary>
	/// Nests two levels: DataAy holds TMRMonsterType2 groups, each with its own DataAy of
	/// TMRMonsterType.
	/// </summary>
	public TMRMonsterType2[] DataAy;
}

public struct TMonsterEquipData
{
	/// <summary>
	/// Uses the same element types as TBaseType.ItemAy and EItemAy.
	/// </summary>
	public TSaveItem[] MData;
	public TSaveEItem[] EData;
}

public struct TMonsterHistory
{
	/// <summary>
	/// Three language strings keyed by a ushort; TPlotTalkData has the same layout under an ID
	/// field.
	/// </summary>
	public ushort LoadID;
	public string Chinese;
	public string SimplifiedChinese;
	public string English;
}

public struct TMovieData
{
	public int WarID;
	public string Before;
	/// <summary>
	/// BeforeSound and AfterSound start false in a default struct.
	/// </summary>
	public bool BeforeSound;
	public string After;
	public bool AfterSound;
}

public struct TMsgIntoOKData
{
	public ushort MID;
	/// <summary>
	/// Jagged: each outer entry is its own array of TMsgIntoPackData.
	/// </summary>
	public TMsgIntoPackData[][] DataAy;
}

public struct TMsgIntoPackData
{
	public ushort ID;
	public byte Lv;
	public byte Drop;
	public int DID;
	public byte DLV;
}

public struct TMyCardData
{
    /// <summary>
    /// Identical layout to TDragonCardData and TNineEightXCardData.
    /// </summary>
    public int Index;							// 卡片編號
    public int Point;							// 卡片面額
    public int JewelCountTW;					// 台版付費寶石取得量
    public int JewelCountHK;					// 港版付費寶石取得量
    public int JewelCountCN;					// CN付費寶石取得量	// 10=10RMB
}

#region GUI_Setting
public struct TNGUI_BundleDataType
{
	public string PA;
	public string BN;
	public string DN;// GameS7-NGUI-Sheet
}

/// <summary>
/// The message is passed by ref, so changes a handler makes reach the caller's TNetMsg;
/// TCommands.NetMsgProcs stores these delegates.
/// </summary>
public delegate void TNetMessageProc(ref TNetMsg Msg);

public struct TNineEightXCardData
{
    public int Index;							// 卡片編號
    public int Point;							// 卡片面額
    public int JewelCountTW;					// 台版付費寶石取得量
    public int JewelCountHK;					// 港版付費寶石取得量
    public int JewelCountCN;					// CN付費寶石取得量	// 10=10RMB
}

public delegate void TOnBool(bool iValue);
public delegate void TOnBoolStr(bool iValue, string iValue2, string iValue3);
public delegate void TOnByteFloat(byte iValue, float iValue2);
public delegate void TOnByteFloat2(byte iValue, float iValue2, float iValue3);
/// <summary>
/// TOnCEvent returns IEnumerator so the callback can run as a coroutine; the other TOn delegates
/// return void.
/// </summary>
public delegate System.Collections.IEnumerator TOnCEvent();
public delegate void TOnEvent();
public delegate void TOnFloat(float iValue);
public delegate void TOnInt(int iValue);
public delegate void TOnIntByte2(int iValue, byte iValue2, byte iValue3);
public delegate void TOnIntString(int iValue, string iValue2);
public delegate void TOnIntStringAy(int iValue, string[] iValueAy);
public delegate void TOnObject(object iValue);
public delegate void TOnString(string iValue);
public delegate void TOnStringAy(string[] iValueAy);
public delegate void TOnUInt(uint iValue);

[System.Serializable]
public struct TPMBoxResult
{
	/// <summary>
	/// ID is a byte, so there are at most 256 box ids.
	/// </summary>
	public byte ID;
	public int MN;
	public int SMN;
	public int Diamond; //Need Diamond2;
	public byte[] MaterialAy;
}

[System.Serializable]
public struct TPMissonResult
{
	public int WID;
	public byte Reputation;
	public int SMN;
	public int Diamond; //Need Diamond2;
	public byte[] MaterialAy;
	public TMissonResultItem[] ITAy;
}

public struct TPVPRankAwardData
{
	public int Rank;
	public int Money;
	public int SMoney;
	public int Reputation;
	public int GBrand;
	public int ActiveReputation;
	public int ActiveGBrand;
}

public struct TPlotTalkData
{
	public ushort ID;
	public string Chinese;
	public string SimplifiedChinese;
	public string English;
}

public struct TRandomNameData
{
    public string FirstStr;
    public string SecondStr;
}

public struct TRivalData
{
	public uint Rank;
	public ushort LV;
	public uint MainID;
	public string Name;
	/// <summary>
	/// MData is a TFMonsterData value stored inline in the row.
	/// </summary>
	public TFMonsterData MData;
}

public struct TSaveEItem
{
	/// <summary>
	/// Shares ID, Mark and the uint No with TMissonResultItem, but has AddLv and SLv in place of LV
	/// and EQK.
	/// </summary>
	public ushort ID;
	public byte AddLv;
	public byte SLv;
	public byte Mark;
	public uint No;
}

public struct TSellDataType
{
	/// <summary>
	/// Same layout as TDecomposeDataType: a byte Num beside ushort and uint arrays.
	/// </summary>
	public byte Num;
	public ushort[] IDXAy;
	public uint[] NoAy;
}

public struct TSeverData
{
	public int NameID;
	public string IP;
	/// <summary>
	/// Per-region bytes cover TW, HK, SC and EN, four of the six ECountry values; JP and KR have
	/// none.
	/// </summary>
	public byte TW;
	public byte HK;
	public byte SC;
	public byte EN;
}

//TGSelectSeverData
public struct TSeverInfoData
{
	public string SeverName;
	public string SeverIP;
	public byte State;
}

//TGSelectSeverData
public struct TSeverListData
{
	public string RecentIP;
	public string WelcomeIP;
}

//排序用的
//ID:YY戰役為MID*100+MLV GS戰役為WID		Data:YY戰役為TYYWarDataC GS戰役為TWarData
//class TSortMgr<T> where T:IComparable資訊寫在TWarDataMgr.CS裡
public struct TSortMgrDataType<T>
{
	/// <summary>
	/// For a YY entry with MID 12 and MLV 3, the ID is 12*100+3 = 1203; MLV must stay below 100 for
	/// the ids to stay distinct.
	/// </summary>
	public int ID;
	public T Data;
}

//封包交換資料
public struct TSqlIntoOKData
{
	public ushort MID;
	public int EXP;
	public int Coin;
	public TSqlIntoPackData[] MonsterAy;
}

public struct TSqlIntoPackData
{
	public int ID;
	public byte LV;
	public byte SK;
	public byte TM;
	/// <summary>
	/// ATO, DEO and REO are ushorts, so each stays within 0 to 65535.
	/// </summary>
	public ushort ATO;
	public ushort DEO;
	public ushort REO;
}

//陣店排列設定表
public struct TSubFormation
{
	/// <summary>
	/// All 24 fields are bytes, so each value is 0 to 255.
	/// </summary>
	public byte MLV;
	public byte SCD;
	public byte WTR;
	public byte FIR;
	public byte WOD;
	public byte DRK;
	public byte LGT;
	public byte HET;
	public byte RND;
	public byte BWTR;
	public byte BFIR;
	public byte BWOD;
	public byte BDRK;
	public byte BLGT;
	public byte BHET;
	public byte BRND;
	public byte SSHU;
	public byte SWEI;
	public byte SWU;
	public byte SOTHER;
	public byte SHU;
	public byte WEI;
	public byte WU;
	public byte OTHER;
}

public struct TSundayPutTalkDataType
{
	/// <summary>
	/// A default struct holds DateTime.MinValue here until a real date is set.
	/// </summary>
	public System.DateTime LastSunday;
	public byte DataMark;
}

[System.Serializable]
public struct TTalk
{
	public int ID;
	public string Title;
	/// <summary>
	/// Speak is an array of TSpeak and is null until filled.
	/// </summary>
	public TSpeak[] Speak;
}

[System.Serializable]
public struct TSpeak
{
	/// <summary>
	/// Speaker, Action and Mode are raw bytes beside the Text string.
	/// </summary>
	public byte Speaker;
	public byte Action;
	public byte Mode;
	public string Text;
}

//onClick Data
public struct TToolData
{
	public ushort EItemIdx;
	/// <summary>
	/// Obj and BtnEvent are Unity references, so they are shared between copies of the struct.
	/// </summary>
	public GameObject Obj;
	public UIButtonMessage BtnEvent;
	public bool IsUse;
	public bool IsTakeoff;
	public byte Kind;
	public bool Show;
}

public struct TUITextData
{
	public int ID;
	/// <summary>
	/// Five language columns, TW, EN, SC, JP and KR; there is no HK column, though ECountry has HK.
	/// </summary>
	public string UIText_TW;
	public string UIText_EN;
	public string UIText_SC;
	public string UIText_JP;
	public string UIText_KR;
}

public struct TUpdataSet
{
    public string SizeKind;
}

public struct TUpdataVer
{
	public ulong SmallVer;
	public ulong FullVer;
	public ulong GpuVer;
}

public struct TWeapPosData
{
	public string Name;
	/// <summary>
	/// Scale is (0,0,0) in a default struct, so a value must be set for it.
	/// </summary>
	public Vector3 Pos;
	public Vector3 Rot;
	public Vector3 Scale;
}

//強化屬性資料表
public struct TWeaponRefineStatusAdd
{
	public ushort LV;
	public int Cost;
	public int TotalCost;
	/// <summary>
	/// Each int array is allocated separately and can differ in length from the others.
	/// </summary>
	public int[] CrystalCost;
	public int[] TotalCrystalCost;
	public int[] Bonus;
	public int[] TotalBonus;
	public int[] DecomposeBonus;
}

public struct TWebSeverData
{
	/// <summary>
	/// Each region pairs a byte flag with a string; the flag is a byte, not a bool, so any value
	/// from 0 to 255 can be stored.
	/// </summary>
	public byte IsTWOpen;
	public string TW;
	public byte IsHKOpen;
	public string HK;
	public byte IsSCOpen;
	public string SC;
	public byte IsENOpen;
	public string EN;
}

public struct TYYWarHelpDataC
{
	public int MID;
	/// <summary>
	/// MLV is a byte while MID is an int.
	/// </summary>
	public byte MLV;
}
#endregion
