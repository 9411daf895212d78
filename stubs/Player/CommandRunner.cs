// The console player's command runner (the host's part of the Unity player): each command line
// acts on the running game, then one frame runs. The tests drive the game through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class CommandRunner
    {
        /// <summary>A fresh engine, the game's scenes registered and the first one loaded.</summary>
        public void Start()
        {
            EngineHost.Reset();
            Dordevel.Start.GameStart.RegisterScenes();
            SceneManager.LoadScene(0);
            EngineHost.Step();
        }

        /// <summary>Runs one command; returns the lines printed meanwhile. Quit ends the game.</summary>
        public List<string> Run(string line)
        {
            var first = EngineHost.Output.Count;
            Execute(line);
            return EngineHost.Output.Skip(first).ToList();
        }

        /// <summary>Runs one command; false once the game has quit.</summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        EngineHost.Quit();
                        return false;
                    case "wait":
                        EngineHost.Run(Number(words[1]));
                        return true;
                    case "show": Show(words.Length > 1 ? Find(words[1]) : null); break;
                    case "click": Click(Find(words[1])); break;
                    case "toggle": Use<Toggle>(Find(words[1]), t => t.isOn = words[2] == "on"); break;
                    case "slide": Use<Slider>(Find(words[1]), s => s.value = Number(words[2])); break;
                    case "stick": Find(words[1]).GetComponentInChildren<Joystick>().SetInput(Number(words[2]), Number(words[3])); break;
                    case "tap": Input.Tap(); break;
                    case "focus": EngineHost.Broadcast("OnApplicationFocus", words[1] == "on"); break;
                    case "enter": Trigger("OnTriggerEnter", words); break;
                    case "exit": Trigger("OnTriggerExit", words); break;
                    case "add": Find(words[1]).AddComponent(TypeNamed(words[2])); break;
                    default: EngineHost.Print("unknown command: " + words[0]); return true;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException || e is FormatException)
            {
                EngineHost.Print("command failed: " + line + " (" + e.Message + ")");
            }
            EngineHost.Step();
            return true;
        }

        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>Names from a root separated by '/'; Name[i] is the i-th active child of that name.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<GameObject> level = EngineHost.Roots();
            GameObject current = null;
            foreach (var part in path.Split('/'))
            {
                var open = part.IndexOf('[');
                var name = open < 0 ? part : part.Substring(0, open);
                var index = open < 0 ? 0 : int.Parse(part.Substring(open + 1, part.Length - open - 2));
                var named = level.Where(g => g.name == name).ToList();
                var active = named.Where(g => g.activeInHierarchy).ToList();
                current = index < active.Count ? active[index] : index == 0 ? named.FirstOrDefault() : null;
                if (current == null) throw new ArgumentException("no object " + path);
                level = Enumerable.Range(0, current.transform.childCount).Select(i => current.transform.GetChild(i).gameObject);
            }
            return current;
        }

        private static void Click(GameObject target)
        {
            var button = target.GetComponent<Button>();
            if (button == null || !target.activeInHierarchy || !button.interactable)
            {
                EngineHost.Print("not clickable: " + target.name);
                return;
            }
            button.onClick.Invoke();
        }

        private static void Use<T>(GameObject target, Action<T> change) where T : Selectable
        {
            var control = target.GetComponent<T>();
            if (control == null || !target.activeInHierarchy || !control.interactable)
            {
                EngineHost.Print("not interactable: " + target.name);
                return;
            }
            change(control);
        }

        private static void Trigger(string message, string[] words)
        {
            var other = Find(words[2]).GetComponentInChildren<Collider>(true);
            EngineHost.Send(Find(words[1]), message, other);
        }

        private static Type TypeNamed(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
            ?? throw new ArgumentException("no component type " + name);

        private static void Show(GameObject from)
        {
            foreach (var root in from != null ? new[] { from } : EngineHost.Roots().Where(g => g.activeInHierarchy))
            {
                ShowTree(root, 0);
            }
        }

        private static void ShowTree(GameObject go, int depth)
        {
            if (!go.activeInHierarchy) return;
            var states = go.GetComponents<Component>().Select(Describe).Where(s => s != null).Select(s => " [" + s + "]");
            EngineHost.Print(new string(' ', depth * 2) + go.name + string.Concat(states));
            for (var i = 0; i < go.transform.childCount; i++) ShowTree(go.transform.GetChild(i).gameObject, depth + 1);
        }

        private static string Describe(Component c)
        {
            string Lock(Selectable s) => s.interactable ? "" : " locked";
            return c switch
            {
                Text t => "Text \"" + t.text.Replace("\n", "\\n") + "\"",
                Image i => string.Format(CultureInfo.InvariantCulture, "Image {0} alpha={1:0.00}{2}", i.sprite != null ? i.sprite.name : "none", i.color.a, i.enabled ? "" : " disabled"),
                Toggle t => "Toggle " + (t.isOn ? "on" : "off") + Lock(t),
                Slider s => string.Format(CultureInfo.InvariantCulture, "Slider {0:0.00}", s.value) + Lock(s),
                Button b => "Button" + Lock(b),
                Animator a => "Animator " + (a.lastTrigger ?? "-"),
                Animation a => a.isPlaying ? "Animation playing" : "Animation",
                AudioSource a => string.Format(CultureInfo.InvariantCulture, "AudioSource {0} pitch={1:0.00}", a.isPlaying ? "playing" : "stopped", a.pitch),
                _ => null,
            };
        }
    }
}
