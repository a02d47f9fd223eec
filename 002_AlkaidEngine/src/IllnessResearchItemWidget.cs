/*
 * Shows one disease as a tile in the research catalogue: its icon and name, grayed out and named
 * "Unknown" until at least one patient with it is cured, plus a warning badge while a reached
 * cure-count reward is still unclaimed. Assigning Illness redraws the tile, the unlock and
 * deep-research events redraw it again, the rewards event rebuilds only the badge, and a click
 * opens the disease's detail view.
 */
using AlkaidEngine;
using GameConfig;
using GameProto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IllnessResearchItemWidget : UIWidget
{
    private Illness _illness;
    private Image _imgIcon;
    private Image _imgLevelFlag;
    private TextMeshProUGUI _textLevel;
    private TextMeshProUGUI _textName;
    private Button _btnInteract;
    private TextMeshProUGUI _textResearch;
    private Image _imgResearch;
    private TextMeshProUGUI _textDeepResearch;
    private Image _imgDeepResearch;
    private Image _imgWarning;


    /// <summary>
    /// Setting this redraws at once, so BindScriptComponent must have run first.
    /// </summary>
    public Illness Illness
    {
        get
        {
            return _illness;
        }
        set
        {
            _illness = value;
            RefreshWidget();
        }
    }

    public override void BindScriptComponent()
    {
        _imgIcon = FindChildComponent<Image>("m_imgIcon");
        _textName = FindChildComponent<TextMeshProUGUI>("m_textName");
        _btnInteract = FindChildComponent<Button>("m_btnInteract");
        _btnInteract.onClick.AddListener(OnClick);

        _imgWarning = FindChildComponent<Image>("m_imgWarning");

    }

    public override void RegisterEvent()
    {
        // Both research events redraw the tile whatever id they carry.
        AddUIEvent<int>(RDEvent.OnIllnessUnlock, OnIllnessUnlock);
        AddUIEvent<int>(RDEvent.DeepResearchDisease , OnDeepResearchDisease);
        AddUIEvent<Illness>(RewardsEvent.OnRefreshRewards,OnRefreshRewards);
    }

    private void RefreshWidget()
    {
        _imgIcon.SetSprite(_illness.Icon);
        _textName.text = _illness.Name;

        int CuredPatientCount = _illness.GetCuredPatientCount();
        // Zero cures means the disease is not yet discovered, so the real name set above is
        // replaced.
        if (CuredPatientCount == 0)
        {
            _imgIcon.ToggleGrayscale(true);
            _imgWarning.gameObject.SetActive(false);
            _textName.text = "Unknown";
        }
        else
        {
            ControlImgWarning(CuredPatientCount);
        }
    }

    private void ControlImgWarning(int CuredPatientCount)
    {
        _imgIcon.ToggleGrayscale(false);
        // The badge is shown on the first tier whose threshold is reached and not yet claimed, and
        // the loop stops there; each tier before it turns the badge off. Example: thresholds 5, 10
        // and 20 with 12 cures and tier 0 claimed: tier 0 turns it off, tier 1 qualifies and
        // leaves it on.
        for (int i = 0; i < _illness.Config.CuredRewards.Count; i++)
        {
            if (CuredPatientCount >= _illness.Config.CuredRewards[i].CuredCount
                && !_illness.CheckClaimRecord(i)) 
            {
                _imgWarning.gameObject.SetActive(true);
                return;
            }
            _imgWarning.gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
       ModuleLocator.UI.ShowUI<IllnessDetailView>(_illness);
    }

    private void OnIllnessUnlock(int id)
    {
        RefreshWidget();
    }

    private void OnDeepResearchDisease(int id)
    {
        RefreshWidget();
    }

    private void OnRefreshRewards(Illness illness)
    {
        // The event carries the changed disease, so other tiles ignore it; icon and name are left
        // as they are.
        if(_illness.ID == illness.ID)
        {
            ControlImgWarning(illness.GetCuredPatientCount());
        }
    }
}
