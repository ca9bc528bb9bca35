/*
 * Holds one class of level groups for the level selector and sends cursor, enter and escape input
 * either to itself or to the selected group. While selectingGroup is true, input moves
 * selectedGroup around a grid of three groups per row. Otherwise each action goes to
 * levelGroups[selectedGroup], and escape returns control to the grid once that group reports it
 * has backed out. Load must run before Draw so that the shared static textures exist and
 * updateLocked has set each group's lock state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ThisWayThatWay
{
    public class LevelClass
    {
        string name;

        int beatClassToUnlock;
        int beatLevelsToUnlock;

        List<LevelGroup> levelGroups;

        /// <summary>
        /// When true, input acts on the grid of groups. When false, it is passed to the selected
        /// group. It starts false, so a new class forwards input until something sets it.
        /// </summary>
        bool selectingGroup = false;
        bool locked;

        /// <summary>
        /// Index into levelGroups of the highlighted group. The grid puts index i at column i % 3
        /// and row i / 3, so index 4 is row 1, column 1.
        /// </summary>
        int selectedGroup = 0;

        /// <summary>
        /// This is runtime selection state, so it is kept out of both XML and content
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [ContentSerializerIgnore]
        public bool SelectingGroup { get { return selectingGroup; } set { selectingGroup = value; } }

        [XmlIgnore]
        public int SelectedGroup { set { selectedGroup = value; } }

        public int BeatClassToUnlock { get { return beatClassToUnlock; } set { beatClassToUnlock = value; } }
        public int BeatLevelsToUnlock { get { return beatLevelsToUnlock; } set { beatLevelsToUnlock = value; } }

        public string Name { get { return name; } set { name = value; } }
        public List<LevelGroup> LevelGroups { get { return levelGroups; } set { levelGroups = value; } }
        public bool Locked { get { return locked; } set { locked = value; } }

        private static string groupBorderAsset = "Sprites\\UIArt\\groupborder";
        private static string groupBorderSelectedAsset = "Sprites\\UIArt\\groupbordersel";
        private static string lockAsset = "Sprites\\locksmall";
        /// <summary>
        /// These are shared by every LevelClass and are loaded by the first Load call. Draw reads
        /// them without a null check.
        /// </summary>
        public static Texture2D groupBorderTexture, groupBorderSelectedTexture, lockTexture;

        #region Action Methods

        /// <summary>
        /// In grid mode, down adds 3 because each row holds three groups. For example, 1 moves to
        /// 4, but only if index 4 exists and is not locked.
        /// </summary>
        public void cursorDown()
        {
            if (!selectingGroup)
            {
                levelGroups[selectedGroup].cursorDown();
            }
            else
            {
                //Cursor movement in level selector is not wrapural.
                //If a selection would exceed the bounds we leave it where it was.
                if (selectedGroup + 3 <= levelGroups.Count - 1 && !levelGroups[selectedGroup + 3].Locked)
                {
                    selectedGroup += 3;
                    LevelSelector.MoveSound.Play(0.5f, 0, 0);
                }
            }
        }
        /// <summary>
        /// In grid mode, up moves back one row. From the top row (indexes 0 to 2) it escapes out to
        /// the selector instead of moving.
        /// </summary>
        public void cursorUp()
        {
            if (!selectingGroup)
            {
                levelGroups[selectedGroup].cursorUp();
            }
            else
            {
                if (selectedGroup - 3 >= 0)
                {
                    selectedGroup -= 3;
                    LevelSelector.MoveSound.Play(0.5f, 0, 0);
                }
                else LevelSelector.getInstance().escape();
            }
        }
        /// <summary>
        /// Right steps one index and can cross into the next row, for example from 2 to 3, if the
        /// target exists and is unlocked.
        /// </summary>
        public void cursorRight()
        {
            if (!selectingGroup)
            {
                levelGroups[selectedGroup].cursorRight();
            }
            else
            {
                if (selectedGroup < levelGroups.Count - 1 && !levelGroups[selectedGroup + 1].Locked)
                {
                    selectedGroup++;
                    LevelSelector.MoveSound.Play(0.5f, 0, 0);
                }
            }
        }
        /// <summary>
        /// Left steps back one index, crossing to the end of the previous row (3 to 2), and stops
        /// at 0.
        /// </summary>
        public void cursorLeft()
        {
            if (!selectingGroup)
            {
                levelGroups[selectedGroup].cursorLeft();
            }
            else
            {
                if (selectedGroup > 0)
                {
                    selectedGroup--;
                    LevelSelector.MoveSound.Play(0.5f, 0, 0);
                }
            }
        }

        /// <summary>
        /// This has no effect while a group's levels have focus.
        /// </summary>
        public void leftTrigger()
        {
            if (selectingGroup)
            {
                //Simulate backing out twice to get to the class
                LevelSelector.getInstance().escape();
                //Execute a left selection
                LevelSelector.getInstance().cursorLeft();
                //Enter the new level group
                LevelSelector.getInstance().enter();
            }
        }

        public void rightTrigger()
        {
            if (selectingGroup)
            {
                //Simulate backing out twice to get to the class
                LevelSelector.getInstance().escape();
                //Execute a right selection
                LevelSelector.getInstance().cursorRight();
                //Enter the new level group
                LevelSelector.getInstance().enter();
            }
        }

        /// <summary>
        /// Returns a Level only when a group has focus and that group's enter yields one. In grid
        /// mode it opens the selected group if unlocked, gives it focus by setting SelectingLevel,
        /// and returns null. Callers therefore read null as "no level started".
        /// </summary>
        public Level enter()
        {
            if (!selectingGroup)
            {
                return levelGroups[selectedGroup].enter();
            }
            else
            {
                if (!levelGroups[selectedGroup].Locked)
                {
                    levelGroups[selectedGroup].SelectingLevel = true;
                    selectingGroup = false;
                    LevelSelector.OKSound.Play(0.5f, 0, 0);
                }
                return null;
            }
        }
        /// <summary>
        /// Returns true only when leaving grid mode, which also resets the selection to group 0.
        /// When a group has focus and its escape returns true, focus moves back to the grid, but
        /// this method still returns false.
        /// </summary>
        public bool escape()
        {
            if (selectingGroup)
            {
                selectingGroup = false;
                selectedGroup = 0;
                return true;
            }
            else
            {
                if (levelGroups[selectedGroup].escape()) selectingGroup = true;
                return false;
            }
        }


        #endregion

        #region Advance
        /// <summary>
        /// Asks the selected group for its following level. If that is null and the next group
        /// exists and is unlocked, it drives LevelSelector through escape, right and enter. It then
        /// reads levelGroups[selectedGroup] again, sets its SelectedLevel to -1, and asks it for a
        /// level.
        /// </summary>
        public Level nextLevel()
        {
            if (!selectingGroup)
            {
                Level nextLevel = levelGroups[selectedGroup].nextLevel();

                if (nextLevel == null && selectedGroup < levelGroups.Count - 1
                    && !levelGroups[selectedGroup + 1].Locked)
                {
                    LevelSelector.getInstance().escape();
                    LevelSelector.getInstance().cursorRight();
                    LevelSelector.getInstance().enter();

                    levelGroups[selectedGroup].SelectedLevel = -1;
                    return levelGroups[selectedGroup].nextLevel();
                }
                else
                {
                    return nextLevel;
                }
            }
            else return null;
        }
        #endregion

        /// <summary>
        /// Sum of each group's beaten count; an empty group list gives 0.
        /// </summary>
        public int Beaten()
        {
            int beaten = 0;

            foreach (LevelGroup lg in levelGroups)
            {
                beaten += lg.Beaten();
            }

            return beaten;
        }

        public int targetsObtained()
        {
            int obtained = 0;

            foreach (LevelGroup lg in levelGroups)
            {
                obtained += lg.targetsObtained();
            }

            return obtained;
        }

        
        /// <summary>
        /// A group unlocks when the group at index BeatGroupToUnlock in this class has at least
        /// BeatLevelsToUnlock beaten levels. For example, a group needing 3 from group 0 unlocks
        /// once group 0's Beaten() reaches 3. Only a change from locked to unlocked raises the
        /// selector's LevelsUnlocked flag, and nothing here sets Locked back to true. When clocked
        /// is false, each unlocked group with a non-negative Instructions index also marks that
        /// instruction entry available.
        /// </summary>
        public void updateLocked(bool clocked)
        {
            for(int c = 0; c < levelGroups.Count; c++){
                LevelGroup lg = levelGroups[c];
                
                if (levelGroups[lg.BeatGroupToUnlock].Beaten() >= lg.BeatLevelsToUnlock)
                {
                    if(lg.Locked) LevelSelector.getInstance().LevelsUnlocked = true;
                    lg.Locked = false;
                }

                if(!clocked && !lg.Locked && lg.Instructions >= 0)InstructionsSelector.getInstance().Instructions[lg.Instructions].Available = true;
            }
        }
        
        #region Graphics
        public void Load(ContentManager content, bool clocked)
        {
            // Checking one texture for null means only the first Load call in the process loads
            // all three shared textures.
            if (groupBorderSelectedTexture == null)
            {
                groupBorderTexture = content.Load<Texture2D>(groupBorderAsset);
                groupBorderSelectedTexture = content.Load<Texture2D>(groupBorderSelectedAsset);
                lockTexture = content.Load<Texture2D>(lockAsset);
            }
            foreach (LevelGroup lg in levelGroups)
            {
                lg.Load(content);
            }

            // Loading always starts with the first group highlighted.
            selectedGroup = 0;

            updateLocked(clocked);
            
        }

        /// <summary>
        /// Each group is drawn at its grid cell, spaced by the border size plus gaps of 50 and 25
        /// pixels. For example, index 4 sits one border width plus 50 to the right and one border
        /// height plus 25 down. The selected group is skipped in the loop and drawn afterwards, so
        /// it lands on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            LevelGroup lg;
            Vector2 drawPos;
            for (int a = 0; a < levelGroups.Count; a++)
            {
                if (a == selectedGroup) continue;

                drawPos = position + new Vector2((groupBorderTexture.Width + 50) * (a % 3), (groupBorderTexture.Height + 25) * (a / 3));
                //Draw unselected level borders
                lg = levelGroups[a];
                
                //Slightly inefficient.  Oh well.
                lg.Draw(spriteBatch, drawPos);
                // A locked group gets a lock icon and a hint naming how many levels to beat, and
                // in which group.
                if (lg.Locked)
                {
                    LevelSelector.drawTex(spriteBatch, lockTexture, drawPos + new Vector2(100, 100));
                    string line1 = "Beat " + Convert.ToString(lg.BeatLevelsToUnlock) + " levels";

                    string line2 = "    from " + this.levelGroups[lg.BeatGroupToUnlock].Name;

                    LevelSelector.drawString(spriteBatch, line1 + "\n" + line2, drawPos + new Vector2(25, 125), true);
                }
            }

            //draw selected border
            lg = levelGroups[selectedGroup];

            
            drawPos = position + new Vector2((groupBorderTexture.Width + 50) * (selectedGroup % 3), (groupBorderTexture.Height + 25) * (selectedGroup / 3));

            // The highlight border is drawn only while the grid has focus, not while a group's
            // levels are being browsed.
            if (selectingGroup) LevelSelector.drawTex(spriteBatch, groupBorderSelectedTexture, drawPos);

            lg.Draw(spriteBatch, drawPos);

            // The selected locked group uses larger offsets and adds "to unlock." to its hint.
            if (lg.Locked)
            {
                LevelSelector.drawTex(spriteBatch, lockTexture, drawPos + new Vector2(125, 150));

                string line1 = "Beat " + Convert.ToString(lg.BeatLevelsToUnlock) + " levels";

                string line2 = " from " + this.levelGroups[lg.BeatGroupToUnlock].Name;
                string line3 = " to unlock.";

                LevelSelector.drawString(spriteBatch, line1 + "\n" + line2 + line3, drawPos + new Vector2(140, 200), false);
            }
        }
        #endregion
    }
}
