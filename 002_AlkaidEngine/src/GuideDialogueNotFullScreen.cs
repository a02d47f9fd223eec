/*
 * Reuses the guide dialogue prefab and its behaviour unchanged, but registers it on the Popup
 * layer.
 */
using AlkaidEngine;

[View(UILayer.Popup, "UP_GuideDialogueView", false, 10)]
public class GuideDialogueNotFullScreen : GuideDialogueView
{
    
}
