// PvP對戰時伺服器送來的武將 (雙方隊伍)
public struct TPushFightHum
{
	public ushort ID;
	public byte Lv;
	public byte FWP;
	public byte EMK;
	public byte Mark;
	public TPushFightEquip[] EquipAy;   // [0]武器 [1]防具 [2]道具
}
