/*
 * Drives one floating warning marker that follows a world object. SetWidgetContent stores the
 * warning type and its positional user data, then fills the icon and text for that type. That call
 * must come before a click, because OnWidgetClick forwards the same type and array to
 * WarningMsgDetailView and reports the click. An outside caller runs OnUpdate each frame to place
 * the marker: on screen it shows the message bubble, and off screen it pins to the screen edge and
 * rotates an arrow toward the target.
 */
using AlkaidEngine;
using DG.Tweening;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WarningMsgWidget : MonoBehaviour
{
    private Mask _maskOutScreen;
    private Image _imgArrow;
    private Image _imgIcon;
    private Image _imgMsgBackground;
    private Image _imgExclamation;

    private TextMeshProUGUI _textMsgContent;
    private Button _btnClick;

    /// <summary>
    /// Set by the caller. While it is null, OnUpdate does nothing and the marker keeps its last
    /// position.
    /// </summary>
    public Transform FollowTarget;

    private WarningType _type;
    /// <summary>
    /// The array layout depends on the type: slot 0 holds the Patient or Zone, slot 1 the Patient,
    /// Facility or Staff, and slot 2 the function type.
    /// </summary>
    private object[] _userData;

    private Patient _patient;
    private Zone _zone;


    private void Awake()
    {
        _maskOutScreen = transform.Find("m_maskOutScreen").GetComponent<Mask>();
        _imgArrow = transform.Find("m_imgArrow").GetComponent<Image>();
        _imgIcon = transform.Find("m_maskOutScreen/m_imgIcon").GetComponent<Image>();
        _imgExclamation = transform.Find("m_maskOutScreen/m_imgExclamation").GetComponent<Image>();
        _imgMsgBackground = transform.Find("m_maskOutScreen/m_imgMsgBackground").GetComponent<Image>();

        _textMsgContent = transform.Find("m_maskOutScreen/m_imgMsgBackground/m_textMsgContent").GetComponent<TextMeshProUGUI>();

        _btnClick = transform.Find("m_btnClick").GetComponent<Button>();
        _btnClick.onClick.AddListener(OnWidgetClick);
    }

    public void SetWidgetContent(WarningType type, params object[] userData)
    {
        _type = type;
        _userData = userData;

        // A type with no case here still has its type and data stored, so a click still opens the
        // detail view, but the icon and text are left unchanged.
        switch (type)
        {
            case WarningType.IllnessLocked:
                SetContentWhenIllnessLocked();
                break;
            case WarningType.LackZone:
                SetContentWhenLackZone();
                break;
            case WarningType.LackFacility:
                SetContentWhenLackFacility();
                break;
            case WarningType.LackFunction:
                SetContentWhenLackFunction();
                break;

            case WarningType.QueueMaxLimit:
                SetContentWhenQueueMaxLimit();
                break;
            case WarningType.LackStaff:
                SetContentWhenLackStaff();
                break;
        }
    }

    private void SetContentWhenIllnessLocked()
    {
        // Expects a Patient at index 0. Any other object becomes null through the cast and fails
        // on the next line.
        _patient = _userData[0] as Patient;
        Illness illness = _patient.Illness;
        _imgIcon.SetSprite(illness.Icon);
        _textMsgContent.text = ModuleLocator.Localization.GetString("9000001");
    }

    private void SetContentWhenQueueMaxLimit()
    {
        _zone = _userData[0] as Zone;
        _imgIcon.SetSprite("T_Icon_Warning_LongWait");
        _textMsgContent.text = ModuleLocator.Localization.GetString("9000005");
    }

    private void SetContentWhenLackZone()
    {
        _zone = _userData[0] as Zone;
        // LackZone expects the Zone at index 0 and the Patient at index 1.
        _patient = _userData[1] as Patient;
        _imgIcon.SetSprite(_zone.ZoneBaseInfo.Icon);
        _textMsgContent.text = string.Format(ModuleLocator.Localization.GetString("9000003"), _zone.ZoneBaseInfo.TypeName.Localize());
    }

    private void SetContentWhenLackFacility()
    {
        // LackFacility reads only index 1, so index 0 may hold anything.
        Facility facility = _userData[1] as Facility;
        _imgIcon.SetSprite(facility.FacilityBaseInfoConfig.Icon);
        _textMsgContent.text = string.Format(ModuleLocator.Localization.GetString("9000003"), facility.FacilityBaseInfoConfig.Name.Localize());
    }

    private void SetContentWhenLackStaff()
    {
        Staff staff = _userData[1] as Staff;
        GameConfig.StaffTypeInfoConfig config = GameBase.Singleton<ConfigProvider>.Instance.Tables.StaffTypeInfoTable.Get(staff.StaffType);
        _imgIcon.SetSprite(config.Icon);
        _textMsgContent.text = string.Format(ModuleLocator.Localization.GetString("9000003"), config.Name.Localize());
    }

    private void SetContentWhenLackFunction()
    {
        // Index 2 must hold a boxed ZoneFunctionType here, or the unboxing cast throws.
        ZoneFunctionType zoneFunctionType = (ZoneFunctionType)_userData[2];
        GameConfig.ZoneFunctionTypeConfig zoneFunctionTypeConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.ZoneFunctionTypeTable.Get(zoneFunctionType);
        // Ensure third user‐data item is the full config for the tip
        _userData[2] = zoneFunctionTypeConfig;
        _imgIcon.SetSprite(zoneFunctionTypeConfig.Icon);
        _textMsgContent.text = ModuleLocator.Localization.GetString("9000004");
    }

    private void OnWidgetClick()
    {
        // Sends the same _userData array, which may have been rewritten by
        // SetContentWhenLackFunction.
        ModuleLocator.UI.ShowUI<WarningMsgDetailView>(new WarningMsgParams()
        {
            UserData = _userData,
            WarningType = _type
        });

        BIReporter.OnEvent_warning_icon_click(_type);
    }

    /// <summary>
    /// 更新警告ui由外部调用
    /// </summary> 
    public void OnUpdate()
    {
        var cam = GameSystemLocator.CameraSystem.Camera;
        if (FollowTarget == null)
            return;

        // Viewport x and y fall in 0..1 when the point is visible, and z is positive when the
        // point is in front of the camera.
        Vector3 vp = cam.WorldToViewportPoint(FollowTarget.transform.position);

        // 1) 判断是否在屏幕内
        bool onScreen = vp.x >= 0f && vp.x <= 1f && vp.y >= 0f && vp.y <= 1f && vp.z > 0f;
        // Off screen, the mask and arrow are on and the bubble is off. On screen, it is the other
        // way round.
        _maskOutScreen.enabled = !onScreen;
        _imgArrow.enabled = !onScreen;
        _imgExclamation.enabled = onScreen;
        _textMsgContent.enabled = onScreen;
        _imgMsgBackground.enabled = onScreen;

        // 2) 摄像机背后处理
        if (vp.z < 0f)
            vp.y = 0f;

        // 3) 用 ViewportToScreenPoint 得到屏幕像素坐标
        var screenPixel = cam.ViewportToScreenPoint(new Vector3(
            Mathf.Clamp01(vp.x),
            Mathf.Clamp01(vp.y),
            vp.z
        ));

        // 4) 限制到屏幕内并减去半宽高，作为锚点坐标
        RectTransform rt = transform as RectTransform;
        float halfW = rt.sizeDelta.x * 0.5f;
        float halfH = rt.sizeDelta.y * 0.5f;
        // Keeps the whole widget inside the screen. For a 100-pixel-wide widget on a 1920 screen,
        // x is held to 50..1870.
        float clampedX = Mathf.Clamp(screenPixel.x, halfW, Screen.width - halfW);
        float clampedY = Mathf.Clamp(screenPixel.y, halfH, Screen.height - halfH);

        // 5) 转成画布局部坐标（原点为画布中心）
        Vector2 anchored = new Vector2(
            clampedX - Screen.width * 0.5f,
            clampedY - Screen.height * 0.5f
        );
        // The position is the pixel offset from the screen centre. For example, clampedX 1870 on a
        // 1920 screen gives 910.
        transform.localPosition = anchored;

        // 6) 旋转箭头，使其指向目标
        Vector3 fromImgToTarget = vp - new Vector3(0.5f, 0.5f, 0f);
        // The reference direction points straight up from the viewport centre. This is the arrow
        // sprite's rest direction.
        Vector3 imgDir = new Vector3(0.5f, 1f, 0) - new Vector3(0.5f, 0.5f, 0f);
        // Passing the Vector3 values to Vector2 parameters drops z, so only the screen-plane
        // direction counts. For a target due right, the result is 270, which turns the arrow
        // clockwise to the right.
        float angle = SignedAngle(imgDir, fromImgToTarget);
        _imgArrow.rectTransform.localRotation = Quaternion.Euler(0, 0, angle);
    }


    /// <summary>
    /// 计算两个矢量之间的夹角
    /// </summary>
    private float SignedAngle(Vector2 a, Vector2 b)
    {
        // 未签名的夹角 0~180°
        float unsignedAngle = Vector2.Angle(a, b);
        // 用叉乘的 z 分量来决定符号
        float sign = Mathf.Sign(Vector3.Cross(a, b).z);
        // The sign of the cross product's z is negative for a clockwise turn from a to b.
        // Mathf.Sign returns 1 for zero, so a target straight below gives +180.
        float signedAngle = unsignedAngle * sign;

        // 如果你希望结果在 0~360°，可以这样校正
        if (signedAngle < 0f)
        { signedAngle += 360f; }

        // The result always falls in the range 0 to less than 360.
        return signedAngle;
    }
}
