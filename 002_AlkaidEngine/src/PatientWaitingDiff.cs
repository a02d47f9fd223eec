/*
 * Pairs a spawn ID with a count in a small value type; the constructor only stores the two fields.
 */
using Coffee.UIEffects;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using GameConfig;
using System;
using GameBase;
using Random = UnityEngine.Random;

public struct PatientWaitingDiff
{
	public int SpawnID;
	public int Count;

	public PatientWaitingDiff(int spawnID, int count)
	{
		SpawnID = spawnID;
		Count = count;
	}
}
