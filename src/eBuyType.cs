// 商城購買種類 (與伺服器的購買編號相同)
public enum eBuyType : byte
{
	btEnerge = 1,               // 體力
	btSItemBox = 3,             // 士兵格子
	btEItemBox = 4,             // 裝備格子
	btPVPCD = 5,                // PvP冷卻
	btPVPReset = 6,             // PvP重置
	btWarPriceRefresh = 7,      // 戰利品刷新
	btWarPriceRefreshDia = 8,   // 戰利品刷新(鑽石)
	btPVPChanllege = 10,        // PvP挑戰次數 (MPVPUI.BuyChanllegeEvent)
	btClearStageCD = 11,        // 重置關卡CD (MWarConfirmUI.BuyClearStageCD)
}
