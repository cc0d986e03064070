/*
 * Declares the state enums used by the partial Puzzle MonoBehaviour: one for PvP, one for siege
 * PvE and a general one. Their members are named for the steps of a match, such as initialisation,
 * dragging, determining, attacking and ending.
 */
using UnityEngine;

/// <summary>
/// 三消的對戰主程式。
/// </summary>
public partial class Puzzle : MonoBehaviour
{
	public enum ePvPState
	{
		/// <summary>
		/// none comes first, so it has the value 0 and is the default of any unset field of this
		/// type.
		/// </summary>
		none, StageInit, PoolInit, RoundInit, Prepare, DragPet, BtnSkill, BtnDetermine, BtnDisPei, BtnAtk, BtnDown, BtnAllKill, UpSkill, UpDetermine, 
		UpDisPei, UpAtk, UpDown, UpAllKill, IsAllEleEpy, Downing, UsingSkill, Quit, ShowEnding, Complete
	}

	public enum eSiegePvEState
	{
		/// <summary>
		/// Adds WaitFormation, FillVacantPet, FillingVacantPet and GoNextStage to the steps that
		/// ePvPState has.
		/// </summary>
		none, WaitFormation, StageInit, PoolInit, RoundInit, Prepare, DragPet, BtnSkill, BtnDetermine, BtnDisPei, BtnAtk, BtnDown, BtnAllKill, FillVacantPet, FillingVacantPet, UpSkill, UpDetermine, 
		UpDisPei, UpAtk, UpDown, UpAllKill, IsAllEleEpy, Downing, UsingSkill, Quit, ShowEnding, Complete, GoNextStage
	}

	public enum eState
	{
		none, AllStageInit, StageInit, Walk, StageLoad, RoundInit, AutoSkill, Skill, AfterSkill, WaitDrag, ShowBoss, Drag, BeforeDetermine, Determine, DisPei, Down, Downing, Combo, Attack, EnemyAtk, PassiveSkill, RoundFinish, AllKill, Drop, 
		StageFinish, ShowEnding, Prize, AutoDetermine, WaitSelectAuto, WaitSelectAutoBuild, Quit
	}
}
