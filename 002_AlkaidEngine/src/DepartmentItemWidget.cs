/*
 * A single row in the department switch list that shows one unlocked map's icon, floor label and
 * name, and reacts to clicks. The owning view sets _mapId and _state, then calls RefreshWidget. A
 * click does one of three things: it closes the parent view when this is the selected map,
 * switches to a map already in the save, or creates save data for an unsaved one.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 科室小组件
/// </summary>
public class DepartmentItemWidget : UIWidget
{
    private Image _imgDepartmentIcon;
    private GameObject _floorClick;
    private Image _floorUnClick;
    private TextMeshProUGUI _textfloorNumber;
    private TextMeshProUGUI _textdepartment;
    private Button _btnCheck;
    /// <summary>
    /// Set by the parent view. CommonUnSelect shows the unselected floor tip, and every other state
    /// shows the selected one.
    /// </summary>
    public DepartmentSwitchView.DepartmentState _state;
    public int _mapId;

    #region 模板方法

    public override void BindScriptComponent()
    {
        {
            _imgDepartmentIcon = FindChildComponent<Image>("DepartmentIcon/m_imgDepartmentIcon");
            _floorClick = this.rectTransform.Find("Tips/m_FloorClick").gameObject;
            _floorUnClick = FindChildComponent<Image>("Tips/m_FloorUnClick");
            _textfloorNumber = FindChildComponent<TextMeshProUGUI>("Tips/m_textfloorNumber");
            _textdepartment = FindChildComponent<TextMeshProUGUI>("m_textdepartment");
            _btnCheck = FindChildComponent<Button>("m_btnCheck");
            _btnCheck.onClick.AddListener(OnClickCheckBtn);
        }
    }

    #endregion

    /// <summary>
    /// 刷新科室小组件
    /// </summary>
    public void RefreshWidget()
    {
        // The map id is cast directly to the proficiency type to look up the icon, so map ids and
        // that enum's values must line up.
        _imgDepartmentIcon.SetSprite(Singleton<ConfigProvider>.Instance.Tables.IllnessProficiencyTypeTable.Get((IllnessProficiencyType)_mapId).Icon);
        _textfloorNumber.text = $"L{_mapId}";
        _textdepartment.text = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(_mapId).Name.Localize();

        if (_state == DepartmentSwitchView.DepartmentState.CommonUnSelect)
        {
            _floorUnClick.enabled = true;
            _floorClick.SetActive(false);
        }
        else
        {
            _floorUnClick.enabled = false;
            _floorClick.SetActive(true);
        }
    }

    public void OnClickCheckBtn()
    {
        if (_state == DepartmentSwitchView.DepartmentState.CommonSelect)
        {
            ModuleLocator.UI.CloseView(Parent.GetType());
            return;
        }

        // A map already in save data is switched to asynchronously and not awaited. Otherwise only
        // its save entry is created, and the view closes without changing map.
        if (GameSystemLocator.SaveDataSystem.CurData.LevelDatas.ContainsKey(_mapId))
        {
            Singleton<SimulateDirector>.Instance.ChangeMap(_mapId).Forget();
        }
        else
        {
            GameSystemLocator.SaveDataSystem.CurData.CreateMap(_mapId);
        }

        ModuleLocator.UI.CloseView(Parent.GetType());
    }
}
