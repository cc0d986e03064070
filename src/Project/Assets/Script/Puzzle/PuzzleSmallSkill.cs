// 隊長技(被動技)的效果編號, 也是mPassive/mLeaderPassive/mFriendPassive的索引
// (其他直接以數字使用的: 2每回合回血, 100~104屬性攻擊, 111減傷, 112滿血減傷, 113/114隊長/好友每回合攻擊,
//  125~128勢力攻擊, 148滿血增傷, 163~169種類攻擊, 180~192低血/武器/消色/Combo增傷)
public static class PuzzleSmallSkill
{
	public enum ePassive
	{
		FireReduceHitPer = 105, WaterReduceHitPer, WoodReduceHitPer, DarkReduceHitPer, BrightReduceHitPer,
		FireMaxHp = 115, WaterMaxHp, WoodMaxHp, DarkMaxHp, BrightMaxHp,
		FireHeal = 120, WaterHeal, WoodHeal, DarkHeal, BrightHeal,
		ShuMaxHp = 129, WeiMaxHp, WuMaxHp, OtherMaxHp,
		ShuHeal = 133, WeiHeal, WuHeal, OtherHeal,
		ShuReduceHitPer = 138, WeiReduceHitPer, WuReduceHitPer, OtherReduceHitPer,
		AlmostDead = 142,
		RandomAtk100 = 143,
		RandomAtk50 = 145, RandomDamage10, BeHitRndRecover,
		AverageMaxHp = 149, SupportMaxHp, AttackMaxHp, DefenceMaxHp, SpiritMaxHp, EvolutionMaxHp, StrongMaxHp,
		AverageHeal = 156, SupportHeal, AttackHeal, DefenceHeal, SpiritHeal, EvolutionHeal, StrongHeal,
		AverageReduceHitPer = 170, SupportReduceHitPer, AttackReduceHitPer, DefenceReduceHitPer, SpiritReduceHitPer, EvolutionReduceHitPer, StrongReduceHitPer,
	}
}
