// Stand-in for the Amplitude analytics SDK: records each event and prints it.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class Amplitude
{
    private static Amplitude instance;

    public static Amplitude Instance => instance ??= new Amplitude();

    public string ApiKey { get; private set; }
    public readonly List<(string name, IDictionary<string, object> properties)> Events = new List<(string, IDictionary<string, object>)>();

    public void init(string apiKey) => ApiKey = apiKey;

    public void logEvent(string eventName) => logEvent(eventName, new Dictionary<string, object>());

    public void logEvent(string eventName, IDictionary<string, object> properties)
    {
        Events.Add((eventName, properties));
        EngineHost.Print("amplitude: " + eventName + " " + JsonConvert.SerializeObject(properties));
    }

    internal static void Reset() => instance = null;
}
