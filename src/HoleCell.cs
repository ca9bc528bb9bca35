using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ThisWayThatWay
{
    /// <summary>
    /// A hole kills whoever enters while empty; the first occupant fills it and the square behaves
    /// as floor after that.
    /// </summary>
    class HoleCell : Cell
    {
        protected static Texture2D theSprite;
        protected static Texture2D emptySpr;
        protected static Texture2D fullSpr;
        private static string full_tex_str  = "Sprites\\Tiles\\hole_filled";
        private static string empty_tex_str  = "Sprites\\Tiles\\hole";
        /// <summary>
        /// Once set, full is never cleared in this class.
        /// </summary>
        private bool full = false;

        #region Constructors
        //Strictly for use in populating level file
        public HoleCell()
            : base()
        {
        }
        public HoleCell(Vector2 pos)
            : base(pos)
        {
        }

        #endregion
        //My physical representation!
        //This is a conveniece method
        public override string Text_loc
        {
            get
            {
                if (full)
                {
                    return full_tex_str;
                }
                else
                {
                    return empty_tex_str;
                }
            }
        }

        //This will check if the hole is full or not
        public override Occupant Contains
        {
       

            get { return contains; }
            set {
                // The first non-null occupant fills the hole and is not stored, so it vanishes
                // into the hole; later ones, or null, are stored as normal.
                if (value != null && !full) {
                    full = true;
                    return;
                }
                base.Contains = value;  }
        }
        //This is hacky at best. Same thing for full/empty textures
        public override Texture2D Sprite
        {
            // The texture follows the full flag, so a hole switches texture once filled without
            // reloading.
            get { 
                if(full)
                {
                    return fullSpr;
                }
                else
                {
                    return emptySpr;
                }
            }
            set { theSprite = value; }
            
        }

        //load the sprite onto content
        public override void setSprite(ContentManager c)
        {
            // Both textures load together, so one null check covers both.
            if(emptySpr == null)
            {
                emptySpr = c.Load<Texture2D>(empty_tex_str);
                fullSpr = c.Load<Texture2D>(full_tex_str);
            }
        }

        //Cell only kills player if no one is in it
        public override bool kills_player()
        {
            // An empty hole always kills; once full it behaves like the base cell.
            return !full || base.kills_player();
        }

        //What is my c representation
        public override char char_rep()
        {
            return 'v';
        }

        //can anything enter this square?
        public override bool can_enter(CDirection dir)
        {
            return true;
        }

        //can anything exit this square
        public override bool can_exit(CDirection dir)
        {
            // Occupants cannot leave an empty hole.
            return full;
        }


    }
}
