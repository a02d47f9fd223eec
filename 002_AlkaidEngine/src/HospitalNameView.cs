/*
 * Lets the player name the hospital. On Ok, non-empty input is stored through the player system, a
 * name animation is started, the name-end analytics event is sent and the view closes; the begin
 * event is sent on each refresh.
 */
using AlkaidEngine;
using TMPro;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;

/// <summary>
///起名字界面
/// </summary>
[View(UILayer.Top, "UP_HospitalNameView",followInputFocus:false)]
public class HospitalNameView : UIView
{
    private TextMeshProUGUI _textTitle;
    private TMP_InputField _inputName;
    private Button _btnOk;
    public override void BindScriptComponent()
    {
        _textTitle = FindChildComponent<TextMeshProUGUI>("m_textTitle");
        _inputName = FindChildComponent<TMP_InputField>("m_inputName");
        _btnOk = FindChildComponent<Button>("m_btnOk");
        _btnOk.onClick.AddListener(OnClick_btnOkBtn);
    }

    public override void OnRefresh()
    {
        BIReporter.OnEvent_name_begin();
    }

    //------Ok按钮点击事件--------
    private void OnClick_btnOkBtn()
    {
        string name = _inputName.text;
        if (NameCheck(name))
        {
            
            GameSystemLocator.PlayerSystem.SetHospitalName(_inputName.text);  // 存储医院名字

            // Forget starts the animation task without awaiting it, so Close below runs at once
            // instead of after the animation.
            GuideActionTask.HospitalNameAnimation(name).Forget();

            BIReporter.OnEvent_name_end();

            this.Close();
        }
    }

    // 名字检测
    private bool NameCheck(string name)
    {
        // Only null or empty text fails, and then the view stays open with nothing stored.
        if (string.IsNullOrEmpty(name))
            return false;
        return true;
    }
}
