/*
 * Full-screen skill research catalogue split into five category sections. Each refresh updates the
 * currency bar, then calls FillSKillItemWidget once per category. That call asks the research
 * system for the category's skill list and instantiates one research item widget per skill inside
 * the section's grid. A section is hidden when the system returns null for its category. While
 * filling, the view records the widget of skill ID 1202 so a guide can reach it through
 * GuideTargetTransform.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Normal, "UP_SkillResearchView",true, 10)]
public class SkillResearchView : UIView
{
    private CurrencyWidget _currencyWidget;
    /// <summary>
    /// Stays null until a refresh creates the widget for skill ID 1202. If more than one widget
    /// matches, the last one created is kept.
    /// </summary>
    public Transform GuideTargetTransform => _guideTargetTransform;
    
    private Transform _guideTargetTransform;
    private Button _btnTaptoClose;
    private GameObject _goSkillClass0;
    private GridLayoutGroup _gridContent0;
    private GameObject _goSkillClass1;
    private GridLayoutGroup _gridContent1;
    private GameObject _goSkillClass2;
    private GridLayoutGroup _gridContent2;
    private GameObject _goSkillClass3;
    private GridLayoutGroup _gridConten3;
    private GameObject _goSkillClass4;
    private GridLayoutGroup _gridConten4;

    public override void BindScriptComponent()
    {
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _goSkillClass0 = FindChild("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass0").gameObject;
        _gridContent0 = FindChildComponent<GridLayoutGroup>("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass0/m_gridContent0");
        _goSkillClass1 = FindChild("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass1").gameObject;
        _gridContent1 = FindChildComponent<GridLayoutGroup>("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass1/m_gridContent1");
        _goSkillClass2 = FindChild("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass2").gameObject;
        _gridContent2 = FindChildComponent<GridLayoutGroup>("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass2/m_gridContent2");
        _goSkillClass3 = FindChild("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass3").gameObject;
        // The lookup path spells the grid m_gridConten3, so it must keep matching the prefab child
        // name exactly, as must m_gridConten4 below.
        _gridConten3 = FindChildComponent<GridLayoutGroup>("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass3/m_gridConten3");
        _goSkillClass4 = FindChild("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass4").gameObject;
        _gridConten4 = FindChildComponent<GridLayoutGroup>("SkillCatalogue/ScrollView/Viewport/Content/m_goSkillClass4/m_gridConten4");
        // 基础功能绑定
        _btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
    }

    public void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }

    public override void BindMemberProperty()
    {
        // OnRefresh calls this widget directly, so this binding has to run before the first
        // refresh.
        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget");
    }

    /// <summary>
    /// The five category sections map in order to SpecializedSkills, ProcessControl,
    /// PatientCommunication, LeisureLifestyle and ClinicSupport.
    /// </summary>
    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();
        FillSKillItemWidget(_goSkillClass0, _gridContent0.gameObject, SkillType.SpecializedSkills);
        FillSKillItemWidget(_goSkillClass1, _gridContent1.gameObject, SkillType.ProcessControl);
        FillSKillItemWidget(_goSkillClass2, _gridContent2.gameObject, SkillType.PatientCommunication);
        FillSKillItemWidget(_goSkillClass3, _gridConten3.gameObject, SkillType.LeisureLifestyle);
        FillSKillItemWidget(_goSkillClass4, _gridConten4.gameObject, SkillType.ClinicSupport);
    }
    /// <summary>
    /// callRoot is the whole category section and is deactivated only when the list is null.
    /// widgetRoot is the grid that receives one new UP_SkillResearchItemWidget per skill. A
    /// non-null empty list therefore leaves the section active with no items.
    /// </summary>
    private void FillSKillItemWidget(GameObject callRoot,GameObject widgetRoot, SkillType skillType)
    {
        var skillList = GameSystemLocator.SkillResearchSystem.GetSkillListByType(skillType);
        if (skillList == null)
        {
            callRoot.gameObject.SetActive(false);
            return;
        }
        for (var i = 0; i < skillList.Count; i++)
        {
            var skillItem = skillList[i];
            var skillItemWiget = CreateWidgetByPath<SkillResearchItemWidget>(widgetRoot.transform, "UP_SkillResearchItemWidget");
            skillItemWiget.RefreshSkillItem(skillItem);

            if (skillItem.ID == 1202)//研究技能_开发3引导填1202
            {
                // Any later match in another section overwrites this stored transform, so the
                // guide always targets the most recently created matching widget.
                _guideTargetTransform = skillItemWiget.rectTransform;
            }
        }
    }
}
