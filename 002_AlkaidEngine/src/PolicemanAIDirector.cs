/*
 * While the simulation runs, plays a keep-order or reassure animation at a configured interval and
 * shows a matching localized speech bubble at the DialogSocket child. The bubble texts are loaded
 * once into a static list shared by every instance.
 */
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class PolicemanAIDirector : MonoBehaviour
{
    /// <summary>
    /// Filled by the first Awake with KeepOrder and PacifyPeople texts; later instances see it
    /// non-empty and skip loading.
    /// </summary>
    private static readonly List<GameConfig.OutHospitalBubbleTextConfig> _bubbleTexts = new();

    private Transform _dialogSocket;
    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _dialogSocket = transform.Find("DialogSocket");

        SetupBubbleTexts();
    }

    private void Start()
    {
        WaitingForGameReady().Forget();
    }

    private void SetupBubbleTexts()
    {
        if (_bubbleTexts.Count != 0)
        {
            return;
        }

        foreach (var textConfig in GameBase.Singleton<ConfigProvider>.Instance.Tables.OutHospitalBubbleTextTable.DataList)
        {
            if (textConfig.TextType == GameConfig.TextType.KeepOrder
                || textConfig.TextType == GameConfig.TextType.PacifyPeople)
            {
                _bubbleTexts.Add(textConfig);
            }
        }
    }

    /// <summary>
    /// Waits at most one frame when the world is not InGame, then starts the loop whatever the
    /// state is.
    /// </summary>
    private async UniTaskVoid WaitingForGameReady()
    {
        if (SimulateDirector.Instance.WorldState != SimulateWorldState.InGame)
        {
            await UniTask.NextFrame();
        }
        PerformAITask(SimulateDirector.CancelToken).Forget();
    }

    /// <summary>
    /// Each tick picks a random text. Its TextType chooses the animation, cross-faded over 0.2
    /// seconds, and its TextID gives the localized bubble text. The loop ends when the simulation
    /// token is cancelled.
    /// </summary>
    private async UniTaskVoid PerformAITask(CancellationToken clt)
    {
        var aiIntervalTime = GameBase.Singleton<ConfigProvider>.Instance.Tables.GameMisicTable.PoliceAIInterval;
        while (!clt.IsCancellationRequested)
        {
            await UniTask.WaitForSeconds(aiIntervalTime, cancellationToken: clt);

            var rand = _bubbleTexts.GetRandomItem();
            switch (rand.TextType)
            {
                case GameConfig.TextType.KeepOrder:
                    _animator.CrossFade(AnimationHash.AS_KeepOrder, 0.2f);
                    break;
                case GameConfig.TextType.PacifyPeople:
                    _animator.CrossFade(AnimationHash.AS_Reassure, 0.2f);
                    break;
            }

            GameSystemLocator.DialogBubbleSystem.ShowCommonBubble(_dialogSocket, 
                ModuleLocator.Localization.GetString(rand.TextID));
        }
    }
}
