/*
 * The game's prefabs and database assets, made in code in place of the editor's asset files:
 * the main scripts, the level and schedule databases, the level tile, the flight schedule item,
 * the checkpoint course, the airplane and the in-level interface with its two tutorial variants.
 * Art is a set of named blank sprites.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Audio;
using Dordevel.Experiments;
using Dordevel.InGameEnvironments;
using Dordevel.LevelManagment;
using Dordevel.PlayerScripts;
using Dordevel.Schedule;
using Dordevel.UserInterface;
using Dordevel.UserInterface.Helpers;
using Dordevel.UserInterface.Sockets;
using Dordevel.UserInterface.Tutorial;
using Dordevel.Utility;
using static Dordevel.Start.SceneBuilder;

namespace Dordevel.Start
{
    /// <summary>
    /// Builds every prefab once in its constructor and exposes the main scripts, level tile and
    /// flight item; the checkpoint course, airplane and level interfaces reach the game only
    /// through the level parameters stored in Levels.
    /// </summary>
    internal class GamePrefabs
    {
        /// <summary>
        /// Used by MainScriptsPrefab only when the EXPERIMENTS_URL environment variable is unset or
        /// empty.
        /// </summary>
        public const string DefaultExperimentsUrl = "http://127.0.0.1:8765/experiments.json";

        public GameObject MainScripts { get; }
        public GameObject LevelTile { get; }
        public GameObject FlightItem { get; }
        /// <summary>
        /// Created by the property initializer, so it exists before the constructor body fills its
        /// four level lists; ScheduleDatabase later reads its AllParameters.
        /// </summary>
        public LevelManagerScriptableObject Levels { get; } = ScriptableObject.CreateInstance<LevelManagerScriptableObject>();

        /// <summary>
        /// Shared by every level: all ten PlayableLevelParameters point at this one course and this
        /// one airplane prefab.
        /// </summary>
        private readonly GameObject checkpointCourse;
        private readonly GameObject airplane;

        /// <summary>
        /// The order of steps matters: Level reads checkpointCourse and airplane, so these are
        /// built first. MainScriptsPrefab builds the schedule database, whose routes look up levels
        /// by id, so Levels must be filled before it.
        /// </summary>
        public GamePrefabs(string mainMenuPath, string playableScenePath)
        {
            checkpointCourse = CheckpointCourse();
            airplane = EngineHost.NewPrefab("Airplane");
            airplane.AddComponent<AirplanePawn>();
            airplane.AddComponent<Collider>();

            // The plain interface has no tutorial and is shared by levels 3 to 10; the two
            // tutorial variants differ only in the pages their callback adds.
            var levelUi = LevelUi("LevelUi", null);
            var groundTutorialUi = LevelUi("GroundTutorialUi", GroundTutorial);
            var inAirTutorialUi = LevelUi("InAirTutorialUi", InAirTutorial);

            // Ten levels in four sections. The second argument of Level is starsToOpen: for
            // example, level 4 gets 3, level 5 gets 6, and levels 6, 8 and 10 get -1.
            Set(Levels,
                "tutorialLevels", new[] { Level(1, 0, groundTutorialUi), Level(2, 0, inAirTutorialUi) }.ToList(),
                "inAirLevels", new[] { Level(3, 0, levelUi), Level(4, 3, levelUi), Level(5, 6, levelUi), Level(6, -1, levelUi) }.ToList(),
                "takeOffLevels", new[] { Level(7, 5, levelUi), Level(8, -1, levelUi) }.ToList(),
                "landingLevels", new[] { Level(9, 8, levelUi), Level(10, -1, levelUi) }.ToList());

            MainScripts = MainScriptsPrefab(mainMenuPath, playableScenePath);
            LevelTile = LevelTilePrefab();
            FlightItem = FlightItemPrefab();

            // The interface buttons call the main scripts prefab's GameInstance, as the editor links them.
            var gameInstance = MainScripts.GetComponent<GameInstance>();
            // Passing true also finds buttons under inactive nodes. Only the buttons named
            // MenuButton are wired, and those are the pause and result menu buttons that LevelUi
            // leaves without a listener.
            foreach (var ui in new[] { levelUi, groundTutorialUi, inAirTutorialUi })
            {
                foreach (var button in ui.GetComponentsInChildren<Button>(true).Where(b => b.name == "MenuButton"))
                {
                    button.onClick.AddListener(gameInstance.LoadMainMenuScene);
                }
            }
        }

        /// <summary>
        /// Fills one level's parameters by field name; the icon sprite is named from the id, so
        /// level 7 gets "level7".
        /// </summary>
        private PlayableLevelParameters Level(int id, int starsToOpen, GameObject userInterface)
        {
            var level = Set(new PlayableLevelParameters(),
                "id", id, "starsToOpen", starsToOpen, "checkpointManagerPrefab", checkpointCourse,
                "airplanePrefab", airplane, "userInterfacePrefab", userInterface, "icon", new Sprite("level" + id));
            level.ResetNameAsDefault();
            return level;
        }

        /// <summary>
        /// Builds three routes between the islands. Each record is created without running its
        /// constructor, then filled by field name, with secondsToBeginMission of 120 and its flight
        /// parameters taken from the level with the required id.
        /// </summary>
        private FlightScheduleScriptableObject ScheduleDatabase()
        {
            var database = ScriptableObject.CreateInstance<FlightScheduleScriptableObject>();
            var all = Levels.AllParameters;
            // First throws InvalidOperationException when no level has that id, so every levelId
            // used below must exist in Levels; 3 and 4 do.
            FlightScheduleRecord Route(int id, EAvailibleAirports from, EAvailibleAirports to, int levelId, int passengers, int reward) =>
                Set((FlightScheduleRecord)RuntimeHelpers.GetUninitializedObject(typeof(FlightScheduleRecord)),
                    "id", id, "departureId", from, "destinationId", to, "requiredLevelToUnlock", levelId,
                    "maxPassengersCount", passengers, "rewardValue", reward, "secondsToBeginMission", 120f,
                    "flightParameters", all.First(x => x.ID == levelId));
            database.RecordsList.Add(Route(1, EAvailibleAirports.Sunny, EAvailibleAirports.Palm, 3, 120, 100));
            database.RecordsList.Add(Route(2, EAvailibleAirports.Palm, EAvailibleAirports.Coral, 4, 80, 150));
            database.RecordsList.Add(Route(3, EAvailibleAirports.Coral, EAvailibleAirports.Lagoon, 3, 150, 200));
            return database;
        }

        private GameObject MainScriptsPrefab(string mainMenuPath, string playableScenePath)
        {
            // When EXPERIMENTS_URL is set and not empty, it replaces the default experiments
            // address.
            var url = Environment.GetEnvironmentVariable("EXPERIMENTS_URL");
            var prefab = EngineHost.NewPrefab("MainScripts", true);
            // GameInstance receives both scene paths and the level database; the interface
            // MenuButtons are later wired to this component.
            Add<GameInstance>(prefab, "mainMenuPath", mainMenuPath, "playableScenePath", playableScenePath,
                "levelsManager", Levels, "dontDestroyOnLoad", true);
            prefab.AddComponent<AcceptAnalytics>();
            Add<ExperimentNetworkManager>(prefab, "url", string.IsNullOrEmpty(url) ? DefaultExperimentsUrl : url);
            prefab.AddComponent<PlayerProfile>();
            prefab.AddComponent<FlightScheduleTimeController>();
            // The schedule database is built here, after the constructor has filled Levels,
            // because each route resolves its level from it.
            Add<FlightScheduleManager>(prefab, "sourceDB", ScheduleDatabase(), "targetFlightsCount", 6);
            Add<NotificationWrapper>(prefab, "bigIcon", new Texture2D(256, 256) { name = "bigIcon" });
            prefab.AddComponent<GameState>();
            prefab.AddComponent<FpsLocker>();

            // The loading screen picture is a child of the main scripts prefab, and its progress
            // slider runs from 0 to 1.
            var loading = Picture(prefab.transform, "LoadingScreen", new Sprite("loading"), false);
            Add<LoadingScreen>(prefab, "backgroundImage", loading.gameObject,
                "progressBar", Slider(loading.transform, "Progress", 0f, 1f));
            return prefab;
        }

        /// <summary>
        /// One tile of the level selection lists. The play button calls the tile's own
        /// LevelSelectionItem.ConfrimSelectedScene, and the item is given every child it shows or
        /// hides.
        /// </summary>
        private static GameObject LevelTilePrefab()
        {
            var tile = EngineHost.NewPrefab("LevelTile", true);
            var item = tile.AddComponent<LevelSelectionItem>();
            var background = tile.AddComponent<Image>();
            var footer = Node(tile.transform, "Footer");
            var stars = Node(footer.transform, "Stars");
            var locked = Node(tile.transform, "Locked");
            var comingSoon = Node(tile.transform, "ComingSoon");
            Label(comingSoon.transform, "Label", "txtComingSoon");
            Button(footer.transform, "PlayButton", item.ConfrimSelectedScene);

            // Three star pictures go under Stars, so LevelEarnedStars.Enable(2) shows Star1 and
            // Star2 and hides Star3.
            Set(item, "newLevelColor", new Color(1f, 0.85f, 0.3f),
                "backgroundImage", background, "levelImage", Picture(tile.transform, "LevelImage"),
                "newIconImage", Picture(tile.transform, "NewIcon", new Sprite("new")),
                "levelNameText", Label(footer.transform, "Name"),
                "levelEarnedStars", Add<LevelEarnedStars>(stars, "stars",
                    Enumerable.Range(1, 3).Select(i => Picture(stars.transform, "Star" + i, new Sprite("star")).gameObject).ToArray()),
                "imageFooterGameObject", footer, "levelLockedGameObject", locked, "levelComingSoonGameObject", comingSoon,
                "requiredStarsText", Label(locked.transform, "RequiredStars"));
            return tile;
        }

        /// <summary>
        /// One entry of the flight list, with one status sprite for a flight in process and one for
        /// a ready flight.
        /// </summary>
        private static GameObject FlightItemPrefab()
        {
            var prefab = EngineHost.NewPrefab("FlightItem", true);
            Add<FlightSelectionItem>(prefab,
                "statusImage", Picture(prefab.transform, "Status"), "nameText", Label(prefab.transform, "Name"),
                "passengerText", Label(prefab.transform, "Passengers"), "countdownText", Label(prefab.transform, "Countdown"),
                "infoButton", Button(prefab.transform, "InfoButton"),
                "inprocessSprite", new Sprite("inProcess"), "isReadySprite", new Sprite("ready"));
            return prefab;
        }

        /// <summary>
        /// Three checkpoints with ids 0, 1 and 2 along the listed positions. CheckpointManager
        /// sorts its child Checkpoints by id, so this order is the flying order; with three
        /// checkpoints the saved stars equal the count passed, for example 2 of 3 gives
        /// RoundToInt(3 * 2 / 3) = 2.
        /// </summary>
        private static GameObject CheckpointCourse()
        {
            var course = EngineHost.NewPrefab("CheckpointManager");
            var positions = new[] { new Vector3(0f, 2f, 60f), new Vector3(150f, 4f, 100f), new Vector3(0f, 4f, 200f) };
            for (var i = 0; i < positions.Length; i++)
            {
                var checkpoint = Node(course.transform, "Checkpoint" + (i + 1), positions[i]);
                Add<Checkpoint>(checkpoint, "id", i);
                checkpoint.AddComponent<Collider>();
            }
            // Start sits at zero, the point MoveToPlayerPosition aligns with the airplane and
            // RespawnAirplane falls back to before any checkpoint is passed.
            Add<CheckpointManager>(course, "startTransform", Node(course.transform, "Start", Vector3.zero).transform);
            return course;
        }

        /// <summary>
        /// Builds one in-level interface: the cabin with its control sockets and sensors, then the
        /// checkpoint message, direction arrow, out-of-area countdown, white screen, pause menu and
        /// result menu. The tutorial callback, when given, runs last and receives the finished
        /// interface and its cabin.
        /// </summary>
        private static GameObject LevelUi(string name, Action<GameObject, AirplaneCabin> tutorial)
        {
            var ui = EngineHost.NewPrefab(name, true);

            // The cabin node carries the AudioSource that EngineAudioController requires.
            var cabinNode = Node(ui.transform, "Cabin");
            cabinNode.AddComponent<Image>();
            cabinNode.AddComponent<AudioSource>();
            cabinNode.AddComponent<EngineAudioController>();
            var cabin = cabinNode.AddComponent<AirplaneCabin>();
            cabinNode.AddComponent<CabinTransparencyExperiment>();

            var joystick = Node(cabinNode.transform, "Joystick");
            var stick = Node(joystick.transform, "Stick");
            stick.AddComponent<Image>();
            // The Joystick component sits on the Stick child, while the socket that holds it sits
            // on the Joystick node.
            Add<JoystickSocket>(joystick, "joystick", stick.AddComponent<Joystick>());

            var thruster = Node(cabinNode.transform, "Thruster");
            Add<SliderSocket>(thruster, "slider", Slider(thruster.transform, "Slider", 0f, 1f));
            thruster.AddComponent<Image>();
            thruster.AddComponent<SliderTransparencyExperiment>();

            // The engine and chassis switches are placed side by side at the same height, 200
            // units apart.
            var engine = ToggleSocket(cabinNode.transform, "Engine", new Vector3(700f, -400f));
            var chassis = ToggleSocket(cabinNode.transform, "Chassis", new Vector3(500f, -400f));

            var sensors = Node(cabinNode.transform, "Sensors");
            sensors.AddComponent<SensorsSocket>();
            Picture(sensors.transform, "Speed");
            Picture(sensors.transform, "Altitude");
            sensors.AddComponent<SensorsTransparencyExperiment>();

            var board = Node(cabinNode.transform, "BoardComputer");
            var display = Node(board.transform, "Display");
            Add<BoardComputerSocket>(board, "boardComputer", Add<BoardComputer>(display, "displayText", Label(display.transform, "Text")));
            Add<CurrentTaskManager>(board, "mainGoalOfTheMissionId", "txtMainGoalOfTheMission", "ringsRemainingsId", "txtRingsRemaining");

            // Links the cabin to its sockets only after every socket exists.
            Set(cabin, "joystickSocketRight", joystick.GetComponent<JoystickSocket>(), "thrusterSliderSocket", thruster.GetComponent<SliderSocket>(),
                "boardComputerSocket", board.GetComponent<BoardComputerSocket>(), "chassisToggleSocket", chassis, "engineToggleSocket", engine);

            var message = Node(ui.transform, "CheckpointMessage");
            Add<CheckpointDisplayUiController>(message, "messageText", Label(message.transform, "Text"), "animatorController", message.AddComponent<Animator>());

            var arrow = Node(ui.transform, "DirectionArrow");
            Add<DirectionArrowUiCanvas>(arrow, "directionArrow", Picture(arrow.transform, "Arrow", new Sprite("arrow")).transform);

            var countdown = Node(ui.transform, "OutOfAreaCountdown");
            Add<GameoverCountdownUiController>(countdown, "animatorController", countdown.AddComponent<Animator>(), "messageText", Label(countdown.transform, "Text"));

            var whiteScreen = Node(ui.transform, "WhiteScreen");
            Add<WhiteScreenUiController>(whiteScreen, "mainImage", whiteScreen.AddComponent<Image>(),
                "whiteScreenImage", Picture(whiteScreen.transform, "White", new Sprite("white")));

            var pause = Node(ui.transform, "PauseMenu");
            var pauseMenu = pause.AddComponent<PauseMenuUiController>();
            var pausePanel = Node(pause.transform, "Panel");
            Button(pausePanel.transform, "ResumeButton", pauseMenu.HidePanel);
            // This MenuButton gets no listener here; the GamePrefabs constructor wires every
            // button of that name to GameInstance.LoadMainMenuScene.
            Button(pausePanel.transform, "MenuButton");
            Set(pauseMenu, "pauseMenuGameObject", pausePanel, "showPauseMenuButtonGameObject", Button(pause.transform, "PauseButton", pauseMenu.ShowPanel).gameObject);

            var result = Node(ui.transform, "ResultMenu");
            var resultMenu = result.AddComponent<ResultMenuUiController>();
            var panel = Node(result.transform, "Panel");
            var good = Node(panel.transform, "Good");
            var bad = Node(panel.transform, "Bad");
            Label(good.transform, "Title", "txtGoodResult");
            Label(bad.transform, "Title", "txtBadResult");
            Button(panel.transform, "CloseButton", resultMenu.HideAllPanels);
            // Left unwired for the same reason as the pause menu's MenuButton.
            Button(panel.transform, "MenuButton");
            // Three star animations go under the good result panel, one for each star a level can
            // award.
            Set(resultMenu, "mainPanel", panel, "goodResultPanel", good, "badResultPanel", bad,
                "starsAnimation", Enumerable.Range(1, 3).Select(i => Node(good.transform, "Star" + i).AddComponent<Animation>()).ToArray());

            // Runs after the whole interface is built, so the tutorial node is added after all the
            // other children.
            tutorial?.Invoke(ui, cabin);
            return ui;
        }

        /// <summary>
        /// Builds an on/off switch whose sprites are named from the lowercased node name: Engine
        /// gives "engineOff" for the background and "engineOn" for the checkmark. The toggle starts
        /// off, and its value changes are forwarded to ToggleObjectActivity.
        /// </summary>
        private static ToggleSocket ToggleSocket(Transform parent, string name, Vector3 position)
        {
            var socket = Node(parent, name);
            socket.transform.localPosition = position;
            var toggle = Toggle(socket.transform, "Toggle", false);
            var background = Picture(toggle.transform, "Background", new Sprite(name.ToLower() + "Off"));
            var checkmark = Picture(background.transform, "Checkmark", new Sprite(name.ToLower() + "On"));
            toggle.targetGraphic = background;
            var activity = Add<ToggleObjectActivity>(toggle.gameObject, "backgroundImage", background, "checkmarkImage", checkmark);
            toggle.onValueChanged.AddListener(activity.OnValueChangedEventHandler);
            socket.AddComponent<ToggleTransparencyExperiment>();
            return Add<ToggleSocket>(socket, "toggle", toggle);
        }

        /// <summary>
        /// Adds a Tutorial node whose pages keep the given order and which begins on awake. A page
        /// with a null target gets a null success condition; a page with a target gets a toggle
        /// condition with its own background, on and off pictures.
        /// </summary>
        private static TutorialUiController Tutorial(GameObject ui, params (string name, string textId, object target)[] pages)
        {
            var tutorial = Node(ui.transform, "Tutorial");
            var controller = tutorial.AddComponent<TutorialUiController>();
            Set(controller, "beginTutorialOnAwake", true, "tutorialPages", pages.Select(p =>
            {
                var page = Node(tutorial.transform, p.name);
                TutorialSuccessCondition condition = null;
                if (p.target != null)
                {
                    condition = Add<TutorialSuccessConditionToggle>(page, "tutorialTarget", p.target, "tutorialTransform", page.transform,
                        "backgroundImage", Picture(page.transform, "Background"), "isOnImage", Picture(page.transform, "IsOn"),
                        "isOffImage", Picture(page.transform, "IsOff"));
                }
                return Add<TutorialUiPage>(page, "successCondition", condition, "tutorialTextId", p.textId);
            }).ToArray());
            return controller;
        }

        private static void GroundTutorial(GameObject ui, AirplaneCabin cabin)
        {
            // ETutorialToggleTarget is a non-public nested enum, so it is reached by reflection
            // and its members are parsed by name. Renaming the type or a member makes
            // GetNestedType return null or Enum.Parse throw while the prefabs are built.
            var toggleTarget = typeof(TutorialSuccessConditionToggle).GetNestedType("ETutorialToggleTarget", System.Reflection.BindingFlags.NonPublic);
            Tutorial(ui, ("TapPage", "txtTutorialTapToContinue", null),
                ("EnginePage", "txtTutorialEngineOn", Enum.Parse(toggleTarget, "EngineToggle")),
                ("ChassisPage", "txtTutorialChassisOn", Enum.Parse(toggleTarget, "ChassisToggle")));
        }

        private static void InAirTutorial(GameObject ui, AirplaneCabin cabin)
        {
            // A single in-air page with no success condition; TutorialInAirLevelPreparations goes
            // on the tutorial node and is linked to both the cabin and the controller.
            var controller = Tutorial(ui, ("InAirPage", "txtTutorialInAir", null));
            Add<TutorialInAirLevelPreparations>(controller.gameObject, "airplaneCabin", cabin, "tutorialUiController", controller);
        }
    }
}
