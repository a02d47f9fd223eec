/*
 * Spawns a pooled tip widget under a canvas root, binds its icon, name text and button, and has it
 * follow a patient's dialog socket through the base class's per-frame positioning.
 * ChangeFollowTarget moves an existing widget to another patient and refreshes its visuals only
 * when the illness differs. A click opens that patient's tips through the patient system. Clear
 * removes the button listeners and returns the GameObject to the pool.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IllnessFollowObjectWidget : FollowObjectWidget,IMemory
{
    GameObject _widgetGo;

    Image _imgIcon;
    TextMeshProUGUI _textIllnessName;
    Button _btnClick;
    
    Patient _patient;

    public RectTransform BtnRectTransform => _btnClick.transform as RectTransform;

    /// <summary>
    /// The prefab path depends on newIllness. The name text is written only when the illness is
    /// already watched; otherwise it keeps whatever text the spawned object already had.
    /// </summary>
    public void BindData(Transform rootTransform,Patient patient,bool newIllness = false)
    {
        string path = newIllness ? "UP_NewIllnessWidget" : "UP_SelectPatientWidget";
        _widgetGo = ModuleLocator.GameObjectPool.SpawnGameObjectSync(path, rootTransform);
        _widgetGo.transform.localScale = Vector3.one;
        BindUIComponent(_widgetGo);
        _patient = patient;

        _widgetTransform = _widgetGo.transform;
        FollowTarget = patient.DialogSocket;
        _imgIcon.SetSprite(patient.Illness.Icon);
        if (patient.Illness.bWatched)
        {
            _textIllnessName.text = patient.Illness.Name;
        }
    }

    public void ChangeFollowTarget(Patient patient)
    {
        FollowTarget = patient.DialogSocket;
        // Visuals are compared by illness ID with the previous patient, so switching between two
        // patients with the same illness leaves the icon and name untouched. Unlike BindData, the
        // name is written here whether or not the illness is watched.
        if (_patient.IllnessID != patient.IllnessID)
        {
            _imgIcon.SetSprite(patient.Illness.Icon);
            _textIllnessName.text = patient.Illness.Name;
        }
        _patient = patient;
    }

    // 绑定组件和函数
    void BindUIComponent(GameObject widgetGo)
    {
        // 数据绑定
        _imgIcon = widgetGo.transform.Find("m_imgIcon").GetComponent<Image>();
        _textIllnessName = widgetGo.transform.Find("Image/m_textIllnessName").GetComponent<TextMeshProUGUI>();
        _btnClick = widgetGo.transform.Find("m_btnClick").GetComponent<Button>();
        _btnClick.onClick.AddListener(OnClick_btnClickBtn);
    }

    private void OnClick_btnClickBtn()
    {
        GameSystemLocator.PatientSystem.ViewPatientTips(_patient);
    }

    public void Clear()
    {
        // BindUIComponent adds a listener on every bind, so without removing them here a pooled
        // button would keep listeners from earlier binds.
        _btnClick.onClick.RemoveAllListeners();
        ModuleLocator.GameObjectPool.Restore(_widgetGo);
    }

}
