/*
 * A goal tile that keeps TransparentCell's open entry and exit, reports itself as the win square
 * and is written as 'c'. It again hides the static sprite and path, so its overrides give winner
 * cells their own texture, loaded once through the inherited setSprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThisWayThatWay
{
    class WinnerCell : TransparentCell
    {
        protected static Texture2D theSprite;
        protected static string text_loc = "Sprites\\Tiles\\goal_tile";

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


        public WinnerCell()
            : base()
        {
        }
        public WinnerCell(Vector2 pos)
            : base(pos)
        {
        }

        public override char char_rep()
        {
            return 'c';
        }

        //is this the win square?
       
        public override bool is_winner()
        {
            return true;
        }

    }
}
