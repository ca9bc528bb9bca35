/*
 * An ice floor tile that asks the board to move an occupant again as soon as it arrives, sliding
 * it onward without input. Plain ice keeps the occupant's current heading. Ice built with two
 * directions only admits entry along those directions and sends the occupant out along the reverse
 * of the other one. Textures are loaded once into a static array that all ice tiles share. The
 * sprite, asset path and map character are all picked by directTo1's Direction, with slot 4 for
 * plain ice.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ThisWayThatWay
{
    class IceCell : Cell
    {
        static Texture2D[] sprites = null;
        static string[] tex_locs = {"Sprites\\Tiles\\iceleft", "Sprites\\Tiles\\iceright",
                "Sprites\\Tiles\\iceup", "Sprites\\Tiles\\icedown", "Sprites\\Tiles\\ice" };
        /// <summary>
        /// Parallel to tex_locs: slots 0 to 3 are indexed by directTo1.Direction and slot 4 is
        /// plain ice.
        /// </summary>
        static char[] char_reps = {'q', 'w', 'e', 'r', 'a'};
        CDirection directTo1 = null; //if these are null then it can be slid on in any direction
        CDirection directTo2 = null; // otherwise it can be slid on in a certain direction
        
        public IceCell() : base () { }
        public IceCell(Vector2 pos) : base(pos) { }
        public IceCell(Vector2 pos, CDirection dir1, CDirection dir2) : base(pos)
        {
            directTo1 = dir1;
            directTo2 = dir2;
        }

        public override bool can_enter(CDirection dir)
        {
            if (directTo1 == null)
                return base.can_enter(dir);

            // directTo2 is dereferenced whenever directTo1 is set, so a directional tile needs
            // both.
            if (dir.Direction == directTo1.Direction ||
                dir.Direction == directTo2.Direction )
                return base.can_enter(dir);
            else
                return false;
        }
        /// <summary>
        /// Uses the same rule as affect_occupant, based on the occupant's current heading; dir is
        /// only returned unchanged for plain ice.
        /// </summary>
        public CDirection RedirectsTo(Occupant occ, CDirection dir)
        {
            if (directTo1 == null) 
                return dir;
            else if (directTo1.Direction == occ.CurrentDir.Direction)
                return directTo2.reverse();
            return directTo1.reverse();
        }
        public override bool affect_occupant(Occupant occ, GameTime gameTime)
        {
            if (occ.CurrentDir.Direction == CDirection.STAY)
                return true;
            // An occupant already mid-move stays immobilized and is reported as still being
            // handled.
            if (occ.Moving)
            {
                occ.Immobilized = true;
                return true; //currently moving this occupant
            }

            CDirection dir;
            if (directTo1 == null ) //no direction for the ice tile
                dir = occ.CurrentDir;
            else if(directTo1.Direction == occ.CurrentDir.Direction)
                dir = directTo2.reverse();
            else 
                dir = directTo1.reverse();
            occ.Immobilized = true;
            
            int vdiv = 5;
            // Slide speed is a fifth of a cell per axis; for example, a 50x50 cell gives a
            // velocity of (10, 10).
            Vector2 vel = new Vector2(cellSize.X/vdiv, cellSize.Y/vdiv);
            occ.Velocity = vel;
            int moved = Board.CurBoard.move_occ(occ,dir, gameTime);
            // Results of 1 or below zero end the slide. Any other result keeps the occupant
            // immobilized and returns true.
            if (moved == 1 || moved < 0)
            {
                occ.Immobilized = false;
                return false; //moved successfully!
            }
            return true;
            
        }

        public override String Text_loc
        {
            get
            {
                if (directTo1 == null) return tex_locs[4];
                return tex_locs[directTo1.Direction];
            }
        }
        public override Texture2D Sprite
        {
            get
            {
                if (directTo1 == null) return sprites[4];
                return sprites[directTo1.Direction];
            }
            set
            {
                base.Sprite = value;
            }
        }
        public override void setSprite(ContentManager c)
        {
            // Only the first call loads; later tiles reuse the shared array.
            if (sprites == null)
            {
                sprites = new Texture2D[5];
                for (int i = 0; i < 5; i++)
                    sprites[i] = c.Load<Texture2D>(tex_locs[i]);
            }
        }
        public override char char_rep()
        {
            if (directTo1 == null) return char_reps[4];
            return char_reps[directTo1.Direction];
        }

        public override bool can_exit(CDirection dir)
        {
            return true;
        }
    }
}
