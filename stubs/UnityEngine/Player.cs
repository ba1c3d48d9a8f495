// Stand-in for the Unity player (Unity engine): loads the first scene, runs frames at up to 60 a second (none while paused) and acts on commands read a line at a time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the game from text commands. It loads the first scene, runs one frame, then reads
    /// trimmed lines, echoes each one and passes its words to a command switch. Most commands act
    /// and then run one frame: frames and wait run several, a found tap target and touch run a
    /// Began frame and an Ended frame, and quit ends the loop. A command that throws a format,
    /// argument or index error prints bad command and still runs a frame. Frame sleeps until the
    /// next 1/60 s slot and skips the engine step while paused. Objects are found by slash paths of
    /// names; a trailing (Clone) is ignored, and #n picks the nth match.
    /// </summary>
    public static class Player
    {
        private const double FrameSeconds = 1.0 / 60.0;
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static double _nextFrame;
        private static bool _paused;

        public static void Run(string firstScene, string version, string identifier, TextReader input)
        {
            Application.version = version;
            Application.identifier = identifier;
            SceneManager.LoadNow(firstScene);
            Frame();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                bool going;
                try
                {
                    going = Execute(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("bad command: " + line);
                    Frame();
                    going = true;
                }
                if (!going)
                {
                    return;
                }
            }
        }

        private static bool Execute(string[] words)
        {
            string arg = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : null;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "frames":
                    for (int n = Math.Max(1, int.Parse(arg, CultureInfo.InvariantCulture)); n > 0; n--)
                    {
                        Frame();
                    }
                    return true;
                case "wait":
                    double until = Clock.Elapsed.TotalSeconds + double.Parse(arg, CultureInfo.InvariantCulture);
                    do
                    {
                        Frame();
                    }
                    while (Clock.Elapsed.TotalSeconds < until);
                    return true;
                case "click":
                    Click(arg);
                    break;
                case "tap":
                    GameObject target = Find(arg);
                    if (target != null && Camera.main == null)
                    {
                        Console.WriteLine("no camera");
                    }
                    else if (target != null)
                    {
                        Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
                        Touch(new Vector2(point.x, point.y));
                        return true;
                    }
                    break;
                case "touch":
                    Touch(new Vector2(Number(words[1]), Number(words[2])));
                    return true;
                case "key":
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down");
                    break;
                case "tilt":
                    Input.SetAcceleration(new Vector3(Number(words[1]), Number(words[2]), Number(words[3])));
                    break;
                case "pause":
                case "resume":
                    Engine.Broadcast("OnApplicationPause", words[0] == "pause");
                    _paused = words[0] == "pause";
                    break;
                case "tree":
                    if (arg == null)
                    {
                        PrintSiblings(Engine.Roots, 0);
                    }
                    else if (Find(arg) != null)
                    {
                        Print(Find(arg), NameWithIndex(Find(arg)), 0);
                    }
                    break;
                case "pos":
                    GameObject placed = Find(arg);
                    if (placed != null)
                    {
                        Vector3 p = placed.transform.position;
                        Vector2 size = ((RectTransform)placed.transform).sizeDelta;
                        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1:F3} {2:F3} {3:F3} size {4:F1} {5:F1}", arg, p.x, p.y, p.z, size.x, size.y));
                    }
                    break;
                default:
                    Console.WriteLine("unknown command " + words[0]);
                    break;
            }
            Frame();
            return true;
        }

        private static void Frame()
        {
            double now = Clock.Elapsed.TotalSeconds;
            if (_nextFrame > now)
            {
                Thread.Sleep(TimeSpan.FromSeconds(_nextFrame - now));
            }
            _nextFrame = Math.Max(now, _nextFrame) + FrameSeconds;
            if (!_paused)
            {
                Engine.RunFrame();
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void Touch(Vector2 position)
        {
            Input.SetTouch(position, TouchPhase.Began);
            Frame();
            Input.SetTouch(position, TouchPhase.Ended);
            Frame();
            Input.ClearTouch();
        }

        private static void Click(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                return;
            }
            UI.Button button = go.GetComponent<UI.Button>();
            if (button == null)
            {
                Console.WriteLine("no button on " + path);
            }
            else if (!go.activeInHierarchy)
            {
                Console.WriteLine("inactive " + path);
            }
            else
            {
                Engine.Guard(() => button.onClick.Invoke());
            }
        }

        private static string Strip(string name)
        {
            return name.EndsWith("(Clone)", StringComparison.Ordinal) ? name.Substring(0, name.Length - 7) : name;
        }

        private static GameObject Find(string path)
        {
            IEnumerable<GameObject> candidates = Engine.Roots;
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                int hash = part.LastIndexOf('#');
                int index = 0;
                string name = part;
                if (hash >= 0 && int.TryParse(part.Substring(hash + 1), out index))
                {
                    name = part.Substring(0, hash);
                }
                found = null;
                foreach (GameObject go in candidates)
                {
                    if (Strip(go.name) == Strip(name) && index-- == 0)
                    {
                        found = go;
                        break;
                    }
                }
                if (found == null)
                {
                    Console.WriteLine("no object " + path);
                    return null;
                }
                candidates = ChildrenOf(found);
            }
            return found;
        }

        private static List<GameObject> ChildrenOf(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform child in go.transform.Children)
            {
                list.Add(child.gameObject);
            }
            return list;
        }

        private static string NameWithIndex(GameObject go)
        {
            IEnumerable<GameObject> siblings = go.transform.parent == null ? Engine.Roots : ChildrenOf(go.transform.parent.gameObject);
            int index = 0, count = 0;
            foreach (GameObject sibling in siblings)
            {
                if (Strip(sibling.name) == Strip(go.name))
                {
                    index = sibling == go ? count : index;
                    count++;
                }
            }
            return count > 1 ? go.name + "#" + index : go.name;
        }

        private static void PrintSiblings(IEnumerable<GameObject> siblings, int depth)
        {
            foreach (GameObject go in new List<GameObject>(siblings))
            {
                Print(go, NameWithIndex(go), depth);
            }
        }

        private static void Print(GameObject go, string label, int depth)
        {
            StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(label);
            if (!go.activeSelf)
            {
                line.Append(" (inactive)");
            }
            string separator = ": ";
            foreach (Component c in go.Components)
            {
                string description = Describe(c);
                if (description != null)
                {
                    line.Append(separator).Append(description);
                    separator = ", ";
                }
            }
            Console.WriteLine(line);
            PrintSiblings(ChildrenOf(go), depth + 1);
        }

        private static string Describe(Component c)
        {
            if (c.GetType().Name != "Bar")
            {
                return c.Describe();
            }
            FieldInfo value = c.GetType().GetField("Value"), max = c.GetType().GetField("MaxValue");
            return string.Format(CultureInfo.InvariantCulture, "Bar {0}/{1}", value?.GetValue(c), max?.GetValue(c));
        }
    }
}
