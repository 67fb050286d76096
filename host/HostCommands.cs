// The host's commands on standard input: time, keys, clicks, sliders, touches, cheats and a print of the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.Windows.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Dorrovo.Host
{
    public static class HostCommands
    {
        /// <summary>Runs one command line; false when the host should stop.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Only the first word is split off, so for "slider Music Volume 0.3" the argument is
            // "Music Volume 0.3". Blank lines do nothing.
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "wait":
                    // Seconds parse with the invariant culture, so "wait 0.5" means half a second
                    // on any locale. A bad number throws, and the host's input loop prints the
                    // error.
                    EngineLoop.RunSeconds(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "press":
                    Keyboard.current.Press(ParseKey(argument));
                    break;
                case "release":
                    Keyboard.current.Release(ParseKey(argument));
                    break;
                case "tap":
                    Keyboard.current.Tap(ParseKey(argument));
                    break;
                case "click":
                    // A click in the engine is a press of the left button, let go after a frame.
                    GameObject target = Find(argument);
                    Mouse.current.PressLeft();
                    // ReleaseLeft unhooks itself when it runs, so a single press gets a single
                    // release on the next LateUpdate.
                    EngineLoop.LateUpdate += ReleaseLeft;
                    // Find runs before the press, so a missing object throws before the mouse
                    // state changes. The click event goes straight to the target's handlers
                    // without a raycast, so it reaches the target even if another object covers
                    // it.
                    Click(target);
                    break;
                case "slider":
                    // The last space separates the name from the value, so names may contain
                    // spaces: "Music Volume 0.3" sets "Music Volume" to 0.3. With no space, split
                    // is -1 and Substring throws.
                    int split = argument.LastIndexOf(' ');
                    Find(argument.Substring(0, split)).GetComponentInChildren<Slider>().value =
                        float.Parse(argument.Substring(split + 1), CultureInfo.InvariantCulture);
                    break;
                case "touch":
                    Touch(Find(argument));
                    break;
                case "cheat":
                    Cheat(argument);
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine($"Unknown command '{parts[0]}'");
                    break;
            }
            // Also stops the host when the game itself has quit during the command.
            return !Application.HasQuit;
        }

        public static void Click(GameObject target)
            => ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        private static void ReleaseLeft()
        {
            EngineLoop.LateUpdate -= ReleaseLeft;
            Mouse.current.ReleaseLeft();
        }

        /// <summary>The player touches the object, as physics reports a trigger contact to both sides.</summary>
        public static void Touch(GameObject target)
        {
            // Ordering by the negated tag test puts bodies tagged Player first, since false sorts
            // before true. The first of these with a collider on it or below it is taken; if no
            // body has one, player is null.
            Collider player = Object.FindObjectsOfType<Rigidbody>().OrderBy(body => !body.CompareTag("Player"))
                .Select(body => body.GetComponentInChildren<Collider>())
                .FirstOrDefault(collider => collider != null);
            Collider other = target.GetComponentInChildren<Collider>();
            target.SendMessage("OnTriggerEnter", player, SendMessageOptions.DontRequireReceiver);
            player?.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Only active objects are scanned, and the last match is taken, so of two objects with the
        /// same name the later one in FindObjectsOfType's order wins.
        /// </summary>
        public static GameObject Find(string name)
            => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name)
               ?? throw new ArgumentException($"No active object '{name}'");

        /// <summary>
        /// Key names ignore case, so "space" and "Space" give the same key; an unknown name throws.
        /// </summary>
        private static Key ParseKey(string name) => Enum.Parse<Key>(name, true);

        private static void Cheat(string argument)
        {
            // Picks the last cheat whose key is the whole argument or its leading words followed
            // by a space. The text after the key is the value, so "Add Coins 50" finds key "Add
            // Coins" and value "50".
            ICheatValue cheat = CheatContainer.GetCheats().LastOrDefault(c => argument == c.Key || argument.StartsWith(c.Key + " "))
                ?? throw new ArgumentException($"No cheat '{argument}'");
            string value = argument.Substring(cheat.Key.Length).Trim();
            switch (cheat)
            {
                case CheatAction action:
                    action.Action();
                    break;
                case CheatActionInt intAction:
                    // An int cheat given no value runs again with the value it already holds.
                    if (value != "") intAction.SetValue(int.Parse(value, CultureInfo.InvariantCulture));
                    intAction.Action(intAction.Value);
                    break;
                default:
                    // Other cheat kinds are set through a public SetValue method found by
                    // reflection, and the text is converted to the type of its first parameter.
                    var setValue = cheat.GetType().GetMethod("SetValue");
                    Type type = setValue.GetParameters()[0].ParameterType;
                    setValue.Invoke(cheat, new[] { Convert.ChangeType(value, type, CultureInfo.InvariantCulture) });
                    break;
            }
        }

        private static void Show(TextWriter output)
        {
            // Prints each window's texts with line breaks shown as " | ", its buttons, marked when
            // not interactable, and its slider values. It then prints each playing audio source
            // with its clip and a volume rounded to at most two decimals.
            foreach (WindowCore window in Object.FindObjectsOfType<WindowCore>())
            {
                output.WriteLine($"[{window.name}]");
                foreach (TMP_Text text in window.GetComponentsInChildren<TMP_Text>())
                    output.WriteLine($"  {text.name}: {text.text.Replace("\n", " | ")}");
                foreach (Button button in window.GetComponentsInChildren<Button>())
                    output.WriteLine($"  ({button.name}){(button.interactable ? "" : " disabled")}");
                foreach (Slider slider in window.GetComponentsInChildren<Slider>())
                    output.WriteLine($"  {slider.name} = {slider.value.ToString(CultureInfo.InvariantCulture)}");
            }
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying))
                output.WriteLine($"~ {source.name}: {source.clip?.name} at {source.volume.ToString("0.##", CultureInfo.InvariantCulture)}");
        }
    }
}
