// Starts the game through the console player's command runner, each test in a data folder of
// its own, with the experiment list served over HTTP from this process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Player;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Every instance shares static state: the served body, the one server and its address, the
    /// environment variables and EngineHost. That is why the assembly attribute turns off parallel
    /// test runs.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        public const string Menu = "MainMenuCanvas/MainPanel";
        public const string Confirm = "MainMenuCanvas/FlightConfirmationPanel";
        public const string Ui = "LevelUi(Clone)";
        public const string Cabin = Ui + "/Cabin";

        /// <summary>
        /// The server thread reads this on each request, so the game receives whatever body was set
        /// last before it asked.
        /// </summary>
        private static string servedBody;

        /// <summary>The experiment list the server answers with.</summary>
        public static string Served { set => servedBody = value; }
        /// <summary>
        /// Set by the first ServerUrl call and reused after it, so a single listener answers for
        /// every test in the process.
        /// </summary>
        private static string serverUrl;

        /// <summary>
        /// A new, uniquely named temporary folder for each driver; Dispose deletes it with
        /// everything in it.
        /// </summary>
        public readonly string DataPath = Directory.CreateTempSubdirectory("game").FullName;
        public readonly CommandRunner Runner = new CommandRunner();

        /// <summary>
        /// Does not start the game, so a test can write PlayerPrefs between construction and Start,
        /// as the level selection test does.
        /// </summary>
        public GameDriver()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            EngineHost.Reset();
        }

        public static string Item(int index) => Menu + "/FlightSchedule/Content/FlightItem(Clone)[" + index + "]";
        public static string Tile(string section, int index) =>
            "MainMenuCanvas/LevelSelectionPanel/" + section + "Section/Levels/Content/LevelTile(Clone)[" + index + "]";

        /// <summary>One experiment; the other settings as a first run stores them.</summary>
        public static string Experiment(string name, int transparency = 0, int outOfArea = 0, int seed = 7) =>
            "[{\"ExperimentName\":\"" + name + "\",\"CustomGameSettings\":{\"soundsAreEnabled\":true,\"rightJoystickSensitivity\":0.5," +
            "\"speedMultiply\":1.25,\"randomSeed\":" + seed + ",\"checkpointType\":1,\"outOfPlayableAreaHandler\":" + outOfArea +
            ",\"transparencyMode\":" + transparency + "}}]";

        /// <summary>
        /// With no list given, serves one experiment named Solo with Experiment's defaults.
        /// serverDown points the game at port 1 on loopback instead of this driver's server.
        /// </summary>
        public GameDriver Start(string experiments = null, bool serverDown = false)
        {
            // Assigned before the URL is set and the runner starts, so a server left running by an
            // earlier test still answers with this test's list.
            servedBody = experiments ?? Experiment("Solo");
            Environment.SetEnvironmentVariable("EXPERIMENTS_URL", serverDown ? "http://127.0.0.1:1/experiments.json" : ServerUrl());
            Runner.Start();
            return this;
        }

        /// <summary>Quits (PlayerPrefs are written), lets the test edit them, and starts again.</summary>
        public void Restart(Action betweenRuns = null)
        {
            // The quit comes first, then the test's edits, then Save, so the edits are written
            // before the next start reads them.
            Runner.Execute("quit");
            betweenRuns?.Invoke();
            PlayerPrefs.Save();
            Runner.Start();
        }

        public void SavePrefs(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public List<string> Run(params string[] lines) => lines.SelectMany(Runner.Run).ToList();
        public string Show(string path) => string.Join("\n", Runner.Run("show " + path));
        public GameObject Find(string path) => CommandRunner.Find(path);
        public T Get<T>(string path) => Find(path).GetComponent<T>();
        public string TextOf(string path) => Get<UnityEngine.UI.Text>(path).text;
        public List<IDictionary<string, object>> Events(string name) =>
            Amplitude.Instance.Events.Where(e => e.name == name).Select(e => e.properties).ToList();

        /// <summary>
        /// Opens the level panel, presses the tile's play button and waits 0.2 s; the tile test
        /// shows the level running after 0.1 s.
        /// </summary>
        public void PlayLevel(string section, int index) =>
            Run("click " + Menu + "/LevelsButton", "click " + Tile(section, index) + "/Footer/PlayButton", "wait 0.2");

        public void Dispose() => Directory.Delete(DataPath, true);

        private static string ServerUrl()
        {
            if (serverUrl != null) return serverUrl;
            // Binding to port 0 lets the system pick a free port, and the probe is stopped so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Answers every request, whatever its path, with servedBody as UTF-8; as a background
            // thread it does not keep the process alive.
            new Thread(() =>
            {
                while (true)
                {
                    var context = server.GetContext();
                    var body = Encoding.UTF8.GetBytes(servedBody);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            // The path only shapes the game's request, because the prefix covers the whole port.
            return serverUrl = "http://127.0.0.1:" + port + "/experiments.json";
        }
    }
}
