/// <summary>
/// Game-wide enums with explicit values, some stored as byte. Some end in a count or limit member
/// that names no real item. Others leave gaps, start above zero, or put zero on a member other than
/// None, so a zero-initialized field may hold an unnamed value or an unexpected member.
/// eAllInPathDataType names three dealer path kinds and one player path.
/// </summary>
public enum eAllInPathDataType
{
	DealerThreePath = 0,
	DealerFourPath = 1,
	DealerFivePath = 2,
	PlayerPath = 3
}

public enum eAwardMode
{
	None = 0,
	Login = 1,
	LimitAction = 2,
	PVP = 3
}

public enum eBoxType
{
	TwoBtn = 0,
	OnlyBtn = 1,
	NoBtn = 2
}

public enum eCameraColor
{
	CC_Null = 0,
	CC_W0 = 1,
	CC_W1 = 2,
	CC_W2 = 3,
	CC_W3 = 4,
	CC_W4 = 5,
	/// <summary>
	/// CC_Count is 6, one past CC_W4's 5, so it counts the members CC_Null through CC_W4 rather
	/// than naming a color.
	/// </summary>
	CC_Count = 6
}

public enum eChatChannel
{
	World = 0,
	Pvp = 1,
	SingleMsg = 2,
	Private = 3,
	System = 4,
	OtherPeople = 5,
	Group = 6
}

public enum eDefineKind
{
	Puzle_IOS = 0,
	Puzle_IOS_HK = 1,
	Puzle_IOS_HKFinal = 2,
	Puzle_IOS_TW = 3,
	Puzle_IOS_TWFinal = 4,
	Puzle_IOS_SC = 5,
	Puzle_Android = 6,
	Puzle_Android_HKMyCard = 7,
	Puzle_Android_HKMyCardFull = 8,
	Puzle_Android_HKGoogle = 9,
	Puzle_Android_TWMyCard = 10,
	Puzzle_Android_TWGooglePlay = 11,
	Puzle_Android_SC = 12,
	Puzle_IOS_Debug = 13,
	Puzle_Android_Debug = 14,
	Puzle_Android_TWMyCardEast = 15,
	/// <summary>
	/// TotalKind 16 is one past the highest kind, 15, so it equals the number of the sixteen
	/// members before it.
	/// </summary>
	TotalKind = 16
}

/// <summary>
/// No member is zero, so default(eEquipAttr) matches no name. Values 1 to 12 share their numbers
/// with eHumAttr Atk through Formation, where LightDef here lines up with BrightDef at 11.
/// </summary>
internal enum eEquipAttr
{
	Atk = 1,
	Hp = 2,
	Heal = 3,
	Def = 4,
	Miss = 5,
	Critical = 6,
	WoodDef = 7,
	FireDef = 8,
	WaterDef = 9,
	DarkDef = 10,
	LightDef = 11,
	Formation = 12,
	/// <summary>
	/// Length 13 is one past Formation's 12 and counts the slots from 0 to 12; it is not an
	/// attribute.
	/// </summary>
	Length = 13
}

public enum eFace
{
	Idle = 0,
	basis = 1,
	basis_Eye = 2,
	angry = 3,
	angry_talk = 4,
	Cry = 5,
	cat = 6,
	cat_eye = 7,
	diffident = 8,
	dizzy = 9,
	dull = 10,
	find = 11,
	happiness = 12,
	Happy = 13,
	happy_Talk = 14,
	kiss = 15,
	love = 16,
	love_loop = 17,
	orz = 18,
	plea = 19,
	plea_talk = 20,
	serious = 21,
	serious_Talk = 22,
	sinistersmile = 23,
	sleeping = 24,
	sparking = 25,
	sparking_loop = 26,
	surprised = 27,
	throwup = 28,
	XD = 29,
	happy_2 = 30
}

