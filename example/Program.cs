/*
 * Drives the game scene from text. Main loads the main scene, runs one frame and prints Describe's
 * summary, then, for each non-blank line of standard input, echoes it, hands it to Run and prints
 * the summary again. Run turns each known command into Host calls and ends it with one more frame.
 * Find and Describe both walk the scene through ActiveObjects, so only objects active in the
 * hierarchy can be named or shown. heldPointers carries the pointer id from a hold to the later
 * move and release of the same NAME.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cars;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does what the Unity player does: loads the main scene, runs its frames, prints what the screen
    /// shows and takes the player's input, one line at a time, from standard input:
    ///   tap NAME | hold NAME [X Y] | move NAME X Y | release NAME
    ///   axis Horizontal|Vertical VALUE | tilt X | frames N
    /// NAME is an active object's name, or NAME:N for its N-th active match.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Keyed by NAME exactly as typed, so move and release must repeat the hold's spelling,
        /// including any :N suffix.
        /// </summary>
        private static Dictionary<string, int> heldPointers = new Dictionary<string, int>();

        public static void Main()
        {
            MainScene.Load();
            Host.Frame();
            Console.WriteLine(Describe());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                // An ArgumentException, from an unknown command or a name with no active match, is
                // printed, and the loop goes on to the next line.
                try
                {
                    Run(line);
                }
                catch (ArgumentException e)
                {
                    Console.WriteLine(e.Message);
                }
                Console.WriteLine(Describe());
            }
        }

        /// <summary>
        /// Runs one input line, then one frame.
        /// </summary>
        public static void Run(string line)
        {
            // Repeated spaces give no empty words, so "tap  Start" still names Start.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
            case "tap":
                Host.Click(Find(words[1]));
                break;
            case "hold":
                var held = Find(words[1]);
                // The pointer id is one more than the number of names held: the first hold gets 1,
                // and a second hold while the first is still down gets 2.
                heldPointers[words[1]] = heldPointers.Count + 1;
                // With X and Y after the name (more than three words), the press lands there;
                // otherwise it lands at the object's position, with its z dropped.
                Host.PointerDown(held, heldPointers[words[1]], words.Length > 3 ? Point(words, 2) : (Vector2)held.transform.position);
                break;
            case "move":
                Host.PointerMove(heldPointers[words[1]], Point(words, 2));
                break;
            case "release":
                Host.PointerUp(Find(words[1]), heldPointers[words[1]]);
                heldPointers.Remove(words[1]);
                break;
            case "axis":
                Host.SetAxis(words[1], float.Parse(words[2]));
                break;
            case "tilt":
                Host.SetAcceleration(new Vector3(float.Parse(words[1]), 0f, 0f));
                break;
            case "frames":
                // Passes one less than N, because the Host.Frame() that closes Run runs one more.
                Host.Frame(int.Parse(words[1]) - 1);
                break;
            default:
                throw new ArgumentException("Unknown input: " + line);
            }
            Host.Frame();
        }

        private static Vector2 Point(string[] words, int at)
        {
            return new Vector2(float.Parse(words[at]), float.Parse(words[at + 1]));
        }

        /// <summary>
        /// The active object named NAME, or for NAME:N its N-th active match.
        /// </summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split(':');
            // NAME:N picks index N-1, so "Car:2" is the second match in depth-first order; a plain
            // NAME takes the first.
            int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
            var found = ActiveObjects(Host.SceneObjects()).Where(go => go.name == parts[0]).ElementAtOrDefault(index);
            // ElementAtOrDefault gives null when N is past the last match, or is 0 or less.
            if (found == null)
            {
                throw new ArgumentException("Nothing active named " + name);
            }
            return found;
        }

        /// <summary>
        /// Depth-first, with each parent before its children; an inactive object is skipped
        /// together with its whole subtree.
        /// </summary>
        private static IEnumerable<GameObject> ActiveObjects(IEnumerable<GameObject> roots)
        {
            foreach (var root in roots.Where(go => go.activeInHierarchy))
            {
                yield return root;
                foreach (var child in ActiveObjects(root.transform.Cast<Transform>().Select(t => t.gameObject)))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The current state, one line per active screen with its texts and buttons, and the
        /// player's car when one drives.
        /// </summary>
        public static string Describe()
        {
            var state = Manager.Get<StateMachineManager>().currentState;
            var lines = new List<string> { "State: " + (state == null ? "none" : state.GetType().Name) };
            // A screen is an active object with a RectTransform whose parent is a root object,
            // that is, a direct child of a top-level object.
            foreach (var screen in ActiveObjects(Host.SceneObjects()).Where(go => go.GetComponent<RectTransform>() != null && go.transform.parent != null && go.transform.parent.parent == null))
            {
                // The screen itself and its active descendants, each turned into text by Element;
                // a screen with nothing to show gets no line.
                var elements = ActiveObjects(new[] { screen }).Select(Element).Where(e => e != null).ToList();
                if (elements.Count > 0)
                {
                    lines.Add(screen.name + ": " + string.Join("  ", elements));
                }
            }
            // Only a car whose playerInput is enabled counts as the player's.
            var car = UnityEngine.Object.FindObjectsOfType<Car>().FirstOrDefault(c => c.playerInput.enabled);
            if (car != null)
            {
                // Velocity is in m/s, so 10 m/s shows as 36.0 km/h; the gear index starts at 0, so
                // index 0 prints as gear 1.
                lines.Add(string.Format("Car: {0:0.0} km/h, gear {1}, steer {2:0.0}", car.body.velocity.magnitude * 3.6f, car.gears.currentGearIndex + 1, car.wheels.steerAngle));
            }
            return string.Join(Environment.NewLine, lines);
        }

        private static string Element(GameObject go)
        {
            var text = go.GetComponent<Text>();
            if (go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null)
            {
                // The label is the first non-empty Text on the control or below it.
                var label = go.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => t.Length > 0);
                var toggle = go.GetComponent<Toggle>();
                return "[" + go.name + (label != null ? " " + label : "") + (toggle != null && toggle.isOn ? " on" : "") + "]";
            }
            // Texts on or under a Button are skipped, since the button's own entry already shows
            // its label.
            if (text != null && text.text.Length > 0 && go.GetComponentInParent<Button>() == null)
            {
                return go.name + " \"" + text.text + "\"";
            }
            // SimpleRepeatArea derives from SimpleRepeatButton, so areas are also shown by name in
            // parentheses; anything else gives null and is dropped.
            return go.GetComponent<GameUI.SimpleRepeatButton>() != null ? "(" + go.name + ")" : null;
        }
    }
}
