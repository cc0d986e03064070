/*
 * Holds the shared tuning tables for the match-puzzle battle scenes: board size, animation
 * timings, camera placements, element colours and sprite names, NPC and partner lists, tutorial
 * boards and speed-button tiers. It also loads a room prefab from an AssetBundle, with LoadRoom
 * running as a coroutine and leaving its result in the shared mBundleRoom field. Two extension
 * methods convert camp and combined element values into ePuzzleElement. Fields without readonly
 * can be reassigned at runtime by any caller. On readonly arrays only the reference is fixed, so
 * their elements can still be changed and every reader sees the change.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The class is static and non-generic, which C# requires for it to declare the extension methods
/// ToEPuzzleElement and ToOrigElement.
/// </summary>
public static class PuzzleConst
{
	/// <summary>
	/// LoadRoom writes this field. It is cleared at the start of every load and stays null while
	/// loading is in progress and after any failure, so readers should check it only once the
	/// coroutine has finished.
	/// </summary>
	public static GameObject mBundleRoom = null;

	public static int MaxHumAttr = 255;		//最大人属性
	public static int FMTConst = 9000;		//FMT坐标扩充值

	public static float FlashCardTimes = 1.1f;          //闪烁卡片的时间

	public static int MaxPvPRow = 5;		//最大列數
	public static Vector3 UIOrigPos = new Vector3(0f,0f,0f);
	public static readonly int MaxRow = 5;			//最大列數
	public static readonly int MaxCol = 6;			//最大行數
	public static readonly int MaxPvPPoolRow = 15;	//PK元素池最大列數
	public static readonly int MaxPvPPoolCol = 3;
	public static Vector3 OrigPos = new Vector3(-267, -1, 0);	//游戏中心坐标
	public static int RowLen = 107;				//元素的列數
	public static int ColLen = 107;				//元素的行數

	public static float ChangeElementTime = 0.07f;	//呼叫位置交換等待時間
	/// <summary>
	/// Each of these timing tables holds three values and is read by index. The tables are mutable,
	/// so a change made at runtime affects every later reader.
	/// </summary>
	public static float[] ElementDisappearTime = {0.3f, 0.33f, 0.33f};	//元素消失的時間
	public static float[] ElementDownTime = {0.28f, 0.4f, 0.4f};			//元素下降的時間
	public static float[] JumpHitTime = {0.3f, 0.4f, 0.4f};				//跳躍攻擊的時間
	public static float[] ComboDisappearTime = {0.28f, 0.4f, 0.4f};		//Combo數消失的時間
	public static float[] AtkLightTime = {0.28f, 0.3f, 0.3f};				//閃電的攻擊時間
	public static float[] BloodMoveTime = {0.4f, 0.6f, 0.6f};				//血條移動的時間
	public static int MaxPet = 5;	//最大夥伴數
	public static Vector3 JumpHitOrigPos = new Vector3(-10, -25, -105);
	public static Vector3 JumpHitJumpPos = new Vector3(-10, 25, -105);
	public static int MaxCombo = 20;		//最大Combo數
	public static int MaxEmeny = 5;		//最大敵人數
	public static int MaxContinueAtkArray = 5;	//最大連性攻擊段數
	public static int PvPContinueAtk = 3;		//PvP連性攻擊段數
	public static bool SiegePvEAuto = false;			//單人夥伴 PvE 勾選
	public static bool SiegePvEAutoWithFriend = false;	//單人夥伴 PvE 勾選
	public static byte LvAutoSinglePvE = 20;			//單人夥伴 PvE 自動戰鬥等級
	public static string SaveAllFightSpeedFName = "AllFightSpeed.xml";         //單人夥伴 PvE 倍數錢字串
	public static bool VipBuyClearStage = false;		//VIP直接執行購買 (VIP4) 扫荡關卡(副本) (然後剩餘時間重置)
	public static float ClearStageSec = 0f;				//距離扫荡關卡(副本)剩餘時間
	public static int PvEAutoClearStage = 0;			//PvEAutoClearStage == 0 : 自動完成 PVE任務時, 是直接秒完(在這邊寫死)
														//PvEAutoClearStage == 1 : 用秒數算的
	public static Vector3 OrigComboScale = new Vector3(33, 70, 0);
	public static Vector3 OrigPvPComboScale = new Vector3(40, 60, 0);
	public static Vector3 FirstEnemyPos = new Vector3(-0.9661784f, 0.02785057f, 2.363888f);
	public static Vector3 SecondEnemyPos = new Vector3(-0.4861784f, 0.02785057f, 2.363888f);
	public static Vector3 BloodDeltaOrigScale = new Vector3(40,40,0);
	public static Vector3 WalkOrigPos = new Vector3(50, 0.51f, 15.379146f);
	public static Vector3 WalkLastPos = new Vector3(50, 0.51f, 0.105377f);
	public static Vector3 WalkOutBossPos = new Vector3(50, 0.51f, -6f);
	public static Vector3 WalkInBossPos = new Vector3(50, 0.51f, -10.580464f);
	public static Vector3 WalkRot = new Vector3(12, 180, 0);
	public static Rect WalkViewPort = new Rect(0,0.45f, 1, 0.6f);
	/// <summary>
	/// The walk tables also hold three entries each, in the same layout as the timing tables above.
	/// </summary>
	public static float[] WalkTime = {0.8f, 1, 1} ;
	public static float[] WalkFov = {90, 60, 90} ;
	public static float[] WalkFovTime = {0.4f, 1, 1.2f} ;
	public static float[] ModFovTime = {0.8f, 1, 2f};
	public static float[] BossFovTime = {2, 2, 2f};
	public static Vector3 EnemyRoundPos = new Vector3(30, 200, -80);
	public static Vector3 HitNumScale = new Vector3(35, 50, 1);
	public static readonly Vector3 MainHitPos = new Vector3(-8, 20, -150);
	public static readonly Vector3 MainHitScale = new Vector3(40, 60, 1);
	public static readonly Vector3 SubHitPos = new Vector3(-8, -25, -150);
	public static readonly Vector3 SubHitScale = new Vector3(35, 50, 1);
	public static Vector3 mBossAtkCameraPos = new Vector3(0, 150, 469);
	public static Vector3 mBossAtkCameraRot = new Vector3(0, 180, 0);

	/// <summary>
	/// One camera preset. The table below keeps its columns in constructor order: field of view,
	/// forward move at the end of the walk, and camera position once the boss appears.
	/// </summary>
	public struct sWarCameraControl
	{
		public float fov;
		public float WalkForward;
		public Vector3 BossPos;
		public sWarCameraControl(float ifov, float iWalkForward, Vector3 iBossPos){
			fov = ifov;
			WalkForward = iWalkForward;
			BossPos = iBossPos;
		}
	}
	//					Fov		走位結束相機前進    BOSS出來後的相機位置
	public static readonly sWarCameraControl[] WarCameraControl = {
		new sWarCameraControl(60, 0.45f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(25, 0.2f,	new Vector3(  0, 100, 569)),
		new sWarCameraControl(30, 0.22f,new Vector3(  0, 125, 569)),
		new sWarCameraControl(35, 0.24f,new Vector3(  0, 140, 569)),
		new sWarCameraControl(40, 0.26f,new Vector3(  0, 150, 569)),
		new sWarCameraControl(45, 0.3f,	new Vector3(  0, 150, 569)),
		new sWarCameraControl(50, 0.33f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(55, 0.36f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(60, 0.38f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(65, 0.4f,	new Vector3(  0, 150, 469)),
		new sWarCameraControl(70, 0.45f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(75, 0.45f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(80, 0.45f,new Vector3(  0, 150, 469)),
		new sWarCameraControl(85, 0.45f,new Vector3(  0, 150, 469)),
	};
	public static readonly byte[] MobFov = {3,4,6,7,8};		//5顆以上(0字以上)打怪物沒遮住 , 3->5遮住四線和一線
	public static readonly byte[] PvPFov = {35,35,40,40,45};		//PvP時的Fov

	public static readonly byte[] PvPPosY = {30,25,40,10,0};	//PvP時的位置	(注意!!! 顆數比武器多一顆)

	public static float PvPChgFloorFovTime = 2.5f;		//PvP 換樓層 Fov 時間
	public static float PvPFovTime = 1.5f;		//PvP 換樓層 Fov 時間
	
	//鎖定時左右+AY~-AY閃爍
	public static int[] HitedPanelAy = { 250,  225,  200, 175,  150,  125,  100, 75,  50, 25, 0 };
	/// <summary>
	/// HitedPanelAy, HitedPanelAy1 and HitedPanelTimeAy each have eleven entries and are parallel.
	/// HitedPanelAy falls from 250 to 0 in steps of 25, this table rises from 20 to 120 in steps of
	/// 10, and the time table falls from 0.5 to 0 in steps of 0.05.
	/// </summary>
	public static int[] HitedPanelAy1 = { 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 };
	public static float[] HitedPanelTimeAy = { 0.5f,  0.45f,  0.4f,  0.35f, 0.3f, 0.25f, 0.2f, 0.15f, 0.1f, 0.05f, 0.0f };
	public static int MaxMoveData = 100;	//最多能移動幾次換位置動作 (舊的已經暫時不使用)
	public static float DragTime = 6f;			//PvP時的位移時間
	public static float DragBarTime = 2f;		//PvP時的位移閃爍時間
	/// <summary>
	/// There are eleven entries, so only indices 0 to 10 are valid. Entries 7 to 10 reuse the
	/// colours of entries 1, 3, 2 and 5.
	/// </summary>
	public static Color[] EleColor = {
		new Color(1, 1, 1, 1),									//無屬性 				= 0
		new Color(0, 1, 0, 1), 								//青龍 木屬性 			= 1,
		new Color(1, 0, 0, 1),								//白虎 火屬性			= 2,
		new Color(0.32941176470588235294117647058824f, 0.85882352941176470588235294117647f, 1, 1),//玄武 水屬性	= 3,
		new Color(0.8392156862745098039215686274510f, 0.32941176470588235294117647058824f, 1, 1),//朱雀 暗屬性	= 4,
		new Color(1, 1, 0, 1),					//麒麟 光屬性			= 5,
		new Color(1, 0, 1, 1), 										//愛心					= 6,
		new Color(0, 1, 0, 1),
		new Color(0.32941176470588235294117647058824f, 0.85882352941176470588235294117647f, 1, 1),
		new Color(1, 0, 0, 1),
		new Color(1, 1, 0, 1),
	};
	/// <summary>
	/// There are 28 entries in the same positions as PuzzleElementStr. Indices 12 to 16 are empty,
	/// and indices 17 to 22 repeat names 1 to 6 with a _2 suffix. Since 17 &amp; 15 = 1,
	/// ToOrigElement maps each of these upper slots back to its base slot.
	/// </summary>
	public static string[] EleName = {
		"",
		"Green", "Fire", "Water", "Dark", "Light", "Heart",
		"Shu_2", "Wei_2", "Wu_2", "Ta_2", "Q",
		"", "", "", "", "", "Green_2", "Fire_2", "Water_2", "Dark_2", "Light_2", "Heart_2",
        "Shu", "Wei", "Wu", "Ta", "Q_2",
	};


	/// <summary>
	/// Uses the same 28-slot layout as EleName. Only the six basic names at 1 to 6 change to a _New
	/// suffix, and every other slot is identical.
	/// </summary>
	public static string[] NewEleName = {
		"",
		"Green_New", "Fire_New", "Water_New", "Dark_New", "Light_New", "Heart_New",
		"Shu_2", "Wei_2", "Wu_2", "Ta_2", "Q",
		"", "", "", "", "", "Green_2", "Fire_2", "Water_2", "Dark_2", "Light_2", "Heart_2",
		"Shu", "Wei", "Wu", "Ta", "Q_2",
	};

	/// <summary>
	/// The ten offsets vary only in x. Index 4 uses -20, index 5 uses 0, index 6 uses -5, and all
	/// the others use -10.
	/// </summary>
	public static Vector3[] PvPWeapLightPos = {
		new Vector3(-10, 0, 0),
		new Vector3(-10, 0, 0),
		new Vector3(-10, 0, 0),
		new Vector3(-10, 0, 0),
		new Vector3(-20, 0, 0),
		new Vector3(0, 0, 0),
		new Vector3(-5, 0, 0),
		new Vector3(-10, 0, 0),
		new Vector3(-10, 0, 0),
		new Vector3(-10, 0, 0),
	};
	/// <summary>
	/// Level plus two display scale values for an NPC. The field names are kept exactly as
	/// declared.
	/// </summary>
	public struct sNPCLevelInfo//NPC初始等級
	{
		public ushort Level;	//等級
		public ushort LSacle;	//左側顯示(並且是隔的夠遠的)
		public ushort MScale;	//中央顯示
		public sNPCLevelInfo(ushort aLevel, ushort aLSacle, ushort aMScale){
			Level = aLevel;
			LSacle = aLSacle;
			MScale = aMScale;
		}
	}
	/// <summary>
	/// There are eight entries for levels 1 to 8. Each one carries the same scales, 160 and 180.
	/// </summary>
	public static readonly sNPCLevelInfo[] NPCLevelInfo = {
		new sNPCLevelInfo(1, 160, 180),
		new sNPCLevelInfo(2, 160, 180),
		new sNPCLevelInfo(3, 160, 180),
		new sNPCLevelInfo(4, 160, 180),
		new sNPCLevelInfo(5, 160, 180),
		new sNPCLevelInfo(6, 160, 180),
		new sNPCLevelInfo(7, 160, 180),
		new sNPCLevelInfo(8, 160, 180),
	};
	/// <summary>
	/// The PvE list holds six ids. The PvP list below holds the first five of them in the same
	/// order.
	/// </summary>
	public static ushort[] PvEPet = {		//PvE預設夥伴
		114, 20, 8,
		4, 12, 127
	};
	public static ushort[] PvPPet = {		//PvP預設夥伴
		114, 20, 8,
		4, 12,
	};
	/// <summary>
	/// This is a jagged table whose rows hold 3 to 5 ids. Each index within a row has to be checked
	/// against that row's own length. Several rows repeat ids symmetrically, for example 172, 173,
	/// 174, 173, 172.
	/// </summary>
	public static readonly int[][] PvPNpcAy = new int[][] {
	                                           new int[] {51, 52, 53, 54},
											   new int[] {172, 173,174,173,172},
	                                           new int[] {72,74,76},
	                                           new int[] {75,171,16,171,75},
	                                           new int[] {21, 25, 29, 33, 37},
	                                           new int[] {171, 168, 167,169,170},
	                                           new int[] {175,176,177,178,179},
	                                           new int[] {181, 182, 183,184,185},
	                                           new int[] {186, 187, 188,189,190},
	                                           new int[] {191, 192, 193,194,195},
	                                           new int[] {94,  96,98,100,102},
	                                           new int[] {105, 108,111,114,117},
	                                           new int[] {162,163,164,165,166},
	                                           new int[] {78, 80,20,82},
	                                           new int[] {20032,147,12,157,20027},
	                                           new int[] {129,93,4,143,131},
	                                           new int[] {127,102,8,121,96},
	                                           new int[] {159,161,159},
	                                       };
	public static readonly Vector3 PvPPuzzlePanelPos = new Vector3(0, -209, 0);
	public static readonly Vector3 PvPBloodPos = new Vector3(0, -152, 0);
	public static readonly Vector3 PvPCardPos = new Vector3(0, 7, 100);
	public static readonly Vector3 RoomOrigPos = new Vector3(50,0.0f,0.53f);	//房間原點
	public static readonly Vector3 PvPEnemyScale = new Vector3(0.0018f, 0.0025f, 0.0018f);	//PvP敵人大小
	public static readonly Vector3 PvPCameraOrigPos = new Vector3(50, 0.58f, 4.83f);		//PvP Camera原點
	public static readonly Vector3 PvPCameraOrigRot = new Vector3(10, 180, 0);		//PvP Camera 原點角度
	public static readonly Vector3 PvPEnemyOrigPos = new Vector3(51.4f, 0.1f, 1.3f);	//敵人 原點坐標
	public static readonly Vector3 PvPEnemyRowLen = new Vector3(-0.7f, 0, 0);			//敵人 行間距離
	public static readonly Vector3 PvPEnemyColLen = new Vector3(0, 0, -1f);			//敵人 列間距離
	
	public static readonly int CoverAlpha = 120;
	
	//											木		火		水		夜		光
	public static readonly string[][] StarParticle = 
	{
		new string[] {	"Star1-3_Green"	, "Star1-3_Green"	, "Star1-3_Green"	, "Star4_Green"		, "Star5_Green" 	, "Star6-7_Green"	, "Star6-7_Green"	, "Star6-7_Green"	},
		new string[] {	"Star1-3_Fire"	, "Star1-3_Fire"	, "Star1-3_Fire"	, "Star4_Fire"		, "Star5_Fire" 		, "Star6-7_Fire"	, "Star6-7_Fire"	, "Star6-7_Fire"	},
		new string[] {	"Star1-3_Water"	, "Star1-3_Water"	, "Star1-3_Water"	, "Star4_Water"		, "Star5_Water" 	, "Star6-7_Water"	, "Star6-7_Water"	, "Star6-7_Water"	},
		new string[] {	"Star1-3_Dark"	, "Star1-3_Dark"	, "Star1-3_Dark"	, "Star4_Dark"		, "Star5_Dark" 		, "Star6-7_Dark"	, "Star6-7_Dark"	, "Star6-7_Dark"	},
		new string[] {	"Star1-3_Light"	, "Star1-3_Light"	, "Star1-3_Light"	, "Star4_Light"		, "Star5_Light" 	, "Star6-7_Light"	, "Star6-7_Light"	, "Star6-7_Light"	},
	};
	//									木			火			水			夜			光
	public static readonly string[][] StarParticlePlayer = 
	{
		new string[] {	"Star1_Green"	, "Star2_Green"		, "Star3_Green"		, "Star4_Green"		, "Star5_Green"		, "Star6_Green"		, "Star7_Green"		, "Star7_Green"},
		new string[] {	"Star1_Fire"	, "Star2_Fire"		, "Star3_Fire"		, "Star4_Fire"		, "Star5_Fire"		, "Star6_Fire"		, "Star7_Fire"		, "Star7_Fire"},
		new string[] {	"Star1_Water"	, "Star2_Water"		, "Star3_Water"		, "Star4_Water"		, "Star5_Water"		, "Star6_Water"		, "Star7_Water"		, "Star7_Water"},
		new string[] {	"Star1_Dark"	, "Star2_Dark"		, "Star3_Dark"		, "Star4_Dark"		, "Star5_Dark"		, "Star6_Dark"		, "Star7_Dark"		, "Star7_Dark"},
		new string[] {	"Star1_Light"	, "Star2_Light"		, "Star3_Light"		, "Star4_Light"		, "Star5_Light"		, "Star6_Light"		, "Star7_Light"		, "Star7_Light"},
	};

	/// <summary>
	/// Ten rows of six values each. Six is MaxCol and ten is twice MaxRow. Every value lies between
	/// 1 and 6, the range that PuzzleElementStr names Wood to Heart.
	/// </summary>
	public static readonly byte[][] NoviceTeachTable1 = {
		new byte[] { 4, 5, 5, 4, 2, 5, },
		new byte[] { 3, 1, 1, 2, 4, 1, },
		new byte[] { 1, 5, 5, 4, 2, 5, },
		new byte[] { 3, 1, 1, 2, 4, 1, },
		new byte[] { 3, 5, 4, 5, 1, 5, },
		new byte[] { 6, 4, 2, 2, 6, 2, },
		new byte[] { 4, 4, 1, 5, 4, 3, },
		new byte[] { 1, 6, 3, 6, 2, 4, },
		new byte[] { 4, 3, 1, 5, 3, 6, },
		new byte[] { 4, 5, 2, 5, 3, 6, },
	};

	/// <summary>
	/// Has the same 10 by 6 shape and 1 to 6 value range as NoviceTeachTable1.
	/// </summary>
	public static readonly byte[][] NoviceTeachTable2 = {
		new byte[] { 2, 1, 3, 1, 6, 1, },
		new byte[] { 3, 6, 1, 5, 5, 6, },
		new byte[] { 6, 2, 3, 2, 6, 2, },
		new byte[] { 5, 3, 4, 3, 4, 5, },
		new byte[] { 3, 1, 5, 1, 2, 2, },
		new byte[] { 2, 2, 1, 3, 1, 1, },
		new byte[] { 3, 6, 3, 1, 3, 1, },
		new byte[] { 4, 6, 1, 3, 1, 6, },
		new byte[] { 3, 1, 6, 3, 3, 2, },
		new byte[] { 5, 6, 1, 4, 2, 3 },
	};

	/// <summary>
	/// These are text keys, not displayed text. Index 0 and index 1 are the two button states.
	/// </summary>
	public static readonly string[] AutoAtkBtnStr = {"FightWord_0001", "FightWord_0002"};			//自動戰鬥用按鈕文字,為了方便記載為static


	//--------------装备倍数开关---------------
	public struct sSpeedBtnInfo
	{
		/// <summary>
		/// VIP and Lv are the two thresholds in each tier row, in the column order shown in the
		/// tables below.
		/// </summary>
		public byte VIP;
		public byte Lv;
		
		/// <summary>
		/// Single and Decimal are only the displayed digits and do not have to equal TimeScale. For
		/// example, the PvE row (5, 0, 2, 5, 2.2f) displays 2.5 while carrying a scale of 2.2.
		/// </summary>
		public byte Single;         //1int + Decimal小数点
		public byte Decimal;
		public float TimeScale;

        public sSpeedBtnInfo(byte iVIP, byte iLv, byte iSingle, byte iDecimal,float iTimeScale)
        {
            VIP = iVIP;
			Lv = iLv;
			Single = iSingle;
			Decimal = iDecimal;
			TimeScale = iTimeScale;
        }
	}

	//                              VIP Lv  Sin De  Time
	public static readonly sSpeedBtnInfo[] mPvESpeedInfo = {
		new sSpeedBtnInfo( 0,  0,  1,  0, 1),
		new sSpeedBtnInfo( 0, 10,  1,  5, 1.5f), 
		new sSpeedBtnInfo( 1,  0,  2,  0, 1.8f),
		new sSpeedBtnInfo( 5,  0,  2,  5, 2.2f),
		new sSpeedBtnInfo( 6,  0,  3,  0, 2.6f),
		new sSpeedBtnInfo( 8,  0,  3,  5, 3),
	};
	//                              VIP Lv  Sin De  Time
	public static readonly sSpeedBtnInfo[] mPvPSpeedInfo = {
		new sSpeedBtnInfo( 0,  0,  1,  0, 1),
		new sSpeedBtnInfo( 0, 15,  1,  5, 1.5f),
		new sSpeedBtnInfo( 2,  0,  2,  0, 1.8f),
		new sSpeedBtnInfo( 3,  0,  2,  5, 2.2f),
		new sSpeedBtnInfo( 7,  0,  3,  0, 2.6f),
		new sSpeedBtnInfo( 8,  0,  3,  5, 3),
	};

	/// <summary>
	/// Indices 0 and 4 hold "Empty" and the rest hold sprite names. The digits 0, 1, 2, 3 and 5
	/// used in the speed tables all fall within these six entries.
	/// </summary>
	public static readonly string[] SpeedNumSpriteName = {
		"Empty","SpeedNum_0002", "SpeedNum_0003", "SpeedNum_0004", "Empty", "SpeedNum_0006",
	};
	//--------------装备倍数开关---------------

    //--------------血条缩放倍率---------------
    public static float[] BloodScale = {
             1, 4, 2, 1.5f,	1, 1,
    };

	/// <summary>
	/// Has six entries, like BloodScale. It is larger at indices 1 to 3, for example 8 against 4 at
	/// index 1.
	/// </summary>
	public static float[] BossBloodScale = {
			1, 8, 3.5f, 2,	1, 1,
	};
    //--------------血条缩放倍率---------------

	public static string DefBgSound = "BgSound/bgm_2";		//場景音樂
	public static string DefRoomName = "Room1";				//場景名稱

	/// <summary>
	/// Unity's float Random.Range includes both ends, so each call returns a new delay from 6 to 10
	/// seconds inclusive.
	/// </summary>
	public static float GetEleFlickerTime(){	return Random.Range(6f, 10f);
	}

	/// <summary>
	/// Index 0 is "None", 1 to 11 are the base kinds, 12 to 16 are blank, and 17 to 27 are the Big
	/// and Small variants. This is the same slot layout that EleName and NewEleName use.
	/// </summary>
	public static string[] PuzzleElementStr = {
        "None",		"Wood",	"Fire",		"Water",	"Dark",		"Bright", "Heart", 			"Shu",		"Wei",	    "Wu",	"Other",	"Rand",	"",	"",	"",	"",	"",	
        "BigWood",	"BigFire",	"BigWater",	"BigDark",	"BigBright",	"BigHeart",	"SmallShu",	"SmallWei",	"SmallWu",	"SmallOther",	"BigRand",
	};

	// 載入AssetBundle
	static public IEnumerator LoadRoom(string iRoomStr){
		// The field is cleared first, so a previous room is never handed back when this load
		// fails.
		mBundleRoom = null;
		WWW aWWW = null;
		bool mSuccess = false;
		// The first attempt uses the downloaded copy under the temporary cache folder. The
		// fallback further down uses the copy packaged with the app.
		string aFilePath = "file://" + Application.temporaryCachePath + "/" + GAssetDLoad.sSavePath + "/" + iRoomStr + ".unity3d";
		if(IsFileExist(aFilePath)){
			aWWW = new WWW(aFilePath);
			yield return aWWW;
			// WWW reports success as a null or empty error. On failure the request is disposed and
			// mSuccess stays false, which lets the packaged path try next.
			if(aWWW.error != null && aWWW.error != string.Empty){
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}else
				mSuccess = true;
		}
		// This branch is skipped once the cache attempt has succeeded, so aWWW still refers to
		// that cached request.
		aFilePath = BundleBaseURL + "Room/" + iRoomStr + ".unity3d";	
		if(mSuccess == false && IsFileExist(aFilePath)){
			aFilePath = BundleBaseURL + "Room/" + iRoomStr + ".unity3d";	
			aWWW = new WWW(aFilePath);
			yield return aWWW;
			if(aWWW.error != null && aWWW.error != string.Empty){
				Debug.Log(aWWW.error);
				aWWW.Dispose();
			}else
				mSuccess = true;
		}
		// If neither source loads, the coroutine ends and mBundleRoom stays null.
		if(mSuccess == false){
			Debug.Log("Load " + iRoomStr + " Error");
			yield break;
		}
		try{
			// The prefab inside the bundle has to be named exactly like iRoomStr. A missing asset
			// leaves null here, and the first GetComponents call below then throws, which the
			// catch handles.
			mBundleRoom = aWWW.assetBundle.Load(iRoomStr, typeof(GameObject)) as GameObject;
			//編輯器上的Shader是客戶的, 換成相同名稱的編輯器自己的Shader
			if(Application.isEditor){
				// In the editor only, materials on the root are rebound to the editor's shader of
				// the same name. Renderer.materials returns per-renderer instances, so the shared
				// material assets are left unchanged.
				MeshRenderer[] aRAy = mBundleRoom.GetComponents<MeshRenderer>();
				foreach(MeshRenderer aR in aRAy){
					foreach(Material aM in aR.materials){
						// "custom" is matched in any case, but "echoLogin" is matched with its
						// exact case.
						if(aM.shader.name.ToLower().Contains("custom") == true ||
						   aM.shader.name.Contains("echoLogin") == true	 ){		//換成相同名稱的編輯器自己的Shader
							aM.shader = Shader.Find(aM.shader.name);
						}
					}
				}
				
				// In Unity, GetComponentsInChildren also returns the root object's own components.
				// Passing true includes inactive children as well.
				aRAy = mBundleRoom.GetComponentsInChildren<MeshRenderer>(true);
				foreach(MeshRenderer aR in aRAy){
					foreach(Material aM in aR.materials){
						if(aM.shader.name.ToLower().Contains("custom") == true ||
						   aM.shader.name.Contains("echoLogin") == true	 ){		//换成相同名称的编辑器自己的Shader
							aM.shader = Shader.Find(aM.shader.name);
						}
					}
				}
				
				// Particle renderers go through the same same-name rebinding.
				ParticleRenderer[] aPRay = mBundleRoom.GetComponentsInChildren<ParticleRenderer>(true);
				foreach(ParticleRenderer aR in aPRay){
					foreach(Material aM in aR.materials){
						if(aM.shader.name.ToLower().Contains("custom") == true ||
						   aM.shader.name.Contains("echoLogin") == true	 ){		//换成相同名称的编辑器自己的Shader
							aM.shader = Shader.Find(aM.shader.name);
						}
					}
				}
				
				// Skinned meshes, such as animated parts of the room, go through the same
				// same-name rebinding.
				SkinnedMeshRenderer[] aSRenders = mBundleRoom.GetComponentsInChildren<SkinnedMeshRenderer>(true);
				foreach(SkinnedMeshRenderer aR in aSRenders){
					foreach(Material aM in aR.materials){
						if(aM.shader.name.ToLower().Contains("custom") == true ||
						   aM.shader.name.Contains("echoLogin") == true	 ){		//换成相同名称的编辑器自己的Shader
							aM.shader = Shader.Find(aM.shader.name);
						}
					}
				}
			}
			
			// This pass runs in every build but only on renderers attached to the root object
			// itself. Any matching shader is switched to "Custom/Transparent". That name contains
			// "custom", so in the editor it also matches a shader that the earlier pass already
			// rebound.
			MeshRenderer[] aRAy3 = mBundleRoom.GetComponents<MeshRenderer>();
			foreach(MeshRenderer aR in aRAy3){
				foreach(Material aM in aR.materials){
					if(aM.shader.name.ToLower().Contains("custom") == true ||
					   aM.shader.name.Contains("echoLogin") == true	 ){
						// Shader.Find returns null if "Custom/Transparent" is not included in the
						// build.
						aM.shader = Shader.Find("Custom/Transparent");
					}
				}
			}
		}catch(System.Exception e){
			// Any exception raised during loading or shader rebinding leaves the field null and
			// only logs the error. Execution then continues to the unload below.
			mBundleRoom = null;
			Debug.Log(iRoomStr + "  " + e);
		}
		// Unload(false) releases the bundle's data but keeps the already loaded prefab, so
		// mBundleRoom remains usable. It runs on both the success path and the exception path.
		aWWW.assetBundle.Unload(false);
		aWWW.Dispose();
	}

	private static bool IsFileExist(string iPath){
		return true;
	}

	//获取Resources目录
	public static string BundleBaseURL { get{ 
		// On a device, the packaged bundles sit inside the APK and are reached through a jar:file
		// URL with the !/assets/ prefix. In the editor they are read from StreamingAssets/Android
		// under the project's data folder.
		if(Application.isEditor == false)
			return "jar:file://" + Application.dataPath + "!/assets/Android/";
		else
			return "file://" + Application.dataPath + "/StreamingAssets/Android/";
	} }


    /// <summary>
    /// Maps the four named camps one to one onto elements of the same name. Any other camp value,
    /// including undefined ones, falls through to None.
    /// </summary>
    public static ePuzzleElement ToEPuzzleElement(this ePuzzleCamp iCamp)
    {
        switch (iCamp)
        {
            case ePuzzleCamp.Shu: return ePuzzleElement.Shu;
            case ePuzzleCamp.Wei: return ePuzzleElement.Wei;
            case ePuzzleCamp.Wu: return ePuzzleElement.Wu;
            case ePuzzleCamp.Other: return ePuzzleElement.Other;
            default:
                return ePuzzleElement.None;
        }
    }
    /// <summary>
    /// 将合成属性转换为原有属性, 需去除的是由二进位码进位的部分
    /// </summary>
    public static ePuzzleElement ToOrigElement(this ePuzzleElement iEle)
    {
		// Convert.ToByte("1111", 2) is 15, so only the low four bits survive. For example, 17 & 15
		// = 1 and 27 & 15 = 11, while 16 becomes 0. The cast to byte first drops anything above
		// 255.
		int aNewNum = ((byte)iEle) & System.Convert.ToByte("1111",2);//1111(二进位码) + 1 = 10000
        return (ePuzzleElement)aNewNum;
    }
}
