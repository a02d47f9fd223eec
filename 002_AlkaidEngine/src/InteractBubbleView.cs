/*
 * Shows a branching dialogue bubble anchored to a world transform. It displays the current line's
 * speaker, portrait and text, plus up to three reply buttons labelled with the lines in
 * NextDialogue. OnRefresh takes the group config, follow transform and close callback from
 * userDatas, starts at the group's StartDialog and reports the story start. Clicking a reply reads
 * that reply line and jumps to its first follow-up, or closes the view when there is none.
 * OnUpdate keeps the bubble on screen.
 */
using System;
using Cysharp.Threading.Tasks;
using AlkaidEngine;
using AlkaidEngine.Utility;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameConfig;

public partial class InteractBubbleView : UIView
{
    /// <summary>
    /// Caps the visible replies; NextDialogue entries beyond the third get no button.
    /// </summary>
    const int MAX_SELECT_ITEMS  = 3;
    RectTransform _dialogueBubbleRect;
    /// <summary>
    /// Sized to match MAX_SELECT_ITEMS; both loops in RefreshUI index it up to that limit.
    /// </summary>
    SelectItem[] _selectItems   = new SelectItem[3];
    DialogueGroupConfig _dialogueGroupConfig;
    DialogueContentConfig _dialogueContentConfig;

    System.Action _closeCallback;
    Transform _followTransform;

    /// <summary>
    /// SelectItem is a struct, so each slot is filled on a local copy that is stored into the
    /// array, then reset to default before the next slot.
    /// </summary>
    public override void BindMemberProperty()
    {
        _dialogueBubbleRect = _goBubbleRoot.GetComponent<RectTransform>();

        SelectItem item = default;
        item._btnSelect = _btnSelect0;
        item._textContent = _textSelect0;
        _selectItems[0] = item;

        item = default; 
        item._btnSelect = _btnSelect1;
        item._textContent = _textSelect1;
        _selectItems[1] = item;

        item = default;
        item._btnSelect = _btnSelect2;
        item._textContent = _textSelect2;
        _selectItems[2] = item;
    }

    private void OnClick_btnSelect0Btn()
    {
        RefreshNextDialogue(0);
    }

    private void OnClick_btnSelect1Btn()
    {
        RefreshNextDialogue(1);
    }

    private void OnClick_btnSelect2Btn()
    {
        RefreshNextDialogue(2);
    }

    private void RefreshNextDialogue(int index)
    {
        DialogueContentConfig nextDialogueConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueContentTable.Get(_dialogueContentConfig.NextDialogue[index]);
        if (nextDialogueConfig.NextDialogue[0] == -1)
        {
            // The callback runs and the story-end event is reported before the view closes.
            _closeCallback?.Invoke();
            BIReporter.OnEvent_story_end(_dialogueGroupConfig.Id);
            Close();
            return;
        }
        _dialogueContentConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueContentTable.Get(nextDialogueConfig.NextDialogue[0]);
        RefreshUI();
    }

    public override void OnRefresh()
    {
        // userDatas needs three entries; with as casts, a wrong type becomes null, which is
        // tolerated for the callback but throws at StartDialog for the group.
        _dialogueGroupConfig = userDatas[0] as DialogueGroupConfig;
        _followTransform = userDatas[1] as Transform;
        _closeCallback = userDatas[2] as System.Action;
        _dialogueContentConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueContentTable.Get(_dialogueGroupConfig.StartDialog);

        BIReporter.OnEvent_story_begin(_dialogueGroupConfig.Id);
        RefreshUI();
    }

    private void RefreshUI()
    {
        _textContent.text = _dialogueContentConfig.Content.Localize();
        DialogueActorConfig actorConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueActorTable.Get(_dialogueContentConfig.ActorID);
        _imgHeadIcon.SetSprite(actorConfig.Portrait);
        _textName.text = actorConfig.Name.Localize();
        int i = 0;
        // Shows and labels one button per reply up to three, then hides the rest; e.g. two replies
        // show buttons 0 and 1 and hide button 2.
        while (i < _dialogueContentConfig.NextDialogue.Count && i < MAX_SELECT_ITEMS)
        {
            _selectItems[i]._btnSelect.gameObject.SetActive(true);
            DialogueContentConfig nextDialogueConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueContentTable.Get(_dialogueContentConfig.NextDialogue[i]);
            _selectItems[i]._textContent.text = nextDialogueConfig.Content.Localize();
            i++;
        }
        while (i < MAX_SELECT_ITEMS)
        {
            _selectItems[i]._btnSelect.gameObject.SetActive(false);
            i++;
        }
    }

    /// <summary>
    /// Projects the target to the viewport and clamps x and y to 0..1, so an off-screen target pins
    /// the bubble to the screen edge. The point is then converted to pixels and stored as an offset
    /// from the screen centre.
    /// </summary>
    public override void OnUpdate()
    {
        Camera camera = GameSystemLocator.CameraSystem.Camera;
        Vector3 viewPos = camera.WorldToViewportPoint(_followTransform.transform.position);
        Vector3 clampViewPos = new Vector3(Mathf.Clamp01(viewPos.x), Mathf.Clamp01(viewPos.y), viewPos.z);
        Vector3 screenPos = camera.ViewportToScreenPoint(clampViewPos);
        Vector2 localPos;
        localPos.x = screenPos.x - Screen.width * 0.5f;
        localPos.y = screenPos.y - Screen.height * 0.5f;
        //约束气泡不要超出左侧屏幕边缘
        if (localPos.x - 228 < Screen.width * -0.5f)
        {
            // On a 1920-pixel-wide screen the limit is -960 + 228 = -732, so a target at screen x
            // 100 (offset -860) is moved to -732.
            localPos.x = Screen.width * -0.5f + 228;
        }
        _dialogueBubbleRect.localPosition = localPos;
    }

    /// <summary>
    /// Pairs a reply button with its label so RefreshUI can address both by choice index.
    /// </summary>
    private struct SelectItem
    {
        public Button _btnSelect;
        public TextMeshProUGUI _textContent;
    }
}
