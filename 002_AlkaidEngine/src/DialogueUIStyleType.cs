/// <summary>
/// Quadrant values for GuideUIStyle.DialogueStyle (see GuideDialogueView.SetDialogueWidgetStyle):
/// 1 puts the dialogue at the lower anchor with the icon on the left, 4 at the upper anchor with
/// the icon on the left.
/// </summary>
public enum DialogueUIStyleType
{
    StyleBottom = 1,
    StyleLeft = 4,
}
