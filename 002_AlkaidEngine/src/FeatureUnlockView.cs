/*
 * Shows a popup announcing a newly unlocked feature, then flies its icon to that feature's place
 * in the main view. OnRefresh fills the name and icon from the GameplayUnlockConfig passed as
 * UserData and keeps that config. A tap hides the content and starts a Bezier flight from the icon
 * to the object GameMainView returns for the config. When the flight ends, the popup closes and
 * GameMainView is told about the unlock.
 */
using System;
using AlkaidEngine;
using AlkaidEngine.Utility;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 功能解锁界面视图
/// 展示新解锁功能的图标、名称和描述
/// 支持播放解锁动画效果
/// </summary>
[View(UILayer.Popup, "UP_FeatureUnlockView", false, 10)]
public class FeatureUnlockView : UIView
{

    // 当前解锁的功能配置
    private GameplayUnlockConfig _unlockConfig;
    
    // 点击关闭按钮：点击界面任意位置可关闭
    private Button _btnTapToClose;
    
    // 内容根节点：包含图标和描述的容器
    private GameObject _goContentRoot;
    
    // 功能名称文本：显示解锁的功能名称
    private TextMeshProUGUI _textFeatureName;

    // 功能图标：显示解锁的功能图标
    private Image _imgFeatureIcon;
    
    /// <summary>
    /// 绑定脚本组件和初始化
    /// </summary>
    public override void BindScriptComponent()
    {
        _btnTapToClose = FindChildComponent<Button>("m_btnTapToClose");
        _goContentRoot = FindChild("m_goContentRoot").gameObject;
        _textFeatureName = FindChildComponent<TextMeshProUGUI>("m_goContentRoot/GoFeature/m_textFeatureName");
        _imgFeatureIcon = FindChildComponent<Image>("m_imgFeatureIcon");

        // 设置点击事件
        _btnTapToClose.onClick.AddListener(OnClick_btnTapToCloseBtn);
    }

    /// <summary>
    /// 点击关闭按钮：关闭界面并播放解锁动画
    /// </summary>
    private void OnClick_btnTapToCloseBtn()
    {
        // The tap layer turns transparent and non-interactable, so a second tap cannot add another
        // animation component. The icon is not under m_goContentRoot, so it stays visible after
        // the content is hidden.
        _btnTapToClose.image.color = new Color(0f, 0f, 0f, 0f);
        _btnTapToClose.interactable = false;
        _goContentRoot.gameObject.SetActive(false);
        UnlockAnimation();
    }
    
    /// <summary>
    /// 界面刷新时更新内容
    /// </summary>
    public override void OnRefresh()
    {
        // UserData must be a GameplayUnlockConfig; the as cast yields null for anything else.
        var config =  (UserData as GameplayUnlockConfig);
        _textFeatureName.text = config.Name.Localize();
        _imgFeatureIcon.SetSprite(config.Icon);
        _unlockConfig = config;
    }
   
    /// <summary>
    /// 播放解锁动画：图标沿贝塞尔曲线飞向目标位置
    /// </summary>
    private void UnlockAnimation()
    {
        var comp = _imgFeatureIcon.gameObject.AddComponent<BezierLineAnimation>();
        var startLocalPosition = CalculateCanvasLocalPosition(_imgFeatureIcon.gameObject);
        comp.From = startLocalPosition;
        // A feature with no object in the main view has no target, so GameplayUnlockTable shows no
        // pop-up for it.
        comp.To = CalculateCanvasLocalPosition(GetUnlockTarget());
        // The control point sits a random int offset from the start, with x in [-300, 300) and y
        // in [-100, 0). Example: start (100, 200) with x = -50 and y = -20 gives cross (50, 180).
        var x = UnityEngine.Random.Range(-300, 300);
        var y = UnityEngine.Random.Range(-100, 0);
        comp.Cross = new Vector3(startLocalPosition.x + x, startLocalPosition.y + y, 0);
        comp.Play();
        comp.OnAnimationEnd = () =>
        {
            ModuleLocator.UI.CloseView<FeatureUnlockView>();
            ModuleLocator.UI.GetView<GameMainView>().OnFeatureUnlock(_unlockConfig);
        };
    }

    /// <summary>
    /// 获取解锁目标位置：根据解锁类型确定飞行终点
    /// </summary>
    /// <returns>目标UI对象位置</returns>
    private GameObject GetUnlockTarget()
    {
        var main = ModuleLocator.UI.GetView<GameMainView>();
        return main.GetGameObjectByFeatureType(_unlockConfig);
    }

    /// <summary>
    /// 计算Canvas局部坐标：将世界坐标转换为UI Canvas坐标
    /// </summary>
    /// <param name="go">要转换的游戏对象</param>
    /// <returns>转换后的Canvas局部坐标</returns>
    private Vector3 CalculateCanvasLocalPosition(GameObject go)
    {
        // Goes from world space to screen space through the UI camera, then into UIRoot's local
        // space. The Vector2 result becomes a Vector3 with z = 0.
        var screenPos = RectTransformUtility.WorldToScreenPoint(ModuleLocator.UI.UICamera, go.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ModuleLocator.UI.UIRoot as RectTransform, screenPos,
            ModuleLocator.UI.UICamera, out var location);
        return location;
    }
}
