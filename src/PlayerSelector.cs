using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ThisWayThatWay
{
    /// <summary>
    /// The same static singleton pattern as InstructionsSelector. The players list is filled by
    /// deserialization.
    /// </summary>
    [Serializable]
    public class PlayerSelector
    {
        private static PlayerSelector instance = null;
        private static string backgroundAsset = "Sprites\\UIArt\\background";
        private static Texture2D chosenTexture, selectedTexture, bgTexture;
        private static string chosenAsset = "Sprites\\UIArt\\chosenPlayer";
        private static string selectedAsset = "Sprites\\UIArt\\selectedPlayer";
        private List<UnlockablePlayer> players;
        private int selectedPlayer;
        private int chosenPlayer;
        private bool playerUnlocked = false;

        public PlayerSelector() { }

        public static void setInstance(PlayerSelector playerSel)
        {
            instance = playerSel;
        }

        public static PlayerSelector getInstance()
        {
            return instance;
        }

        public List<UnlockablePlayer> Players
        {
            get { return players; }
            set { players = value; }

        }

        /// <summary>
        /// Returns the cursor's player, not the last player confirmed with Enter.
        /// </summary>
        public UnlockablePlayer getChosenPlayer()
        {
            return players[selectedPlayer];
        }


        /// <summary>
        /// A one-shot flag. It reports true once after an unlock, then clears itself.
        /// </summary>
        public bool wasCharacterUnlocked()
        {
            bool unlocked = playerUnlocked;
            playerUnlocked = false;
            return unlocked;
        }

        /// <summary>
        /// Unlocks every player whose threshold is at or below targets. The flag is raised only on
        /// a real transition from locked to unlocked, so repeated calls don't re-report.
        /// </summary>
        public void updateLocked(int targets)
        {
            foreach (UnlockablePlayer player in players)
            {
                if (player.TargetsToUnlock <= targets)
                {
                    if (player.Locked)
                        playerUnlocked = true;
                    player.Locked = false;
                }
            }
        }

        /// <summary>
        /// The grid is four players per row. Down adds 4, and the target must be unlocked.
        /// </summary>
        public void cursorDown()
        {
            if (selectedPlayer + 4 <= players.Count - 1 && !players[selectedPlayer+4].Locked)
            {
                selectedPlayer += 4;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        /// <summary>
        /// Up does not check Locked, so it can land on a locked entry.
        /// </summary>
        public void cursorUp()
        {
            if (selectedPlayer - 4 >= 0)
            {
                selectedPlayer -= 4;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        public void cursorRight()
        {
            if (selectedPlayer < players.Count - 1 && !players[selectedPlayer+1].Locked)
            {
                selectedPlayer++;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        public void cursorLeft()
        {
            if (selectedPlayer > 0 && !players[selectedPlayer - 1].Locked)
            {
                selectedPlayer--;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        public void escape()
        {
            selectedPlayer = chosenPlayer;
        }

        public void enter()
        {
            chosenPlayer = selectedPlayer;
        }

        public void Load(ContentManager content)
        {
            bgTexture = content.Load<Texture2D>(backgroundAsset);
            chosenTexture = content.Load<Texture2D>(chosenAsset);
            selectedTexture = content.Load<Texture2D>(selectedAsset);
            foreach (UnlockablePlayer player in players)
                player.Load(content);
            // The cursor and the choice both reset to the first player on every load.
            selectedPlayer = 0;
            chosenPlayer = 0;
        }


        public void Draw(SpriteBatch spriteBatch)
        {
            //draw background
            spriteBatch.Draw(bgTexture, new Vector2(0, 0), Color.White);

            Vector2 pos = new Vector2(150, 50);
            spriteBatch.DrawString(MainScreen.font, "Character Selection", pos, Color.Black);
            pos = new Vector2(215, 200);
            for (int i = 0; i < players.Count; i++)
            {
                // Column is i%4 and row is i/4. Spacing is the first texture's size plus 75
                // pixels. With 64-pixel textures, player 5 sits at (215+139, 200+139).
                Vector2 currPos = pos + new Vector2((players[i].Textures[0].Width + 75) * (i%4), (players[i].Textures[0].Height + 75) * (i/4));

                // The chosen frame is drawn before the selected frame, so the selected frame
                // appears on top when both mark the same cell.
                if (i == chosenPlayer)
                    LevelSelector.drawTex(spriteBatch, chosenTexture, currPos);
                if (i == selectedPlayer)
                    LevelSelector.drawTex(spriteBatch, selectedTexture, currPos);

                players[i].Draw(spriteBatch, currPos);
            }

            pos = new Vector2(125,600);
            LevelSelector.drawString(spriteBatch, 
                "Obtain more Target scores to unlock additional characters", pos, true);
        }
    }
}
