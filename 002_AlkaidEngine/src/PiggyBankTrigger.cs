/*
 * Drives the piggy bank object in the scene: it shows a click effect and click animation when a
 * reward is ready to claim, returns to idle when the bank is cleared, and opens the cured-patient
 * reward view when clicked. Start subscribes to three game events, which OnDestroy removes again,
 * and registers the object with the reward animation system.
 */
using AlkaidEngine;
using UnityEngine;

public class PiggyBankTrigger : MonoBehaviour
{
    [SerializeField] GameObject _clickEffect;
    [SerializeField] GameObject _jumpEffect;

    [SerializeField] Animator _animator;

    bool _clickEffectActive = true;  //此状态用于展示界面时恢复可点击状态

    public void Awake()
    {
        _clickEffect.gameObject.SetActive(false, ref _clickEffectActive);
        _jumpEffect.gameObject.SetActive(false);
    }

    public void Start()
    {
        GameEvent.AddEventListener(HospitalEvent.PiggyBankReady, OnPiggyBankReady);
        GameEvent.AddEventListener(HospitalEvent.PiggyBankClear, OnPiggyBankClear);
        GameEvent.AddEventListener(HospitalEvent.BuildNewLevelBegin, OnBuildNewLevelBegin);

        GameSystemLocator.RewardAnimationSystem.RegisterPiggyBank(this.gameObject);

        // Start also compares the pending reward with PiggyBankActiveThreshold directly, so a bank
        // that was already full before the listener was added still shows as ready.
        if (GameSystemLocator.PatientSystem.GetPendingClaimReward() >= GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PiggyBankActiveThreshold)
        {
            OnPiggyBankReady();
        }
    }

    void OnDestroy()
    {
        GameEvent.RemoveEventListener(HospitalEvent.PiggyBankReady, OnPiggyBankReady);
        GameEvent.RemoveEventListener(HospitalEvent.PiggyBankClear, OnPiggyBankClear);
        GameEvent.RemoveEventListener(HospitalEvent.BuildNewLevelBegin, OnBuildNewLevelBegin);
    }

    void OnPiggyBankReady()
    {
        _clickEffect.gameObject.SetActive(true, ref _clickEffectActive); //界面会取消此状态
        _animator.Play(AnimationHash.AS_Click);

        GameSystemLocator.GuideSystem.TryToStartGuide(GuideModuleType.ClaimCuredRewardGuide);
    }

    void OnPiggyBankClear()
    {
        _clickEffect.gameObject.SetActive(false, ref _clickEffectActive);
        _animator.Play(AnimationHash.AS_Idle);
    }

    public void OnClick()
    {
        // Turning the jump effect off and then on re-enables it on every click, even while it is
        // still active.
        _jumpEffect.gameObject.SetActive(false);
        _jumpEffect.gameObject.SetActive(true);

        _animator.Play(AnimationHash.AS_Jump);
        ModuleLocator.UI.ShowUI<CuredPatientRewardView>();
    }

    void OnBuildNewLevelBegin()
    {
        // Starting to build a new level hides the whole piggy bank object.
        this.gameObject.SetActive(false);
    }
}
