/*
 * Plain value structs hold config flags, game-view flags, and a serializable camera path of nodes,
 * target, rotation, field of view, end time and loop.
 */
using System;
using UnityEngine;

public struct sConfigSetting
{
	public bool mIsConfig;

	public bool mIsMusicOn;

	public bool mIsSeOn;

	public bool mIsQualityHigh;
}

public struct sGameSetting
{
	public bool bGameSet;

	public bool bViewOtherPlayer;

	public bool bViewPVPFight;
}

[Serializable]
public struct sPathData
{
	public Vector3 LookAtPos;

	public Vector3[] Nodes;

	public float EndTime;

	public Vector3 Rotate;

	public float Fov;

	public bool Loop;
}
