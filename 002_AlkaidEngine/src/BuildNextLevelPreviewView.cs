/*
 * Shows a popup that previews the next map before the player pays to build it. BindScriptComponent
 * finds the child widgets and wires both buttons. BindMemberProperty then gathers the five patient
 * images into a list. OnRefresh uses the current map config for the cost and the new-clinic icons,
 * and the config whose Id is one higher for the title and the unlockable patients. Tapping build
 * asks the player system to build, and only on success does it start the preview animation and
 * close.
 */
using System;
using System.Collections.Generic;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// 构建下一关预览视图界面
/// 显示解锁新关卡的预览信息，包括：预计新增的诊所、可解锁的病患类型、解锁花费
/// </summary>
[View(UILayer.Popup, "UP_BuildNextLevelPreviewView", false, 10)]
public class BuildNextLevelPreviewView : UIView
{
    // 关闭界面按钮：点击任意位置可关闭界面
    private Button _btnTaptoClose;
    
    // 界面标题文本：显示预览界面标题
    private TextMeshProUGUI _textTitle;
    
    // 病患图标图片列表
    private List<Image> _imgPatients = new List<Image>(5);

    // 病患图标图片0：显示可解锁的第1种病患类型
    private Image _imgPatient0;
    
    // 病患图标图片1：显示可解锁的第2种病患类型
    private Image _imgPatient1;
    
    // 病患图标图片2：显示可解锁的第3种病患类型
    private Image _imgPatient2;
    
    // 病患图标图片3：显示可解锁的第4种病患类型
    private Image _imgPatient3;
    
    // 病患图标图片4：显示可解锁的第5种病患类型
    private Image _imgPatient4;
    
    // 新增诊所图标图片1
    private Image _imgNewClinic0;

    // 新增诊所图标图片2
    private Image _imgNewClinic1;
    
    // 启动建设下一关按钮：点击后开始解锁新关卡
    private Button _btnBuild;
    
    // 建设按钮内资源图标图片
    private Image _imgIcon;
    
    // 建设按钮内资源data
    private TextMeshProUGUI _textCost;

    /// <summary>
    /// 绑定脚本组件和初始化
    /// </summary>
    public override void BindScriptComponent()
    {
        _btnTaptoClose = FindChildComponent<Button>("m_btnTaptoClose");
        _textTitle = FindChildComponent<TextMeshProUGUI>("Image/m_textTitle");
        _imgPatient0 = FindChildComponent<Image>("Image/m_imgPatient0");
        _imgPatient1 = FindChildComponent<Image>("Image/m_imgPatient1");
        _imgPatient2 = FindChildComponent<Image>("Image/m_imgPatient2");
        _imgPatient3 = FindChildComponent<Image>("Image/m_imgPatient3");
        _imgPatient4 = FindChildComponent<Image>("Image/m_imgPatient4");
        _imgNewClinic0 = FindChildComponent<Image>("m_imgNewClinic0");
        _imgNewClinic1 = FindChildComponent<Image>("m_imgNewClinic1");
        _btnBuild = FindChildComponent<Button>("m_btnBuild");
        _imgIcon = FindChildComponent<Image>("m_btnBuild/layout/m_imgIcon");
        _textCost = FindChildComponent<TextMeshProUGUI>("m_btnBuild/layout/m_textCost");

        // 设置组件事件
        _btnTaptoClose.onClick.AddListener(OnClick_btnTaptoCloseBtn);
        _btnBuild.onClick.AddListener(OnClick_btnBuildBtn);
    }

    /// <summary>
    /// Reads fields assigned in BindScriptComponent, so it must run after it or null entries are
    /// added. The add order lets RefreshPatients treat list slot i as _imgPatient i.
    /// </summary>
    public override void BindMemberProperty()
    {
        _imgPatients.Add(_imgPatient0);
        _imgPatients.Add(_imgPatient1);
        _imgPatients.Add(_imgPatient2);
        _imgPatients.Add(_imgPatient3);
        _imgPatients.Add(_imgPatient4);
    }
    
