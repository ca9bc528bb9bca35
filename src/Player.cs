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
    /// The player may use each direction once. Once all four are used, all of them become free
    /// again.
    /// </summary>
    class Player : Occupant
    {
        new protected static Texture2D theSprite = null;
        /// <summary>
        /// Because the MoveDelay setter is not overridden, assigning it writes the base field,
        /// while reads return this value.
        /// </summary>
        protected int moveDelay = 500;
        protected static string dead_tex_str = "Sprites\\Player\\gooey_front";
        protected static string won_tex_str = "Sprites\\Player\\gooey_front";
        protected static string cross_tex_str = "Sprites\\crossblack";
        protected static string[] avail_tex_str =
        {
            "Sprites\\crossleftg",
            "Sprites\\crossrightg",
            "Sprites\\crossupg",
            "Sprites\\crossdowng"
        };
        protected static string[] used_tex_str =
        {
            "Sprites\\crossleftr",
            "Sprites\\crossrightr",
            "Sprites\\crossupr",
            "Sprites\\crossdownr"
        };
        protected Texture2D[] moved_spr;



        protected Texture2D won_player;
        protected static Texture2D cross_spr;
        protected static Texture2D[] avail_spr = new Texture2D[4];
        protected static Texture2D[] used_spr = new Texture2D[4];
        protected Texture2D dead_player;
        private int lastMove = -1;

        private int soff = 0;

        protected bool[] moved;
        protected Texture2D legal_tex;
        protected Texture2D illegal_tex;
        protected Texture2D prevmove_tex;

        public Player()
        {
            moved = new bool[4];
            mpos = new Vector2[4];

            for (int i = 0; i < 4; i ++)
            {
                moved[i] = false;
            }
        }

        
        public override int MoveDelay
        {
            get
            {
                return moveDelay;
            }
        }
        
        public Texture2D[] Moved_spr
        {
            set
            {
                moved_spr = value;
                // Sprites are stored in pairs per direction, at index dir*2 and dir*2+1. DOWN*2 =
                // 6 is the standing-front frame.
                Sprite = moved_spr[CDirection.DOWN * 2];
            }
        }

        

        /// <summary>
        /// Repeating the last direction is always allowed. When doit is true, the direction is
        /// marked as used. Once all four are used, every flag clears, including the one just set.
        /// </summary>
        private bool move_dir(int dir, bool doit)
        {

            if (dir == lastMove)
                return true;

            if (moved[dir])
                return false;

            if (doit)
            {
                moved[dir] = true;
                lastMove = dir;

                bool allUsed = true;

                foreach (bool b in moved)
                    allUsed = allUsed && b;
                if (allUsed)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        moved[i] = false;
                    }
                }
            }
            return true;
        }

        public override bool can_move(CDirection dir)
        {
            return alive && move_dir(dir.Direction, false) && base.can_move(dir);
        }

        public override bool move(CDirection dir, GameTime gameTime)
        {
            if (immobilized)
            {
                // An immobilized move is not counted, because base.move increments moves again.
                moves--;

                return base.move(dir, gameTime);
            }

            bool doit = move_dir(dir.Direction, true);
            if (doit)
            {
                // soff alternates between 0 and 1, so successive moves alternate between the two
                // frames for that direction.
                Sprite = moved_spr[dir.Direction * 2 + soff];
                soff = 1 - soff;
                return base.move(dir, gameTime);
            }
            else
                return false;
        }

        /// <summary>
        /// Marks every direction as used so no further move passes can_move.
        /// </summary>
        public override void Kill(bool finishMove)
        {
            lastMove = -1;

            for (int i = 0; i < 4; i ++)
            {
                moved[i] = true;
            }

            base.Kill(finishMove);
        }

        public override void Won()
        {
            lastMove = -1;

            for (int i = 0; i < 4; i++)
            {
                moved[i] = true;
            }

            Sprite = moved_spr[CDirection.DOWN * 2];

            base.Won();


        }

        public override void reset()
        {
            lastMove = -1;
            alive = true;
            won = false;
            moves = 0;

            Sprite = theSprite;
                
            for (int i = 0; i < 4; i++)
            {
                moved[i] = false;
            }
        }

        protected Vector2[] mpos;

        public override void LoadContent(ContentManager c, Vector2 pos, Vector2 hpos)
        {



            // Offsets form a cross in a 3-by-2 grid with a 51-pixel step. These positions are
            // stored but not read in Draw.
            mpos[CDirection.UP] = hpos + new Vector2(51, 0);
            mpos[CDirection.LEFT] = hpos + new Vector2(0, 51);
            mpos[CDirection.DOWN] = hpos + new Vector2(51,51);
            mpos[CDirection.RIGHT] = hpos + new Vector2(102, 51);

            dead_player = c.Load<Texture2D>(dead_tex_str);
            won_player = c.Load<Texture2D>(won_tex_str);
            cross_spr = c.Load<Texture2D>(cross_tex_str);
            
            for (int i = 0; i < 4; i++)
            {
                avail_spr[i] = c.Load<Texture2D>(avail_tex_str[i]);
                used_spr[i] = c.Load<Texture2D>(used_tex_str[i]);
            }
            base.LoadContent(c, pos);
            

        }

        public override void Draw(SpriteBatch sb, float scale)
        {
            Texture2D block, dir;
            

            bool movecheck = false;
            // True if any direction is used. Only then does the last move get highlighted.
            for (int i = 0; i < 4; i ++)
            {
                movecheck = movecheck || moved[i];
            }

            // The cross overlay is drawn at board scale, at layer depth 1. Free directions add no
            // overlay, so the black cross shows through.
            sb.Draw(cross_spr, boardBase, null, Color.White, 0, new Vector2(0, 0), ((boardDim * (scale +1)+50) / cross_spr.Width), SpriteEffects.None, 1);

            for (int i = 0; i < 4; i++)
            {

                if (lastMove == i && movecheck)
                {
                    // prev move
                    block = prevmove_tex;
                    dir = avail_spr[i];
                    sb.Draw(dir, boardBase, null, Color.White, 0, new Vector2(0, 0), ((boardDim * (scale + 1) + 50) / dir.Width), SpriteEffects.None, 1);
                }
                else if (moved[i])
                {
                    block = illegal_tex;
                    dir = used_spr[i];
                    sb.Draw(dir, boardBase, null, Color.White, 0, new Vector2(0, 0), ((boardDim * (scale + 1) + 50) / dir.Width), SpriteEffects.None, 1);
                }
                else
                {
                    block = legal_tex;
                    dir = avail_spr[i];
                }
            }

            base.Draw(sb, scale);
        }
    }
     

}
