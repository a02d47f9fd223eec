/*
 * Floats a label over a patient, showing the illness name and a state text. SetWidgetContent binds
 * the patient and sets the first state. OnUpdate moves the label to the patient's on-screen
 * position each time it is called. Release unbinds the patient and returns the instance through
 * its SpawnHandle. OnUpdate must not be called after Release, because _patient is then null.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine;

public class IllnessDebugWidget : MonoBehaviour
{
    private Patient _patient; // 绑定的病患对象

    public Patient Patient => _patient;


    private TextMeshProUGUI _textIllnessName; // 疾病名称文本
    private TextMeshProUGUI _textState; // 疾病状态文本

    public SpawnHandle SpawnHandle;

    void Awake()
    {
        _textIllnessName = transform.Find("m_textIllnessName").GetComponent<TextMeshProUGUI>();
        _textState = transform.Find("m_textState").GetComponent<TextMeshProUGUI>();
    }

    public void SetState(string state)
    {
        _textState.text = state;
    }

    // 设置组件内容
    public void SetWidgetContent(Patient patient)
    {
        _patient = patient;
        _textIllnessName.text = patient.Illness.Name;

        // A locked illness shows the locked label and stops. Any other illness starts in the
        // awaiting-diagnosis state.
        if (!patient.Illness.IsUnlocked)
        {
            _textState.text = "未解锁";
            return;
        }

        _textState.text = "待诊断";
    }

    // 每帧更新位置（跟随病患世界坐标）
    public void OnUpdate()
    {
        // 计算病患交互点的屏幕坐标（World->Screen）
        Vector3 screenPos = GameSystemLocator.CameraSystem.Camera.WorldToScreenPoint(_patient.InteractCircleSocket.transform.position);
        // 将屏幕坐标转换为UI局部坐标
        Vector2 localPos;
        // Subtracting half the screen size assumes the label's parent is centered on the screen at
        // one unit per pixel. For example, on a 1080×1920 screen a patient at screen point (540,
        // 960) lands at local (0, 0).
        localPos.x = screenPos.x - Screen.width * 0.5f; // UI中心对齐屏幕中心
        localPos.y = screenPos.y - Screen.height * 0.5f;
        transform.localPosition = localPos;
    }

    public void Release()
    {
        _patient = null;
        SpawnHandle.Restore();
    }
}
