/*
 * Defines plain value structs for fight and team data: a friend's ID, name and level, monster
 * slots paired with a friend, a byte array copy, and a saved-item record that can be built from
 * TFMonsterData explicitly or by implicit conversion. The bool arguments are never read; those
 * constructors just fill defaults and allocate arrays.
 */
using UnityEngine;

//·¢ËÍ½ðÇ®Êý Ê¹ÓÃCS_PVPTeamInfo
public struct TFriendPVPTeamInfoData
{
    public TFightFriendData Friend;
    public TFMonsterData[] FMonsterAy;
    
    public TFriendPVPTeamInfoData(bool iValue)
    {
        this.Friend = default(TFightFriendData);
        // Five default monster slots; default(TFriendPVPTeamInfoData) leaves FMonsterAy null
        // instead.
        this.FMonsterAy = new TFMonsterData[5];
    }
}

//·¢ËÍ½ðÇ®Êý Ê¹ÓÃCS_PVPTeamInfo
public struct TFMonsterInfoData
{
    public TFightFriendData Friend;
    public TFMonsterData    FMonster;
    
    public TFMonsterInfoData(bool iValue)
    {
        this.Friend = default(TFightFriendData);
        this.FMonster = default(TFMonsterData);
    }
}

//ÎÐ¼¯»úÀûÒæºÏ²¢
//²âÊÔÐÍ
public struct TFightFriendData
{
    public uint     ManID;
    public WideChar16 Name;
    public ushort     LV;
    
	public TFightFriendData(uint iManID, string iName, ushort iLv)
    {
        ManID = iManID;
        // A null iName throws here because ToCharArray is called on it.
        Name.Text = iName.ToCharArray();
        LV = iLv;
    }
}

//ÎÐ¼¯»úÀûÒæºÏ²¢
//²âÊÔÐÍ
public struct TTeamDataType2
{
    public byte[]   DataAy;

    public TTeamDataType2(byte[] iDataAy)
    {
        // Copies element by element so later writes to the caller's array do not change DataAy; a
        // null iDataAy throws.
        DataAy = new byte[iDataAy.Length];
        for (int aI = 0; aI < iDataAy.Length; aI++)
        {
            DataAy[aI] = iDataAy[aI];
        }
    }

    
}

//ÎÐ¼¯»úÀûÒæºÏ²¢
//²âÊÔÐÍ
public struct TSaveItem
{
    public ushort ID;		
    public byte   Lv;  
    public byte   AST2;           	    //Á½³¡ÈËÊýµÄ¼¼ÄÜµÈ¼¶
    public uint   Experience;           //¾­ÑéÖµ
	public byte   NSkillLv;			
	public byte   ASkillLv;
	public byte   HPLv;		        
	public byte   RHPLv;	        
	public byte   ATKLv;	        
    public byte   FWP;	            
	public byte   EMK;      
    public ushort[] EquipAy;
    
    public byte   Mark;             //ÌØÊâ±ê¼Ç
    
    public uint   NumStack; //(ÁÐ±íÓÃ)¶ÑµþÊýÁ¿
    
    public TSaveItem(bool iValue)
    {
        ID = 0;	
        // Lv starts at 1 here, while default(TSaveItem) leaves it at 0 and EquipAy null.
        Lv = 1;  
        FWP = 0;	
        EMK = 0;
        HPLv = 0;	
        RHPLv = 0;	
        ATKLv = 0;	
        NSkillLv = 0;		
        ASkillLv = 0;
        AST2 = 0;
        Experience = 0;
        
        Mark = 0;
        
		NumStack = 0;
        EquipAy = new ushort[3];
    }
    
    public TSaveItem(TFMonsterData iValue)
    {
        ID = (ushort)iValue.ID;	
        Lv = iValue.LV;  
        FWP = iValue.FWP;	
        EMK = iValue.EMK;
        // Only ID, Lv, FWP, EMK and Mark come from the monster; levels, experience and stack count
        // restart at zero and EquipAy gets three zero entries.
        HPLv = 0;	
        RHPLv = 0;	
        ATKLv = 0;	
        NSkillLv = 0;		
        ASkillLv = 0;
        AST2 = 0;
        Experience = 0;
        
        Mark = iValue.Mark;
        
		NumStack = 0;
        EquipAy = new ushort[3];
    }
    
    /// <summary>
    /// Lets a TFMonsterData be assigned straight to a TSaveItem, running the copying constructor
    /// above.
    /// </summary>
    public static implicit operator TSaveItem(TFMonsterData aValue)
    {
        TSaveItem aResult = new TSaveItem(aValue);
        return aResult;
    }
}
