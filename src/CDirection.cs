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
    /// <summary>
    /// Direction constants. These order LEFT and RIGHT differently from the unused constants in
    /// Occupant. Player arrays index with these.
    /// </summary>
    class CDirection
    {
        public const int LEFT = 0, RIGHT = 1,
        UP = 2, DOWN = 3, STAY = 4;


        protected int dir;
        protected IntPair movement;

        
        public IntPair Movement
        {
            get { return movement; }
        }

        public Vector2 MovementV
        {
            // Flips y so that positive Movement.Y means up on screen.
            get { return new Vector2(movement.X, -movement.Y); }
        }

        public int Direction
        {
            get { return dir; }
        }

        public IntPair new_position(IntPair pos)
        {
            return pos + movement;
        }


        public virtual CDirection reverse()
        {
            return null;
        }

        public virtual Char char_rep() { return 'N'; }
    }
}
