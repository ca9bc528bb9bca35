/*
 * Wall cell with map character 'x' that can never be entered or exited from any direction. Its
 * texture path and sprite are static, so every wall shares one Texture2D, and setting Sprite on
 * any wall changes it for all of them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ThisWayThatWay
{
    class OpaqueCell : Cell
    {
        static protected string text_loc = "Sprites\\Tiles\\wall_tile";

        static protected Texture2D theSprite;

        public OpaqueCell() { }
        

        public OpaqueCell(Vector2 pos) : base(pos) { }


        public override String Text_loc
        {
            get { return text_loc; }
        }

        public override Texture2D Sprite
        {
            get { return theSprite; }
            set { theSprite = value; }
        }

        public override Char char_rep()
        {
            return 'x';
        }

        public override bool can_enter(CDirection dir)
        {
            return false;
        }

        public override bool can_exit(CDirection dir)
        {
            return false;
        }

    }
}
