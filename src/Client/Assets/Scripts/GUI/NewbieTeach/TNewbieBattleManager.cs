using System.Collections;

/// <summary>
/// 新手战斗: 教学UI建好后, 预先加载新手战斗要读的战斗资料 (技能/关卡怪物组), 与玩家资料无关
/// </summary>
public static class TNewbieBattleManager
{
    public static IEnumerator LoadNewbieBattleUITask()
    {
        yield return MGameSys.DoStartCoroutine(TFileSkill.Init());
        yield return MGameSys.DoStartCoroutine(TFileMMos.Init());
        yield return MGameSys.DoStartCoroutine(TFileDMMon.Init());
    }
}