public enum eHumAttr
{
	None = 0,
	Atk = 1,
	Hp = 2,
	Heal = 3,
	Def = 4,
	Miss = 5,
	Critical = 6,
	WoodDef = 7,
	FireDef = 8,
	WaterDef = 9,
	DarkDef = 10,
	BrightDef = 11,
	Formation = 12,
	/// <summary>
	/// Values jump from Formation 12 to 100, leaving 13 through 99 unnamed; from 100 to 192 they
	/// run without gaps.
	/// </summary>
	FireAtkPer = 100,
	WaterAtkPer = 101,
	WoodAtkPer = 102,
	DarkAtkPer = 103,
	LightAtkPer = 104,
	FireReducePer = 105,
	WaterReducePer = 106,
	WoodReducePer = 107,
	DarkReducePer = 108,
	LightReducePer = 109,
	DefReducePer = 110,
	DmgReducePer = 111,
	FullBloodDmgReducePer = 112,
	RoundAtkFormLeader = 113,
	RoundAtkFormFriend = 114,
	FireMaxHpRate = 115,
	WaterMaxHpRate = 116,
	WoodMaxHpRate = 117,
	DarkMaxHpRate = 118,
	LightMaxHpRate = 119,
	FireMaxHealRate = 120,
	WaterMaxHealRate = 121,
	WoodMaxHealRate = 122,
	DarkMaxHealRate = 123,
	LightMaxHealRate = 124,
	ShuAtkRate = 125,
	WeiAtkRate = 126,
	WuAtkRate = 127,
	OtherAtkRate = 128,
	ShuMaxHpRate = 129,
	WeiMaxHpRate = 130,
	WuMaxHpRate = 131,
	OtherMaxHpRate = 132,
	ShuMaxHealRate = 133,
	WeiMaxHealRate = 134,
	WuMaxHealRate = 135,
	OtherMaxHealRate = 136,
	DmgReduceDec = 137,
	ShuDmgReducePer = 138,
	WeiDmgReducePer = 139,
	WuDmgReducePer = 140,
	OtherDmgReducePer = 141,
	AlmostDead = 142,
	BeHitRndRecover = 143,
	PoisonDecHp = 144,
	AddMoveEleTime = 145,
	FightBack5Rate = 146,
	FightBack10Rate = 147,
	FullHpAddDmgRate = 148,
	/// <summary>
	/// Each Kind group has seven members stepping by one in the order Avg, Sup, Atk, Def, Spt, Evo,
	/// Stg, e.g. KindAvgMaxHpRate 149 through KindStgMaxHpRate 155.
	/// </summary>
	KindAvgMaxHpRate = 149,
	KindSupMaxHpRate = 150,
	KindAtkMaxHpRate = 151,
	KindDefMaxHpRate = 152,
	KindSptMaxHpRate = 153,
	KindEvoMaxHpRate = 154,
	KindStgMaxHpRate = 155,
	KindAvgMaxHealRate = 156,
	KindSupMaxHealRate = 157,
	KindAtkMaxHealRate = 158,
	KindDefMaxHealRate = 159,
	KindSptMaxHealRate = 160,
	KindEvoMaxHealRate = 161,
	KindStgMaxHealRate = 162,
	KindAvgAtkRate = 163,
	KindSupAtkRate = 164,
	KindAtkAtkRate = 165,
	KindDefAtkRate = 166,
	KindSptAtkRate = 167,
	KindEvoAtkRate = 168,
	KindStgAtkRate = 169,
	KindAvgDmgReducePer = 170,
	KindSupDmgReducePer = 171,
	KindAtkDmgReducePer = 172,
	KindDefDmgReducePer = 173,
	KindSptDmgReducePer = 174,
	KindEvoDmgReducePer = 175,
	KindStgDmgReducePer = 176,
	BeHitRndAtkBack = 177,
	StopMoveEleTime = 178,
	DefReduceDec = 179,
	HpReducePerAtkAdd = 180,
	FireWeaponAtkRate = 181,
	WaterWeaponAtkRate = 182,
	WoodWeaponAtkRate = 183,
	DarkWeaponAtkRate = 184,
	LightWeaponAtkRate = 185,
	Clear3ColorAtkRate = 186,
	Clear4ColorAtkRate = 187,
	Clear5ColorAtkRate = 188,
	Combo3AtkRate = 189,
	Combo4AtkRate = 190,
	Combo7AtkRate = 191,
	Combo10AtkRate = 192,
	/// <summary>
	/// MaxHumAttr 255 is the largest value a byte holds, well above the last attribute,
	/// Combo10AtkRate at 192.
	/// </summary>
	MaxHumAttr = 255
}