    /// <summary>
    /// 点击关闭按钮：关闭界面
    /// </summary>
    private void OnClick_btnTaptoCloseBtn()
    {
        Close();
    }

    /// <summary>
    /// 点击建设下一关按钮：检查资源并开始解锁新关卡
    /// 成功后关闭界面并播放相关动画
    /// </summary>
    private void OnClick_btnBuildBtn()
    {
        // BuildNextLevel reports failure with false; the popup then stays open and no animation
        // plays.
        if (!GameSystemLocator.PlayerSystem.BuildNextLevel())
            return;

        // Forget starts the animation without awaiting it, so Close runs right away while the
        // animation carries on.
        ProceduralAnimation.PlayBuildNextLevelPreviewAnimation().Forget();
        Close();
    }

    /// <summary>
    /// 界面刷新：加载并显示当前房间的解锁预览信息
    /// 包括：预计解锁的诊所、可解锁的病患类型、解锁花费
    /// </summary>
    public override void OnRefresh()
    {
        var playerSystem =  GameSystemLocator.PlayerSystem;

        // 获取当前关卡配置
        var mapConfig = playerSystem.MapConfig;
        _textCost.text =  mapConfig.UnlockTargetNumber.ToCurrencyString();
      
        // 刷新诊所配置显示
        RefreshClinic(mapConfig);

        // 获取下一关卡配置
        var nextMapConfig = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(mapConfig.Id + 1);
        // The next map is found by the current Id plus one. Its localized name is passed as the
        // argument of the title string.
        _textTitle.text = ModuleLocator.Localization.GetString("9500007", nextMapConfig.Name.Localize());
        
        // 刷新可解锁的病患类型
        RefreshPatients(nextMapConfig);
        
        // 检查当前资源是否足够建设下一关
        if (playerSystem.HasEnoughItem(mapConfig.CuredReward, mapConfig.UnlockTargetNumber))
            _textCost.color = UnityEngine.Color.white;
        else
        {
            // Red cost text and a grayscale build button mean HasEnoughItem said no for the
            // current map's CuredReward against UnlockTargetNumber. The button stays clickable,
            // and BuildNextLevel makes the final check.
            _textCost.color = UnityEngine.Color.red;
            _btnBuild.image.ToggleGrayscale(true);
        }
    }
    
    /// <summary>
    /// 刷新诊所配置显示：根据当前关卡的诊所解锁配置控制诊所图标显示
    /// </summary>
    /// <param name="mapConfig">当前关卡配置</param>
    private void RefreshClinic(Map mapConfig)
    {
        // A count of zero hides both clinic icons; a count of one shows only the first.
        switch (mapConfig.CanGetNewClinics.Count)
        {
            // 没有新诊所
            case 0:
                _imgNewClinic0.gameObject.SetActive(false);
                _imgNewClinic1.gameObject.SetActive(false);
                break;
            
            // 一个新诊所
            case 1:
                _imgNewClinic0.gameObject.SetActive(true);
                _imgNewClinic1.gameObject.SetActive(false);
                break;
        }
    }
    
    /// <summary>
    /// 刷新病患显示：根据下一关卡的病患解锁配置显示可解锁的病患类型
    /// 加载各种病患的剪影图标
    /// </summary>
    /// <param name="nextMapConfig">下一关卡配置</param>
    private void RefreshPatients(Map nextMapConfig)
    {
        // Five slots are always walked. Example: with three unlock entries, slots 0 to 2 get their
        // illness sketch icons and are shown, and slots 3 and 4 are hidden. Entries past the fifth
        // are never displayed.
        for (var i = 0; i < 5; i++)
        {
            if (i < nextMapConfig.PatientUnlockList.Count)
            {
                var illness = GameSystemLocator.IllnessSystem.GetIllness(nextMapConfig.PatientUnlockList[i].ID);
                _imgPatients[i].SetSprite(illness.Config.SketchIcon);
                // Visibility is toggled on the image's parent, so whatever surrounds the icon
                // appears and disappears with it.
                _imgPatients[i].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _imgPatients[i].transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
