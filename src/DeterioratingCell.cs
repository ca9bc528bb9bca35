using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ThisWayThatWay
{
    /// <summary>
    /// A floor tile that holds for a set number of visits and then behaves as a HoleCell.
    /// </summary>
    class DeterioratingCell : HoleCell
    {
        /// <summary>
        /// Counts down 3, 2, 1, 0; the value also indexes the sprite array, where index 0 is the
        /// hole sprite.
        /// </summary>
        int stepsLeft = 3;

        static string[] tex_str = {"Sprites\\Tiles\\hole",
                                    "Sprites\\Tiles\\holeOneLeft",
                                    "Sprites\\Tiles\\holeTwoLeft",
                                    "Sprites\\Tiles\\holeThreeLeft"};

        //hole, 1, 2, 3

        static Texture2D[] sprites = null;

        public DeterioratingCell() { }

        public DeterioratingCell(Vector2 pos) : base(pos) { }


        //if the a dude is on a deteriorating cell, only remove occupant after all steps are exhausted
        public override Occupant Contains
        {
            get
            {
                return base.Contains;
            }
            set
            {
                //as long as there are steps left contain the occupant
                if (stepsLeft > 0)
                    contains = value;
                else
                    //if its spent then do the reularcontain
                    base.Contains = value;
            }
        }

        //make the player/occupant fall through after number of visits reaches 0
        public override void visit()
        {
            if (stepsLeft > 0)
            {
                stepsLeft--;
            }

            else
                base.visit();
                
        }

        //since this becomes a hole cell - convert to a hole cell as is
        public override Cell convert_to()
        {
            // Once spent, it is replaced by a real HoleCell carrying the current occupant.
            if (stepsLeft == 0)
            {
                Cell c = new HoleCell(position);
                c.Contains = contains;
                return c;
            }
            else
                return base.convert_to();
        }

        public override Texture2D Sprite
        {
            //if steps are still left draw the right sprite, otherwise derefer to parent
            get
            {
                if (stepsLeft > 0)
                {
                    // stepsLeft is 1 to 3 here, picking the matching "n left" sprite.
                    return sprites[stepsLeft];
                }
                return base.Sprite; 
            } 
            set { base.Sprite = value; }
        }

        public override void setSprite(ContentManager c)
        {
            //if the sprites havent been set, load them
            if (sprites == null)
            {
                sprites = new Texture2D[4];
                for (int x = 0; x < 4; x++)
                {
                    sprites[x] = c.Load<Texture2D>(tex_str[x]);
                }
            }
        }

        public override bool kills_player()
        {
            //killing the player is based on the contents of this 'Cell'
            //if it has an Occupant, regardless of steps remaining, ask it if it
            //kills the player
            if (Contains != null)
                return Contains.kills_player();

            //if not steps remaining, ask parent if it kills the player
            else if (stepsLeft <= 0)
                return base.kills_player();

            //player isn't dead in this state
            return false;
        }

        public override char char_rep()
        {
            return 'm';
        }

        public override bool can_enter(CDirection dir)
        {
            //can enter the deteriorating cell as long as steps are remaining
            if (stepsLeft > 0)
                return true;
            return base.can_enter(dir);
        }

        public override bool can_exit(CDirection dir)
        {
            //can exit at any time - may not be correct if steps are exhausted
            if (stepsLeft > 0)
                return true;
            return base.can_exit(dir);
        }
    }
}
