// Part of the stand-in for the XNA Framework 3.1: the headless console in place of a window, the
// pads, the keyboard and the screen. Not a type of XNA's.
//
// Input: one line of standard input is one frame. The line names what is held down during that
// frame, separated by spaces: pad One's buttons by their Buttons names (A, Start, DPadLeft ...),
// keyboard keys as Keys.<name> (Keys.Enter, Keys.S ...), PadDisconnected (pad One is unplugged) and
// NoStorageDevice (no storage device is connected). An empty line holds nothing; "wait N" is N
// such frames. A word that names nothing is reported on standard error.
//
// Output: after each frame's Draw, when what it drew differs from the last frame printed, the
// frame's number, each DrawString's text in draw order (with its colour when not black), then
// the names of the textures drawn, each with its count.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    internal static class Headless
    {
        static int frame;
        static int waitFrames;
        static string lastPrinted;
        static readonly List<string> texts = new List<string>();
        static readonly List<string> textures = new List<string>();

        internal static HashSet<Buttons> Buttons = new HashSet<Buttons>();
        internal static HashSet<Keys> Keys = new HashSet<Keys>();
        internal static bool PadConnected = true;
        internal static bool StorageConnected = true;

        internal static void Start()
        {
            frame = 0;
            waitFrames = 0;
            lastPrinted = null;
            Hold("");
        }

        /// <summary>
        /// Reads the next frame's line; false when the input has ended.
        /// </summary>
        internal static bool NextFrame()
        {
            texts.Clear();
            textures.Clear();
            frame++;
            if (waitFrames > 0)
            {
                waitFrames--;
                Hold("");
                return true;
            }
            string line = Console.In.ReadLine();
            if (line == null) return false;
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int n;
            if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out n) && n > 0)
            {
                waitFrames = n - 1;
                line = "";
            }
            Hold(line);
            return true;
        }

        static void Hold(string line)
        {
            Buttons.Clear();
            Keys.Clear();
            PadConnected = true;
            StorageConnected = true;
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                Buttons button;
                Keys key;
                if (word == "PadDisconnected") PadConnected = false;
                else if (word == "NoStorageDevice") StorageConnected = false;
                else if (word.StartsWith("Keys.") && Enum.TryParse(word.Substring(5), out key)
                    && Enum.IsDefined(key)) Keys.Add(key);
                else if (Enum.TryParse(word, out button) && Enum.IsDefined(button)) Buttons.Add(button);
                else Console.Error.WriteLine("unknown input: " + word);
            }
        }

        internal static void Text(string text, Color color)
        {
            string escaped = text.Replace("\n", "\\n");
            texts.Add(color.IsBlack ? "  \"" + escaped + "\"" : "  \"" + escaped + "\" " + color);
        }

        internal static void Texture(string name)
        {
            textures.Add(name);
        }

        internal static void EndFrame()
        {
            StringBuilder body = new StringBuilder();
            foreach (string text in texts) body.AppendLine(text);
            body.Append("  textures:");
            foreach (var group in textures.GroupBy(t => t))
                body.Append(" " + group.Key + (group.Count() > 1 ? " x" + group.Count() : ""));
            string printed = body.ToString();
            if (printed == lastPrinted) return;
            lastPrinted = printed;
            Console.Out.WriteLine("frame " + frame);
            Console.Out.WriteLine(printed);
        }

        internal static void Sound(string what, string name)
        {
            Console.Out.WriteLine(what + " " + name);
        }
    }
}
