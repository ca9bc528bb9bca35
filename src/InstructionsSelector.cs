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
    /// Serializable as XML. SelectingInstr is ignored, so a loaded instance starts in list mode.
    /// </summary>
    [Serializable]
    public class InstructionsSelector
    {
        private static InstructionsSelector instance = null;
        private List<Instructions> instructions;
        private bool selectingInstr = true;
        private int selectedInstr = 0;
        private Rectangle safeArea;

        public InstructionsSelector() { }

        public static void setInstance(InstructionsSelector instrSel)
        {
            instance = instrSel;
        }

        public static InstructionsSelector getInstance()
        {
            return instance;
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool SelectingInstr
        {
            set { selectingInstr = value; }
        }

        public List<Instructions> Instructions
        {
            get { return instructions; }
            set { instructions = value; }

        }

        public void Load(ContentManager content, Viewport viewport)
        {
            safeArea = viewport.TitleSafeArea;
            foreach (Instructions inst in instructions)
                inst.Load(content);
        }

        /// <summary>
        /// The list is laid out in two columns of five, so moving left or right steps the index by
        /// 5. For example, 2 becomes 7.
        /// </summary>
        public void cursorRight()
        {
            if (selectingInstr && selectedInstr + 5 <= instructions.Count - 1 && instructions[selectedInstr + 5].Available)
            {
                selectedInstr += 5;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        public void cursorLeft()
        {
            if (selectingInstr && selectedInstr - 5 >= 0 && instructions[selectedInstr - 5].Available)
            {
                selectedInstr -= 5;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        public void cursorDown()
        {
            // Down can wrap from the bottom of the first column (index 4) to the top of the second
            // column (index 5).
            if (selectingInstr && selectedInstr < instructions.Count - 1 && instructions[selectedInstr + 1].Available)
            {
                selectedInstr++;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        public void cursorUp()
        {
            if (selectingInstr && selectedInstr > 0 && instructions[selectedInstr - 1].Available)
            {
                selectedInstr--;
                LevelSelector.MoveSound.Play(0.5f, 0, 0);
            }
        }

        /// <summary>
        /// In list mode, Enter opens the selected tutorial. When a tutorial is already open, Enter
        /// is forwarded to it.
        /// </summary>
        public void enter()
        {
            if (!selectingInstr)
                instructions[selectedInstr].enter();

            else
                selectingInstr = false;
        }

        public bool escape()
        {
            if (!selectingInstr)
                instructions[selectedInstr].escape();

            return false;
        }

        /// <summary>
        /// Returns true only when leaving list mode, which tells the caller to leave this screen.
        /// The cursor is reset to the first tutorial.
        /// </summary>
        public bool back()
        {
            if (!selectingInstr)
            {
                instructions[selectedInstr].back();
                return false;
            }
            else
            {
                selectedInstr = 0;
                return true;
            }
        }

        public void Update(GameTime gameTime)
        {
            if (!selectingInstr)
                instructions[selectedInstr].Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!selectingInstr)
            {
                instructions[selectedInstr].Draw(spriteBatch);
            }

            else
            {
                Vector2 pos = new Vector2(150, 50);
                spriteBatch.DrawString(MainScreen.font, "Learn to Play", pos, Color.Black);

                pos = new Vector2(225, 150);
                for (int i = 0; i < instructions.Count; i++)
                {
                    // The sixth entry starts the second column at x = 700.
                    if (i == 5)
                        pos = new Vector2(700, 150);
                    Color color;
                    if (selectedInstr == i)
                        color = Color.Blue;
                    else
                        if (instructions[i].Available)
                            color = Color.Black;
                        else
                            color = new Color(0, 0, 0, 100);

                    spriteBatch.DrawString(LevelSelector.fontM, instructions[i].Name, pos, color);
                    pos.Y += 75;
                }
            
                pos = new Vector2(125,600);
                LevelSelector.drawString(spriteBatch, 
                    "Beat more levels to unlock additional tutorials", pos, true);
            }
        }
    }
}