public enum eLoadAnimState
{
	None = 0,
	Rot = 1,
	Small = 2
}

public enum eLobby : byte
{
	None = 0,
	War = 1,
	SecondWar = 2,
	Soldier = 3,
	Welcome = 4,
	Friend = 5,
	Other = 6,
	ClearMission = 7,
	Kacha = 8,
	Gift = 9,
	PVP = 10,
	Store = 11,
	Chat = 12,
	KachaRoom = 13
}

public enum eLuBonMode
{
	Repeat = 0,
	Next = 1
}

public enum eMachineMode : byte
{
	Tablet = 0,
	Phone = 1
}

public enum eMap
{
	Lobby = 0,
	Castle = 1,
	Kacha = 2
}

/// <summary>
/// Values start at 1, so default(ePVPResult) is 0, which matches no member.
/// </summary>
public enum ePVPResult
{
	IWin = 1,
	IFailure = 2,
	RivalWin = 3,
	RivalFailure = 4
}

public enum ePVPTeam
{
	PVPTeam = 0,
	DBattleTeam = 1
}

public enum ePlatform
{
	Web = 0,
	Android = 1,
	IOS = 2,
	iPad1 = 3,
	iPad2 = 4,
	iPad3Gen = 5,
	iPhone5 = 6,
	iPhone4S = 7,
	iPhone4 = 8,
	iPhone3GS = 9,
	iPhone3G = 10,
	iPodTouch3Gen = 11,
	iPodTouch4Gen = 12
}

public enum ePuzzleAtkTactic
{
	EleRelation = 0,
	Atk = 1,
	LowHp = 2,
	SkillCD = 3,
	Heal = 4
}

public enum ePuzzleCamp
{
	None = 0,
	Shu = 1,
	Wei = 2,
	Wu = 3,
	Other = 4,
	Evolution = 5,
	Exp = 6,
	Gold = 7
}

/// <summary>
/// None is 1 and Inhibition is 0, so a zero-initialized field reads as Inhibition, not None.
/// </summary>
public enum ePuzzleEleRelation
{
	Inhibition = 0,
	None = 1,
	Generation = 2
}

public enum ePuzzleElement
{
	None = 0,
	Wood = 1,
	Fire = 2,
	Water = 3,
	Dark = 4,
	Bright = 5,
	Heart = 6,
	Shu = 7,
	Wei = 8,
	Wu = 9,
	Other = 10,
	Rand = 11,
	/// <summary>
	/// Each Big or Small member is its base member plus 16: Wood 1 gives BigWood 17, Shu 7 gives
	/// SmallShu 23, and Rand 11 gives BigRand 27; 12 through 16 are unnamed.
	/// </summary>
	BigWood = 17,
	BigFire = 18,
	BigWater = 19,
	BigDark = 20,
	BigBright = 21,
	BigHeart = 22,
	SmallShu = 23,
	SmallWei = 24,
	SmallWu = 25,
	SmallOther = 26,
	BigRand = 27,
	/// <summary>
	/// DispelFlag 128 sets bit 7, which no other member sets because all are below 128, so OR-ing
	/// it onto any element leaves the lower bits unchanged.
	/// </summary>
	DispelFlag = 128
}

public enum ePuzzleHealTactic
{
	LowHp = 0,
	Atk = 1,
	LowHpPer = 2,
	SkillCD = 3,
	Wei = 4,
	Wu = 5,
	Shu = 6,
	Other = 7
}

