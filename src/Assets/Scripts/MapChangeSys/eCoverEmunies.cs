// PvP/攻城盤面的遮罩 (mCoverPlane的索引): 我方(左)與敵方(右)
public enum eCoverEmunies
{
	BtnEmunies = 0,
	UpEmunies = 1,
}
