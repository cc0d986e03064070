// PvP對戰時伺服器送來的裝備
public struct TPushFightEquip
{
	public ushort ID;
	public byte AddLv;
	public byte Mark;

	public static implicit operator TPushFightEquip(TSaveEItem iValue)
	{
		TPushFightEquip aEquip = new TPushFightEquip();
		aEquip.ID = iValue.ID;
		aEquip.AddLv = iValue.AddLv;
		aEquip.Mark = iValue.Mark;
		return aEquip;
	}

	public static implicit operator TPushFightEquip(TFMonsterEquipData iValue)
	{
		TPushFightEquip aEquip = new TPushFightEquip();
		aEquip.ID = iValue.ID;
		aEquip.AddLv = iValue.AddLv;
		aEquip.Mark = iValue.Mark;
		return aEquip;
	}
}
