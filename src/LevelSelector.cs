using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

#if WINDOWS_PHONE
    using Microsoft.Xna.Framework.Media;
#endif

namespace ThisWayThatWay
{
    [Serializable]
    public class LevelSelector
    {
        private static LevelSelector instance;
        static string leftTriggerAsset = "Sprites\\UIArt\\xboxControllerLeftTrigger",
                          rightTriggerAsset = "Sprites\\UIArt\\xboxControllerRightTrigger";

        static string 
            tabAsset = "Sprites\\UIArt\\tab",
            tabSelectedAsset = "Sprites\\UIArt\\tabselected",
            lockAsset = "Sprites\\lock",
            purchaseAsset = "Sprites\\UIArt\\purchase",
            moveSoundAsset = "Audio\\UI_Clicks06",
            OKSoundAsset = "Audio\\UI_Clicks08",
            ErrorSoundAsset = "Audio\\errorsound";
        public static SpriteFont fontM, fontS;
        static Texture2D leftTriggerTexture, rightTriggerTexture;
        public static Texture2D tabTexture, tabSelectedTexture, lockTexture, purchaseTexture;
        public static SoundEffect OKSound, ErrorSound, MoveSound;
        private List<LevelClass> levelClasses;
        int selectedClass;
        bool selectingClass = true;
        bool levelsUnlocked = false;

        // Setters and Getters
        [XmlIgnore]
        public bool SelectingClass { set { selectingClass = value; } }
        [XmlIgnore]
        public bool LevelsUnlocked { set { levelsUnlocked = value; } }
        public static LevelSelector getInstance() { return instance; }
        public List<LevelClass> LevelClasses
        {
            get { return levelClasses; }
            set { levelClasses = value; }
        }
        public static void setInstance(LevelSelector levelSelector) { instance = levelSelector; }

        public void Load(ContentManager content)
        {

            if (fontM == null)
            {
                selectedClass = 0;

                purchaseTexture = content.Load<Texture2D>(purchaseAsset);

                fontM = content.Load<SpriteFont>("coolvetica-medium");
                fontS = content.Load<SpriteFont>("coolvetica-small");
                tabTexture = content.Load<Texture2D>(tabAsset);
                tabSelectedTexture = content.Load<Texture2D>(tabSelectedAsset);
                lockTexture = content.Load<Texture2D>(lockAsset);
                OKSound = content.Load<SoundEffect>(OKSoundAsset);
                MoveSound = content.Load<SoundEffect>(moveSoundAsset);
                leftTriggerTexture = content.Load<Texture2D>(leftTriggerAsset);
                rightTriggerTexture = content.Load<Texture2D>(rightTriggerAsset);


                selectingClass = false;

            }
            foreach (LevelClass lvlclass in levelClasses)
                lvlclass.Load(content, lvlclass.Locked);

            levelClasses[0].SelectingGroup = true;
            updateLocked();

        }
        public bool wereLevelsUnlocked()
        {
            bool temp = levelsUnlocked;
            levelsUnlocked = false;
            return temp;
        }
        public void cursorDown()
        {
            if (!selectingClass)
            {
                levelClasses[selectedClass].cursorDown();
            }
            else
                enter();
        }
        public void cursorUp()
        {
            if (!selectingClass)
            {
                levelClasses[selectedClass].cursorUp();
            }

        }
        public void cursorRight()
        {
            if (!selectingClass)
            {
                levelClasses[selectedClass].cursorRight();
            }
            else if (selectingClass && (selectedClass < levelClasses.Count - 1))
            {
                selectedClass++;
                MoveSound.Play(0.5f, 0, 0);
            }
        }
        public void cursorLeft()
        {
            if (!selectingClass)
            {
                levelClasses[selectedClass].cursorLeft();
            }
            else if (selectingClass && (selectedClass > 0))
            {
                selectedClass--;
                MoveSound.Play(0.5f, 0, 0);
            }

        }
        public void leftTrigger()
        {
            if (!selectingClass)
            {
                levelClasses[selectedClass].leftTrigger();
            }
            else
                cursorLeft();

        }
        public void rightTrigger()
        {
            if (!selectingClass)
            {
                levelClasses[selectedClass].rightTrigger();
            }
            else
                cursorRight();
        }
        public Level enter()
        {
            if (!selectingClass)
            {
                return levelClasses[selectedClass].enter();
            }
            else
            {
                if (!levelClasses[selectedClass].Locked)
                {
                    levelClasses[selectedClass].SelectingGroup = true;
                    selectingClass = false;
                    OKSound.Play(0.5f, 0, 0);
                }
                return null;
            }
        }
        public bool escape()
        {

            if (selectingClass)
            {
                // leave when at highest level
                selectedClass = 0;
                return true;
            }
            else if (levelClasses[selectedClass].escape())
                selectingClass = true;
            return false;
        }
        public Level nextLevel()
        {
            if (!selectingClass)
            {
                Level temp = levelClasses[selectedClass].nextLevel();
                if (temp == null && selectedClass < levelClasses.Count - 1
                    && !levelClasses[selectedClass + 1].Locked)
                {
                    LevelSelector.getInstance().escape();
                    LevelSelector.getInstance().rightTrigger();
                    LevelSelector.getInstance().enter();

                    levelClasses[selectedClass].LevelGroups[0].SelectedLevel = -1; // hover over nothing
                    return levelClasses[selectedClass].nextLevel();
                }
                else
                    return temp;
            }
            else
                return null;
        }
        public Level selectedLevel()
        {
            return enter();
        }
        protected int targetsObtained()
        {
            int size = 0;
            foreach (LevelClass cl in levelClasses)
            {
                size += cl.targetsObtained();

            }
            return size;
        }
        public static void updateLocked()
        {
            LevelSelector ls = getInstance();
            foreach (LevelClass cl in ls.levelClasses)
            {
                if (ls.levelClasses[cl.BeatClassToUnlock].Beaten() >= cl.BeatLevelsToUnlock)
                {
                    if (cl.Locked)
                        ls.levelsUnlocked = true;
                    cl.Locked = false;
                }
                cl.updateLocked(cl.Locked);
            }

            int targetsObtained = ls.targetsObtained();
            PlayerSelector.getInstance().updateLocked(targetsObtained);


        }
        public static void drawTex(SpriteBatch sb, Texture2D t, Vector2 pos) {
            sb.Draw(t, pos, null, Color.White, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 1f);
        }
        public static void drawFadedTex(SpriteBatch sb, Texture2D t, Vector2 pos) {
            sb.Draw(t, pos, null, Color.DarkGray, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, 1f);
        }
        public static void drawTex(SpriteBatch sb, Texture2D t, Vector2 pos, float layer) {
            sb.Draw(t, pos, null, Color.White, 0f, new Vector2(0, 0), 1f, SpriteEffects.None, layer * .1f);
        }
        public static void drawString(SpriteBatch sb, String str, Vector2 position, bool small)
        {
            sb.DrawString(small?fontS:fontM, str, position, Color.Black);
        }
        public void drawTab (SpriteBatch spriteBatch, Vector2 position, String className)
        {
            drawTex(spriteBatch, tabTexture, position);
            drawString(spriteBatch, className, position+new Vector2(10, -15), false);
        }
        public void drawSelectedTab(SpriteBatch spriteBatch, Vector2 position, string className)
        {
            drawTex(spriteBatch, tabSelectedTexture, position);
            drawString(spriteBatch, className, position + new Vector2(10, -15), false);
        }


