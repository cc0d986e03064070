/*
 * Schedules a weekly Sunday 10:00 talk entry up to six weeks ahead, tracking with saved marks
 * which weekly slots are already queued. Each run clears marks for the weeks that have passed
 * since the saved Sunday. It then queues every unmarked slot at the next Sunday 10:00 plus i
 * weeks, and saves that Sunday.
 */
using UnityEngine;

// 送禮時，平台必須有一則好友送卡片給自己的動態文字
// 規則：每個週日 10:00:00附近，執行一次。
// 以防萬一，連續多週的放入 (放入6個)
public static class GSundayPutTalk {
	private const string cSaveKey = "SundayPutTalk";
	// 1次一周
	private const int cMaxPutTalkCount = 6;

	public static void Check() {
		// 一開始檢查上次執行判斷是哪個週日
		TSundayPutTalkDataType aData = XmlSaveLoad<TSundayPutTalkDataType>.LoadXmlFromPlayerPrefs(cSaveKey);
		// 超過7天，才跑下面的 code，算回去該放哪一個週
		System.DateTime aNowDateTime = System.DateTime.Now;
		aNowDateTime = new System.DateTime(aNowDateTime.Year, aNowDateTime.Month, aNowDateTime.Day, 10, 0, 0);
		// 目前的時間 - 紀錄時間，除7取整數後 +（這次就是要給的那週)，得到要補幾週的資訊
		double aWeekCount = System.Math.Floor(aNowDateTime.Subtract(aData.LastSunday).TotalDays / 7) + 1;
		// 超過最大存檔次數時要重新計算
		for(int i = 0, aCalCount = (int)System.Math.Min(aWeekCount, cMaxPutTalkCount); i < aCalCount; i++) {
			// 判斷錨點在哪個週 SaveData
			GMark.Is(ref aData.DataMark, (cMaxPutTalkCount - 1) - i, false);
		}
		// 補完了，下面正常放
		// 抓到下次更新時間點(距離更新秒數)
		// 先找到下個周日
		aNowDateTime = aNowDateTime.AddDays(7 - (int)aNowDateTime.DayOfWeek);
		// 目前時間到下個周日上午 10:00:00 剩餘秒數
		double aWeekSeconds = aNowDateTime.Subtract(System.DateTime.Now).TotalSeconds;
		for(int i = 0; i < cMaxPutTalkCount; i++) {
			if(!GMark.Is(aData.DataMark, i)) {
				// 要註記這次送了，下次略過不送
				double aRetime = aWeekSeconds + i * 604800;
				GPutTalk.Add((int)aRetime, "Sunday PutTalk", "BTN TEST");
				GMark.Is(ref aData.DataMark, i, true);
			}
		}
		aData.LastSunday = aNowDateTime;
		XmlSaveLoad<TSundayPutTalkDataType>.SaveXMLToPlayerPrefs(aData, cSaveKey);
	}
}
