/*
 * Computes an offline gold reward when the game first starts or when the app resumes during play.
 * It takes the minutes since the last save, adds carried-over offline minutes, clamps the total
 * and multiplies it by the summed idle gains of the saved levels. A positive result raises
 * OfflineRewardReady. ClaimOfflineReward then grants the gold, doubled after an ad, resets the
 * cached and saved offline time, and closes the offline earnings view.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using UnityEngine;

/// <summary>
/// 执行优先级Priority类似执行顺序编号越小越先执行
/// </summary>
[SystemPriority(100)]
public class OfflineRewardSystem : GameSystem
{
	// 上次进入的地图ID
	int _lastMapID = -1;
	// 离线时长
	private int _accumulateOfflineTime;
	public int AccumulateOfflineTime => _accumulateOfflineTime;

	// 待领取奖励
	// 金币
	private int _pendingClaimDollar;
	public int PendingClaimDollar => _pendingClaimDollar;

	// 当前激活的奖励配置
	GameConfig.NeighborhoodUnlockLevelRewardConfig _curActiveLevelRewardConfig;

	public override void Init()
	{
		// 游戏开始（地图准备完毕）
		GameEvent.AddEventListener(HospitalEvent.OnGameStart, OnGameStart);
		MonoEventDriver.AddOnApplicationPauseListener(OnApplicationPause);
	}

	/// <summary>
	/// 确认领取金币
	/// </summary>
	/// <param name="watchedAD">【如果为True】金币需要双倍</param>
	public void ClaimOfflineReward(bool watchedAD = false)
	{
		// Doubling happens before the positive check, so watching an ad with nothing pending still
		// grants nothing.
		if (watchedAD)
		{
			_pendingClaimDollar *= 2;
		}
		if (_pendingClaimDollar > 0)
		{
			ProceduralAnimation.AddCurrency((int)ItemID.Gold, _pendingClaimDollar, SimulateDirector.CancelToken).Forget();
		}
		// The amount is captured before zeroing so the analytics event reports what was actually
		// granted, including any doubling.
		int claimedDollar = _pendingClaimDollar;
		_pendingClaimDollar = 0;
		// Clearing the saved total and stamping the save time as now stops the same offline span
		// from being counted again on the next resume.
		_accumulateOfflineTime = 0;
		GameSystemLocator.SaveDataSystem.CurData.TotalOfflineTime = 0;
		GameSystemLocator.SaveDataSystem.CurData.GameLastSaveTime = TimeUtil.GetCurrentTimesStampInMinutes();
		BIReporter.OnEvent_offline_reward_claim(1, claimedDollar);

		ModuleLocator.UI.CloseView<OfflineEarningView>();
	}


	/// <summary>
	/// _lastMapID starts at -1, so only the first game start runs the offline check. Later starts
	/// are ignored, and resumes come through OnApplicationPause instead.
	/// </summary>
	void OnGameStart(){
		if(_lastMapID != -1)
			return;
		this._lastMapID = GameSystemLocator.PlayerSystem.CurMapID;
		this.OnGameAppActive();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only a resume (pauseStatus false) is handled, and only while the world is in game.
		if (pauseStatus)
		{
			return;
		}
		if (SimulateDirector.Instance.WorldState != SimulateWorldState.InGame)
		{
			// 非游戏状态
			return;
		}
		OnGameAppActive();
	}

	void OnGameAppActive()
	{
		// 离线时长
		int offlineTime = (int)Math.Min(TimeUtil.GetCurrentTimesStampInMinutes() - GameSystemLocator.PlayerSystem.GameLastSaveTime, GameSystemLocator.PlayerSystem.GetMaxOfflineTime() / 60);
		// Elapsed minutes are capped at GetMaxOfflineTime()/60. For example, a max of 7200 with
		// 200 minutes away gives 120. The saved TotalOfflineTime is then added before the 3-minute
		// floor and the final clamp.
		this._accumulateOfflineTime = offlineTime;
		// 累计离线时间有缓存，退出游戏时无法保存
		this._accumulateOfflineTime += GameSystemLocator.SaveDataSystem.CurData.TotalOfflineTime;
		// Below 3 minutes the new time is dropped and the saved TotalOfflineTime is left as it
		// was.
		if (_accumulateOfflineTime < 3)
		{
			// 最小离线时间3分钟
			_accumulateOfflineTime = 0;
			return;
		}

		// 限制最大离线时长
		this._accumulateOfflineTime = Mathf.Clamp(_accumulateOfflineTime, 0, GameSystemLocator.PlayerSystem.GetMaxOfflineTime() / 60);
		// The clamped total is saved so a later resume adds onto it. With 40 saved, 100 new
		// minutes and a 120 cap, 120 is stored.
		GameSystemLocator.SaveDataSystem.CurData.TotalOfflineTime = _accumulateOfflineTime;

		// The minutes are already saved at this point, so time spent during a guide can still pay
		// out on a later resume.
		if (GameSystemLocator.GuideSystem.IsGuiding())
		{
			// 引导期间不计算离线收益
			return;
		}
		CalculateGlobalOfflineDollarReward();
		if (_pendingClaimDollar > 0)
		{
			GameEvent.Send(HospitalEvent.OfflineRewardReady);
		}

	}


	/// <summary>
	/// 汇总所有关卡的挂机收益，按离线时长计算待领取金币
	/// </summary>
	private void CalculateGlobalOfflineDollarReward()
	{
		// Worked example: summed gains 10, 30 minutes, rate 2 and interval 60 give
		// (int)(10*30*2/60) = 10, and the final ×60 makes 600 gold. The cast truncates before that
		// ×60.
		int sum = 0;

		foreach (var item in GameSystemLocator.SaveDataSystem.CurData.LevelDatas)
		{
			int gain = IdleGainsCalculator.CalculateIdleGains(item.Value);
			sum += gain;
		}

		// When no level produces gains, _pendingClaimDollar keeps its previous value rather than
		// being set to zero.
		if (sum <= 0)
		{
			return;
		}
		this._pendingClaimDollar = (int)(sum * _accumulateOfflineTime * Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.OfflinePatientRate / Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.LevelIdleGainsIntervalTime) * 60;
	}



	/// <summary>
	/// 返回值是该关卡的离线所有治愈怪物总数
	/// </summary>
	private int GetPatientCount(GameConfig.NeighborhoodUnlockLevelRewardConfig rewardConfig, int accumulateLevelOfflineTime)
	{
		// One minute is taken off the time. For example, 10 minutes with a 30000 ms fixed interval
		// and a count of 2 gives 9*60/30*2 = 36, plus the random spawns when an interval is
		// configured.
		if (accumulateLevelOfflineTime < 3)
		{
			// 最小离线时间3分钟
			return 0;
		}
		int effectiveTime = accumulateLevelOfflineTime - 1;

		// Integer maths throughout; a FixedSpawnIntervalTime under 1000 ms divides to 0 and the
		// division throws.
		int offinePatientCount = effectiveTime * 60 / (rewardConfig.FixedSpawnIntervalTime / 1000) * rewardConfig.FixedSpawnCount;
		if (rewardConfig.SpawnIntervalTime != 0)
		{
			offinePatientCount += effectiveTime * 60 / (rewardConfig.SpawnIntervalTime / 1000) * rewardConfig.SpawnCount;
		}
		return offinePatientCount;

	}

	/// <summary>
	/// Spreads the expected spawn groups over each pool by weight into a 100-slot buffer indexed by
	/// the weight's Value, then sends one cure event per non-zero slot. For example, 540 groups,
	/// weight 3 of a total 6 and rate 1 give 270. Values must stay below 100.
	/// </summary>
	private void UpdateCuredIllnessCount(GameConfig.NeighborhoodUnlockLevelRewardConfig rewardConfig, int accumulateLevelOfflineTime, bool isdouble = false)
	{
		int effectiveTime = accumulateLevelOfflineTime - 1;
		int divisor = GetDivisor(rewardConfig.PatientPool);
		Span<int> idleGainsArr = stackalloc int[100];
		float spawnGroupCount = effectiveTime * 60 / (rewardConfig.SpawnIntervalTime / 1000.0f);
		// Random-pool results are assigned to their slots, and fixed-pool results below are added
		// on top.
		if (divisor != 0)
		{
			for (int i = 0; i < rewardConfig.PatientPool.Count; i++)
			{
				RandomWeight randomWeight = rewardConfig.PatientPool[i];
				int result = (int)(spawnGroupCount * randomWeight.Weight / divisor * Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.OfflinePatientRate);
				idleGainsArr[randomWeight.Value] = result;
			}
		}

		divisor = GetDivisor(rewardConfig.FixedPatientPool);
		spawnGroupCount = effectiveTime * 60 / (rewardConfig.FixedSpawnIntervalTime / 1000.0f);
		for (int i = 0; i < rewardConfig.FixedPatientPool.Count; i++)
		{
			RandomWeight randomWeight = rewardConfig.FixedPatientPool[i];
			int result = (int)(spawnGroupCount * randomWeight.Weight / divisor * Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.OfflinePatientRate);
			idleGainsArr[randomWeight.Value] += result;
		}

		for (int i = 0; i < idleGainsArr.Length; i++)
		{
			if (idleGainsArr[i] != 0)
			{
				int idleGains = isdouble ? idleGainsArr[i] * 2 : idleGainsArr[i];
				GameEvent.Send(PatientEvent.OnPatientCure, i, idleGains);
			}
		}
	}

	/// <summary>
	/// 获取除数
	/// </summary>
	private int GetDivisor(List<RandomWeight> patientPool)
	{
		// 总概率
		int sum = 0;
		foreach (RandomWeight item in patientPool)
		{
			sum += item.Weight;
		}
		return sum;
	}

	/// <summary>
	/// Walks down from the level's neighborhood unlock level to 1 and returns the first config
	/// whose conditions all hold, so the highest satisfied tier wins. It returns null when none
	/// match.
	/// </summary>
	private NeighborhoodUnlockLevelRewardConfig GetOfflineRewardConfig(LevelData levelData)
	{
		int mapID = levelData.MapID;
		for (int i = levelData.NeighborhoodUnlockLevel; i >= 1; i--)
		{
			GameConfig.NeighborhoodUnlockLevelRewardConfig config = Singleton<ConfigProvider>.Instance.Tables.NeighborhoodUnlockLevelRewardTable.Get(i, mapID);
			if (IsConditionMatch(config))
			{
				return config;
			}
		}

		return null;
	}

	/// <summary>
	/// A config with no conditions always matches.
	/// </summary>
	private bool IsConditionMatch(GameConfig.NeighborhoodUnlockLevelRewardConfig config)
	{
		for (int i = 0; i < config.OfflineRewardConditions.Count; i++)
		{
			OfflineRewardCondition offlineRewardCondition = config.OfflineRewardConditions[i];
			if (SimulateDirector.Instance.GetZoneCountByBaseIDAndFacilityAvgLevel(offlineRewardCondition.ZoneTypeID, offlineRewardCondition.Level) < offlineRewardCondition.Count)
			{
				// 有一个条件不为True直接返回
				return false;
			}
		}
		return true;
	}


}
