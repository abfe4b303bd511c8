// The host's commands, as a player gives them; the tests drive the game through the same code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Commands
    {
        // The handler that the scene wires to each button, as Unity's Button.onClick holds it.
        internal static readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

        /// <summary>
        /// Clears the engine and the button table, then registers the scene and prefab builders
        /// before the title scene is loaded by name, and runs one frame before the first command is
        /// read.
        /// </summary>
        public static void Start()
        {
            Engine.Reset();
            buttons.Clear();
            Scenes.Register();
            SceneManager.LoadScene("TitleScene");
            Engine.Frame();
        }

        public static void Run(string line)
        {
            // Splits on spaces only and drops empty entries, so "tap  10   20" still gives three
            // words, while a tab stays inside a word.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            switch (words[0])
            {
                // The when clauses check the word count, so a known command with the wrong count
                // falls through to default and prints the usage line.
                case "tap" when words.Length == 3:
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    Input.mouseDown = true;
                    Engine.Frame();
                    break;
                case "press" when words.Length == 2:
                    Press(words[1]);
                    break;
                case "wait" when words.Length == 2:
                    // The number of frames is S divided by the frame step, rounded: with a step of
                    // 0.02, "wait 0.5" runs 25 frames, and a count of zero or less runs none.
                    for (int i = (int)Math.Round(Number(words[1]) / Engine.deltaTime); i > 0; i--) Engine.Frame();
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("commands: tap X Y | press PATH | wait S | show");
                    break;
            }
        }

        /// <summary>
        /// Invariant culture makes the dot the decimal mark in any locale; a word that is not a
        /// number throws, and Run does not catch it.
        /// </summary>
        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        static void Press(string path)
        {
            GameObject button = GameObject.Find(path);
            if (button == null || !buttons.TryGetValue(button, out Action handler))
            {
                Console.WriteLine("no active button " + path);
                return;
            }
            // A handler's exception is printed to standard error, so one failing click does not
            // end the read loop in Program.
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        static void Show()
        {
            Console.WriteLine("scene " + Engine.sceneName);
            foreach (GameObject root in Engine.Roots) Show(root.transform, "");
            Console.WriteLine("stage_state " + PlayerPrefs.GetString("stage_state"));
            Console.WriteLine("game_setting " + PlayerPrefs.GetString("game_setting"));
        }

        static void Show(Transform t, string parentPath)
        {
            // An inactive object is left out together with all of its children.
            if (!t.gameObject.activeSelf) return;
            string path = parentPath + t.gameObject.name;
            Vector3 p = t.position;
            string line = string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.#}, {2:0.#})", path, p.x, p.y);
            SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();
            Image image = t.GetComponent<Image>();
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            Sprite sprite = renderer?.sprite ?? image?.sprite;
            if (sprite != null) line += " sprite " + sprite.name;
            if (group != null || renderer != null || image != null)
                line += string.Format(CultureInfo.InvariantCulture, " alpha {0:0.##}", group?.alpha ?? renderer?.color.a ?? image.color.a);
            Console.WriteLine(line);
            // Child paths join names with "/", the same form that press takes, such as
            // CanvasGame/PanelPause/ButtonPauseRetry.
            foreach (Transform child in t) Show(child, path + "/");
        }
    }
}
