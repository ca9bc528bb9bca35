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
    /// Base for anything that sits in a board cell. It tracks both the grid cell and the on-screen
    /// pixel position, and moves the position toward the destination over MoveDelay milliseconds.
    /// </summary>
    class Occupant
    {
        public Texture2D sprite;
        
        /// <summary>
        /// Shared by every instance of the class that uses the base Sprite property. Subclasses
        /// hide it with their own static field so each type keeps its own texture.
        /// </summary>
        protected static Texture2D theSprite = null;
        
        
        public virtual String Text_loc
        {
            get
            {
                return text_loc;
            }
        }
        
        public Vector2 position;
        protected Vector2 cellSize;
        public Vector2 destination;
        protected IntPair cell;
        
        protected Vector2 boardBase;

        public Vector2 BoardBase
        {
            get { return boardBase; }
            set { boardBase = value; }
        }
        protected int boardDim;

        public Occupant() { }

        public Occupant(Vector2 pos, IntPair c)
        {
            position = pos;
            destination = pos;

            cell = c;

        }

        protected Occupant pushing;

        public Occupant Pushing
        {
            set { pushing = value; }
        }

        public int BoardDim { set { boardDim = value; } }
        
        /// <summary>
        /// Default move duration in milliseconds. Subclasses may override MoveDelay instead.
        /// </summary>
        protected int moveDelay = 750;
        public virtual int MoveDelay
        {
            get
            {
                return moveDelay;
            }
            set
            {
                moveDelay = value;
            }
        }
        protected string text_loc = "Sprites\\Player\\gooey_front";

        protected bool super = false;

        public bool Alive
        {
            get { return alive; }
        }
        
        public int Moves
        {
            get { return moves; }
        }

        public bool isWinner()
        {
            return won;
        }

        protected Vector2 velocity = Vector2.Zero;

        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        
        protected CDirection cdir = new CDirStay();

        public CDirection CurrentDir
        {
            get { return cdir; }
            set { cdir = value; }
        }

        

        
        public IntPair Cell
        {
            get { return cell; }
            set { cell = value; }
        }

     

        public virtual Texture2D Sprite
        {
            get { return theSprite; }
            set { theSprite = value; }
        }
        
        /// <summary>
        /// Loads the texture only once. Because Sprite is backed by a static field, later instances
        /// reuse the first texture loaded.
        /// </summary>
        public void setSprite(ContentManager c)
        {
            if (Sprite == null)
            {
                Sprite = c.Load<Texture2D>(Text_loc);
            }
        }
        
        
        public Vector2 CellSize
        {
            get { return cellSize; }
            set {
                // This is integer division, so a 750 ms delay gives sec = 7 and a 500 ms delay
                // gives 5. A 64-pixel cell at sec = 7 moves about 9.1 pixels per frame.
                float sec = MoveDelay / 100;
                cellSize = value;
                velocity = new Vector2(cellSize.X / sec, cellSize.Y / sec);
                    }
        }
        private void resetVelocity()
        {
            // Reassigning CellSize recomputes the velocity from MoveDelay. This undoes any
            // velocity that push() set.
            CellSize = cellSize;
            moving = false;
        }
        public virtual bool Moveable
        {
            get { return alive; }
        }

        public bool Super {
            get { return super; }
            set { super = value; }
        }

        protected bool immobilized = false;
        protected bool moving = false;

        public bool Moving
        {
            get { return moving; }
        }

        
        protected bool moveable = true;
        protected bool alive = true;
        protected int moves = 0;
        protected bool won = false;

        protected TimeSpan lastMoved = new TimeSpan(0,0,0);

        public virtual void Kill(bool finishMove)
        {
            if (finishMove)
                position = destination;

            alive = false;
        }

        public void force_move()
        {
            position = destination;
        }

        public virtual void Won()
        {
            position = destination;

            won = true;
            alive = false;
        }

        public virtual bool can_move(CDirection dir)
        {
            return !immobilized;
        }

        

        public virtual CDirection next_move(GameTime gameTime)
        {
            return null;
        }

        public virtual void reverse()
        {
        }

        public virtual bool kills_player()
        {
            return true;
        }

        public virtual void reset()
        {

        }

        public virtual bool move(CDirection dir, GameTime gameTime)
        {
            // This loop spins forever if both flags are true when move() is entered.
            while (immobilized && moving)
            {

            }

            
            cell = dir.new_position(cell);
            // If the direction changed, the occupant being pushed snaps to its destination and is
            // released, so it does not keep sliding.
            if (pushing != null && dir.Direction != cdir.Direction)
            {
                pushing.force_move();

                pushing = null;
            }

            // Any unfinished animation is snapped to the old target before the next target is set
            // one cell further.
            position = destination;
            // MovementV is (x, -y), so this offset is (y, -x) in screen units, scaled by cellSize.
            // Update uses the same formula, so the slide direction and the target direction stay
            // the same.
            destination += cellSize * -new Vector2(dir.MovementV.Y, dir.MovementV.X);

            lastMoved = gameTime.TotalRealTime;
            cdir = dir;
            moves++;
            
            moving = true;
            return true;
        }


        public virtual bool canPush()
        {
            return true;
        }

        public void cancelMove()
        {
            cdir = new CDirStay();
            immobilized = false;
        }

        /// <summary>
        /// Copies the pusher's velocity and delay so the pushed object moves in step with the
        /// pusher. An immobilized occupant reports success without moving.
        /// </summary>
        public bool push(CDirection dir, GameTime gameTime, Vector2 velocity, int delay)
        {
            if (immobilized)
                return true;

            this.Velocity = velocity;
            this.MoveDelay = delay;

            return move(dir, gameTime);

        }

        public virtual char char_rep() { return 'N'; }

        public virtual void LoadContent(ContentManager c, Vector2 pos, Vector2 hpos)
        {
            sprite = c.Load<Texture2D>(Text_loc);
            position = pos;
            destination = pos;
        }

        public virtual void LoadContent(ContentManager c, Vector2 pos)
        {
            sprite = c.Load<Texture2D>(Text_loc);
            position = pos;
            destination = pos;
        }


        public bool Immobilized
        {
            get { return immobilized; }
            set { immobilized = value; }
        }

        protected double ctime = 0;

        public virtual void Update(GameTime gameTime)
        {
            if (!moving)
                return;



            // The number of milliseconds left in the current move. Under 25 ms, or within 1% of a
            // cell, the move finishes.
            ctime = lastMoved.TotalMilliseconds + (MoveDelay) - gameTime.TotalRealTime.TotalMilliseconds;
            if ((ctime < 25 || Vector2.Distance(position, destination) < cellSize.X * .01f) && !immobilized)
            {
                moving = false;
                resetVelocity();
                position = destination;
            }

            else if (Vector2.Distance(position, destination) < velocity.X)
            {
                moving = false;
                resetVelocity();
                position = destination;
            }
            else if (destination != position)
                position += velocity * -new Vector2(cdir.MovementV.Y, cdir.MovementV.X);

        }

        public virtual void Draw(SpriteBatch sb, float scale)
        {
            // Scales the sprite so its height equals scale pixels.
            sb.Draw(Sprite, position, null, Color.White, 0, new Vector2(0, 0), scale / Sprite.Height, SpriteEffects.None, 0);

        }


        protected const int RIGHT = 0;
        protected const int LEFT = 1;
        protected const int UP = 2;
        protected const int DOWN = 3;
    }
}
