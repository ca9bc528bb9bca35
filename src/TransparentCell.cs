/*
 * A walkable tile that anything may enter or leave in any direction, shown with its own texture
 * and written as 'z'. Its static sprite and texture path hide Cell's, so the Text_loc and Sprite
 * overrides make the inherited setSprite load and cache this texture once for all transparent
 * cells, separate from other cell types.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThisWayThatWay
{
    class TransparentCell : Cell
    {
        protected static Texture2D theSprite;
        protected static string text_loc = "Sprites\\Tiles\\grass_tile";
        #region Constructors
        public TransparentCell()
        {
        }
        public TransparentCell(Vector2 pos)
            :base(pos)
        {
        }
        #endregion

        //My physical representation!
        public override string Text_loc
        {
            get
            {
                return text_loc;
            }
        }
        public override Texture2D Sprite
        {
            get { return theSprite; }
            set { theSprite = value; }
        }

        //What is my c representation
        public override char char_rep()
        {
            return 'z';
        }

        //can anything enter this square?
        public override bool can_enter(CDirection dir)
        {
            return true;
        }

        //can anything exit this square
        public override bool can_exit(CDirection dir)
        {
            return true;
        }
    }
}