public enum ePuzzleMode
{
	PvE = 0,
	SiegePvE = 1,
	PvP = 2,
	NewHand = 3
}

public enum ePuzzleNpcKind
{
	None = 0,
	Average = 1,
	Support = 2,
	Attack = 3,
	Defence = 4,
	Spirit = 5,
	Evolution = 6,
	Strong = 7
}

public enum ePuzzleSpeed
{
	Normal = 0,
	Fast = 1
}

public enum ePuzzleTeachTable
{
	None = 0,
	One = 1,
	Two = 2
}

public enum ePuzzleWeapType
{
	un = 0,
	hal = 1,
	gsw = 2,
	sw = 3,
	mace = 4,
	fan = 5,
	stave = 6,
	bow = 7,
	/// <summary>
	/// The @ prefix lets or serve as an ordinary identifier; it is not part of the name, so
	/// ToString gives "or" for the value 8.
	/// </summary>
	@or = 8,
	heart = 9
}

public enum eSangoAnim
{
	Atk1 = 0,
	Atk2 = 1,
	SpAtk1 = 2,
	SpAtk2 = 3,
	SpAtk3 = 4,
	Hited = 5,
	Die = 6,
	Ready = 7,
	Idle = 8,
	Weak = 9,
	Walk = 10,
	Jump = 11,
	Bust = 12,
	Run = 13,
	Dash = 14,
	Def = 15,
	Equip_NoUse = 16,
	Dizzy = 17,
	Dodge = 18,
	Down = 19,
	Wave = 20,
	Salute = 21,
	Talk1 = 22,
	Talk2 = 23,
	Talk3 = 24,
	Talk4 = 25,
	Cry = 26,
	Lol = 27,
	Cheer = 28,
	Kiss = 29,
	Shy = 30,
	Angry = 31,
	Surprise = 32,
	Smile = 33,
	Orz = 34,
	Pride = 35,
	Dull = 36,
	Provoke = 37,
	Fear = 38,
	SitDown = 39,
	Sitting = 40,
	StandUp = 41,
	Turn = 42,
	Playertouch = 43,
	Ready2 = 44,
	sleep = 45
}

/// <summary>
/// None is 99 though listed first; default(eScenePos) is 0, which is Middle, so a zero-initialized
/// field reads as Middle rather than None.
/// </summary>
public enum eScenePos : byte
{
	None = 99,
	Middle = 0,
	MiddleLeft = 1,
	MiddleRight = 2,
	Left = 3,
	Right = 4
}

public enum eShowTool
{
	All = 0,
	Weapon = 1,
	Armor = 2,
	Props = 3
}

public enum eSortTool
{
	Basic = 0,
	Attack = 1,
	HitPoint = 2,
	Regen = 3,
	Star = 4
}

public enum eStoreVersion
{
	AndroidNone = 0,
	AndroidDebug = 1,
	AndroidGoogle = 2,
	AndroidTW = 3,
	AndroidHK = 4
}

/// <summary>
/// Only 1, 3 and 4 are named, so 0, the default, and 2 match no member.
/// </summary>
public enum eWarState
{
	Normal = 1,
	YY = 3,
	Specil = 4
}

public enum eWeatherParticle
{
	WP_Null = 0,
	WP_Leaf_Green = 1,
	WP_Cloudy = 2,
	WP_Rain = 3,
	WP_Snow = 4,
	WP_Storm = 5,
	WP_Leaf_Trash = 6,
	WP_Sakura = 7,
	WP_BigRain = 8,
	WP_Clover = 9,
	WP_Firefly = 10,
	WP_FireWork = 11,
	WP_Flower = 12,
	WP_GhostFire = 13,
	WP_Lightning1 = 14,
	WP_Lightning2 = 15,
	WP_Maple = 16,
	/// <summary>
	/// WP_Count 17 is one past WP_Maple's 16, so it counts the members WP_Null through WP_Maple.
	/// </summary>
	WP_Count = 17
}
