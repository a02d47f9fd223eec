/*
 * Shows a full-screen curtain that starts opaque, fades out over the seconds passed as UserData (a
 * boxed float), then closes itself.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

[AlkaidEngine.View(AlkaidEngine.UILayer.Top, "UP_BlackCurtainView", sortingOrder:10)]
public class BlackCurtainView : AlkaidEngine.UIView
{
    private CanvasGroup _canvasGroup;

    public override void BindScriptComponent()
    {
        _canvasGroup = FindChildComponent<CanvasGroup>("m_imgBlackcurtain");
    }

    public override void OnRefresh()
    {
        float lerpTime = (float)UserData;
        FadeIn(lerpTime).ToString();
    }

    private async UniTaskVoid FadeIn(float lerpTime)
    {
        // Full opacity is held for 0.2 s and the fade takes the rest, so UserData 0.5 gives a 0.3
        // s fade.
        await UniTask.WaitForSeconds(0.2f);
        lerpTime -= 0.2f;
        this._canvasGroup.alpha = 1;
        await this._canvasGroup.DOFade(0.0F, lerpTime).ToUniTask();
        Close();
    }
}
