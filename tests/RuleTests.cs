// The rules, branches and error paths the jobs rest on.
using System;
using System.Linq;
using Dordevel;
using Dordevel.InGameEnvironments;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.GameDriver;

namespace Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Unix seconds as a double, so offsets such as Now - 7 * 3600 are written into the
        /// schedule JSON as plain numbers of seconds.
        /// </summary>
        private static double Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// Reads the schedule JSON stored under the "Schedule" preference, lets the caller change
        /// entries in place, and saves it back. The tests pass it to game.Restart as the callback,
        /// so the game starts again from the edited schedule.
        /// </summary>
        private static void EditSchedule(Action<JArray> edit)
        {
            var schedule = JArray.Parse(PlayerPrefs.GetString("Schedule"));
            edit(schedule);
            PlayerPrefs.SetString("Schedule", schedule.ToString());
        }

        [Fact]
        public void TilesOpenAtExactlyTheirStarsAndTheFirstNewLevelIsHighlighted()
        {
            using var game = new GameDriver();
            // Two levels at three stars each make six stars in total. The assertions below pin
            // which tiles and sections that amount unlocks, and which single tile gets the
            // new-level icon.
            game.SavePrefs("UserLevelProgress", "{\"levels\":[{\"id\":1,\"starsEarned\":3},{\"id\":2,\"starsEarned\":3}]}");
            game.Start();
            game.Run("click " + Menu + "/LevelsButton");

            Assert.True(game.Find(Tile("InAir", 2) + "/Footer").activeSelf);
            Assert.Equal("Opened: 03 / 04", game.TextOf("MainMenuCanvas/LevelSelectionPanel/InAirSection/Header"));
            Assert.False(game.Find("MainMenuCanvas/LevelSelectionPanel/LandingSection").activeSelf);
            // Neither tutorial tile shows the icon. Only the first InAir tile does, so exactly one
            // level is highlighted.
            Assert.All(new[] { 0, 1 }, i => Assert.False(game.Get<Image>(Tile("Tutorial", i) + "/NewIcon").enabled));
            Assert.True(game.Get<Image>(Tile("InAir", 0) + "/NewIcon").enabled);
            Assert.False(game.Get<Image>(Tile("InAir", 1) + "/NewIcon").enabled);
        }

        [Fact]
        public void ScheduleDropsFlightsSixHoursGoneAndRefillsToExactlyTheTarget()
        {
            using var game = new GameDriver().Start();
            int kept = 0, dropped = 0;
            game.Restart(() => EditSchedule(schedule =>
            {
                // Seven hours in the past is outside the window and five hours is inside it, so
                // the one-hour gap sits around a six-hour cutoff.
                schedule[0]["departureTime"] = Now - 7 * 3600;
                schedule[1]["departureTime"] = Now - 5 * 3600;
                dropped = (int)schedule[0]["id"];
                kept = (int)schedule[1]["id"];
            }));

            var ids = GameInstance.Instance.FlightScheduleManager.ScheduleList.Select(x => x.ID).ToList();
            // The list is topped back up to six entries. The kept flight stays first, ahead of any
            // refilled ones.
            Assert.Equal(6, ids.Count);
            Assert.Equal(kept, ids[0]);
            Assert.DoesNotContain(dropped, ids);
        }

        [Fact]
        public void AFlightWhoseTimeHasPassedGetsNoReminder()
        {
            using var game = new GameDriver().Start();
            int future = 0;
            game.Restart(() => EditSchedule(schedule =>
            {
                // The departure is one minute past and notification is enabled, with a large
                // passenger count. The flight still has to be skipped, so the notification flag
                // alone does not decide.
                schedule[0]["departureTime"] = Now - 60;
                schedule[0]["enabledNotification"] = true;
                schedule[0]["currentPassengersCount"] = 999;
                schedule[3]["enabledNotification"] = true;
                future = (int)schedule[3]["id"];
            }));

            game.Run("focus off");
            // Single() throws unless exactly one notification was scheduled after focus is lost.
            // That one must belong to the future flight in entry 3.
            Assert.Equal(future, LocalNotification.Notifications.Single().Id);
        }

        [Fact]
        public void AVersionChangeFetchesAgainAndAServerDownKeepsTheDefaults()
        {
            using var game = new GameDriver().Start(Experiment("First", transparency: 1));
            game.Restart(() =>
            {
                Served = Experiment("Second", transparency: 2);
                // Lowering the stored currentVersion from 1.0 to 0.9 makes the saved settings look
                // out of date, which triggers a new fetch. Replace changes nothing if the stored
                // JSON lacks that exact text.
                game.SavePrefs("GameSettings", PlayerPrefs.GetString("GameSettings").Replace("\"currentVersion\":\"1.0\"", "\"currentVersion\":\"0.9\""));
            });
            Assert.Contains("\"activeExperiment\":\"Second\"", PlayerPrefs.GetString("UserProperties"));
            // Transparency value 2 from the second experiment maps to
            // DisabledControlElementsAndSensors.
            Assert.Equal(EAdditionalTransparencyExperiment.DisabledControlElementsAndSensors, PlayerProfile.Instance.CurrentSettings.TransparencyMode);

            // With the server down, the defaults are used and exactly one session_start event is
            // still logged.
            using var offline = new GameDriver().Start(serverDown: true);
            Assert.Contains("\"activeExperiment\":\"DefaultSettings\"", PlayerPrefs.GetString("UserProperties"));
            Assert.Equal(EAdditionalTransparencyExperiment.None, PlayerProfile.Instance.CurrentSettings.TransparencyMode);
            Assert.Single(offline.Events("session_start"));
        }

        [Fact]
        public void AZeroRandomSeedIsReplacedAndAnotherKept()
        {
            using var game = new GameDriver().Start(Experiment("Zero", seed: 0));
            // InRange is inclusive, so a replaced seed may be anywhere from 1 to 425.
            Assert.InRange(PlayerProfile.Instance.RandomSeedValue, 1, 425);

            using var seeded = new GameDriver().Start(Experiment("Seeded", seed: 7));
            Assert.Equal(7, PlayerProfile.Instance.RandomSeedValue);
        }

        [Fact]
        public void StarsRoundFromPassedCheckpointsAndTheBestIsKept()
        {
            using var game = new GameDriver().Start();
            game.PlayLevel("InAir", 0);
            var missed = 0;
            // The handler is attached after the level loads. Only misses from checkpoints entered
            // in this run are counted.
            CheckpointManager.Instance.CheckpointMissed += sender => missed++;
            // Entering checkpoint 3 first and then checkpoint 1 counts two misses and records only
            // one level_checkpoint event. That yields one star.
            game.Run("enter CheckpointManager(Clone)/Checkpoint3 Airplane(Clone)", "enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)");
            Assert.Equal(2, missed);
            Assert.Single(game.Events("level_checkpoint"));
            Assert.Equal(1, game.Events("level_finished").Single()["stars"]);

            game.Run("click " + Ui + "/ResultMenu/Panel/MenuButton");
            game.PlayLevel("InAir", 0);
            // This run passes all three checkpoints in order, which is the best result of the
            // three runs.
            game.Run("enter CheckpointManager(Clone)/Checkpoint1 Airplane(Clone)", "enter CheckpointManager(Clone)/Checkpoint2 Airplane(Clone)",
                "enter CheckpointManager(Clone)/Checkpoint3 Airplane(Clone)", "click " + Ui + "/ResultMenu/Panel/MenuButton");
            game.PlayLevel("InAir", 0);
            game.Run("enter CheckpointManager(Clone)/Checkpoint2 Airplane(Clone)", "enter CheckpointManager(Clone)/Checkpoint3 Airplane(Clone)");
            // Passing checkpoints 2 and 3 gives two stars. The stored best must stay at the
            // earlier three.
            Assert.Equal(2, game.Events("level_finished").Last()["stars"]);

            game.Run("click " + Ui + "/ResultMenu/Panel/MenuButton");
            Assert.Equal(3, PlayerProfile.Instance.GetEarnedStarsOnLevel(3));
            // The menu counter shows the best total zero-padded to four digits, so three stars
            // read "0003".
            Assert.Equal("0003", game.TextOf(Menu + "/StarsCounter"));
        }

        [Fact]
        public void OutOfAreaEndsTheGameWhenTheSettingsSaySo()
        {
            using var game = new GameDriver().Start(Experiment("Hard", outOfArea: 1));
            game.PlayLevel("InAir", 0);
            var start = GameInstance.Instance.AirplanePawn.transform.position;
            // After leaving the playable area, six seconds of waiting lets the countdown run out.
            game.Run("exit PlayableArea Airplane(Clone)", "wait 6");

            Assert.True(game.Find(Ui + "/ResultMenu/Panel/Bad").activeInHierarchy);
            Assert.False(game.Find(Ui + "/ResultMenu/Panel/Good").activeSelf);
            Assert.False(game.Find(Ui + "/OutOfAreaCountdown/Text").activeSelf);
            // The game is paused and the failure is reported once with reason OutOfArea. The
            // airplane has not moved from its start position.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("OutOfArea", game.Events("level_failed").Single()["reason"]);
            Assert.Equal(start, GameInstance.Instance.AirplanePawn.transform.position);
        }

        [Fact]
        public void OnlyDisabledControlsFadeWhenSensorsAreLeftOut()
        {
            using var game = new GameDriver().Start(Experiment("Controls", transparency: 1));
            game.PlayLevel("Tutorial", 1);
            // These are exact float comparisons. Disabled controls drop to 0.4 alpha, while
            // sensors stay at full alpha under transparency mode 1.
            Assert.Equal(0.4f, game.Get<Image>("InAirTutorialUi(Clone)/Cabin/Thruster").color.a);
            Assert.Equal(1f, game.Get<Image>("InAirTutorialUi(Clone)/Cabin/Sensors/Speed").color.a);

            game.Restart();
            game.PlayLevel("InAir", 0);
            // The regular InAir cabin keeps the thruster opaque.
            Assert.Equal(1f, game.Get<Image>(Cabin + "/Thruster").color.a);
        }
    }
}
