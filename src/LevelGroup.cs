/*
 * Holds one group of levels for the level-selection menu: the group's name, unlock settings and
 * level list, plus the cursor over those levels while a level is being picked. Load fills a set of
 * static textures shared by every group and then loads each level, so it must run before either
 * draw method. Input calls move selectedLevel within the list, and left/right hand control back to
 * the LevelSelector singleton so the cursor moves to a neighbouring group. Drawing always shows a
 * compact preview card with one star per level. Only while SelectingLevel is set does it also draw
 * the full list over a shade.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThisWayThatWay
{
    public class LevelGroup
    {
        /// <summary>
        /// Content asset paths for the menu art; the textures loaded from them are static, so one
        /// copy serves all groups.
        /// </summary>
        static string groupHeaderAsset = "Sprites\\UIArt\\groupHeader";

        static string shadeAsset = "Sprites\\shade";
        /// <summary>
        /// Two row variants per entry kind; Draw alternates between index 0 and 1 to stripe the
        /// list.
        /// </summary>
        static string[] levelEntryAssets = {"Sprites\\UIArt\\levelentry1","Sprites\\UIArt\\levelentry2"};
        static string[] levelLastEntryAssets = { "Sprites\\UIArt\\levellastentry1", "Sprites\\UIArt\\levellastentry2" };

        static string levelEntrySelAsset = "Sprites\\UIArt\\levelentrysel";
        static string levelLastEntrySelAsset = "Sprites\\UIArt\\levellastentrysel";
        static string fullGoldStarAsset = "Sprites\\starsmall";
        static string fullSilverStarAsset = "Sprites\\star_silversmall";
        static string hollowStarAsset = "Sprites\\star_emptysmall";

        /// <summary>
        /// Screen position where the expanded level list starts, independent of where the group
        /// preview card is drawn.
        /// </summary>
        static Vector2 levelsPosition = new Vector2(75, 100);

        /// <summary>
        /// Doubles as the "shared textures already loaded" flag checked in Load.
        /// </summary>
        static Texture2D shadeTexture;

        public static Texture2D[] levelEntryTextures;
        public static Texture2D[] levelLastEntryTextures;
        public static Texture2D levelEntrySelTexture;
        public static Texture2D levelLastEntrySelTexture;
        public static Texture2D groupHeaderTexture;

        static Texture2D fullGoldStarTexture;
        static Texture2D fullSilverStarTexture;
        static Texture2D hollowStarTexture;

        string name;

        List<Level> levels;

        /// <summary>
        /// Copied into every level during Load, so a value set after Load does not reach the
        /// levels.
        /// </summary>
        int instructions = -1;
        bool locked;
        int beatGroupToUnlock;
        int beatLevelsToUnlock;
        /// <summary>
        /// Set from outside through SelectingLevel; when true, Draw adds the expanded list and
        /// escape clears it.
        /// </summary>
        bool selectingLevel = false;

        /// <summary>
        /// Index into levels of the highlighted row; kept in 0..Count-1 by cursorUp/cursorDown,
        /// reset to 0 by Load and escape.
        /// </summary>
        int selectedLevel;

        /// <summary>
        /// Marked ignored for XML and content serialization so this transient menu state is not
        /// written out or read back with the group.
        /// </summary>
        [XmlIgnore]
        [ContentSerializerIgnore]
        public bool SelectingLevel
        {
            get { return selectingLevel; }
            set { selectingLevel = value; }
        }
        /// <summary>
        /// Also excluded from XML serialization, so a reloaded group starts at whatever Load sets,
        /// which is 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int SelectedLevel
        {
            get { return selectedLevel; }
            set { selectedLevel = value; }
        }
        public int Instructions
        {
            get { return instructions; }
            set { instructions = value; }
        }
        public int BeatGroupToUnlock
        {
            get { return beatGroupToUnlock; }
            set { beatGroupToUnlock = value; }
        }
        public int BeatLevelsToUnlock
        {
            get { return beatLevelsToUnlock; }
            set { beatLevelsToUnlock = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public List<Level> Levels
        {
            get { return levels; }
            set { levels = value; }
        }

        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        /// <summary>
        /// Counts levels whose Beaten flag is set; with an empty list it returns 0.
        /// </summary>
        public int levelsBeaten()
        {
            int output = 0;
            foreach (Level lev in levels)
            {
                if (lev.Beaten)
                    output++;
            }
            return output;
        }
        /// <summary>
        /// Moves one row down unless already on the last level, and plays the move sound only when
        /// the index changed.
        /// </summary>
        public void cursorDown()
        {
            if (selectedLevel < levels.Count - 1)
            {
                selectedLevel++;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        /// <summary>
        /// Mirror of cursorDown: stops at index 0, so no sound plays when pressing up on the first
        /// row.
        /// </summary>
        public void cursorUp()
        {
            if (selectedLevel > 0)
            {
                
                selectedLevel--;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        /// <summary>
        /// Horizontal movement leaves this group: the selector singleton escapes, moves right, and
        /// re-enters, so the order matters; moving before escaping would act on the group level
        /// rather than on the selector's position.
        /// </summary>
        public void cursorRight()
        {
            LevelSelector.getInstance().escape();
            LevelSelector.getInstance().cursorRight();
            LevelSelector.getInstance().enter();
        }

        public void cursorLeft()
        {
            LevelSelector.getInstance().escape();
            LevelSelector.getInstance().cursorLeft();
            LevelSelector.getInstance().enter();
        }

        /// <summary>
        /// Plays the confirm sound and returns the highlighted level without changing any state.
        /// </summary>
        public Level enter()
        {
            LevelSelector.OKSound.Play(0.5f, 0, 0);
            return levels[selectedLevel];
        }

        /// <summary>
        /// Clears level selection and resets the cursor to the first level when it was active; in
        /// both branches the return value is true.
        /// </summary>
        public bool escape()
        {
            if (selectingLevel)
            {
                selectingLevel = false;
                selectedLevel = 0;
                return true;
            }
            return true;
        }
        /// <summary>
        /// Advances to and returns the following level, e.g. from index 2 of 5 it returns
        /// levels[3]; on the last level it returns null and leaves selectedLevel unchanged.
        /// </summary>
        public Level nextLevel()
        {
            if (selectedLevel < levels.Count - 1)
            {
                selectedLevel++;
                return levels[selectedLevel];
            }
            return null;
        }
        /// <summary>
        /// Same count as levelsBeaten: levels with Beaten set.
        /// </summary>
        public int Beaten()
        {
            int outp = 0;
            foreach (Level l in levels)
            {
                if (l.Beaten)
                {
                    outp++;
                }
            }
            return outp;
        }
        /// <summary>
        /// Counts beaten levels whose best score is at or below the target, the same test
        /// drawLevelGroupPreview uses for a gold star. Example: HighScore 12, Target 15 counts;
        /// HighScore 16 does not.
        /// </summary>
        public int targetsObtained()
        {
            int outp = 0;
            foreach (Level l in levels)
            {
                if (l.Beaten && l.HighScore <= l.Target)
                {
                    outp++;
                }
            }
            return outp;
        }
        /// <summary>
        /// Shared textures load only on the first call across all groups; later groups reuse them.
        /// Each level's own Load still runs every time and receives this group.
        /// </summary>
        public void Load(ContentManager content)
        {
            
            if (shadeTexture == null)
            {
                shadeTexture = content.Load<Texture2D>(shadeAsset);
                levelEntryTextures = new Texture2D[2];
                levelLastEntryTextures = new Texture2D[2];
                
                groupHeaderTexture = content.Load<Texture2D>(groupHeaderAsset);
                levelEntryTextures[0] = content.Load<Texture2D>(levelEntryAssets[0]);
                levelEntryTextures[1] = content.Load<Texture2D>(levelEntryAssets[1]);
                levelLastEntryTextures[0] = content.Load<Texture2D>(levelLastEntryAssets[0]);
                levelLastEntryTextures[1] = content.Load<Texture2D>(levelLastEntryAssets[1]);
                levelEntrySelTexture = content.Load<Texture2D>(levelEntrySelAsset);
                levelLastEntrySelTexture = content.Load<Texture2D>(levelLastEntrySelAsset);
                fullGoldStarTexture = content.Load<Texture2D>(fullGoldStarAsset);
                fullSilverStarTexture = content.Load<Texture2D>(fullSilverStarAsset);
                hollowStarTexture = content.Load<Texture2D>(hollowStarAsset);
            }
            // Levels are loaded and given the group's instructions value in list order.
            foreach (Level level in levels)
            {
                level.Load(content, this);
                level.Instructions = instructions; // pass on instructions
            }
            // Any previous cursor position is discarded on load.
            selectedLevel = 0;
        }

        /// <summary>
        /// Draws the group card: border, centred name, then, unless locked, a beaten count and a
        /// row of stars.
        /// </summary>
        public void drawLevelGroupPreview(SpriteBatch spriteBatch, Vector2 position)
        {
            LevelSelector.drawTex(spriteBatch, LevelClass.groupBorderTexture, position);
            // Half the text size, so subtracting offset.X from half the border width centres the
            // name. Example: border 300 wide, name 120 wide gives x = 150 - 60 = 90.
            Vector2 offset = LevelSelector.fontM.MeasureString(Name) / 2;
            LevelSelector.drawString(spriteBatch,
                Name,
                position+new Vector2(LevelClass.groupBorderTexture.Width/2-offset.X, 0),false);
            // Locked groups show only the border and name, hiding progress.
            if (Locked)
                return;
            // Text such as "3 / 8": beaten levels over total levels, centred the same way 100
            // pixels below the name.
            string numbeat = Convert.ToString(levelsBeaten())+" / "+Convert.ToString(Levels.Count);
            offset = LevelSelector.fontM.MeasureString(numbeat) / 2;
            LevelSelector.drawString(spriteBatch,
                numbeat,
                position + new Vector2(LevelClass.groupBorderTexture.Width / 2 - offset.X, 100),false);

            // Stars start 25 pixels in and 50 pixels above the bottom of the selected-border
            // texture's height.
            position+= new Vector2(25, LevelClass.groupBorderSelectedTexture.Height-50);

            foreach (Level level in Levels)
            {
                Texture2D starTexture;
                // Gold for a beaten level within target, silver for beaten otherwise, hollow for
                // not beaten.
                if (level.Beaten && level.HighScore <= level.Target)
                    starTexture = fullGoldStarTexture;
                else if (level.Beaten)
                    starTexture = fullSilverStarTexture;
                else
                    starTexture = hollowStarTexture;
                LevelSelector.drawTex(spriteBatch, starTexture, position);
                // Each star is placed its own width plus a 10-pixel gap after the previous one.
                position += new Vector2(starTexture.Width+10, 0);

            }

        }


        /// <summary>
        /// The preview is drawn first; the expanded list is layered on top of it when
        /// selectingLevel is set.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            int i = 0;
            drawLevelGroupPreview(spriteBatch, position);

            if (selectingLevel)
            {
                // Shade covers the screen from the origin so the card and background sit behind
                // the list.
                LevelSelector.drawTex(spriteBatch, shadeTexture, Vector2.Zero);
                position = levelsPosition;
                LevelSelector.drawTex(spriteBatch, groupHeaderTexture, position);
                LevelSelector.drawString(spriteBatch,
                    name,
                    position + new Vector2(300, -10), false);
                // The header height is split in two halves: the column labels sit in the second
                // half, and entries begin below the full header.
                position += new Vector2(0, groupHeaderTexture.Height / 2);
                LevelSelector.drawString(spriteBatch,
                    "         Level              Your Best       Target",
                    position + new Vector2(30, 10), true);
                position += new Vector2(0, groupHeaderTexture.Height / 2);

                // Every level but the last gets a normal row; the last is drawn separately with
                // the end-cap texture.
                for (int j = 0; j < levels.Count - 1; j++)
                {
                    LevelSelector.drawTex(spriteBatch, levelEntryTextures[i], position, 1.0f);
                    if (j == selectedLevel)
                        LevelSelector.drawTex(spriteBatch, levelEntrySelTexture, position, 1.0f);
                    levels[j].Draw(spriteBatch, position);
                    position += new Vector2(0, levelEntryTextures[i].Height);
                    // Toggles the stripe index 0/1. Example with three levels: rows use variants
                    // 0, 1, and the last entry uses variant 0.
                    i = i != 0 ? 0 : 1;
                }
                // The last row continues the stripe pattern by reusing the current i, and gets its
                // own highlight texture when selected.
                LevelSelector.drawTex(spriteBatch, levelLastEntryTextures[i], position, 1.0f);
                if (levels.Count - 1 == selectedLevel)
                    LevelSelector.drawTex(spriteBatch, levelLastEntrySelTexture, position, 1.0f);
                levels[levels.Count - 1].Draw(spriteBatch, position);

                // The selected level's preview is passed the last row's position, whichever row is
                // selected.
                levels[selectedLevel].drawPreview(spriteBatch, position);
            }
        }
    }
}
