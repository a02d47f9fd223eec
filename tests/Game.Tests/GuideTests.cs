using System;
using AlkaidEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Guides on the shared game: the fixture leaves the guide switch off, so each test turns it on, starts its
    /// guide through the game's own GuideSystem and turns it off again.
    /// </summary>
    [Collection("Game")]
    public class GuideTests
    {
        private static GuideSystem Guides => GameSystemLocator.GuideSystem;

        private static T WaitView<T>() where T : UIView
        {
            Assert.True(EngineLoop.RunUntil(() => ModuleLocator.UI.GetView<T>() != null, 10f), typeof(T).Name + " did not open");
            return ModuleLocator.UI.GetView<T>();
        }

        private static void Click(UIView view, string path)
        {
            view.transform.Find(path).GetComponent<Button>().onClick.Invoke();
            EngineLoop.RunFrames(1);
        }

        // What the player's `type` command does.
        private static void Type(UIView view, string path, string text)
        {
            var input = view.transform.Find(path).GetComponent<TMP_InputField>();
            input.text = text;
            input.onEndEdit.Invoke(text);
        }

        // Answers each line of the bubble dialogue with its first reply until the bubble closes.
        private static void TalkThroughBubble()
        {
            var bubble = WaitView<InteractBubbleView>();
            while (ModuleLocator.UI.GetView<InteractBubbleView>() != null)
                Click(bubble, "m_btnSelect0");
        }

        private static Transform OpenView(string prefab)
        {
            foreach (var layer in new[] { "Background", "Normal", "Popup", "Tips", "Top" })
            {
                var view = ModuleLocator.UI.UIRoot.Find(layer + "/" + prefab);
                if (view != null && view.gameObject.activeInHierarchy)
                    return view;
            }
            return null;
        }

        // Follows the running guide as a user: taps on through its dialogues and clicks what its pointer points at.
        private static void FollowGuide(float maxSeconds)
        {
            Assert.True(EngineLoop.RunUntil(() =>
            {
                var pointer = OpenView("UP_GuideFunctionView") ?? OpenView("UP_GuideDialogueView");
                var target = pointer?.Find("m_hollowMask/m_passEventImage").GetComponent<UIPassEventImage>().TargetTransform;
                if (target != null && target.parent.GetComponent<Toggle>() is Toggle toggle)
                    toggle.isOn = true;
                else if (target != null)
                    target.gameObject.GetComponentInChildren<Button>().onClick.Invoke();
                else if (pointer != null)
                    pointer.Find("m_btnTaptoClose").GetComponent<Button>().onClick.Invoke();
                else if (ModuleLocator.UI.GetView<DialogueView>() is DialogueView dialogue)
                    Click(dialogue, "ClickButton");
                return !Guides.IsGuiding();
            }, maxSeconds), "the guide did not end");
        }

        [Fact]
        public void GpcConstructionGuideLeadsThroughItsButtonsThenTheOpeningStoryPlays()
        {
            Guides.Enable = true;
            try
            {
                Assert.True(Guides.TryToStartGuide(GuideModuleType.GPCConstructionGuide));
                FollowGuide(60f);
                Assert.True(Guides.IsGuideCompleted(GuideModuleType.GPCConstructionGuide));

                Assert.True(Guides.TryToStartGuide(GuideModuleType.OpeningStory));
                var dialogue = WaitView<DialogueView>();
                Assert.NotNull(SimulateDirector.Instance.GetFirstPatient());
                EngineLoop.RunSeconds(1);
                Assert.NotEmpty(dialogue.transform.Find("ScrollView/Viewport/Content").GetComponentsInChildren<TextMeshProUGUI>()[1].text);
                FollowGuide(60f);
                Assert.True(Guides.IsGuideCompleted(GuideModuleType.OpeningStory));
                Assert.Equal(1f, Time.timeScale);
            }
            finally
            {
                Guides.Enable = false;
            }
        }

        [Fact]
        public void HospitalEntitleGuideNamesTheHospitalAndIsNotRepeated()
        {
            Guides.Enable = true;
            try
            {
                Assert.True(Guides.TryToStartGuide(GuideModuleType.HospitalEntitle));
                TalkThroughBubble();

                var naming = WaitView<HospitalNameView>();
                Type(naming, "m_inputName", "");
                Click(naming, "m_btnOk");
                Assert.NotNull(ModuleLocator.UI.GetView<HospitalNameView>());
                Type(naming, "m_inputName", "Saint Test");
                Click(naming, "m_btnOk");
                Assert.Null(ModuleLocator.UI.GetView<HospitalNameView>());

                TalkThroughBubble();
                Assert.True(EngineLoop.RunUntil(() => !Guides.IsGuiding(), 5f));

                Assert.Equal("Saint Test", GameSystemLocator.PlayerSystem.HospitalName);
                Assert.Equal("Saint Test", GameObject.Find("LandMark").GetComponentInChildren<TextMeshPro>().text);
                Assert.Contains((int)GuideModuleType.HospitalEntitle, GameSystemLocator.SaveDataSystem.CurData.CompletedGuideModules);
                Assert.False(Guides.TryToStartGuide(GuideModuleType.HospitalEntitle));
                Assert.Equal(1f, Time.timeScale);
            }
            finally
            {
                Guides.Enable = false;
            }
        }
    }
}
