/*
 * Shows the staff training queue with up to four item widgets, one per task reported by
 * StaffTrainingSystem, plus a currency bar and a localized count line. BindScriptComponent binds
 * the buttons and text first. BindMemberProperty then builds the widgets and hides the go button,
 * so it relies on _btnGo already being bound. OnUpdate closes this view together with
 * SkillTrainingListView once no tasks remain.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_StaffTrainQueue", false, 10)]
public class StaffTrainingQueueView : UIView
{
    private CurrencyWidget _currencyWidget;
    /// <summary>
    /// Four slots, matching the children Content/m_DoctorInfo0 to m_DoctorInfo3 and the loop bounds
    /// below.
    /// </summary>
    private StaffTrainingQueueItemWidget[] _trainingQueueItemWidgets = new StaffTrainingQueueItemWidget[4];

    private Button _btnCloseToTap;

    private TextMeshProUGUI _textQueueData;

    private Button _btnGo;

    public override void BindScriptComponent()
    {
        _btnCloseToTap = FindChildComponent<Button>("m_btnCloseToTap");
        _textQueueData = FindChildComponent<TextMeshProUGUI>("Content/m_textQueueData");
        _btnGo = FindChildComponent<Button>("Content/m_textQueueData/m_btnGo");

        _btnCloseToTap.onClick.AddListener(OnClick_btnCloseToTapBtn);
        _btnGo.onClick.AddListener(OnClick_btnGoBtn);
    }
    private void OnClick_btnCloseToTapBtn()
    {
        Close();
    }

    private void OnClick_btnGoBtn()
    {
    }
    public override void BindMemberProperty()
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject go = this.rectTransform.Find($"Content/m_DoctorInfo{i}").gameObject;
            var item = CreateWidget<StaffTrainingQueueItemWidget>(go);
            _trainingQueueItemWidgets[i] = item;
        }

        _currencyWidget = CreateWidget<CurrencyWidget>(this.rectTransform, "CurrencyTopWidget");

        _btnGo.gameObject.SetActive(false);
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();

        int taskCount = GameSystemLocator.StaffTrainingSystem.GetTrainingTaskCount();

        // Formats the localized entry with the current task count and the fixed value 2.
        _textQueueData.text = ModuleLocator.Localization.GetString("9000108", taskCount,2);
        for (int i = 0; i < 4; i++)
        {
            // Tasks beyond the fourth get no slot. Slots with a task refresh with their queue
            // index, and slots without one are hidden.
            if (i < taskCount)
            {
                _trainingQueueItemWidgets[i].RefreshItemWidget(i);
            }
            else
            {
                _trainingQueueItemWidgets[i].gameObject.SetActive(false);
            }
        }
    }

    public override void OnUpdate()
    {
        // Checked every frame, so the popup closes as soon as the last task finishes.
        if(GameSystemLocator.StaffTrainingSystem.GetTrainingTaskCount() == 0)
        {
            Close();
            ModuleLocator.UI.CloseView<SkillTrainingListView>();
        }
    }
}
