/*
 * Popup showing the skill research queue. Setup binds the close and more-queues buttons, then
 * creates four fixed queue item widgets and a currency widget. Each refresh reads the research
 * task count from the research system, writes it into the queue label, and fills the first slots
 * while deactivating the rest.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技能研究队列弹窗
/// </summary>
[View(UILayer.Popup, "UP_SkillResearchQueue", false, 10)]
public class SkillResearchQueueView : UIView
{
    //研究队列
    private SkillQueueItemWidget[] _skillQueueItemWidget = new SkillQueueItemWidget[4];
    //金币
    private CurrencyWidget _currencyWidget;
    private Button _btnCloseToTap;
    private TextMeshProUGUI _textTitle;
    private TextMeshProUGUI _textQueueData;
    private Button _btnMoreQueues;
    
    public override void BindScriptComponent()
    {
        _btnCloseToTap = FindChildComponent<Button>("m_btnCloseToTap");
        _textTitle = FindChildComponent<TextMeshProUGUI>("Content/img_TitleBg/m_textTitle");
        _textQueueData = FindChildComponent<TextMeshProUGUI>("Content/m_textQueueData");
        _btnMoreQueues = FindChildComponent<Button>("Content/m_textQueueData/m_btnMoreQueues");
        // 基础功能绑定
        _btnCloseToTap.onClick.AddListener(OnClick_btnCloseToTapBtn);
        _btnMoreQueues.onClick.AddListener(OnClick_btnMoreQueuesBtn);
    }

    public override void BindMemberProperty()
    {
        //初始化技能队列
        for (int i = 0; i < 4; i++)
        {
            // Slot i binds to the child Content/m_SkillInfo{i}, so the prefab needs m_SkillInfo0
            // through m_SkillInfo3 to match the fixed four-element array.
            var itemWidget = CreateWidget<SkillQueueItemWidget>(rectTransform.Find($"Content/m_SkillInfo{i}").gameObject);
            _skillQueueItemWidget[i] = itemWidget;
        }
        //初始化货币
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
        _btnMoreQueues.gameObject.SetActive(false);
    }
    
    private void OnClick_btnCloseToTapBtn()
    {
        Close();
    }

    private void OnClick_btnMoreQueuesBtn()
    {
        
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();
        var skillTaskCount = GameSystemLocator.SkillResearchSystem.GetResearchTaskCount();
        // The localized string for key 9000107 is formatted with the current task count and the
        // constant 2 as its arguments.
        _textQueueData.text = ModuleLocator.Localization.GetString("9000107", skillTaskCount, 2);
        for (var i = 0; i < 4; i++)
        {
            // Example: with 3 tasks, slots 0 to 2 are refreshed with their own index and slot 3 is
            // deactivated. With more than 4 tasks, only four slots are filled because the loop
            // bound is fixed.
            if (i < skillTaskCount)
            {
                _skillQueueItemWidget[i].RefreshItemWidget(i);
            }
            else
            {
                _skillQueueItemWidget[i].gameObject.SetActive(false);
            }
        }
    }
}
