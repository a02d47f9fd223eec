/*
 * Lets a UIModule open MessageBoxView with a style, text and yes/no callbacks; noAction may be
 * left out.
 */
using System;
using AlkaidEngine;

public static class UIModuleMessageBoxExtension
{
    public static void ShowMessageBox(this UIModule uiModule, MsgBoxStyle style, string msgContent, Action yesAction, Action noAction = null)
    {
        uiModule.ShowUI<MessageBoxView>(style, msgContent, yesAction, noAction);
    }
}