        public void Draw(SpriteBatch spriteBatch)
        {
            Vector2 pos = new Vector2(115,50);
            if (Guide.IsTrialMode && selectedClass==1)
            {
                Vector2 teaserPos = new Vector2(530, 125);
                int ydif = 55;
                spriteBatch.DrawString(MainScreen.font, "Full game includes:", teaserPos, Color.Black);
                teaserPos.X += 75;
                teaserPos.Y += 80;     
                drawString(spriteBatch, "101 brain bending puzzles", teaserPos, false);
                teaserPos.Y += ydif;
                drawString(spriteBatch, "new elements", teaserPos, false);
                teaserPos.Y += ydif;
                teaserPos.X += 50;
                drawString(spriteBatch, "-ice", teaserPos, false);
                teaserPos.Y += ydif;
                drawString(spriteBatch, "-lasers", teaserPos, false);
                teaserPos.Y += ydif;
                drawString(spriteBatch, "-and more", teaserPos, false);
                teaserPos.Y += ydif;
                teaserPos.X -= 50;
                drawString(spriteBatch, "unlockable characters", teaserPos, false);
                teaserPos.Y += ydif;
                drawString(spriteBatch, "HOURS OF FUN!!!", teaserPos, false);
            }

            if (Guide.IsTrialMode && ThisWayThatWay.gamer != null && ThisWayThatWay.gamer.IsSignedInToLive)
                drawTex(spriteBatch, purchaseTexture, new Vector2(200, 450)); 
            spriteBatch.Draw(leftTriggerTexture, pos+new Vector2(0,5), null, Color.White, 0f, 
                new Vector2(0, 0), .3f, SpriteEffects.None, 0f);
            pos.X += (leftTriggerTexture.Width *.3f + 20);
            foreach (LevelClass lvlclass in levelClasses)
            {
                if (lvlclass == levelClasses[selectedClass])
                    drawSelectedTab(spriteBatch, pos, lvlclass.Name);
                else
                    drawTab(spriteBatch, pos, lvlclass.Name);

                pos += new Vector2(tabTexture.Width+15, 0);
            }
            pos.X += 5;

            spriteBatch.Draw(rightTriggerTexture, pos+new Vector2(0,5), null, Color.White, 0f,
                new Vector2(0, 0), .3f, SpriteEffects.None, 0f);
            if (levelClasses[selectedClass].Locked)
            {
                drawTex(spriteBatch, lockTexture, new Vector2(400, 225));
                int levelsNeeded = levelClasses[selectedClass].BeatLevelsToUnlock - levelClasses[
                    levelClasses[selectedClass].BeatClassToUnlock].Beaten();
                String levelsnecessary = "Beat "+Convert.ToString(levelsNeeded)+" more "
                    +(levelsNeeded==1?"level":"levels")+" from "
                    +levelClasses[levelClasses[selectedClass].BeatClassToUnlock].Name+" to unlock.";
                drawString(spriteBatch, levelsnecessary, new Vector2(150, 500), false);
             }
            else
                levelClasses[selectedClass].Draw(spriteBatch, new Vector2(200, 150));
        }
    }
}
