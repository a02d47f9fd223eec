/*
 * Lists the skills a given staff member can start training, grouped into five category sections.
 * OnRefresh reads the staff from the first element of userDatas. FillSkillItemWidget then clears
 * each section's grid, rebuilds one training tile per eligible skill, and shows the section only
 * if it received a tile. The shared _skillListEmpty flag is reset to true before the five fills
 * and cleared by any fill that adds a tile. As a result, the unavailable background appears only
 * when no section has a skill.
 */
using AlkaidEngine;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技能培训列表
/// </summary>
[View(UILayer.Normal, "UP_SkillTrainingListView", true, 10)]
public class SkillTrainingListView : UIView
{
    /// <summary>
    /// Accumulates across the five FillSkillItemWidget calls of one refresh, so it is only
    /// meaningful after OnRefresh has finished them all.
    /// </summary>
    private bool _skillListEmpty = false;
    private Button _btnGuideMask;
    private Button _btnTaptoClose;
    private Image _imgBackground_Unavailable;
    private TextMeshProUGUI _textTile;
    private GameObject _goRankItem0;
    private GridLayoutGroup _gridContent0;
    private GameObject _goRankItem1;
    private GridLayoutGroup _gridContent1;
    private GameObject _goRankItem2;
    private GridLayoutGroup _gridContent2;
    private GameObject _goRankItem3;
    private GridLayoutGroup _gridContent3;
    private GameObject _goRankItem4;
    private GridLayoutGroup _gridContent4;

    public override void BindScriptComponent()
    {
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _imgBackground_Unavailable = FindChildComponent<Image>("IllnessCatalogue/m_imgBackground_Unavailable");
        _textTile = FindChildComponent<TextMeshProUGUI>("IllnessCatalogue/TitleBg/m_textTile");
        _goRankItem0 = FindChild("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem0").gameObject;
        _gridContent0 = FindChildComponent<GridLayoutGroup>("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem0/m_gridContent0");
        _goRankItem1 = FindChild("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem1").gameObject;
        _gridContent1 = FindChildComponent<GridLayoutGroup>("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem1/m_gridContent1");
        _goRankItem2 = FindChild("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem2").gameObject;
        _gridContent2 = FindChildComponent<GridLayoutGroup>("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem2/m_gridContent2");
        _goRankItem3 = FindChild("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem3").gameObject;
        _gridContent3 = FindChildComponent<GridLayoutGroup>("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem3/m_gridContent3");
        _goRankItem4 = FindChild("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem4").gameObject;
        _gridContent4 = FindChildComponent<GridLayoutGroup>("IllnessCatalogue/ScrollView/Viewport/Content/m_goRankItem4/m_gridContent4");
        // 基础功能绑定
        _btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
    }


    private void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }
    private void OnClick_GuidMask()
    {
           
    }
    public override void BindMemberProperty()
    {
        _btnGuideMask = FindChildComponent<Button>("IllnessCatalogue/ScrollView/Viewport"); // 引导事件的类型必须为按钮
        _btnGuideMask.onClick.AddListener(OnClick_GuidMask);
    }

    public override void OnRefresh()
    {
        // userDatas must be an object array whose first item is a Staff. Any other shape throws
        // here with an invalid cast or index error.
        var staff = (Staff)((object[])userDatas)[0];
        _skillListEmpty = true;
        FillSkillItemWidget(_goRankItem0,_gridContent0.gameObject, SkillType.SpecializedSkills, staff);
        FillSkillItemWidget(_goRankItem1, _gridContent1.gameObject, SkillType.ProcessControl, staff);
        FillSkillItemWidget(_goRankItem2, _gridContent2.gameObject, SkillType.PatientCommunication, staff);
        FillSkillItemWidget(_goRankItem3, _gridContent3.gameObject, SkillType.LeisureLifestyle, staff);
        FillSkillItemWidget(_goRankItem4, _gridContent4.gameObject, SkillType.ClinicSupport, staff);
        // Example: if all five categories yield no eligible skill, every section is hidden and
        // this background is shown.
        _imgBackground_Unavailable.gameObject.SetActive(_skillListEmpty);
    }
    private void FillSkillItemWidget(GameObject rootItem, GameObject widgetRoot, SkillType skillType, Staff staff)
    {
        var skillList = GameSystemLocator.SkillResearchSystem.GetSkillListByType(skillType);
        // Children are destroyed from the last index down so the indexes of those still pending
        // stay valid. Unity defers Destroy until the end of the frame, so old tiles remain
        // children for the rest of this frame.
        for (var c = widgetRoot.transform.childCount - 1; c >= 0; c--)
        {
            UnityEngine.Object.Destroy(widgetRoot.transform.GetChild(c).gameObject);
        }
        // Count is read directly, so the research system must return a non-null list for every
        // category. An empty list hides the whole section.
        if (skillList.Count == 0)
        {
            rootItem.gameObject.SetActive(false);
            return;
        }

        bool isSkillInUp = false;
        for (var i = 0; i < skillList.Count; i++)
        {
            // A skill qualifies only if the staff is not already learning it and CanLearnSkill
            // allows it. For example, three skills where one is in learning and one is not
            // learnable produce exactly one tile.
            if (GameSystemLocator.StaffTrainingSystem.IsSkillInLearning(staff,skillList[i]) == false && staff.CanLearnSkill(skillList[i]))
            {
                isSkillInUp = true;
                _skillListEmpty = false;
                var skillItemWiget = CreateWidgetByPath<SkillTrainingItemWidget>(widgetRoot.transform, "UP_SkillTrainingItemWidget");
                skillItemWiget.RefreshWidgetBySkill(skillList[i], staff);
            }
        }

        // The section shows only when this call created at least one tile; a non-empty skill list
        // with no eligible skills still hides it.
        rootItem.gameObject.SetActive(isSkillInUp);
    }
}
