using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThisWayThatWay.Tests
{
    /// <summary>
    /// Runs the program as a user does, with its input on standard input, and drives the game's
    /// classes in this process the way the program calls them.
    /// </summary>
    static class Driver
    {
        public static readonly string Home = AppContext.BaseDirectory;
        public const string ToMenu = "\nA\n\n";

        public static string Press(string held) { return held + "\n\n"; }

        /// <summary>
        /// Each letter of L, R, U, D is one press of the pad's direction, then time to finish the step.
        /// </summary>
        public static string Moves(string dirs)
        {
            StringBuilder input = new StringBuilder();
            foreach (char d in dirs)
                input.Append("DPad" + new Dictionary<char, string> { { 'L', "Left" }, { 'R', "Right" }, { 'U', "Up" }, { 'D', "Down" } }[d] + "\nwait 8\n");
            return input.ToString();
        }

        /// <summary>
        /// From the main menu into the first level of the first group, past its tutorial.
        /// </summary>
        public static readonly string ToLevel1 = Press("A") + Press("A") + Press("A") + "X\nX\n\n";

        public static void ForgetSaves()
        {
            if (Directory.Exists(Path.Combine(Home, "SavedGames"))) Directory.Delete(Path.Combine(Home, "SavedGames"), true);
        }

        public static string Run(string input, string args = "")
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "ThisWayThatWay.dll " + args)
            {
                WorkingDirectory = Home,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process program = Process.Start(start))
            {
                program.ErrorDataReceived += (sender, e) => { };
                program.BeginErrorReadLine();
                program.StandardInput.Write(input);
                program.StandardInput.Close();
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.Equal(0, program.ExitCode);
                return output;
            }
        }

        /// <summary>
        /// The printed frames, each as its text from the "frame" line on.
        /// </summary>
        public static List<string> Frames(string output)
        {
            return output.Split("frame ").Skip(1).Select(f => "frame " + f).ToList();
        }

        public static string Last(string output) { return Frames(output).Last(); }

        public static ContentManager Content;
        static TimeSpan now;

        /// <summary>
        /// Loads what the game's LoadContent and loadSave load, without a storage device.
        /// </summary>
        public static void Start(bool trial = true)
        {
            Guide.SimulateTrialMode = trial;
            Content = new ContentManager(null) { RootDirectory = "Content" };
            Board.SafeArea = new Rectangle(50, 50, 1230, 645);
            MainScreen.getInstance().LoadContent(Content, new Viewport { Width = 1280, Height = 720 });
            MainScreen.getInstance().loadSave(null, Content);
            Guide.SimulateTrialMode = true;
        }

        /// <summary>
        /// A board read from a level file made of the given lines, with the clock at zero.
        /// </summary>
        public static Board Load(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Home, "Content/Levels/test.txt"), lines);
            return Load(new Level { Filename = "test", Target = 1 });
        }

        public static Board Load(Level level)
        {
            if (Content == null) Start();
            now = TimeSpan.Zero;
            Board board = global::ThisWayThatWay.Board.read_level(level, null);
            board.LoadContent(Content, new Vector2(720, 720));
            return board;
        }

        public static GameTime Time
        {
            get { return new GameTime(now, TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60), now, TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60)); }
        }

        public static void Tick(Board board, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                now += TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
                board.Update(Time);
            }
        }

        /// <summary>
        /// Steps the player as the game's pad does, letting each step finish.
        /// </summary>
        public static void Walk(Board board, string dirs)
        {
            foreach (char d in dirs)
            {
                if (d == 'L') board.cursorLeft(Time);
                if (d == 'R') board.cursorRight(Time);
                if (d == 'U') board.cursorUp(Time);
                if (d == 'D') board.cursorDown(Time);
                Tick(board, 8);
            }
        }

        public static bool At(Board board, int row, int column)
        {
            return board.Player.Cell.X == row && board.Player.Cell.Y == column;
        }
    }
}
