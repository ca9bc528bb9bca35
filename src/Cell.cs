using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThisWayThatWay
{
    /// <summary>
    /// Base square type; subclasses change rules such as entry, exit, winning or killing the
    /// player.
    /// </summary>
    class Cell
    {
        protected Vector2 position; //Position of the cell ON one of the four walls    
        protected Occupant contains;
        /// <summary>
        /// Subclasses hide this static with their own, so each cell type keeps one shared texture.
        /// </summary>
        protected static Texture2D theSprite = null;
        protected static string text_loc = "FOR SUBCLASSES"; //This should never be drawn, would be redundant erorr check
        protected Vector2 cellSize;

        public Vector2 Position
        {
            get { return position; }
        }

        public Vector2 CellSize
        {
            set { cellSize = value; }
            get { return cellSize; }
        }

        public virtual string Text_loc
        {
            get { return text_loc; }
        }

        //My physical representation!
        public virtual Texture2D Sprite
        {
            get { return theSprite; }
            set { theSprite = value; }
        }
        //load the sprite onto content
        public virtual void setSprite(ContentManager c)
        {
            // Only the first setSprite call for a type loads the texture; later cells of that type
            // reuse the shared one.
            if (Sprite == null)
            {
                Sprite = c.Load<Texture2D>(Text_loc);
            }
        }
        #region Accessors

        #region Constructors

        public Cell()
        {
        }
        public Cell(Vector2 pos)
        {
            position = pos;
        }


        #endregion

        //Who is sitting on me?
        public virtual Occupant Contains
        {
            get { return contains; }
            set { contains = value;  }
        }

        #endregion

        //What is my c representation
        public virtual char char_rep()
        {
            return 'N';
        }

        //can anything enter this square?
        public virtual bool can_enter(CDirection dir) {
            return true;
        }

        //can anything exit this square
        public virtual bool can_exit(CDirection dir) {
            return false;
        }

        //is this the win square?
        public virtual bool is_winner() {
            return false;
        }

        //If I'm a crumbling cell, this increments my counter;
        //otherwise, this does nothing.
        public virtual void visit()
        {}

        /// <summary>
        /// The occupant takes the cell's size and position so it is drawn on top of its square.
        /// </summary>
        public virtual void LoadContent(ContentManager c, Vector2 pos)
        {
            position = pos;
            if (Contains != null)
            {
                Contains.CellSize = cellSize;
                Contains.LoadContent(c, pos);
            }
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual bool kills_player()
        {
            
            return false;
        }


        //Don't call this directly; it should be called by occupant to affect
        //the cell
        public virtual bool affect_occupant(Occupant player, GameTime gameTime)
        {
            // An ordinary square frees an immobilized occupant, and true means the move goes
            // ahead.
            player.Immobilized = false;
            return true;
        }

        //For use by the "invincibility" power-up only, to change cell types
        public virtual Cell convert_to()
        {
            return null;
        }

        // This is where we draw things!  Cells and occupants
        public virtual void Draw(SpriteBatch sb, float scale)
        {
            // Scaling by scale / Sprite.Height makes the texture exactly scale pixels high, e.g.
            // 32 on a 64-pixel sprite gives 0.5.
            sb.Draw(Sprite, position, null, Color.White, 0, new Vector2(0,0), (scale)/Sprite.Height, SpriteEffects.None, 1);
        }
    }
}
