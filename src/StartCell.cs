/*
 * A transparent board cell drawn with the start tile sprite and written as 'f' in a level's
 * character form. Its sprite is stored in this class's own static field, so all StartCells share
 * one texture, set through Sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ThisWayThatWay
{
    class StartCell : TransparentCell
    {

        public StartCell()
            : base()
        {
            
        }

        public StartCell(Vector2 pos)
            : base(pos)
        {
            
        }

        //What follows is complicated due to static variable weirdness in inheritence
        protected static Texture2D theSprite;
        protected static string text_loc = "Sprites\\Tiles\\start_tile";
        public override string Text_loc { get { return text_loc; } }
        public override Texture2D Sprite { get { return theSprite; } set { theSprite = value; } }
        public override char char_rep() { return 'f'; }
    }
}
