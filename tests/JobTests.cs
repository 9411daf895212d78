// One test for each job of the game, driven as a player would through the command runner.
using System;
using System.Linq;
using System.Reflection;
using Dordevel;
using Dordevel.InGameEnvironments;
using Dordevel.UserInterface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.GameDriver;

namespace Tests
{
    /// <summary>
    /// Each test builds its own driver in a using declaration, so its data folder is deleted when
    /// the test ends. Settings are passed in through Experiment, and progress is set with SavePrefs
    /// before Start.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartLoadsProfileFetchesAnExperimentAndStartsTheSession()
        {
            // The served transparency 1 is expected to become DisabledControlElements, and the
            // served name to become activeExperiment in the stored UserProperties.
            using var game = new GameDriver().Start(Experiment("Solo", transparency: 1));

            Assert.Contains("\"activeExperiment\":\"Solo\"", PlayerPrefs.GetString("UserProperties"));
            Assert.Contains("\"sessionNumber\":1", PlayerPrefs.GetString("UserProperties"));
            Assert.Equal(EAdditionalTransparencyExperiment.DisabledControlElements, PlayerProfile.Instance.CurrentSettings.TransparencyMode);
            Assert.Equal(Application.version, PlayerProfile.Instance.CurrentSettings.CurrentVersion);
            Assert.Single(game.Events("session_start"));
            Assert.Single(game.Events("IsLaunchedFromNotification"));

            // Across the restart the session number goes from 1 to 2, yet only one session_start
            // is expected to be counted.
            game.Restart();
            Assert.DoesNotContain(EngineHost.Output, line => line.Contains("Time to load Experiment"));
            Assert.Contains("\"sessionNumber\":2", PlayerPrefs.GetString("UserProperties"));
            Assert.Single(game.Events("session_start"));
        }

        [Fact]
        public void SettingsPanelShowsAndSavesEachSetting()
        {
            using var game = new GameDriver().Start();
            // The values shown are the ones Experiment serves by default: sounds on, sensitivity
            // 0.5, speed 1.25.
            var settings = game.Show(Menu + "/Settings");
            Assert.Contains("Sounds [Toggle on]", settings);
            Assert.Contains("Sensitivity [Slider 0.50]", settings);
            Assert.Contains("Speed [Slider 1.25]", settings);

            // Inversion is not among the served settings, yet switching it on must still reach the
            // saved GameSettings JSON. Sounds off must also mute the AudioListener.
            game.Run("toggle " + Menu + "/Settings/Sounds off", "slide " + Menu + "/Settings/Sensitivity 0.8",
                "toggle " + Menu + "/Settings/Inversion on", "slide " + Menu + "/Settings/Speed 1.5");

            Assert.Equal(0f, AudioListener.volume);
            var saved = PlayerPrefs.GetString("GameSettings");
            Assert.Contains("\"soundsAreEnabled\":false", saved);
            Assert.Contains("\"rightJoystickSensitivity\":0.8", saved);
            Assert.Contains("\"verticalInversionOnRightJoystick\":true", saved);
            Assert.Contains("\"speedMultiply\":1.5", saved);
        }

        [Fact]
        public void LanguageButtonSwitchesTexts()
        {
            using var game = new GameDriver().Start();
            game.Run("click " + Item(0) + "/InfoButton");
            Assert.EndsWith("Island", game.TextOf(Confirm + "/Header"));

            // The confirmation panel stays open while the language changes, so its header must
            // switch in place, to Russian and back again, a second after each click.
            game.Run("click " + Menu + "/LanguageButton", "wait 1");
            Assert.Equal(SystemLanguage.Russian, Localizator.GetLanguage());
            Assert.Contains("остров", game.TextOf(Confirm + "/Header"));

            game.Run("click " + Menu + "/LanguageButton", "wait 1");
            Assert.EndsWith("Island", game.TextOf(Confirm + "/Header"));
        }

