/*
 * Shows one running research task in the research queue and lets the player finish it with
 * diamonds or shorten it with a rewarded ad. RefreshItemWidget loads the skill at a queue index,
 * its total and remaining time, and the price settings. OnUpdate then counts the remaining time
 * down each frame, redrawing the bar, the clock and the diamond cost. Both buttons hide the tile
 * once the task is done and close the queue view when no tasks remain.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillQueueItemWidget : UIWidget
{
    /// <summary>
    /// Seconds left, counted down locally by OnUpdate; a value of zero or less stops all per-frame
    /// work.
    /// </summary>
    private float _remainTime;
    private float _totalTime;
    /// <summary>
    /// Diamonds per remaining second, read from the misc table.
    /// </summary>
    private float _diamondPrice;
    /// <summary>
    /// Set only by OnUpdate and passed to the finish request, so it matches the cost last shown.
    /// </summary>
    private int _diamondCost;
    
    private int _adTimeReduce;

    // 技能数据
    private Skill _skill;

    private Image _imgSkillIcon;
    private Image _imgLevelFlag;
    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textSkillName;
    private Image _imgLine;
    private TextMeshProUGUI _textQueueObject;
    private Image _imgProgress;
    private TextMeshProUGUI _textTime;
    private Button _btnFinish;
    private TextMeshProUGUI _textDiamondCostValue;
    private Button _btnADSpeedup;
    private TextMeshProUGUI _textTimeReduce;

    public override void BindScriptComponent()
    {
        _imgSkillIcon = FindChildComponent<UnityEngine.UI.Image>("m_imgSkillIcon");
        _imgLevelFlag = FindChildComponent<UnityEngine.UI.Image>("m_imgSkillIcon/m_imgLevelFlag");
        _textLevel = FindChildComponent<TMPro.TextMeshProUGUI>("m_imgSkillIcon/m_imgLevelFlag/m_textLevel");
        _textSkillName = FindChildComponent<TMPro.TextMeshProUGUI>("SkillInfo/m_textSkillName");
        _imgLine = FindChildComponent<UnityEngine.UI.Image>("SkillInfo/m_imgLine");
        _textQueueObject = FindChildComponent<TMPro.TextMeshProUGUI>("SkillInfo/m_textQueueObject");
        _imgProgress = FindChildComponent<UnityEngine.UI.Image>("ProgressBg/m_imgProgress");
        _textTime = FindChildComponent<TMPro.TextMeshProUGUI>("ProgressBg/m_textTime");
        _btnFinish = FindChildComponent<UnityEngine.UI.Button>("img_btnFinishBg/m_btnFinish");
        _textDiamondCostValue = FindChildComponent<TMPro.TextMeshProUGUI>("img_btnFinishBg/hlayCost/m_textDiamondCostValue");
        _btnADSpeedup = FindChildComponent<UnityEngine.UI.Button>("GoSpeedUpBg/m_btnADSpeedup");
        _textTimeReduce = FindChildComponent<TMPro.TextMeshProUGUI>("GoSpeedUpBg/hlayCost/m_textTimeReduce");
        _btnFinish.onClick.AddListener(OnClick_btnFinishBtn);
        _btnADSpeedup.onClick.AddListener(OnClick_btnADSpeedupBtn);
    }

    

    // 点击完成研究按钮
    private void OnClick_btnFinishBtn()
    {
        // A false result leaves the tile and the view unchanged.
        if (!GameSystemLocator.SkillResearchSystem.TryToFinishTaskImmediately(_skill.ID, _diamondCost))
        {
            return;
        }

        rectTransform.gameObject.SetActive(false);
        // 当前研究队列为空
        if (GameSystemLocator.SkillResearchSystem.GetResearchTaskCount() == 0)
        {
            ModuleLocator.UI.CloseView<SkillResearchQueueView>();
        }
    }

    // 点击加速按钮
    private void OnClick_btnADSpeedupBtn()
    {
        // 免费加速
        SDKProvider.Instance.PlayRewardAd("技能研究加速", (Harerush.SDK.AdsManager.MaxRewardAdsResult maxResult) =>
        {
            // Only a fully watched ad grants the speed-up; any other result state does nothing.
            if (maxResult.State == Harerush.SDK.AdsManager.MaxRewardAdsReturnState.Complete)
            {
                (bool result, float remainTime) = GameSystemLocator.SkillResearchSystem.SpeedUpResearchTask(_skill.ID);
                if (!result)
                {
                    return;
                }

                // 如果研究早已完成
                if (remainTime <= 0)
                {
                    rectTransform.gameObject.SetActive(false);
                    if (GameSystemLocator.SkillResearchSystem.GetResearchTaskCount() == 0)
                    {
                        // 当前研究队列为空
                        ModuleLocator.UI.CloseView<SkillResearchQueueView>();
                    }
                }
                else
                {
                    // The local countdown restarts from the value the system returns, so the bar
                    // and cost jump at once.
                    _remainTime = remainTime; // 如果研究尚未完成
                }
            }
        });
    }

    public override void OnUpdate()
    {
        if (_remainTime <= 0)
        {
            return;
        }

        // Unscaled time keeps the countdown at real speed even when the game's time scale is
        // changed or paused.
        _remainTime -= GameTime.UnscaledDeltaTime;
        _imgProgress.fillAmount = _remainTime / _totalTime;
        var roundRemainTime = Mathf.CeilToInt(_remainTime);
        _textTime.text = roundRemainTime.FormatSecondsToHHMMSS();
        // Cost is rounded-up seconds times the price, then truncated: with 12.3 s left and a price
        // of 0.5, 13 × 0.5 = 6.5 gives 6 diamonds.
        _diamondCost = (int)(roundRemainTime * _diamondPrice);
        _textDiamondCostValue.text = _diamondCost.ToString();
        if (!GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Diamond, _diamondCost))
        {
            _textDiamondCostValue.color = Color.red;
        }
        else
        {
            _textDiamondCostValue.color = Color.white;
        }
    }

    /// <summary>
    /// 刷新各个控件
    /// </summary>
    public void RefreshItemWidget(int taskIndex)
    {
        // With no skill at this index the method returns, leaving the tile's fields and text as
        // they were.
        _skill = GameSystemLocator.SkillResearchSystem.GetResearchSkillByIndex(taskIndex);
        if (_skill == null)
        {
            return;
        }

        _diamondPrice = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.DiamondSpeedupPrice;
        _adTimeReduce = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.AdReduceTime;
        _imgSkillIcon.SetSprite(_skill.Config.Icon);
        _textSkillName.text = _skill.Config.Name.Localize();
        // Shown as minutes: a value of 300 gives 5m, and 90 gives 1.5m.
        _textTimeReduce.text = $"{_adTimeReduce / 60f}m";
        // 可解锁
        if (_skill.State == SkillState.CanUnlock)
        {
            _imgLevelFlag.enabled = false;
            _textLevel.enabled = false;
            _textQueueObject.text = ModuleLocator.Localization.GetString("9000109");
            // Unlock tasks measure progress against the skill's unlock time, while upgrades use
            // the current level's upgrade time.
            _totalTime = _skill.Config.UnlockTime;
        }
        // 可升级
        else
        {
            _textLevel.text = "Lv " + _skill.Level;
            _textQueueObject.text = "Lv " + _skill.Level + " -> <color=green>" + (_skill.Level + 1) + "</color>";
            _totalTime = _skill.LevelConfig.UpgradeTimeCost;
        }

        // Reading the remaining time last restarts the countdown, so OnUpdate starts drawing on
        // the next frame.
        _remainTime = GameSystemLocator.SkillResearchSystem.GetResearchTaskState(_skill.ID).remainTime;
    }
}
