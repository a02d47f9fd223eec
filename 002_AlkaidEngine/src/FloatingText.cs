/*
 * Animates one pooled floating label that rises, scales and fades over a fixed duration, then
 * hands itself back through its SpawnHandle. SetContent picks one of the per-type curve triples
 * and writes a sprite tag plus a colored number into the text. While the label is enabled,
 * OnUpdate runs each frame through MonoEventDriver. It first re-anchors the label over a followed
 * world point, then samples the three curves at the elapsed fraction of the duration. OnEnable
 * resets time, offset and scale, so a reused instance starts over.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using AlkaidEngine.Utility;
using AlkaidEngine;

public class FloatingText : MonoBehaviour
{
    /// <summary>
    /// Each curve sample is multiplied by its matching maximum. For example, a speed curve value of
    /// 0.5 with _maxSpeed 1 rises at 0.5 units per second.
    /// </summary>
    [SerializeField]
    private float _maxSpeed = 1.0f; //飘字的最高速度

    [SerializeField]
    private float _maxScale = 1.0f; //飘字的最大缩放

    [SerializeField]
    private float _maxAlpha = 1.0f; //飘字的最大透明度

    /// <summary>
    /// Seconds from enable until the handle is restored; also the divisor that turns elapsed time
    /// into the curve position.
    /// </summary>
    [SerializeField]
    private float _durationTime = 2.0f; //飘字持续时间

    /// <summary>
    /// Each type has a speed, scale and fade curve set in the Inspector. SetContent copies one set
    /// into _speedCurve, _scaleCurve and _alphaFadeoutCurve, which are sampled at a time fraction
    /// from 0 to about 1.
    /// </summary>
    [SerializeField]
    private AnimationCurve _moneySpeedCurve;

    [SerializeField]
    private AnimationCurve _moneyScaleCurve;

    [SerializeField]
    private AnimationCurve _moneyFadeOutCurve;

    [SerializeField]
    private AnimationCurve _diamondSpeedCurve;

    [SerializeField]
    private AnimationCurve _diamondScaleCurve;

    [SerializeField]
    private AnimationCurve _diamondFadeOutCurve;

    [SerializeField]
    private AnimationCurve _hpSpeedCurve;

    [SerializeField]
    private AnimationCurve _hpScaleCurve;

    [SerializeField]
    private AnimationCurve _hpFadeOutCurve;

    [SerializeField]
    private AnimationCurve _mpSpeedCurve;

    [SerializeField]
    private AnimationCurve _mpScaleCurve;

    [SerializeField]
    private AnimationCurve _mpFadeOutCurve;

    [SerializeField]
    private AnimationCurve _expSpeedCurve;

    [SerializeField]
    private AnimationCurve _expScaleCurve;

    [SerializeField]
    private AnimationCurve _expFadeOutCurve;

    [SerializeField]
    private AnimationCurve _satisfactionSpeedCurve;

    [SerializeField]
    private AnimationCurve _esatisfactionScaleCurve;

    [SerializeField]
    private AnimationCurve _satisfactionFadeOutCurve;

    [SerializeField]
    private AnimationCurve _fatigueSpeedCurve;

    [SerializeField]
    private AnimationCurve _fatigueScaleCurve;

    [SerializeField]
    private AnimationCurve _fatigueFadeOutCurve;

    [SerializeField]
    private AnimationCurve _positiveAppraiseCurve;

    [SerializeField]
    private AnimationCurve _positiveAppraiseScaleCurve;

    [SerializeField]
    private AnimationCurve _positiveAppraiseFadeOutCurve;

    [SerializeField]
    private AnimationCurve _negativeAppraiseCurve;

    [SerializeField]
    private AnimationCurve _negativeAppraiseScaleCurve;

    [SerializeField]
    private AnimationCurve _negativeAppraiseFadeOutCurve;

    [SerializeField]
    private AnimationCurve _researchPointSpeedCurve;

    [SerializeField]
    private AnimationCurve _researchPointScaleCurve;

    [SerializeField]
    private AnimationCurve _researchPointFadeOutCurve;

    [SerializeField]
    private AnimationCurve _AppraiseUICurve;

    [SerializeField]
    private AnimationCurve _AppraiseUIScaleCurve;

    [SerializeField]
    private AnimationCurve _AppraiseUIFadeOutCurve;

    [SerializeField]
    private AnimationCurve _SliverCoinUICurve;

    [SerializeField]
    private AnimationCurve _SliverCoinScaleCurve;

    [SerializeField]
    private AnimationCurve _SliverCoinFadeOutCurve;

    private AnimationCurve _speedCurve; //飘字的移动速度变化曲线

    private AnimationCurve _scaleCurve; //飘字的缩放大小变化曲线

    private AnimationCurve _alphaFadeoutCurve; //飘字的透明度变化曲线

    private float _accumulatedTime; //慢慢积累的时间，用于评估动画曲线信息

    private TextMeshProUGUI _textContent; //实际飘字文本内容

    private FloatingTextType _curFloatingTextType; //当前飘字文本类型

    /// <summary>
    /// Set by whoever spawns the label. OnUpdate restores it when time runs out and OnDestroy
    /// discards it, so it must be assigned before either happens.
    /// </summary>
    [HideInInspector]
    public SpawnHandle SpawnHandle;

    //跟踪对象的世界坐标
    private Vector3 _followWorldPosition;
    
    //是否需要更新屏幕位置
    private bool _needUpdateScreenPosition;
    
    /// <summary>
    /// Assigning this marks the label to be re-anchored every frame. Only SetContent for AppraiseUI
    /// clears the flag, so until then the label keeps tracking this point.
    /// </summary>
    public Vector3 FollowWorldPosition
    {
        get => _followWorldPosition;
        set
        {
            _followWorldPosition = value;
            _needUpdateScreenPosition = true; // 标记需要更新位置
        }
    }

    void Awake()
    {
        // Applying Hp content with value 0 here means the three active curves are not null if
        // OnUpdate runs before any SetContent call.
        _textContent = transform.Find("m_textContent").GetComponent<TextMeshProUGUI>();
        SetContent(FloatingTextType.Hp, 0);
    }

    private void OnEnable()
    {
        _accumulatedTime = 0;
        _textContent.transform.localPosition = Vector3.zero;
        _textContent.transform.localScale = Vector3.one;
        // Registering here and removing in OnDisable ties per-frame updates to the active state.
        // OnDisable skips the removal when ModuleLocator.Base is null.
        MonoEventDriver.AddUpdateListener(OnUpdate);
    }

    private void OnDisable()
    {
        if (ModuleLocator.Base != null)
        {
            MonoEventDriver.RemoveUpdateListener(OnUpdate);
        }
    }
    
    private void OnDestroy()
    {
        SpawnHandle.Discard();
    }

    private void OnUpdate()
    {
        //更新UI位置
        UpdateScreenPosition();
        
        // Example: with _durationTime 2 and 0.5 seconds elapsed, every curve is sampled at 0.25.
        float durationAlpha = _accumulatedTime / _durationTime;

        float speedY = _speedCurve.Evaluate(durationAlpha) * _maxSpeed;
        float scale = _scaleCurve.Evaluate(durationAlpha) * _maxScale;
        float alpha = _alphaFadeoutCurve.Evaluate(durationAlpha) * _maxAlpha;

        // Only the inner text rises, while UpdateScreenPosition sets the root's local position.
        // The rise therefore builds up on top of the anchor instead of being overwritten each
        // frame.
        _textContent.transform.position += Vector3.up * speedY * Time.deltaTime;
        _textContent.transform.localScale = Vector3.one * scale;

        Color col = _textContent.color;
        col.a = alpha;
        _textContent.color = col;

        // Time advances after sampling, so the first frame samples at 0. The handle is restored on
        // the frame that passes the duration, for example when elapsed goes from 1.99 to 2.01 with
        // a 2 second duration.
        _accumulatedTime += Time.deltaTime;
        if (_accumulatedTime > _durationTime)
        {
            SpawnHandle.Restore();
        }
    }
    
    private void UpdateScreenPosition()
    {
        if (!_needUpdateScreenPosition)
            return;

        // 世界坐标转屏幕坐标
        Vector3 screenPos = GameSystemLocator.CameraSystem.Camera.WorldToScreenPoint(FollowWorldPosition);

        // 屏幕坐标转RectTransform本地坐标
        var compensationX = Screen.width * 0.5f;
        // Subtracting half the screen size measures the point from the screen centre. Example: on
        // a 1920x1080 screen, screen point (1200, 300) becomes local (240, -240).
        var compensationY = Screen.height * 0.5f;
        Vector2 localPos = default;
        localPos.x = screenPos.x - compensationX;
        localPos.y = screenPos.y - compensationY;
        // 设置局部坐标
        transform.localPosition = localPos;
    }

    //设置当前飘字类型
    public void SetContent(FloatingTextType floatingTextType, int value)
    {
        _curFloatingTextType = floatingTextType;
        // A type with no case here leaves the previous curves and text in place.
        switch (floatingTextType)
        {
            case FloatingTextType.Money:
            {
                _speedCurve = _moneySpeedCurve;
                _scaleCurve = _moneyScaleCurve;
                _alphaFadeoutCurve = _moneyFadeOutCurve;
                _textContent.text = "<sprite name=\"emoji_dollor\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.Diamond:
            {
                _speedCurve = _diamondSpeedCurve;
                _scaleCurve = _diamondScaleCurve;
                _alphaFadeoutCurve = _diamondFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_diamond\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.Hp:
            {
                _speedCurve = _hpSpeedCurve;
                _scaleCurve = _hpScaleCurve;
                _alphaFadeoutCurve = _hpFadeOutCurve;
                _textContent.text = "<sprite name=\"emoji_healthy\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.Mp:
            {
                _speedCurve = _mpSpeedCurve;
                _scaleCurve = _mpScaleCurve;
                _alphaFadeoutCurve = _mpFadeOutCurve;
                _textContent.text = "<sprite name=\"emoji_mood\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.Exp:
            {
                _speedCurve = _expSpeedCurve;
                _scaleCurve = _expScaleCurve;
                _alphaFadeoutCurve = _expFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_exp\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.Satisfaction:
            {
                _speedCurve = _satisfactionSpeedCurve;
                _scaleCurve = _esatisfactionScaleCurve;
                _alphaFadeoutCurve = _satisfactionFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_exp\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.Fatigue:
            {
                _speedCurve = _fatigueSpeedCurve;
                _scaleCurve = _fatigueScaleCurve;
                _alphaFadeoutCurve = _fatigueFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_Energe\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.PositiveAppraise:
            {
                _speedCurve = _positiveAppraiseCurve;
                _scaleCurve = _positiveAppraiseScaleCurve;
                _alphaFadeoutCurve = _positiveAppraiseFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_possitive\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.NegativeAppraise:
            {
                _speedCurve = _negativeAppraiseCurve;
                _scaleCurve = _negativeAppraiseScaleCurve;
                _alphaFadeoutCurve = _negativeAppraiseFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_negative\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.ResearchPoint:
            {
                _speedCurve = _researchPointSpeedCurve;
                _scaleCurve = _researchPointScaleCurve;
                _alphaFadeoutCurve = _researchPointFadeOutCurve;
                _textContent.text = "<sprite name=\"T_icon_ResearchPoint\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.AppraiseUI:
            {
                _speedCurve = _AppraiseUICurve;
                _scaleCurve = _AppraiseUIScaleCurve;
                _alphaFadeoutCurve = _AppraiseUIFadeOutCurve;
                // Clearing the flag stops re-anchoring, so an AppraiseUI label stays where it was
                // placed unless FollowWorldPosition is assigned after this call.
                _needUpdateScreenPosition = false; // 标记无需更新位置
                // Zero counts as unhappy; only strictly positive values get the happy sprite.
                if(value > 0)
                    _textContent.text = "<sprite name=\"T_icon_Happy\"> " + GetColoredValue(value);
                else
                    _textContent.text = "<sprite name=\"T_icon_Unhappy\"> " + GetColoredValue(value);
                break;
            }
            case FloatingTextType.SliverCoin:
            {
                _speedCurve = _SliverCoinUICurve;
                _scaleCurve = _SliverCoinScaleCurve;
                _alphaFadeoutCurve = _SliverCoinFadeOutCurve;
                _textContent.text = "<sprite name=\"emoji_slivercoin\"> " + GetColoredValue(value);
                break;
            }

        }
    }
    
    private string GetColoredValue(int value)
    {
        // Appraise types show a count with an x prefix, green for positive and red for negative
        // whatever the sign. Other types are colored by sign: 5 becomes green +5, -3 becomes red
        // -3, and 0 becomes red 0 because zero is not greater than zero.
        return _curFloatingTextType switch
        {
            FloatingTextType.PositiveAppraise => $"<color=#00FF00> x{value}</color>",
            FloatingTextType.NegativeAppraise => $"<color=#FF0000> x{value}</color>",
            _ => value > 0 ? $"<color=#00FF00> +{value}</color>" : $"<color=#FF0000> {value}</color>"
        };
    }
}