        [Fact]
        public void SiteButtonOpensItsAddressAndAnEmptyOneLogsAnError()
        {
            using var game = new GameDriver().Start();
            // Run returns the output lines, and the click is expected to print an open url line
            // with the button's address.
            Assert.Contains("open url: https://example.com/", game.Run("click " + Menu + "/SiteButton"));

            var openUrl = game.Get<OpenUrl>(Menu + "/SiteButton");
            // The private targetUrl field is emptied by reflection; the click must then log the
            // error that names the object, and open nothing.
            typeof(OpenUrl).GetField("targetUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(openUrl, "");
            var output = game.Run("click " + Menu + "/SiteButton");
            Assert.Contains("[Error] TargetUrl is null in: SiteButton", output);
            Assert.DoesNotContain(output, line => line.StartsWith("open url"));
        }

        [Fact]
        public void LoggerSilencesDebugOutput()
        {
            using var game = new GameDriver().Start();
            // The add command puts a Logger on MainMenuCanvas before the level starts. The event
            // is still recorded, but its debug line must not be printed.
            game.Run("add MainMenuCanvas Logger");
            game.PlayLevel("InAir", 0);

            Assert.Single(game.Events("level_started"));
            Assert.DoesNotContain(EngineHost.Output, line => line.StartsWith("[Log] level_started"));
        }

        [Fact]
        public void StarsCounterShowsTheTotalAsFourDigits()
        {
            using var game = new GameDriver().Start();
            // Three rings passed on the first InAir level earn 3 stars, shown padded to four
            // digits as 0003 once the result menu leads back to the main menu.
            Assert.Equal("0000", game.TextOf(Menu + "/StarsCounter"));

            game.PlayLevel("InAir", 0);
            game.Run("enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)", "enter CheckpointManager(Clone)/Checkpoint2 Airplane(Clone)",
                "enter CheckpointManager(Clone)/Checkpoint3 Airplane(Clone)", "click " + Ui + "/ResultMenu/Panel/MenuButton");
            Assert.Equal("0003", game.TextOf(Menu + "/StarsCounter"));
        }

        [Fact]
        public void LevelSelectionShowsOpenLockedAndComingSoonTiles()
        {
            using var game = new GameDriver();
            // Written before Start so the game loads this progress: 2 stars on level 1 and 3 on
            // level 3, 5 in all. That is below the 0006 the third InAir tile is expected to need,
            // so that tile stays locked.
            game.SavePrefs("UserLevelProgress", "{\"levels\":[{\"id\":1,\"starsEarned\":2},{\"id\":3,\"starsEarned\":3}]}");
            game.Start();
            game.Run("click " + Menu + "/LevelsButton");

            Assert.Equal("Into the Sky", game.TextOf(Tile("InAir", 0) + "/Footer/Name"));
            // The first InAir tile is level 3, as the tile-start test shows, so its 3 stored stars
            // appear as three active star objects.
            Assert.Equal(3, game.Find(Tile("InAir", 0) + "/Footer/Stars").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            Assert.True(game.Find(Tile("InAir", 1) + "/Footer").activeSelf);
            Assert.Equal("0006", game.TextOf(Tile("InAir", 2) + "/Locked/RequiredStars"));
            Assert.False(game.Find(Tile("InAir", 2) + "/Footer").activeSelf);
            Assert.True(game.Find(Tile("InAir", 3) + "/ComingSoon").activeSelf);
            // Two of the four InAir tiles are open: the first two have footers, the third is
            // locked and the fourth is coming soon.
            Assert.Equal("Opened: 02 / 04", game.TextOf("MainMenuCanvas/LevelSelectionPanel/InAirSection/Header"));
            Assert.True(game.Find("MainMenuCanvas/LevelSelectionPanel/TakeOffSection").activeSelf);
            Assert.False(game.Find("MainMenuCanvas/LevelSelectionPanel/LandingSection").activeSelf);
            Assert.False(game.Get<Image>(Tile("Tutorial", 0) + "/NewIcon").enabled);
            Assert.True(game.Get<Image>(Tile("Tutorial", 1) + "/NewIcon").enabled);
        }

        [Fact]
        public void LevelsAndBackButtonsSwitchPanels()
        {
            using var game = new GameDriver().Start();
            game.Run("click " + Menu + "/LevelsButton");
            Assert.False(game.Find(Menu).activeSelf);
            Assert.True(game.Find("MainMenuCanvas/LevelSelectionPanel").activeSelf);

            game.Run("click MainMenuCanvas/LevelSelectionPanel/BackButton");
            Assert.True(game.Find(Menu).activeSelf);
            Assert.False(game.Find("MainMenuCanvas/LevelSelectionPanel").activeSelf);
        }

        [Fact]
        public void LevelTileStartsItsLevel()
        {
            using var game = new GameDriver().Start();
            // Checked before any wait: the loading screen is up right after the click. A single
            // 0.1 s wait is then enough for the level to run with the airplane at the course
            // start.
            game.Run("click " + Menu + "/LevelsButton", "click " + Tile("InAir", 0) + "/Footer/PlayButton");
            Assert.True(game.Find("MainScripts(Clone)/LoadingScreen").activeSelf);

            game.Run("wait 0.1");
            Assert.False(game.Find("MainScripts(Clone)/LoadingScreen").activeSelf);
            Assert.Equal(3, GameState.Instance.CurrentLevelParameters.ID);
            Assert.Equal(3, CheckpointManager.Instance.TotalPointsCount);
            Assert.Equal(CheckpointManager.Instance.StartTransform.position, GameInstance.Instance.AirplanePawn.transform.position);
            Assert.True(game.Find(Cabin).activeInHierarchy);
            // The level_started id is expected to be the string PlayableScene, while the level's
            // ID is 3.
            Assert.Equal("PlayableScene", game.Events("level_started").Single()["id"]);
        }

        [Fact]
        public void ScheduleHoldsTheTargetCountOrderedAndKeptAcrossRestarts()
        {
            using var game = new GameDriver().Start();
            var schedule = GameInstance.Instance.FlightScheduleManager.ScheduleList;
            // Six flights, sorted by departure, each between 59 s and 36 hours (129600 s) away.
            // After a restart the same IDs return in the same order, so the schedule outlives the
            // restart.
            Assert.Equal(6, schedule.Count);
            Assert.Equal(schedule.OrderBy(x => x.DepartureTime), schedule);
            Assert.All(schedule, x => Assert.InRange(x.RemainingSecondsToFlight, 59, 36 * 3600));

            game.Restart();
            Assert.Equal(schedule.Select(x => x.ID), GameInstance.Instance.FlightScheduleManager.ScheduleList.Select(x => x.ID));
        }

        [Fact]
        public void ScheduleListShowsEachFlightAndCountsDown()
        {
            using var game = new GameDriver().Start();
            // Item 0 shows its record's name, a pair of three-digit passenger counts such as 012 /
            // 150, and the inProcess status sprite.
            var record = game.Get<FlightSelectionItem>(Item(0)).ScheduleRecord;
            Assert.Equal(record.Name, game.TextOf(Item(0) + "/Name"));
            Assert.Matches(@"^\w+ Island - \w+ Island$", record.Name);
            Assert.Matches(@"^\d{3} / \d{3}$", game.TextOf(Item(0) + "/Passengers"));
            Assert.Equal("inProcess", game.Get<Image>(Item(0) + "/Status").sprite.name);

            // A cleared item stops no other item's countdown.
            game.Get<FlightSelectionItem>(Item(0)).Clear();
            // Countdown texts parse as TimeSpan, and the 1 to 3 s range accepts a second of drift
            // either way around the 2 s wait.
            var before = TimeSpan.Parse(game.TextOf(Item(1) + "/Countdown"));
            game.Run("wait 2");
            Assert.InRange((before - TimeSpan.Parse(game.TextOf(Item(1) + "/Countdown"))).TotalSeconds, 1, 3);
        }

        [Fact]
        public void FlightConfirmationShowsTheFlightAndBeginsItWhenReady()
        {
            using var game = new GameDriver().Start();
            var record = game.Get<FlightSelectionItem>(Item(0)).ScheduleRecord;
            game.Run("click " + Item(0) + "/InfoButton");
            Assert.Equal(record.Name, game.TextOf(Confirm + "/Header"));
            Assert.Equal(record.PassengersCountString, game.TextOf(Confirm + "/Passengers"));
            Assert.Equal(record.RewardValueId.ToString(), game.TextOf(Confirm + "/Reward"));
            // Item 0 is the earliest flight, and the test expects it to be under an hour away, so
            // its countdown starts with 00 and Begin is still disabled.
            Assert.Matches(@"^00:\d\d:\d\d$", game.TextOf(Confirm + "/Countdown"));
            Assert.False(game.Get<Button>(Confirm + "/BeginButton").interactable);

            game.Run("click " + Confirm + "/NotifyButton");
            Assert.True(record.EnabledNotifications);
            Assert.False(game.Get<Button>(Confirm + "/NotifyButton").interactable);

            // Waits until 100 s before departure, cut to whole seconds: 1234.7 s remaining gives
            // "wait 1134". By then Begin must be enabled and the item must show ready.
            game.Run("wait " + (int)(record.RemainingSecondsToFlight - 100));
            Assert.True(game.Get<Button>(Confirm + "/BeginButton").interactable);
            Assert.Equal("ready", game.Get<Image>(Item(0) + "/Status").sprite.name);

            // Beginning loads the flight's level and takes its record off the schedule.
            game.Run("click " + Confirm + "/BeginButton", "wait 0.1");
            Assert.Equal(record.FlightParameters.ID, GameState.Instance.CurrentLevelParameters.ID);
            Assert.DoesNotContain(record, GameInstance.Instance.FlightScheduleManager.ScheduleList);
        }

        [Fact]
        public void FocusLostSchedulesRemindersAndFocusBackCancelsThem()
        {
            using var game = new GameDriver().Start();
            var marked = game.Get<FlightSelectionItem>(Item(1)).ScheduleRecord;
            // Item 1 is marked, then losing focus must schedule two reminders: the automatic one
            // for the flight with the most passengers, and the user one for the marked flight,
            // whose message names it.
            game.Run("click " + Item(1) + "/InfoButton", "click " + Confirm + "/NotifyButton", "focus off");

            var fullest = GameInstance.Instance.FlightScheduleManager.ScheduleList.OrderByDescending(x => x.CurrentPassengersCount).First();
            Assert.Equal(2, LocalNotification.Notifications.Count);
            Assert.Contains(LocalNotification.Notifications, n => n.Key == "Auto-Notification" && n.Id == fullest.ID);
            Assert.Contains(LocalNotification.Notifications, n => n.Key == "User Notification" && n.Id == marked.ID && n.Message.Contains(marked.Name));
            // The mark is also saved in the Schedule pref, and getting focus back clears every
            // pending notification.
            Assert.Contains("\"enabledNotification\":true", PlayerPrefs.GetString("Schedule"));

            game.Run("focus on");
            Assert.Empty(LocalNotification.Notifications);
        }

        [Fact]
        public void TimersExampleEndsItsTimersSavesAndLoadsThemAgain()
        {
            using var game = new GameDriver().Start();
            var timeController = (ITimeController)GameInstance.Instance.TimeController;
            // The Example component is added at run time. After 13 s no plain timer with empty
            // content may remain, and one saved timer must carry AdditionalInformation 777.
            game.Run("add MainMenuCanvas Example", "wait 13");
            Assert.DoesNotContain(timeController.GetTimers(), t => t.GetType() == typeof(TimerObject) && t.TimerContent.Length == 0);
            Assert.Contains(Enumerable.Range(0, PlayerPrefs.GetInt("Timer Count")).Select(i => PlayerPrefs.GetString("Timer " + i)),
                saved => saved.Contains("\"AdditionalInformation\":777"));

            // By 40 s later the custom timer is expected to have logged its handling.
            Assert.Contains("[Log] Custom timer handled", game.Run("wait 40"));

            game.Restart();
            // After the restart the timer is found by its type name and its field is read by
            // reflection. This checks that it was rebuilt as its own type, still holding 777.
            var restored = ((ITimeController)GameInstance.Instance.TimeController).GetTimers().Single(t => t.GetType().Name == "CustomTimerObject");
            Assert.Equal(777, restored.GetType().GetField("AdditionalInformation").GetValue(restored));
        }

        [Fact]
        public void CabinControlsDriveEngineSoundChassisAndJoystick()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            // With the engine on and the thruster at 0.5, the sound is expected to play at pitch
            // 1.50; turning the engine off stops it but keeps the pitch.
            game.Run("toggle " + Cabin + "/Engine/Toggle on", "slide " + Cabin + "/Thruster/Slider 0.5");
            Assert.Contains("[AudioSource playing pitch=1.50]", game.Show(Cabin));

            // The stick at (0.5, -1) comes back halved, as (0.25, -0.5).
            game.Run("toggle " + Cabin + "/Engine/Toggle off", "toggle " + Cabin + "/Chassis/Toggle on", "stick " + Cabin + "/Joystick 0.5 -1");
            Assert.Contains("[AudioSource stopped pitch=1.50]", game.Show(Cabin));
            Assert.True(AirplaneCabin.Instance.ChassisToggleValue);
            Assert.Equal(new Vector3(0.25f, -0.5f), AirplaneCabin.Instance.RightJoystickValues);

            // Switching inversion on flips y to 0.5 with no further stick move, so the value
            // follows the setting at the time it is read.
            PlayerProfile.Instance.CurrentSettings.VerticalInversionOnRightJoystick = true;
            Assert.Equal(new Vector3(0.25f, 0.5f), AirplaneCabin.Instance.RightJoystickValues);
        }

        [Fact]
        public void BoardComputerShowsTheGoalThenRemainingRings()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            // The goal text shows as the level starts and is cleared within 10 s. Each ring passed
            // then shows how many remain: 3 - 1 = 2 after the first.
            Assert.Equal("Fly through 3 rings", game.TextOf(Cabin + "/BoardComputer/Display/Text"));

            game.Run("wait 10");
            Assert.Equal("", game.TextOf(Cabin + "/BoardComputer/Display/Text"));

            game.Run("enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)");
            Assert.Equal("Rings remaining: 2", game.TextOf(Cabin + "/BoardComputer/Display/Text"));
        }

