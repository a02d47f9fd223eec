/*
 * Shows the money earned while idle as a panel that slides in from the right, waits, slides back
 * out and hides itself. OnRefresh reads the int from UserData, starts the enter tween and launches
 * DelayHide with a new cancellation token. OnDestroy cancels that token, which stops a pending
 * wait or exit tween.
 */
using System.Threading;
using AlkaidEngine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Popup, "UP_LevelIdleGainsView", false, 100)]
public class LevelIdleGainsView : UIView
{
    private GameObject _goAnimRoot;
    private TextMeshProUGUI _textMoney;
    private CancellationTokenSource _cls;

    public override void BindScriptComponent()
    {
        _goAnimRoot = FindChild("m_goAnimRoot").gameObject;
        _textMoney = FindChildComponent<TextMeshProUGUI>("m_goAnimRoot/Image/m_textMoney");
    }

    public override void OnRefresh()
    {
        int value = (int) UserData;
        _textMoney.text = value.ToString();
        // The panel starts 400 units to the right of its rest position, and the OutBack tween
        // brings it in over 0.5 seconds.
        _goAnimRoot.transform.localPosition = new Vector3(400, 0, 0);
        Vector3 newPos = new Vector3(0, 0, 0);
        _goAnimRoot.transform.DOLocalMove(newPos, 0.5f).SetEase(Ease.OutBack);
        _cls = new CancellationTokenSource();
        DelayHide(_cls.Token).Forget();
    }

    private async UniTaskVoid DelayHide(CancellationToken clt)
    {
        // The panel stays visible for 3 seconds, then moves back to x 400 before it hides.
        await UniTask.WaitForSeconds(3.0f, cancellationToken: clt);
        Vector3 newPos = new Vector3(400, 0, 0);
        await _goAnimRoot.transform.DOLocalMove(newPos, 0.5f).SetEase(Ease.OutBack).ToUniTask(cancellationToken: clt);
        await UniTask.DelayFrame(1, cancellationToken: clt);
        Hide();
    }

    public override void OnDestroy()
    {
        _cls.Cancel();
        _cls.Dispose();
    }
}
