/*
 * Opens the dialogue UI for a dialogue group, and the timeline entry point also stores the
 * PlayableDirector that started it.
 */
using AlkaidEngine;
using UnityEngine.Playables;

/// <summary>
/// 对话系统
/// </summary>
public class DialogueSystem : GameSystem
{
    PlayableDirector _director;
    public override void Init()
    {

    }

    public void StartDialogueFromTimeline(PlayableDirector director, int dialogueGroup)
    {
        _director = director;
        StartDialogue(dialogueGroup);
    }

    public void StartDialogue(int dialogueGroup)
    {
        ModuleLocator.UI.ShowUI<DialogueView>(dialogueGroup);
    }
}
