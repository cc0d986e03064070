// 一次攻擊(或回復)的結果, 以目標的mIndex為索引
public class TAtkData
{
	public int AtkIdx;                  // 單體攻擊的目標, -1為尚無目標
	public bool AllAtk;                 // 全體攻擊
	public bool ContinueAtk;            // 連續攻擊
	public bool IsSpAtk;                // 特殊攻擊(魔王大招)
	public byte AtkBatch;               // 敵方攻擊輪次, 0為未排
	public int[] AtkBefore;             // 計算屬性與防禦前的攻擊力
	public int[] AtkAfter;              // 實際傷害(或回復量)
	public ePuzzleEleRelation[] Relation;
	public PuzzleHum[] Target;

	public TAtkData(bool iNoTarget)
	{
		AtkIdx = iNoTarget ? -1 : 0;
		AtkBefore = new int[PuzzleConst.MaxPet * 2];
		AtkAfter = new int[PuzzleConst.MaxPet * 2];
		Relation = new ePuzzleEleRelation[PuzzleConst.MaxPet * 2];
	}
}
