/*
 * The game's start, in place of the editor's scene files: registers the main menu and the
 * playable scene with the host, in build order, each built as its scene file would lay it out.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.InGameEnvironments;
using Dordevel.LevelManagment;
using Dordevel.UserInterface;
using Dordevel.UserInterface.MainMenu;
using Dordevel.Utility;
using static Dordevel.Start.SceneBuilder;

namespace Dordevel.Start
{
    /// <summary>
    /// Builds the shared prefabs and lays out both scenes from them through callbacks registered
    /// with the host.
    /// </summary>
    public static class GameStart
    {
        /// <summary>
        /// These paths are also passed into GamePrefabs, which hands them to GameInstance for scene
        /// loading.
        /// </summary>
        public const string MainMenuPath = "Assets/Scenes/MainMenu.unity";
        public const string PlayableScenePath = "Assets/Scenes/PlayableScene.unity";

        public static void RegisterScenes()
        {
            // Both callbacks close over this one GamePrefabs, so the prefabs are built once,
            // before either scene exists, and both scenes use the same instances.
            var prefabs = new GamePrefabs(MainMenuPath, PlayableScenePath);
            EngineHost.RegisterScene(MainMenuPath, () => MainMenuScene(prefabs));
            EngineHost.RegisterScene(PlayableScenePath, () => PlayableScene(prefabs));
        }

        private static void MainMenuScene(GamePrefabs prefabs)
        {
            // The main scripts are created only when no GameInstance can be found, so returning to
            // the menu while one is still alive does not add a second copy.
            if (GameInstance.Instance == null)
            {
                Object.Instantiate(prefabs.MainScripts);
            }

            // The controller lives on the canvas and receives its three panels at the end, once
            // they are built.
            var canvas = new GameObject("MainMenuCanvas", typeof(RectTransform));
            var controller = canvas.AddComponent<MainMenuUiController>();

            var main = Node(canvas.transform, "MainPanel");
            Label(main.transform, "StarsCounter").gameObject.AddComponent<TotalStarsCounterView>();
            var levelsButton = Button(main.transform, "LevelsButton");
            // Each of these buttons carries its own handler component and is wired to that
            // component's method.
            levelsButton.onClick.AddListener(levelsButton.gameObject.AddComponent<OpenAirplaneSelectionUiButton>().OnButtonPressedEventHandler);
            var language = Button(main.transform, "LanguageButton");
            language.onClick.AddListener(language.gameObject.AddComponent<Localization.Example>().ToggleLanguage);
            var site = Button(main.transform, "SiteButton");
            site.onClick.AddListener(Add<OpenUrl>(site.gameObject, "targetUrl", "https://example.com/").ConfirmAndOpenUrl);

            var schedule = Node(main.transform, "FlightSchedule");
            // Flight entries come from an ObjectPool holding the flight item prefab and are placed
            // under the Content node.
            Add<FlightScheduleScrollView>(schedule, "objectPool", Add<ObjectPool>(schedule, "prefab", prefabs.FlightItem),
                "contentTransform", Node(schedule.transform, "Content").transform);

            var settings = Node(main.transform, "Settings").AddComponent<SettingsUiController>();
            // Sensitivity runs from 0.1 to 1 and the speed multiplier from 0.5 to 2; sounds start
            // on and inversion starts off.
            Set(settings,
                "soundsToggle", Toggle(settings.transform, "Sounds", true, settings.SoundsToggleValueChanged),
                "rightJoystickSensitivitySlider", Slider(settings.transform, "Sensitivity", 0.1f, 1f, settings.RightJoystickSensitivityValueChanged),
                "verticalInversionOnRightJoystickToggle", Toggle(settings.transform, "Inversion", false, settings.VerticalInversionToggleValueChanged),
                "speedMultiplySlider", Slider(settings.transform, "Speed", 0.5f, 2f, settings.SpeedMutliplyValueChanged));

            var levels = Node(canvas.transform, "LevelSelectionPanel", false);
            levels.AddComponent<LevelSelectionManager>();
            // One section for each ELevelSectionId value, in enum order; each title text id is
            // built from the section name, so InAir gives "txtSection_InAir".
            foreach (var section in new[] { ELevelSectionId.Tutorial, ELevelSectionId.InAir, ELevelSectionId.TakeOff, ELevelSectionId.Landing })
            {
                var node = Node(levels.transform, section + "Section");
                Label(node.transform, "Title", "txtSection_" + section);
                var list = Node(node.transform, "Levels");
                // The ScrollRect is given its content first, because the scroll view below reads
                // that content back as its target transform.
                Add<ScrollRect>(list, "content", Node(list.transform, "Content").transform);
                Add<LevelSelectionScrollView>(list, "sectionId", section, "objectPool", Add<ObjectPool>(list, "prefab", prefabs.LevelTile),
                    "targetTransform", list.GetComponent<ScrollRect>().content);
                Add<LevelSectionView>(node, "attachedLevelSelection", list.GetComponent<LevelSelectionScrollView>(), "levelsCount", Label(node.transform, "Header"));
                // Landing gets a LevelSectionUnlock with requiredUserLevel 7 and TakeOff gets one
                // with the component's defaults; the first two sections get none.
                if (section == ELevelSectionId.Landing)
                {
                    Add<LevelSectionUnlock>(node, "requiredUserLevel", 7);
                }
                else if (section == ELevelSectionId.TakeOff)
                {
                    node.AddComponent<LevelSectionUnlock>();
                }
            }
            var back = Button(levels.transform, "BackButton");
            back.onClick.AddListener(back.gameObject.AddComponent<BackToMainMenuUiButton>().OnButtonPressedEventHandler);

            var confirmation = Node(canvas.transform, "FlightConfirmationPanel", false);
            Add<FlightConfirmationPanel>(confirmation,
                "headerText", Label(confirmation.transform, "Header"), "countdownValueText", Label(confirmation.transform, "Countdown"),
                "passengersValueText", Label(confirmation.transform, "Passengers"), "rewardValueText", Label(confirmation.transform, "Reward"),
                "beginButton", Button(confirmation.transform, "BeginButton"), "notificationButton", Button(confirmation.transform, "NotifyButton"));
            // The close button only switches the controller back to the main panel.
            Button(confirmation.transform, "CloseButton", controller.OpenMainMenuPanel);

            // Set last, after the main panel, level selection panel and confirmation panel all
            // exist.
            Set(controller, "mainMenuPanel", main, "airplaneSelectionPanel", levels, "flightConfirmationPanel", confirmation.GetComponent<FlightConfirmationPanel>());
        }

        private static void PlayableScene(GamePrefabs prefabs)
        {
            // Tagged MainCamera so that Camera.main can find it.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);

            var area = new GameObject("PlayableArea");
            area.AddComponent<Collider>();
            area.AddComponent<PlayableArea>();

            var water = new GameObject("Water");
            water.AddComponent<Collider>();
            water.AddComponent<WaterPlane>();

            // Unlike the menu, the playable scene does not instantiate the main scripts itself; it
            // hands the prefab to SceneInitialization.
            Add<SceneInitialization>(new GameObject("SceneInitialization"), "mainScriptsPrefab", prefabs.MainScripts);
        }
    }
}
