/*
 * Plays a dialogue group as a linear chain of lines on the top UI layer. OnRefresh reads the group
 * id from userDatas[0] and an optional close callback from userDatas[1], then starts StartDialogue
 * without awaiting it. Each line gets a left or right item widget inside the scroll view; a button
 * click while a line is typing shows its full text at once. After the last line, the same button
 * closes the view and runs the callback, or completes the current guide step when there is none.
 */
using System.Threading;
using AlkaidEngine;
using AlkaidEngine.Utility;
using Cysharp.Threading.Tasks;
using GameConfig;
using UnityEngine;
using UnityEngine.UI;

[View(UILayer.Top, "UP_DialogueView")]
public class DialogueView : UIView
{
    private ScrollRect _scrollRect;
    private Button _skipBtn;
    bool _dialogueComplete;
    System.Action _CloseCallback;
    int _dialogueGroup;

    public override void BindScriptComponent()
    {
        _scrollRect = rectTransform.Find("ScrollView").GetComponent<ScrollRect>();
        _skipBtn = rectTransform.Find("ClickButton").GetComponent<Button>();
        _skipBtn.onClick.AddListener(OnSkipButtonClick);
    }

    public override void OnRefresh()
    {
        _dialogueGroup = (int)userDatas[0];
        _dialogueComplete = false;
        _CloseCallback = null;
        if (userDatas.Length > 1)
        {
            _CloseCallback = (System.Action)userDatas[1];
        }

        DialogueGroupConfig config = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueGroupTable.Get(_dialogueGroup);
        StartDialogue(config.StartDialog, config.EndDialog).Forget();
        BIReporter.OnEvent_story_begin(_dialogueGroup);
    }

    private async UniTask StartDialogue(int startID, int endID)
    {
        int currentID = startID;
        while (currentID != -1)
        {
            DialogueContentConfig contentConfig = GameBase.Singleton<ConfigProvider>.Instance.Tables.DialogueContentTable.Get(currentID);
            DialogueItemWidget item = CreateDialogueItemWidget(contentConfig);
            CancellationTokenSource cancleTokenSource = new CancellationTokenSource();
            // Races the typing against the next button click; index 1 means the click won, so
            // typing is cancelled and the whole line is shown. Each line gets its own token
            // source.
            int winIndex = await UniTask.WhenAny(item.ShowContent(contentConfig, cancleTokenSource.Token), _skipBtn.OnClickAsync());
            if (winIndex == 1)
            {
                cancleTokenSource.Cancel();
                item.ShowImmediately(ModuleLocator.Localization.GetString(contentConfig.Content));
            }
            // Only the first follow-up id is followed, and -1 ends the chain; each line is then
            // held for one unscaled second before the next appears.
            currentID = contentConfig.NextDialogue[0];
            await UniTask.WaitForSeconds(1, true);
        }
        _dialogueComplete = true;
    }

    private DialogueItemWidget CreateDialogueItemWidget(DialogueContentConfig config)
    {
        string path = "P_DialogueContentLeft";
        if (config.Direction == DialogueDirection.Right)
        {
            path = "P_DialogueContentRight";
        }
        return CreateWidgetByPath<DialogueItemWidget>(_scrollRect.content, path);
    }
    /// <summary>
    /// The same click that ends typing also reaches this handler, but it returns until the whole
    /// chain has finished.
    /// </summary>
    private void OnSkipButtonClick()
    {
        if (!_dialogueComplete)
        {
            return;
        }
        Close();
        BIReporter.OnEvent_story_end(_dialogueGroup);
        if (_CloseCallback != null)
        {
            _CloseCallback.Invoke();
        }
        else
        {
            // With no callback, closing counts as finishing the current guide step.
            GameSystemLocator.GuideSystem.CompleteCurGuideStep();
        }
    }
}
