/*
 * Drives guide flows and nearby UI on the shared game from GameFixture, acting as a user would.
 * The helpers run frames until a view opens, click by transform path and then run one frame, and
 * in FollowGuide act once per frame inside RunUntil on whatever the guide's pointer or dialogue
 * currently shows. The game stays shared between tests, so each test that turns Guides.Enable on
 * turns it back off in a finally block. That way the next test still starts with guides off, even
 * after a failed assert.
 */
using System;
using System.Linq;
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

        /// <summary>
        /// Runs frames for up to 10 seconds of game time until a view of type T is open, then looks
        /// it up again to return it. If the view never opens, the assert fails with its type name.
        /// </summary>
        private static T WaitView<T>() where T : UIView
        {
            Assert.True(EngineLoop.RunUntil(() => ModuleLocator.UI.GetView<T>() != null, 10f), typeof(T).Name + " did not open");
            return ModuleLocator.UI.GetView<T>();
        }

        /// <summary>
        /// If the path finds nothing, the test fails on the null. The single frame afterwards lets
        /// whatever the click starts, such as opening or closing views, happen before the caller
        /// checks it.
        /// </summary>
        private static void Click(UIView view, string path)
        {
            EngineLoop.Click(view.transform.Find(path).gameObject);
            EngineLoop.RunFrames(1);
        }

        // What the player's `type` command does.
        private static void Type(UIView view, string path, string text)
        {
            // Unlike Click, no frame runs afterwards, so callers follow it with a click.
            EngineLoop.Type(view.transform.Find(path).gameObject, text);
        }

        // Answers each line of the bubble dialogue with its first reply until the bubble closes.
        private static void TalkThroughBubble()
        {
            var bubble = WaitView<InteractBubbleView>();
            // The cap of 30 replies ends the loop for a bubble that never closes, and the
            // Assert.Null below then fails.
            for (var i = 0; i < 30 && ModuleLocator.UI.GetView<InteractBubbleView>() != null; i++)
                Click(bubble, "m_btnSelect0");
            Assert.Null(ModuleLocator.UI.GetView<InteractBubbleView>());
        }

        /// <summary>
        /// Looks only at direct children of each layer canvas whose name is exactly the prefab
        /// string, and returns only one that is active in the hierarchy.
        /// </summary>
        private static Transform OpenView(string prefab)
        {
            foreach (var layer in UIModule.LayerCanvasNames)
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
            // Each frame the lambda does at most one thing, in this order of preference: set a
            // Toggle target on, click a Button target, tap to close the pointer view, or tap a
            // dialogue. It then reports whether guiding has ended.
            Assert.True(EngineLoop.RunUntil(() =>
            {
                var pointer = OpenView("UP_GuideFunctionView") ?? OpenView("UP_GuideDialogueView");
                // The pass-event image under the hollow mask holds the transform the pointer
                // marks. It is null when no pointer view is open.
                var target = pointer?.Find("m_hollowMask/m_passEventImage").GetComponent<UIPassEventImage>().TargetTransform;
                // A target whose parent holds a Toggle is switched by setting isOn, which sends
                // onValueChanged. Any other target is clicked through the first Button at or below
                // it.
                if (target != null && target.parent.GetComponent<Toggle>() is Toggle toggle)
                    toggle.isOn = true;
                else if (target != null)
                    EngineLoop.Click(target.gameObject.GetComponentInChildren<Button>().gameObject);
                else if (pointer != null)
                    EngineLoop.Click(pointer.Find("m_btnTaptoClose").gameObject);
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

                // The opening story starts only after the construction guide has completed. Its
                // dialogue opens with a first patient already in the world.
                Assert.True(Guides.TryToStartGuide(GuideModuleType.OpeningStory));
                var dialogue = WaitView<DialogueView>();
                Assert.NotNull(SimulateDirector.Instance.GetFirstPatient());
                EngineLoop.RunSeconds(1);
                // After one second the second text component in the dialogue's scroll content must
                // have text.
                Assert.NotEmpty(dialogue.transform.Find("ScrollView/Viewport/Content").GetComponentsInChildren<TextMeshProUGUI>()[1].text);
                FollowGuide(60f);
                Assert.True(Guides.IsGuideCompleted(GuideModuleType.OpeningStory));
                Assert.Equal(1f, Time.timeScale);

                // The camera follows the walking patient after it has stepped, in the frame's late phase.
                var camera = GameSystemLocator.CameraSystem;
                Assert.True(EngineLoop.RunUntil(() => camera.CameraControlState == CameraControlState.FollowActor, 5f));
                // Last picks the most recent patient of spawn ID 17, because the cheat test also
                // spawns that ID into the shared world.
                var patient = SimulateDirector.Instance.Patients.Last(p => p.SpawnDataID == 17).RootTransform; // the story's own
                var z = patient.position.z;
                EngineLoop.RunFrames(1);
                Assert.NotEqual(z, patient.position.z);
                // The camera's z trails the patient's by 60 along its forward axis, checked to 3
                // decimal places. For example, patient z 10 and forward.z 0.5 give camera z -20.
                Assert.Equal(patient.position.z - 60f * camera.Camera.transform.forward.z, camera.Camera.transform.position.z, 3);
            }
            finally
            {
                // The story leaves the camera following its patient, so the finally block stops
                // that along with the guides.
                Guides.Enable = false;
                // The story ends with the camera following its patient.
                GameSystemLocator.CameraSystem.StopFollowActor();
            }
        }

        [Fact]
        public void MissionHintAppearsOnTheMissionButtonAndGoesOnceTheMissionIsClaimed()
        {
            var player = GameSystemLocator.PlayerSystem;
            if (player.NeighborhoodUnlockLevel < 2)
                player.AddExpAndTryLevelUp(1);
            var missionSystem = GameSystemLocator.MissionSystem;
            // Sets the first mission line's state value to 1000, then reopens the main view alone.
            // The three frames give the weak-guide hint time to attach.
            missionSystem.GetMissionStateByID(missionSystem.MissionLine1ID).Value = 1000;
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            ModuleLocator.UI.ShowUI<GameMainView>();
            var main = ModuleLocator.UI.GetView<GameMainView>();
            EngineLoop.RunFrames(3);
            var hint = main.transform.Find("UP_WeakGuideWidget(Clone)");
            Assert.NotNull(hint);
            // The hint sits exactly on the mission button, and its text is localization key
            // 9010000.
            Assert.Equal(main.transform.Find("m_btnMission").position, hint.position);
            Assert.Equal(ModuleLocator.Localization.GetString("9010000"), hint.Find("m_imgTextBg/m_textContent").GetComponent<TextMeshProUGUI>().text);

            Click(main, "m_btnMission");
            var missions = WaitView<MainMissionView>();
            Click(missions, "MissionContent/MainMission0/m_available/m_progressCount/m_btnClaim");
            ModuleLocator.UI.CloseAllWithOut<GameMainView>();
            EngineLoop.RunFrames(2);
            // The hint stays only while a line is still complete (the shared game's gold may complete the next mission at once).
            Assert.Equal(missionSystem.HasAnyCompleteMissionLine(), main.transform.Find("UP_WeakGuideWidget(Clone)") != null);
        }

        [Fact]
        public void GuideStartsOnlyWhileEnabledAndOneWithNothingToShowIsCompletedAtOnce()
        {
            // DoctorTired was never registered before; zone 403201 is not in the test world, so there is nothing to show.
            Assert.False(Guides.TryToStartGuide(GuideModuleType.DoctorTired));
            // With guides off, the guide is neither started nor marked completed.
            Assert.False(Guides.IsGuideCompleted(GuideModuleType.DoctorTired));

            Guides.Enable = true;
            try
            {
                // With guides on, it still does not start, but it is recorded as completed in the
                // save data and nothing is left guiding.
                Assert.False(Guides.TryToStartGuide(GuideModuleType.DoctorTired));
                Assert.True(Guides.IsGuideCompleted(GuideModuleType.DoctorTired));
                Assert.Contains((int)GuideModuleType.DoctorTired, GameSystemLocator.SaveDataSystem.CurData.CompletedGuideModules);
                Assert.False(Guides.IsGuiding());
            }
            finally
            {
                Guides.Enable = false;
            }
        }

        [Fact]
        public void CheatSpawnsPatientsOfTheSpawnIdIntoTheWorld()
        {
            ModuleLocator.UI.ShowUI<GameCheatView>();
            var cheat = ModuleLocator.UI.GetView<GameCheatView>();
            var before = SimulateDirector.Instance.Patients.Count;
            Type(cheat, "m_goPatientSpawn/m_inputPatientID", "17");
            Type(cheat, "m_goPatientSpawn/m_inputPatientICount", "2");
            EngineLoop.Click(cheat.transform.Find("m_goPatientSpawn/m_btnSpawnPatient").gameObject);
            // The count is checked straight after the click with no frame run, so the spawn adds
            // patients at once. Their root transforms are checked only after a second.
            Assert.Equal(before + 2, SimulateDirector.Instance.Patients.Count);
            var spawned = SimulateDirector.Instance.Patients[before];
            EngineLoop.RunSeconds(1);
            Assert.NotNull(spawned.RootTransform);
            Click(cheat, "m_btnClose");
            Assert.Null(ModuleLocator.UI.GetView<GameCheatView>());
        }

        [Fact]
        public void RibbonLeftByTheBuildTimelineOpensTheNewDepartmentView()
        {
            var camera = GameSystemLocator.CameraSystem.Camera;
            // The timeline is placed 2 units in front of the camera so its ribbon projects onto
            // the screen. The click is sent as a mouse-click event at the ribbon's screen point.
            var timeline = ModuleLocator.Resource.LoadGameObject("TL_BuildNextLevel_01");
            timeline.transform.position = camera.transform.position + camera.transform.forward * 2f;
            EngineLoop.RunFrames(1);
            var ribbon = timeline.transform.Find("Ribbon/Model/Collider").position;
            GameEvent.Send(InputEvent.OnMouseClick, camera.WorldToScreenPoint(ribbon));

            var view = WaitView<UnlockNewDeptView>();
            // The click hides the ribbon as well as opening the view.
            Assert.False(timeline.transform.Find("Ribbon").gameObject.activeSelf);
            // Map 2 is not built on the shared game, so the switch only closes the view.
            Click(view, "m_btnSwitchNextMap");
            Assert.Null(ModuleLocator.UI.GetView<UnlockNewDeptView>());
            Assert.Equal(1, GameSystemLocator.PlayerSystem.CurMapID);
            // Destroyed so later tests do not see the timeline.
            UnityEngine.Object.Destroy(timeline);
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
                // An empty name leaves the naming view open, and only a real name closes it.
                Type(naming, "m_inputName", "");
                Click(naming, "m_btnOk");
                Assert.NotNull(ModuleLocator.UI.GetView<HospitalNameView>());
                Type(naming, "m_inputName", "Saint Test");
                Click(naming, "m_btnOk");
                Assert.Null(ModuleLocator.UI.GetView<HospitalNameView>());

                TalkThroughBubble();
                Assert.True(EngineLoop.RunUntil(() => !Guides.IsGuiding(), 5f));

                Assert.Equal("Saint Test", GameSystemLocator.PlayerSystem.HospitalName);
                // The name shows both in the player data and on the landmark's world-space text.
                Assert.Equal("Saint Test", GameObject.Find("LandMark").GetComponentInChildren<TextMeshPro>().text);
                Assert.Contains((int)GuideModuleType.HospitalEntitle, GameSystemLocator.SaveDataSystem.CurData.CompletedGuideModules);
                // Once completed, the guide does not start again, and the clock is back at normal
                // speed.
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