        [Fact]
        public void CheckpointsShowMessagesAndTheLastSavesStarsAndShowsTheResult()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            game.Run("enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)");
            // Show prints the object and its indented child with their component states: here the
            // animator's tGoodMessage trigger and the progress text.
            Assert.Equal("CheckpointMessage [Animator tGoodMessage]\n  Text [Text \"1 / 3 rings passed\"]", game.Show(Ui + "/CheckpointMessage"));
            Assert.Equal(1, game.Events("level_checkpoint").Single()["cid"]);

            // The last ring ends the level. 1.5 s later the result panel shows 3 stars, saved for
            // level 3, with all three star animations playing.
            game.Run("enter CheckpointManager(Clone)/Checkpoint2 Airplane(Clone)", "enter CheckpointManager(Clone)/Checkpoint3 Airplane(Clone)", "wait 1.5");
            Assert.Equal(3, game.Events("level_finished").Single()["stars"]);
            Assert.Equal(3, PlayerProfile.Instance.GetEarnedStarsOnLevel(3));
            Assert.True(game.Find(Ui + "/ResultMenu/Panel/Good").activeInHierarchy);
            Assert.All(new[] { 1, 2, 3 }, i => Assert.True(game.Get<Animation>(Ui + "/ResultMenu/Panel/Good/Star" + i).isPlaying));
        }

        [Fact]
        public void DirectionArrowHidesWhileTheCheckpointIsOnScreen()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            // The arrow is hidden when the level starts. Once the first ring is passed it appears
            // at the right screen edge (x equal to Screen.width), within the screen height and
            // turned.
            Assert.False(game.Find(Ui + "/DirectionArrow/Arrow").activeSelf);

            game.Run("enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)");
            var arrow = game.Find(Ui + "/DirectionArrow/Arrow").transform;
            Assert.True(arrow.gameObject.activeSelf);
            Assert.Equal((float)Screen.width, arrow.position.x);
            Assert.InRange(arrow.position.y, 0, Screen.height);
            Assert.NotEqual(Quaternion.identity, arrow.rotation);
        }

        [Fact]
        public void OutOfAreaWarnsAndRespawnsAtTheCheckpoint()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            game.Run("enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)", "exit PlayableArea Airplane(Clone)");
            // Leaving the area starts a countdown from 5, and after 2 s the white screen has begun
            // to fill.
            Assert.Equal("Return to the flight area! 5", game.TextOf(Ui + "/OutOfAreaCountdown/Text"));
            game.Run("wait 2");
            var filled = game.Get<Image>(Ui + "/WhiteScreen").color.a;
            Assert.True(filled > 0f);

            // Coming back must not fill it further; it hides the countdown within a second and
            // then fades the white away.
            game.Run("enter PlayableArea Airplane(Clone)");
            Assert.True(game.Get<Image>(Ui + "/WhiteScreen").color.a <= filled);
            game.Run("wait 1");
            Assert.False(game.Find(Ui + "/OutOfAreaCountdown/Text").activeSelf);
            var clearing = game.Get<Image>(Ui + "/WhiteScreen").color.a;
            game.Run("wait 2");
            Assert.True(game.Get<Image>(Ui + "/WhiteScreen").color.a < clearing);

            // Six seconds outlast the 5 s countdown. With the default outOfArea 0 the airplane
            // returns to the last ring passed, 2 rings still remain, and no level_failed is sent.
            game.Run("exit PlayableArea Airplane(Clone)", "wait 6");
            Assert.Equal("Rings remaining: 2", game.TextOf(Cabin + "/BoardComputer/Display/Text"));
            Assert.Equal(game.Find("CheckpointManager(Clone)/Checkpoint1").transform.position, GameInstance.Instance.AirplanePawn.transform.position);
            Assert.Empty(game.Events("level_failed"));
        }

        [Fact]
        public void WaterCrashRespawnsTheAirplane()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            // With no ring passed, water sends the airplane back to the course start, and all 3
            // rings still remain.
            game.Run("enter Water Airplane(Clone)");
            Assert.Equal(game.Find("CheckpointManager(Clone)/Start").transform.position, GameInstance.Instance.AirplanePawn.transform.position);
            Assert.Equal("Rings remaining: 3", game.TextOf(Cabin + "/BoardComputer/Display/Text"));
        }

        [Fact]
        public void PauseMenuStopsAndResumesTime()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            game.Run("click " + Ui + "/PauseMenu/PauseButton");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(game.Find(Ui + "/PauseMenu/Panel").activeSelf);

            game.Run("click " + Ui + "/PauseMenu/Panel/ResumeButton");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(game.Find(Ui + "/PauseMenu/Panel").activeSelf);
        }

        [Fact]
        public void ResultPanelCloseResumesAndMenuReturnsToTheMainMenu()
        {
            // With outOfArea 1 the same 6 s outside ends the run: the result menu shows and time
            // stops at scale 0, instead of the default respawn.
            using var game = new GameDriver().Start(Experiment("Hard", outOfArea: 1));
            game.PlayLevel("InAir", 0);
            game.Run("exit PlayableArea Airplane(Clone)", "wait 6");
            Assert.Equal(0f, Time.timeScale);

            game.Run("click " + Ui + "/ResultMenu/Panel/CloseButton");
            Assert.False(game.Find(Ui + "/ResultMenu/Panel").activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // A second failure followed by the menu button must leave time running and exactly one
            // GameInstance, so returning to the menu does not duplicate it.
            game.Run("exit PlayableArea Airplane(Clone)", "wait 6", "click " + Ui + "/ResultMenu/Panel/MenuButton");
            Assert.True(game.Find(Menu).activeInHierarchy);
            Assert.Equal(1f, Time.timeScale);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GameInstance>());
        }

        [Fact]
        public void TransparencyExperimentFadesDisabledControlsSensorsAndCabin()
        {
            // Transparency 2 on the in-air tutorial: after 3 s the disabled controls and sensors
            // sit at alpha 0.4, the joystick stays opaque, and the cabin lies between 0.4 and
            // 0.95.
            using var game = new GameDriver().Start(Experiment("Faded", transparency: 2));
            game.PlayLevel("Tutorial", 1);
            game.Run("wait 3");
            const string cabin = "InAirTutorialUi(Clone)/Cabin";
            Assert.Equal(0.4f, game.Get<Image>(cabin + "/Thruster").color.a);
            Assert.Equal(0.4f, game.Get<Image>(cabin + "/Engine/Toggle/Background").color.a);
            Assert.Equal(0.4f, game.Get<Image>(cabin + "/Sensors/Speed").color.a);
            Assert.Equal(1f, game.Get<Image>(cabin + "/Joystick/Stick").color.a);
            Assert.InRange(game.Get<Image>(cabin).color.a, 0.4f, 0.95f);
        }

        [Fact]
        public void ToggleImagesFollowTheToggleState()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            // The toggle's background and checkmark images swap their enabled state on each
            // change.
            game.Run("toggle " + Cabin + "/Engine/Toggle on");
            Assert.False(game.Get<Image>(Cabin + "/Engine/Toggle/Background").enabled);
            Assert.True(game.Get<Image>(Cabin + "/Engine/Toggle/Background/Checkmark").enabled);

            game.Run("toggle " + Cabin + "/Engine/Toggle off");
            Assert.True(game.Get<Image>(Cabin + "/Engine/Toggle/Background").enabled);
            Assert.False(game.Get<Image>(Cabin + "/Engine/Toggle/Background/Checkmark").enabled);
        }

        [Fact]
        public void GroundTutorialRunsItsPagesInOrder()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("Tutorial", 0);
            const string ui = "GroundTutorialUi(Clone)";
            // The tutorial starts on the tap page, and each step moves it on one page, with the
            // engine page placed at the engine. Only the chassis step completes it; the page
            // events then arrive in order and the goal text appears.
            Assert.True(game.Find(ui + "/Tutorial/TapPage").activeSelf);
            Assert.Equal("Tap to continue", game.TextOf(ui + "/Cabin/BoardComputer/Display/Text"));

            game.Run("tap", "wait 0.1");
            Assert.True(game.Find(ui + "/Tutorial/EnginePage").activeSelf);
            Assert.Equal("Turn on the engine", game.TextOf(ui + "/Cabin/BoardComputer/Display/Text"));
            Assert.Equal(game.Find(ui + "/Cabin/Engine").transform.position, game.Find(ui + "/Tutorial/EnginePage").transform.position);

            game.Run("toggle " + ui + "/Cabin/Engine/Toggle on", "wait 0.1");
            Assert.True(game.Find(ui + "/Tutorial/ChassisPage").activeSelf);
            Assert.Empty(game.Events("tutorial_completed"));

            game.Run("toggle " + ui + "/Cabin/Chassis/Toggle on", "wait 0.1");
            Assert.Single(game.Events("tutorial_completed"));
            Assert.Equal(new[] { "TapPage", "EnginePage", "ChassisPage" },
                game.Events("tutorial_page_completed").Select(e => (string)e["tutorialPageName"]));
            Assert.Equal("Fly through 3 rings", game.TextOf(ui + "/Cabin/BoardComputer/Display/Text"));
        }

        [Fact]
        public void InAirTutorialLocksTheControlsAndMovesTheCourseToTheAirplane()
        {
            using var game = new GameDriver().Start();
            Input.Tap(30); // a finger still down from the play button
            game.PlayLevel("Tutorial", 1);
            // The held tap must not complete the tutorial as the level starts.
            Assert.Empty(game.Events("tutorial_completed"));
            Assert.Equal(1f, game.Get<Image>("InAirTutorialUi(Clone)/Cabin").color.a); // no transparency experiment
            var cabin = game.Show("InAirTutorialUi(Clone)/Cabin");
            // The tutorial cabin locks the thruster at 1.00 and two toggles on, with the engine
            // sound at pitch 2.00.
            Assert.Contains("Slider [Slider 1.00 locked]", cabin);
            Assert.Equal(2, cabin.Split('\n').Count(line => line.Contains("[Toggle on locked]")));
            Assert.Contains("[AudioSource playing pitch=2.00]", cabin);

            // The airplane is moved off the start before the tap. Completion must move the
            // course's start to the airplane, and the last check rules out both being at zero.
            GameInstance.Instance.AirplanePawn.transform.position = new Vector3(0f, 50f, -30f);
            game.Run("tap", "wait 0.1");
            Assert.Single(game.Events("tutorial_completed"));
            Assert.Equal(GameInstance.Instance.AirplanePawn.transform.position, CheckpointManager.Instance.StartTransform.position);
            Assert.NotEqual(Vector3.zero, CheckpointManager.Instance.StartTransform.position);
        }
    }
}
