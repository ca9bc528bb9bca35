/*
 * Holds one level's saved progress (name, file, target, best score, beaten and locked flags) and
 * draws its row in the level selection list, with a star showing how well it was played. Load must
 * run before Draw or drawPreview: it loads the star textures once for all levels, builds this
 * level's board and sets it up as a preview. Lower scores are better, so the best score only goes
 * down, and a gold star needs it at or under the target.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ThisWayThatWay
{
    [Serializable]
    public class Level
    {
        /// <summary>
        /// Star textures are shared by every level and are loaded on the first Load call.
        /// </summary>
        private static Texture2D fullGoldStarTexture;
        private static Texture2D fullSilverStarTexture;
        private static Texture2D hollowStarTexture;

        private static string fullGoldStarAsset = @"Sprites\starm";
        private static string fullSilverStarAsset = @"Sprites\star_silverm";
        private static string hollowStarAsset = @"Sprites\star_emptym";


        #region Data
        private string name;
        private string filename;
        private int target;
        private int highScore;
        private bool beaten;
        private bool locked;
        private int instructions;

        private Board board;
        private LevelGroup group;
        #endregion

        #region Accessors
        /// <summary>
        /// Instructions and Group are left out of XML serialization, and Group is set only by Load.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int Instructions
        {
            get { return instructions; }
            set { instructions = value; }
        }
        [System.Xml.Serialization.XmlIgnore]
        public LevelGroup Group
        {
            get { return group; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Filename
        {
            get { return filename; }
            set { filename = value; }
        }
        public int Target
        {
            get { return target; }
            set { target = value; }
        }
        public int HighScore
        {
            get { return highScore; }
            set { highScore = value; }
        }
        public bool Beaten
        {
            get { return beaten; }
            set { beaten = value; }
        }
        public bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }
        #endregion


        /// <summary>
        /// The first score is taken as it is; after that only a lower score replaces it, so best 12
        /// with new 15 stays 12, and new 9 makes it 9. Every call marks the level beaten.
        /// </summary>
        public void updateHighScore(int newScore)
        {
            if (!beaten)
                highScore = newScore;
            else
            {
                if (newScore < highScore)
                    highScore = newScore;
            }

            beaten = true;
        }

        public void Load(ContentManager content, LevelGroup lgroup)
        {
            // Only the gold texture is checked because all three are loaded together.
            if (fullGoldStarTexture == null)
            {
                fullGoldStarTexture = content.Load<Texture2D>(fullGoldStarAsset);
                fullSilverStarTexture = content.Load<Texture2D>(fullSilverStarAsset);
                hollowStarTexture = content.Load<Texture2D>(hollowStarAsset);
            }


            board = Board.read_level(this, null);
            group = lgroup;

            // SafeArea is swapped around LoadContent so the board lays itself out in a preview
            // region, then set back to its earlier value.
            Rectangle old_rectangle = Board.SafeArea;
            Board.SafeArea = new Rectangle(300, 150, 1600, 400);
            board.LoadContent(content, new Vector2(150, 150));
            Board.SafeArea = old_rectangle;
            board.Preview = true;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 position)
        {
            Texture2D texture;
            string toDraw;

            // Beaten with score 10 and target 10 gives gold, beaten with 11 gives silver, and not
            // beaten gives hollow.
            if ((beaten) && (highScore <= target))
                texture = fullGoldStarTexture;
            else if (beaten)
                texture = fullSilverStarTexture;
            else
                texture = hollowStarTexture;


            // Each offset moves right to the next column: star, name, best score, then target,
            // with both numbers shown as "--" until the level is beaten.
            position = position + new Vector2(20, -15);
            LevelSelector.drawTex(spriteBatch, texture, position + new Vector2(0, 23));

            position = position + new Vector2(100, 10);
            LevelSelector.drawString(spriteBatch, name, position, true);

            position = position + new Vector2(275, 0);
            toDraw = (beaten) ? System.Convert.ToString(highScore) : "--";
            LevelSelector.drawString(spriteBatch, toDraw, position, true);

            position = position + new Vector2(185, 0);
            toDraw = (beaten) ? System.Convert.ToString(target) : "--";
            LevelSelector.drawString(spriteBatch, toDraw, position, true);
        }


        /// <summary>
        /// Draws the board that Load built, so Load must have run first.
        /// </summary>
        public void drawPreview(SpriteBatch spriteBatch, Vector2 position)
        {
            board.Draw(spriteBatch);
        }
    }
}
