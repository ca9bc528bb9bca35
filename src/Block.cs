using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ThisWayThatWay
{
    class Block : Occupant
    {
        new protected static Texture2D theSprite = null;
        protected string text_loc = "Sprites\\Tiles\\crate";

        public Block() { }

        public Block(Vector2 pos, IntPair c) : base (pos, c) { }
       

        public override bool move(CDirection dir, GameTime gameTime)
        {
            Board.CurBoard.move_occupant(cell, dir.new_position(cell));
            return base.move(dir, gameTime);
        }

        public override bool can_move(CDirection dir)
        {
            return true;
        }

        public override bool canPush()
        {
            return false;
        }

        public override Texture2D Sprite
        {
            get { return theSprite; }
            set { theSprite = value; }
        }
        
        


        public override String Text_loc
        {
            get
            {
                return text_loc;
            }
        }
        public override char char_rep() {return 'b'; }
    }
}
