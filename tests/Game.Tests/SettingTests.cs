/*
 * Drives the settings view in the shared in-process game, where the test reads or sets StandIn's
 * state directly. Clicks go by path from the UI root, through layer folders such as "Normal" and
 * "Top", and each click is followed by one engine frame. Each test ends by closing every view but
 * the main one, so the next test in the "Game" collection starts from the main screen.
 */
using AlkaidEngine;
using Harerush.SDK.BindManager;
using Harerush.SDK.Debug;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The settings view where the test must read or set the SDK stand-in's state (clipboard, bind answer).
    /// </summary>
    [Collection("Game")]
    public class SettingTests
    {
        private static void Click(string path)
        {
            EngineLoop.Click(ModuleLocator.UI.UIRoot.Find(path).gameObject);
            // One frame lets the click's handler run before the next step.
            EngineLoop.RunFrames(1);
        }

        private static void OpenSettings()
        {
            EngineLoop.Click(ModuleLocator.UI.GetView<GameMainView>().transform.Find("m_btnSetting").gameObject);
            EngineLoop.RunFrames(1);
        }

        [Fact]
        public void CopyPutsTheUserIdOnTheClipboard()
        {
            OpenSettings();
            Click("Normal/UP_SettingView/m_btnCopy");

            Assert.Equal(GameSystemLocator.PlayerSystem.UserID, StandIn.Clipboard);
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            EngineLoop.RunFrames(1);
        }

        [Theory]
        [InlineData("6001", "This account is linked to another player. Switch to it?")]
        [InlineData("6002", "当前设备uid已经绑定过其他第三方账号")]
        public void RefusedBindShowsItsMessage(string errCode, string message)
        {
            OpenSettings();
            Click("Normal/UP_SettingView/ViewContent/AccountContent/m_btnFacebook");
            // The bind answer is set after the link prompt opens and before Yes, so the bind that
            // Yes starts gets this error code.
            StandIn.SetNextBindAnswer(BindType.Facebook, "fb-1", errCode);
            Click("Top/UP_MessageBoxView/m_imgbackground/buttonContent/m_btnYes");

            var box = ModuleLocator.UI.UIRoot.Find("Top/UP_MessageBoxView/m_imgbackground/m_textMessage");
            Assert.Equal(message, box.GetComponent<TMP_Text>().text);
            // A refused bind stores no BindType, so the default 0 is read.
            Assert.Equal(0, PlayerPrefs.GetInt("BindType", 0));
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            EngineLoop.RunFrames(1);
        }
    }
}
