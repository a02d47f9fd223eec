/*
 * Shows one recruitment candidate card and lets the player hire that candidate for gold. The
 * owning view calls BindScriptComponent and BindMemberProperty to cache children and the Animator,
 * then calls RefreshWidget with the staff, candidate and staff type config. That call either fills
 * the card at once or, for an ad-driven refresh, first replays the card's animation and fills it
 * after a short delay. The fill stores the gold cost and hired state in fields that the hire
 * button and RefreshCostTextColor read later, so the card must be refreshed before either is used.
 */
using AlkaidEngine;
using System.Threading;
using Cysharp.Threading.Tasks;
using GameBase;
using GameConfig;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CandidateInfoWidget : UIWidget
{
    private Animator _animator;
    /// <summary>
    /// Set by the fill step; when true the cost text holds the hired label and RefreshCostTextColor
    /// leaves its color alone.
    /// </summary>
    private bool _bHired;
    
    private Image _imgPortraitBg;
    private Image _imgPortraitIcon;
    private Image _imgTagBg;
    private Image _iconRare;
    private Image _imgTypeIcon;
    private TextMeshProUGUI _textName;

    private GameObject _skillInfo_1;
    private Image _imgSkillIcon1;
    private TextMeshProUGUI _textSkillEff1;
    
    private GameObject _skillInfo_2;
    private Image _imgSkillIcon2;
    private TextMeshProUGUI _textSkillEff2;

    private Button _btnHire;
    private Image _imgCostIcon;
    private TextMeshProUGUI _textCount;

    private Staff _staff; //员工
    private CandidateInfo _candidateInfo; //候选人信息
    
    /// <summary>
    /// Recomputed only for candidates not yet hired, so a hired card keeps the value from its
    /// previous fill.
    /// </summary>
    private int _cost; //招聘花费
    
    public override void BindScriptComponent()
    {
        _imgPortraitIcon = FindChildComponent<Image>("m_imgTagBg/m_imgPortraitIcon");
        _imgTagBg = FindChildComponent<Image>("m_imgTagBg");
        _iconRare = FindChildComponent<Image>("m_imgTagBg/m_iconRare");
        _imgTypeIcon = FindChildComponent<Image>("m_imgTagBg/m_imgTypeIcon");
        _textName = FindChildComponent<TextMeshProUGUI>("m_textName");
        
        _skillInfo_1 = rectTransform.Find("m_skillInfo_1").gameObject;
        _imgSkillIcon1 = FindChildComponent<Image>("m_skillInfo_1/m_imgSkillIcon1");
        _textSkillEff1 = FindChildComponent<TextMeshProUGUI>("m_skillInfo_1/m_textSkillEff1");
        
        _skillInfo_2 = rectTransform.Find("m_skillInfo_2").gameObject;
        _imgSkillIcon2 = FindChildComponent<Image>("m_skillInfo_2/m_imgSkillIcon2");
        _textSkillEff2 = FindChildComponent<TextMeshProUGUI>("m_skillInfo_2/m_textSkillEff2");
        
        _btnHire = FindChildComponent<Button>("m_btnHire");
        _imgCostIcon = FindChildComponent<Image>("m_btnHire/m_imgCostIcon");
        _textCount = FindChildComponent<TextMeshProUGUI>("m_btnHire/m_textCount");

        _btnHire.onClick.AddListener(OnClick_btnHireBtn);
    }
    
    /// <summary>
    /// Checks gold against the cost from the last fill and reports a shortage through the shared
    /// not-enough handler; otherwise asks the recruitment system to hire, and closes the whole
    /// candidates view only when that call returns true.
    /// </summary>
    private void OnClick_btnHireBtn()
    {
        //2.检查预算够不够
        if (!GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Gold, _cost))
        {
            GameSystemUtils.OnNotEnoughItem((int)ItemID.Gold, _cost);
            return;
        }
        
        //3.招聘新员工
        if (GameSystemLocator.StaffRecruitmentSystem.RecruitStaff(_staff, _candidateInfo))
        {
            ModuleLocator.UI.CloseView<CandidatesView>();
        }
    }

    public override void BindMemberProperty()
    {
        _animator = rectTransform.GetComponent<Animator>();
        // The Animator starts disabled so the card stays still until an ad-driven refresh turns it
        // on.
        _animator.enabled = false;
    }

    public void RefreshWidget(Staff staff, CandidateInfo info, StaffTypeInfoConfig staffInfoConfig, bool isRefreshByAD, CancellationToken clt)
    {
        // Staff and candidate are stored before branching, so a hire click during the delayed path
        // already targets the new candidate while the card still shows the old data.
        _staff = staff;
        _candidateInfo = info;
        
        if (isRefreshByAD)
        {
            DelayRefreshWidget(info, staffInfoConfig, clt).Forget();
            return;
        }
        
        RefreshWidget(info, staffInfoConfig); 
    }
    
    private void RefreshWidget(CandidateInfo info, StaffTypeInfoConfig staffTypeInfoConfig)
    {
        //名字
        var firstName = Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.Get(info.FirstNameID).Name.Localize();
        var familyName = Singleton<ConfigProvider>.Instance.Tables.RandomNameTable.Get(info.FamilyNameID).Name.Localize();
        // Each name part is looked up by ID in the random-name table and localized, then joined
        // with a space.
        _textName.text = firstName + " " + familyName;
        
        // 头像
        var staffAppearance = Singleton<ConfigProvider>.Instance.Tables.StaffAppearanceTable.Get(info.ApperanceID);
        _imgPortraitIcon.SetSprite(staffAppearance.QuadIcon);
        
        // 稀有度
        _imgTagBg.SetColorByRank((RankType)info.Rank);
        SetRankText((RankType)info.Rank);
        
        //职能图标
        _imgTypeIcon.SetSprite(staffTypeInfoConfig.Icon);
        
        // 技能信息
        SetSkillInfo(info.SkillID1, _imgSkillIcon1, _textSkillEff1);
        SetSkillInfo(info.SkillID2, _imgSkillIcon2, _textSkillEff2);
        
        // A hired card shows the hired label with no cost icon and a grayed button; _cost is not
        // recomputed in this branch.
        if (info.Hired)
        {
            _bHired = true;
            
            _textCount.text = "Hired";
            _imgCostIcon.gameObject.SetActive(false);
            
            _btnHire.image.ToggleGrayscale(true);
        }
        else
        {
            _bHired = false;
            
            _imgCostIcon.gameObject.SetActive(true);
            _btnHire.image.ToggleGrayscale(false);
            
            Map mapConfig = Singleton<ConfigProvider>.Instance.Tables.MapConfigTable.Get(GameSystemLocator.PlayerSystem.CurMapID);
            // Cost is the rank's recruit cost times the map's price exponent and currency
            // multiple, rounded to a multiple of 10: with a fractional product such as 127,
            // (int)(12.7 + 0.5) = 13, so the cost is 130; a product of 123 gives 12, so 120.
            _cost = (int) (staffTypeInfoConfig.RecruitCost[(RankType)info.Rank] * mapConfig.PriceExponent * mapConfig.CurrencyMultiple / 10 + 0.5) * 10;
            _textCount.text = "x" + _cost;
            
            // Colors the new cost at once; later gold changes recolor it through
            // RefreshCostTextColor.
            RefreshCostTextColor();
        }
    }

    public void RefreshCostTextColor()
    {
        // Hired cards show a label rather than a cost, so there is nothing to color.
        if (_bHired) return;
        
        if (GameSystemLocator.PlayerSystem.HasEnoughItem((int)ItemID.Gold, _cost))
        {
            // Affordable costs use this fixed color; unaffordable ones turn red (1, 0, 0).
            _textCount.color = new Color(0.03137255f, 0.24705882f, 0.49411765f);
        }
        else
        {
            _textCount.color = new Color(1, 0, 0);
        }
    }
    
    private async UniTaskVoid DelayRefreshWidget(CandidateInfo info, StaffTypeInfoConfig staffInfoConfig, CancellationToken clt)
    {
        _animator.enabled = true;
        // Restarts the current state of layer 0 from normalized time 0, so each refresh replays
        // the animation from its start.
        _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0 , 0f);
        // The true argument makes the 0.15 s wait ignore time scale; if the token is cancelled the
        // wait ends in cancellation and the card is not refilled.
        await UniTask.WaitForSeconds(0.15f, true, cancellationToken:clt);

        RefreshWidget(info, staffInfoConfig);
    }

    void SetRankText(RankType rankType)
    {
        // Ranks outside the three handled cases, None included, leave the rarity icon as the
        // previous fill set it.
        switch (rankType)
        {
            case RankType.None:
                break;
            case RankType.Orange:
                _iconRare.SetSprite("T_ui_yszm_icon_001");
                break;
            
            case RankType.Purple:
                _iconRare.SetSprite("T_ui_yszm_icon_002");
                break;
            
            case RankType.Blue:
                _iconRare.SetSprite("T_ui_yszm_icon_003");
                break;
            
            default:
                break;
        }
    }
    
    void SetSkillInfo(int skillID, Image skillIcon, TextMeshProUGUI skillEff)
    {
        // A skill ID of 0 marks an empty slot: the icon is hidden and the effect text reads None.
        if (skillID == 0)
        {
            skillIcon.enabled = false;
            skillEff.text = "<color=#AFC2DF>None</color>";
            return;
        }
        
        skillIcon.enabled = true;
        skillEff.enabled = true;

        // Icon and effect text come from the skill research system's skill object for this ID
        // rather than directly from the config table.
        Skill skill = GameSystemLocator.SkillResearchSystem.GetSkill(skillID);
        skillIcon.SetSprite(skill.Config.Icon);
        skillEff.text = skill.GetAttrValueString();
    }
}
