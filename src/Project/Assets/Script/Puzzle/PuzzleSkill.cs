using UnityEngine;

// 技能的狀態: 隊長技(被動)加到mPassive, 主動技的增益/減益加到mBuff並計回合
// 效果編號與mPassive/mBuff的索引相同 (隊長技為Effect, 主動技的狀態為STG, 持續回合為RC)
public static class PuzzleSkill
{
	// 隊長技: 隊長與好友有相同效果時取較大者
	public static void AddPassive(PuzzleHum iHum, ushort iSkill, ref float[] iPassive, ref bool[] iFrom)
	{
		if (iSkill == 0 || iHum.mNpcID == 0)
			return;
		TFileSkillDataC aFile = TFileSkill.Self.mSkill.FindData(iSkill);
		iPassive[aFile.Effect] = Mathf.Max(iPassive[aFile.Effect], aFile.Modulus);
		iFrom[aFile.Effect] = true;
	}

	// 主動技加狀態, iIndex為施放者 (同一施放者的舊狀態會被取代)
	public static bool AddBuff(bool iIsUse, PuzzleHum iTarget, TFileSkillDataC iFile, int iIndex)
	{
		if (iTarget.mHp <= 0)
			return false;
		if (!iIsUse)
			return true;

		RemoveBuff(iTarget, iIndex);
		PuzzleBuff aBuff = new PuzzleBuff();
		aBuff.mEffect = iFile.STG;
		aBuff.mRound = iFile.RC;
		aBuff.mModulus = iFile.Modulus;
		iTarget.mBuff[aBuff.mEffect] += aBuff.mModulus;
		iTarget.mSkillBuff[iIndex] = aBuff;
		return true;
	}

	public static bool AddBuff(bool iIsUse, PuzzleHum[] iTargets, TFileSkillDataC iFile, int iIndex)
	{
		bool aIsUse = false;
		foreach (PuzzleHum aHum in iTargets)
			aIsUse |= AddBuff(iIsUse, aHum, iFile, iIndex);
		return aIsUse;
	}

	// 每回合開始: 狀態回合數減一, 到期的狀態移除
	public static void ReduceBuffRound(PuzzleHum iHum)
	{
		for (int i = 0; i < iHum.mSkillBuff.Length; i++)
		{
			if (iHum.mSkillBuff[i] == null)
				continue;
			if (iHum.mSkillBuff[i].mRound > 0)
				iHum.mSkillBuff[i].mRound--;
			if (iHum.mSkillBuff[i].mRound == 0)
				RemoveBuff(iHum, i);
		}
	}

	static void RemoveBuff(PuzzleHum iHum, int iIndex)
	{
		PuzzleBuff aBuff = iHum.mSkillBuff[iIndex];
		if (aBuff == null)
			return;
		iHum.mBuff[aBuff.mEffect] = Mathf.Max(0f, iHum.mBuff[aBuff.mEffect] - aBuff.mModulus);
		iHum.mSkillBuff[iIndex] = null;
	}
}
