/*
 * These tests drive the whole game through scripted input and check what it draws, the files it
 * saves and the songs it plays. Most tests pass a script to Run, split the output into frames with
 * Frames or take the final one with Last, and look for sprite names and quoted strings in
 * particular frames. Progress written under Home carries over between Run calls within one test,
 * so the order of runs matters. The trial test builds the game itself so it can add a component
 * that ends trial mode partway through.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static ThisWayThatWay.Tests.Driver;

namespace ThisWayThatWay.Tests
{
    /// <summary>
    /// What a player or a level maker does, run as a user runs the program.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// xUnit makes a new instance for every Fact, so ForgetSaves runs before each test and no
        /// saved progress leaks from one test into the next.
        /// </summary>
        public ProgramTests() { ForgetSaves(); }

        [Fact]
        public void ControllerDetectionWaitsForAPressThenShowsTheMainMenu()
        {
            string output = Run("\nwait 5\n" + Press("Keys.Enter"));
            // frames[0] must show only the start picture, and the menu must first appear in the
            // frame after the press.
            var frames = Frames(output);
            Assert.Contains("Sprites/Instructions/start", frames[0]);
            Assert.DoesNotContain("Play", frames[0]);
            Assert.Contains("\"Play\" Blue", frames[1]);
            Assert.StartsWith("frame 7", frames[1]);
        }

        [Fact]
        public void WithoutAStorageDeviceThePopupAsksAgainOnBAndGoesOnWithoutOneOnA()
        {
            string popup = "Sprites/UIArt/nodevicepopup";
            string saved = Path.Combine(Home, "SavedGames/ThisWayThatWay/TrialLevels.xml");
            // Answering B brings the popup back in frames[1], and it is gone by frames[2]; the
            // save file then exists, so the later win was written to a device.
            string again = Run("\nA NoStorageDevice\n\n" + Press("B") + ToLevel1 + Moves("RRRRUUUU"));
            Assert.Contains(popup, Frames(again)[1]);
            Assert.DoesNotContain(popup, Frames(again)[2]);
            Assert.True(File.Exists(saved));

            // The first run wrote the save file, so it has to be removed before the check that
            // answering A writes nothing.
            ForgetSaves();
            string without = Run("\nA NoStorageDevice\n\n" + Press("A") + ToLevel1 + Moves("RRRRUUUU"));
            Assert.DoesNotContain(popup, Frames(without)[2]);
            Assert.Contains("Character Unlocked!", without);
            Assert.False(File.Exists(saved));
        }

        [Fact]
        public void MainMenuMovesWithinItsBoundsAndQuitEndsTheProgram()
        {
            string output = Run(ToMenu + Press("DPadRight") + Press("DPadRight") + Press("DPadRight"));
            Assert.Contains("\"Character Selection\" Blue", Last(output));

            // A on Quit ends the program, so the final DPadUp is never handled and the last frame
            // still shows Quit highlighted.
            output = Run(ToMenu + string.Concat(Enumerable.Repeat(Press("DPadDown"), 5)) + Press("A") + Press("DPadUp"));
            Assert.Contains("\"Quit\" Blue", Last(output));
        }

        [Fact]
        public void LearnToPlayOpensOnlyUnlockedTutorialsAndStepsThroughTheirPanels()
        {
            // The trailing presses step through the panels: moving1, moving2, moving3, back to
            // moving2, then back to the tutorial list and then to the main menu. The locked
            // "Crates and Holes" entry is drawn with its own colour and is not opened.
            string output = Run(ToMenu + Press("DPadDown") + Press("A") + Press("DPadDown") + Press("A") + "wait 50\n"
                + Press("A") + Press("B") + Press("X") + Press("B"));
            var frames = Frames(output);
            Assert.Contains("\"Moving\" Blue", frames[3]);
            Assert.Contains("\"Crates and Holes\" (0,0,0,100)", frames[3]);
            Assert.Contains("Sprites/Instructions/moving1", frames[4]);
            Assert.Contains("Sprites/Instructions/moving2", frames[5]);
            Assert.Contains("Sprites/Instructions/moving3", frames[6]);
            Assert.Contains("Sprites/Instructions/moving2", frames[7]);
            Assert.Contains("\"Moving\" Blue", frames[8]);
            Assert.Contains("\"Learn to Play\" Blue", frames[9]);
        }

        [Fact]
        public void CharacterSelectionShowsLockedSilhouettesAndPlaysTheChosenCharacter()
        {
            string output = Run(ToMenu + Press("DPadDown") + Press("DPadDown") + Press("A") + Press("DPadRight") + Press("A"));
            Assert.Contains("Sprites/Player/gooey_front Sprites/Player/blocky_locked Sprites/Player/spiky_locked", Last(output));

            // Winning level 1 unlocks a character, and the save carries into the next Run, so
            // blocky can then be chosen and used in the level.
            Run(ToMenu + ToLevel1 + Moves("RRRRUUUU"));
            output = Run(ToMenu + Press("DPadDown") + Press("DPadDown") + Press("A") + Press("DPadRight") + Press("A") + Press("B")
                + Press("DPadUp") + Press("DPadUp") + ToLevel1);
            Assert.Contains("Sprites/UIArt/selectedPlayer Sprites/Player/blocky_front", output);
            Assert.Contains("Sprites/Player/blocky_front", Last(output));
        }

        [Fact]
        public void CreditsShowTheirPictureUntilAOrB()
        {
            string toCredits = Press("DPadDown") + Press("DPadDown") + Press("DPadDown") + Press("A");
            // The A at the end of toCredits opens the picture, and the A, A and B after it
            // alternate between picture and menu, so both buttons close it.
            var frames = Frames(Run(ToMenu + toCredits + Press("A") + Press("A") + Press("B")));
            Assert.Contains("Sprites/Instructions/credits", frames[5]);
            Assert.Contains("\"Credits\" Blue", frames[6]);
            Assert.Contains("Sprites/Instructions/credits", frames[7]);
            Assert.Contains("\"Credits\" Blue", frames[8]);
        }

        [Fact]
        public void LevelSelectionShowsClassesGroupsLocksAndTheTrialTeaser()
        {
            var frames = Frames(Run(ToMenu + Press("A") + Press("A") + Press("DPadDown") + Press("DPadDown") + Press("B")
                + Press("RightShoulder")));
            Assert.Contains("\"Beginner\"", frames[2]);
            Assert.Contains("\"Full Game\"", frames[2]);
            Assert.Contains("\"0 / 2\"", frames[2]);
            Assert.Contains("\"Beat 1 levels\\n    from Basics\"", frames[2]);
            Assert.Contains("\"First Steps\"", frames[3]);
            Assert.Contains("\"--\"", frames[3]);
            Assert.Contains("Sprites/UIArt/levelentrysel", frames[3]);
            Assert.Contains("Sprites/UIArt/levellastentrysel", frames[4]);
            // Exactly seven frames pins each press to one frame, so the indexes checked here match
            // the presses. frames[5] must not show the teaser yet; only the RightShoulder frame
            // does.
            Assert.Equal(7, frames.Count);
            Assert.DoesNotContain("Full game includes:", frames[5]);
            Assert.Contains("\"Full game includes:\"", frames[6]);
            Assert.Contains("\"Beat 5 more levels from Beginner to unlock.\"", frames[6]);
        }

        [Fact]
        public void PlayingALevelShowsItsTutorialOnceThenTheBoardAndCountsMoves()
        {
            string output = Run(ToMenu + ToLevel1 + Moves("RR"));
            Assert.Contains("Sprites/Instructions/moving1", output);
            Assert.Contains("\"Group Basics\"", Last(output));
            // After the moves "RR" the counter string carries 2, and the two "--" parts are still
            // empty.
            Assert.Contains("\"\\n\\n2\\n--\\n--\"", Last(output));
            Assert.Contains("Sprites/crossrightg", Last(output));
        }

        [Fact]
        public void StartPausesTheLevelAndTheBoardPausesItselfWhenThePadIsUnplugged()
        {
            var frames = Frames(Run(ToMenu + ToLevel1 + Press("Start") + Press("DPadDown") + Press("DPadDown") + Press("A")
                + Press("A") + Press("PadDisconnected")));
            Assert.Contains("\"Resume\" Blue", frames[^6]);
            Assert.Contains("\"Restart\" Blue", frames[^5]);
            Assert.Contains("\"Level Select\" Blue", frames[^4]);
            Assert.Contains("\"Walls\"", frames[^3]);
            Assert.DoesNotContain("Paused", frames[^2]);
            Assert.Contains("\"Paused\"", frames[^1]);
        }

        [Fact]
        public void EndingALevelShowsNoticesThenItsResultAndMenu()
        {
            string replay = Press("DPadDown") + Press("A");
            // Each play and replay is chosen to raise a different end notice.
            string output = Run(ToMenu + ToLevel1 + Moves("RRRRUUULLDRRUU") + Press("A") + replay + Moves("RRRRUUULDRUU")
                + replay + Moves("RRRRUUULDRUU") + replay + Moves("RRRRUUUU") + Press("A") + Press("A") + Press("B")
                + Press("DPadRight") + Press("A") + "X\nX\n\n" + Moves("UU"));
            string[] results = Regex.Matches(output, "\"(Levels Unlocked!|Character Unlocked!|Congratulations!|Good Job!|Level Finished!|Fantastic!|Oh no! You died!)\"")
                .Select(m => m.Groups[1].Value).Distinct().ToArray();
            Assert.Equal(new[] { "Levels Unlocked!", "Congratulations!", "Good Job!", "Level Finished!", "Character Unlocked!", "Fantastic!", "Oh no! You died!" }, results);
            // [^$] matches newlines, so the pattern spans frames as long as no '$' lies between.
            // The final \s keeps "Sprites/star" from matching star_silver.
            Assert.Matches("Congratulations![^$]*Sprites/star_silver[^$]*Fantastic![^$]*Sprites/star\\s", output);
            Assert.Contains("\"Walls\"", output);
            Assert.Contains("\"Replay Level\" Blue", Last(output));
            Assert.Contains("\"Next Level\"", Last(output));
        }

        [Fact]
        public void ProgressIsSavedAndReadBackOnTheNextStart()
        {
            Run(ToMenu + ToLevel1 + Moves("RRRRUUUU"));
            // Winning in eight moves stores 8 as the high score, which the next start shows as "8"
            // and counts as "1 / 2".
            Assert.Contains("<HighScore>8</HighScore>", File.ReadAllText(Path.Combine(Home, "SavedGames/ThisWayThatWay/TrialLevels.xml")));
            var frames = Frames(Run(ToMenu + Press("A") + Press("A")));
            Assert.Contains("\"1 / 2\"", frames[2]);
            Assert.Contains("\"8\"", frames[3]);

            ForgetSaves();
            Directory.CreateDirectory(Path.Combine(Home, "SavedGames"));
            // A plain file sits where the save folder should be, so the save can't be read; the
            // level list must fall back to "0 / 2" instead of failing.
            File.WriteAllText(Path.Combine(Home, "SavedGames/ThisWayThatWay"), "");
            Assert.Contains("\"0 / 2\"", Frames(Run(ToMenu + Press("A") + Press("A")))[2]);
        }

        /// <summary>
        /// The test's own purchase: it leaves trial mode once the game has run a number of updates.
        /// </summary>
        class Purchase : GameComponent
        {
            /// <summary>
            /// Counts down once per game update; trial mode ends on the update that brings it to
            /// exactly zero.
            /// </summary>
            int updates;

            public Purchase(Game game, int updates) : base(game) { this.updates = updates; }

            public override void Update(GameTime gameTime)
            {
                // After zero the counter goes negative and never equals zero again, so the flag is
                // set only once.
                if (--updates == 0) Guide.SimulateTrialMode = false;
            }
        }

        [Fact]
        public void TrialModeShowsTheTrialListWithoutAPurchasePromptAndLeavingItReloadsTheSave()
        {
            // The game is built here instead of through Run so the Purchase component can be
            // added; 12 updates lets the trial level list draw before the purchase.
            ThisWayThatWay game = new ThisWayThatWay();
            game.Components.Add(new Purchase(game, 12));
            StringWriter output = new StringWriter();
            // The console streams are swapped for the script and a capture, then restored in
            // finally along with the simulated trial flag, even if the game throws.
            TextReader input = Console.In;
            TextWriter screen = Console.Out;
            Console.SetIn(new StringReader(ToMenu + Press("A") + "wait 10\n"));
            Console.SetOut(output);
            try
            {
                game.Run();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(screen);
                Guide.SimulateTrialMode = true;
            }
            var frames = Frames(output.ToString());
            // Early on the trial list shows the "Full Game" teaser. After the purchase the save is
            // read again and "Advanced" appears, and the purchase prompt is never drawn.
            Assert.Contains("\"Full Game\"", frames[2]);
            Assert.Contains("\"Advanced\"", Last(output.ToString()));
            Assert.DoesNotContain("Sprites/UIArt/purchase", output.ToString());
        }

        [Fact]
        public void TheEditorPlacesTilesLasersCratesAndAnEnemyThenSavesAFileTheGameReads()
        {
            string saved = Path.Combine(Home, "Content/Levels/level9.txt");
            // The file is deleted both before and after so each run starts from no level9 file and
            // leaves none behind.
            File.Delete(saved);
            try
            {
                string toLevel9 = string.Concat(Enumerable.Repeat(Press("Keys.I"), 8));
                string keys = toLevel9 + string.Concat(new[] {
                    "Right", "X", "Right", "V", "Right", "M", "Up", "A", "Right", "Q", "Left", "Left", "H", "K",
                    "Up", "B", "Left", "N", "Up", "Up", "Space", "P", "O", "S", "I", "U" }.Select(k => Press("Keys." + k)));
                // The second argument runs the program as the editor; the key list places tiles,
                // lasers, crates and an enemy and then saves.
                string output = Run(keys, "editor");
                Assert.Equal(new[] { "5", "0", "0", "fxvmz", "zztae", "zzzzz", "zzzzz", "zzzzc",
                    "NNNNN", "NNNNN", "NnbNN", "NNNNN", "NNNNN", "UUDD", "NU" }, File.ReadAllLines(saved));
                Assert.Contains("\"level10\\nPress 'l' to restart level.\" LightGreen", output);
                Assert.Contains("Sprites/Tiles/crate", Last(output));
                Assert.Contains("Sprites/Enemies/enemy_front1", Last(output));
                Assert.Contains("level9", Last(output));

                // The saved file is loaded as a board and walked to prove that the game reads and
                // can win what the editor wrote.
                Board board = Load(new Level { Filename = "level9" });
                Walk(board, "UUUURRRR");
                Assert.True(board.PlayerWon());

                string[] corner = { "3", "2", "2", "zzz", "zzz", "zzf", "NNN", "NNN", "NNN" };
                // A smaller file written directly is opened and saved again, and it must come back
                // unchanged, so loading and saving round-trip.
                File.WriteAllLines(saved, corner);
                Run(toLevel9 + Press("Keys.O") + Press("Keys.S"), "editor");
                Assert.Equal(corner, File.ReadAllLines(saved));
            }
            finally
            {
                File.Delete(saved);
            }
        }

        [Fact]
        public void SongsRotateWithTheSecondFiveTimesAsOftenAsTheFirst()
        {
            // Only lines that start with "song " are kept, and their first 11 characters are
            // dropped before the names are compared.
            string[] songs = Run("wait 1250\n").Split('\n').Where(l => l.StartsWith("song ")).Select(l => l.Substring(11)).ToArray();
            Assert.Equal(new[] { "coolgroovin", "filialfunk", "filialfunk", "filialfunk", "filialfunk", "filialfunk",
                "thesockhopswing", "thesockhopswing", "thesockhopswing", "coolgroovin", "filialfunk" }, songs);
        }
    }
}
