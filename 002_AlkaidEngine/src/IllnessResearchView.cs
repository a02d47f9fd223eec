/*
 * Builds the research catalogue window: five category rows, each with a total-cure count and a
 * grid holding one tile per disease. Row i is bound from the child RankItem{i} and shows
 * proficiency type i+1, while each disease goes into the row for its IllnessType. Opening the
 * window and each unlock event run the same refresh, which reuses tiles kept in a dictionary keyed
 * by disease and reassigns their Illness, so every tile redraws.
 */
using System.Collections.Generic;
using AlkaidEngine;
using GameConfig;
using GameProto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Normal, "UP_IllnessResearchView", true, 10)]
public class IllnessResearchView : UIView
{
    private Canvas _illnessCatalogueCanvas;
    private Button _btnTaptoClose;
    private CurrencyWidget _currencyWidget;
    /// <summary>
    /// Indexed 0 to 4; BindCatalogueScriptComponent fills all five slots.
    /// </summary>
    private IlllnessCatalogue[] _illlnessCatalogues = new IlllnessCatalogue[5];
    private readonly Dictionary<Illness, IllnessResearchItemWidget> _illnessItemWidgets = new Dictionary<Illness, IllnessResearchItemWidget>();
    
    
    public void BindCatalogueScriptComponent(Transform transform)
    {
        // Every row must exist in the prefab: Transform.Find returns null for a missing child, and
        // the next Find on it throws.
        for (var i = 0; i < 5; i++)
        {
            var illlnessCatalogue = new IlllnessCatalogue();
            var typeTransForm = transform.Find($"ScrollView/Viewport/Content/RankItem{i}");
            illlnessCatalogue.GridContent = typeTransForm.Find("m_gridContent");
            illlnessCatalogue.ImgBackground = illlnessCatalogue.GridContent.GetComponent<Image>();
            illlnessCatalogue.TextDepartmentType = typeTransForm.Find("RankTitle/m_textDepartmentType").GetComponent<TextMeshProUGUI>();
            illlnessCatalogue.ImgDiseaseTypeIcon = typeTransForm.Find("RankTitle/m_imgDiseaseTypeIcon").GetComponent<Image>();
            illlnessCatalogue.ImgPatientIcon = typeTransForm.Find("RankTitle/m_imgPatientIcon").GetComponent<Image>();
            illlnessCatalogue.TextCureCount = typeTransForm.Find("RankTitle/m_textCureCount").GetComponent<TextMeshProUGUI>();
            _illlnessCatalogues[i] = illlnessCatalogue;
        }
    }

    public override void RegisterEvent()
    {
        // The unlocked disease's id is ignored; the whole catalogue is rebuilt.
        AddUIEvent<int>(RDEvent.OnIllnessUnlock, illnessId => OnRefreshCatalogue());
    }

    private void OnRefreshCatalogue()
    {
        for (int i = 0; i < _illlnessCatalogues.Length; i++)
        {
            // Row 0 shows the total for proficiency type 1, row 4 for type 5.
            var curedCount = GameSystemLocator.IllnessSystem.GetIllnessTotalCuredCount((IllnessProficiencyType)(i + 1));
               
            _illlnessCatalogues[i].TextCureCount.text = "Total Cure " + curedCount.ToString();
        }
        // A tile is created once per disease and reused on later refreshes, both on open and on
        // every unlock event.
        foreach (var illness in GameSystemLocator.IllnessSystem.IllnessesList)
        {
            // Only a disease seen for the first time gets a new tile, placed under the grid of its
            // own row.
            if (!_illnessItemWidgets.TryGetValue(illness, out var illnessResearchItemWidget))
            {
                illnessResearchItemWidget =
                    CreateWidgetByPath<IllnessResearchItemWidget>(GetWidgetRoot(illness), "UP_IllnessResearchItemWidget");
                _illnessItemWidgets[illness] = illnessResearchItemWidget;
            }
            illnessResearchItemWidget.Illness = illness;
        }
    }
    
    private Transform GetWidgetRoot(Illness illness)
    {
        // IllnessType counts from one here: type 1 goes to grid 0, type 5 to grid 4, so values
        // outside 1 to 5 have no row.
        int curIndex = (int)illness.Config.IllnessType;
        curIndex -= 1;
    
        return _illlnessCatalogues[curIndex].GridContent;
    }

    
    public override void BindScriptComponent()
    {
        _illnessCatalogueCanvas = FindChildComponent<Canvas>("IllnessCatalogue");
        // The rows are bound once here, before any refresh writes their texts or places tiles in
        // them.
        BindCatalogueScriptComponent(_illnessCatalogueCanvas.transform);
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _btnTaptoClose.onClick.AddListener(OnBtnTaptoCloseClick);

        _currencyWidget = CreateWidget<CurrencyWidget>(rectTransform, "CurrencyTopWidget",true);
        _currencyWidget.CloseResearchPoint();
    }

    public override void OnRefresh()
    {
        _currencyWidget.OnRefresh();
        OnRefreshCatalogue();
    }

    private void OnBtnTaptoCloseClick()
    {
        Close();
    }



}
