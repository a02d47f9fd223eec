/*
 * Runs a background loop, tied to the simulation cancel token, that shows whine bubbles over
 * random patients in the waiting slots. StartAITask first rebuilds the whine text IDs for the
 * current map, where entries with MapID -1 apply to every map, and then starts the loop. Each
 * round clears the set of used slot indices and picks distinct slots at random until every slot is
 * used or the configured maximum is reached.
 */
using System.Collections.Generic;
using System.Threading;

using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;


public static class OutHospitalPatientAI
{
	public static void StartAITask(List<WaitingSlot> waitingSlots)
	{
		SetupBubbleTextID();
		AITask(waitingSlots, SimulateDirector.CancelToken).Forget();
	}

	private static void SetupBubbleTextID()
	{
		_bubbleIDs.Clear();
		foreach (GameConfig.OutHospitalBubbleTextConfig item in Singleton<ConfigProvider>.Instance.Tables.OutHospitalBubbleTextTable.DataList)
		{
			if (item.MapID != -1 && item.MapID != GameSystemLocator.PlayerSystem.CurMapID)
			{
				continue;
			}
			if (item.TextType == TextType.Whine)
			{
				_bubbleIDs.Add(item.TextID);
			}
		}
	}

	static HashSet<int> _bubblePatientSet = new HashSet<int>();
	static List<string> _bubbleIDs = new List<string>();

	static async UniTaskVoid AITask(List<WaitingSlot> waitingSlots, CancellationToken clt)
	{
		// 间隔时间
		float intervalTime = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.OutSideBubbleInterval;
		// 背景：医院门口有门外汉/村民等NPC，游戏始终存在一定数量的气泡，气泡提示当前病症怪物状态
		// 气泡数量
		int bubbleCount = 0;
		// 最大存在气泡个数
		int maxBubbleCount = Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.OutsideBubbleMaxNumber;

		while (!clt.IsCancellationRequested)
		{
			await UniTask.WaitForSeconds(intervalTime);
			// -随机一个门外汉/村民
			// -避免之前是否有气泡
			// -判断怪物考虑是否重复索引
			_bubblePatientSet.Clear();
			bubbleCount = 0;

			while (!clt.IsCancellationRequested)
			{
				// The round ends once every slot index is used; for an empty list this happens
				// immediately.
				if (_bubblePatientSet.Count >= waitingSlots.Count)
				{
					break;
				}
				var (index, waitingSlot) = waitingSlots.GetRandomIndexAndItem();
				// A -1 index from the picker ends the whole task, not just the current round.
				if (index == -1)
				{
					return;
				}
				if (_bubblePatientSet.Contains(index))
				{
					continue;
				}
				_bubblePatientSet.Add(index);
				bubbleCount++;
				GameSystemLocator.DialogBubbleSystem.ShowCommonBubble(waitingSlot.Patient.DialogSocket,
					ModuleLocator.Localization.GetString(_bubbleIDs.GetRandomItem()));
				if (bubbleCount >= maxBubbleCount)
				{
					break;
				}
			}
		}
	}

}
