/*
 * Turret cell that blocks movement and fires a beam in its direction. Child turrets at the same
 * position can fire in other directions. Update moves a turret between firing and idle, each phase
 * lasting 3000 ms of real time, but a persistent turret never stops once it fires. Draw paints the
 * beam over CellsOccupied, which is filled in from outside, then syncs each child's Firing and
 * draws it, and finally draws the barrel and turret head. loadDirections and dirsToString convert
 * the persistence flag and the child directions to and from a short string. All textures are
 * static and loaded once by setSprite.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ThisWayThatWay
{
    class LaserCell : Cell
    {
        /// <summary>
        /// Default used when the turret is built without a direction.
        /// </summary>
        CDirection direction = new CDirStay();
        /// <summary>
        /// Extra turrets sharing this cell's position; Draw copies this turret's firing state into
        /// each one.
        /// </summary>
        List<LaserCell> children = new List<LaserCell>();
        /// <summary>
        /// Real time at which the current firing or idle phase began; it starts at zero.
        /// </summary>
        TimeSpan lastShot = new TimeSpan(0, 0, 0);
        bool firing = false;
        /// <summary>
        /// Idle and firing phase lengths in milliseconds, compared against real elapsed time in
        /// Update.
        /// </summary>
        int waitFor = 3000;
        int fireFor = 3000;
        List<Cell> cellsOccupied = new List<Cell>();
        /// <summary>
        /// Cleared when this turret is added to another through addChild.
        /// </summary>
        private bool parent = true;

        /// <summary>
        /// A persistent turret stays firing once it starts; the flag also selects which of the two
        /// on-barrel and beam texture sets is drawn.
        /// </summary>
        bool persistent=false;

        static string[] cell_off_tex_strs = {"Sprites\\Enemies\\barrel_offl",
                                             "Sprites\\Enemies\\barrel_offr",
                                             "Sprites\\Enemies\\barrel_offu",
                                             "Sprites\\Enemies\\barrel_offd"};

        static string[] cell_on_tex_strs = {"Sprites\\Enemies\\barrel_per_onl",
                                             "Sprites\\Enemies\\barrel_per_onr",
                                             "Sprites\\Enemies\\barrel_per_onu",
                                             "Sprites\\Enemies\\barrel_per_ond"};

        static string[] cell_on_per_tex_strs = { "Sprites\\Enemies\\barrel_onl",
                                             "Sprites\\Enemies\\barrel_onr",
                                             "Sprites\\Enemies\\barrel_onu",
                                             "Sprites\\Enemies\\barrel_ond"};

        /// <summary>
        /// Indexed like the other arrays (Left, Right, Up, Down), so entries 0 and 1 share one
        /// texture and entries 2 and 3 another; Draw only uses entries 0 and 2.
        /// </summary>
        static string[] laser_tex_strs = { "Sprites\\Enemies\\laserperhorz",
                                     "Sprites\\Enemies\\laserperhorz",
                                     "Sprites\\Enemies\\laserpervert",
                                     "Sprites\\Enemies\\laserpervert"};
        static string[] laser_per_tex_strs = { "Sprites\\Enemies\\laserhorz",
                                     "Sprites\\Enemies\\laserhorz",
                                     "Sprites\\Enemies\\laservert",
                                     "Sprites\\Enemies\\laservert"};
        static string background_tex = "Sprites\\Tiles\\grass_tile";
        static string[] turret_tex_strs = {"Sprites\\Enemies\\turret_off",
                                       "Sprites\\Enemies\\turret_on"};

        //Left, Right, Up, Down

        static Texture2D[] turret_sprs = null;
        static Texture2D bg_spr = null;
        static Texture2D[] cell_off_sprs = null;
        static Texture2D[] cell_on_sprs = null;
        static Texture2D[] cell_on_per_sprs = null;
        static Texture2D[] laser_per_sprs = null;
        static Texture2D[] laser_sprs = null;

        /// <summary>
        /// Map characters indexed by direction.Direction.
        /// </summary>
        static char[] char_reps = {'t', 'y', 'u', 'i'};
        


        public LaserCell() { }
        /// <summary>
        /// Starts non-persistent and idle until the first waitFor period has passed.
        /// </summary>
        public LaserCell(Vector2 pos, CDirection dir) : base(pos) { direction = dir; }
        /// <summary>
        /// Used for children; it always starts firing, whatever pers is.
        /// </summary>
        public LaserCell(Vector2 pos, CDirection dir, bool pers) : base(pos) { direction = dir; persistent = pers; firing = true; }


        /// <summary>
        /// Gets the direction the turret shoots.
        /// </summary>
        public CDirection Direction
        {
            get { return direction; }
        }

        /// <summary>
        /// Marks l as a child and adds it. Unlike loadDirections, it keeps l's own direction and
        /// persistence.
        /// </summary>
        public void addChild(LaserCell l)
        {
            l.parent = false;
            children.Add(l);
        }

        /// <summary>
        /// Lists this turret's own direction first, then each child's in order; for example, a
        /// turret with children U and D gives three directions.
        /// </summary>
        public List<CDirection> getDirections()
        {
            List<CDirection> tr = new List<CDirection>();
            tr.Add(Direction);
            
            for (int x = 0; x < children.Count; x++)
                tr.Add(children[x].Direction);
            return tr;
        }

        /// <summary>
        /// The first character is 'P' for persistent or anything else otherwise; each later U, D, L
        /// or R adds a child, and other letters are skipped. Example: 'PUR' makes this turret
        /// persistent and firing, and adds persistent children facing up and right. Persistence is
        /// read before the children are built, so they inherit it. Children are appended, so
        /// repeated calls add to the existing ones.
        /// </summary>
        public void loadDirections(string sdirs)
        {
            if (sdirs == null) return;
            var chars = sdirs.ToCharArray();
            if (chars[0] == 'P')
            {
                persistent = true;
                firing = true;
            }
            
            for(int x = 1; x < chars.Length; x++)
            {
                switch (chars[x])
                {
                    case 'U':
                        {
                            children.Add(new LaserCell(position, new CDirUp(), persistent));
                            break;
                        }
                    case 'D':
                        {
                            children.Add(new LaserCell(position, new CDirDown(), persistent));
                            break;
                        }
                    case 'L':
                        {
                            children.Add(new LaserCell(position, new CDirLeft(), persistent));
                            break;
                        }
                    case 'R':
                        {
                            children.Add(new LaserCell(position, new CDirRight(), persistent));
                            break;
                        }
                }
                
            }

        }

        /// <summary>
        /// The reverse of loadDirections: 'P' or 'N', then one character per child taken from its
        /// direction's char_rep.
        /// </summary>
        public String dirsToString()
        {
            var chars = new char[children.Count + 1];

            chars[0] = persistent?'P':'N';
            for (int x = 0; x < children.Count; x++)
            {
                chars[x + 1] = children[x].Direction.char_rep();
            }
            return new string(chars);
        }

        /// <summary>
        /// Barrel texture: the off set while idle, otherwise one of the two on sets chosen by
        /// persistent; each set is indexed by the direction value.
        /// </summary>
        public override Texture2D Sprite
        {
            get
            {
                if (firing)
                {
                    if (persistent)
                    {
                        return cell_on_per_sprs[direction.Direction];
                    }
                    return cell_on_sprs[direction.Direction];
                }
                else
                    return cell_off_sprs[direction.Direction];
            }
        }

        /// <summary>
        /// The first call from any LaserCell loads every shared texture, guarded by cell_on_sprs
        /// being null; later calls do nothing.
        /// </summary>
        public override void setSprite(ContentManager c)
        {
            if (cell_on_sprs == null)
            {
                bg_spr = c.Load<Texture2D>(background_tex);
                cell_on_sprs = new Texture2D[4];
                cell_on_per_sprs = new Texture2D[4];
                cell_off_sprs = new Texture2D[4];
                laser_sprs = new Texture2D[4];
                laser_per_sprs = new Texture2D[4];
                    turret_sprs = new Texture2D[2];
                
                turret_sprs[0] = c.Load<Texture2D>(turret_tex_strs[0]);
                turret_sprs[1] = c.Load<Texture2D>(turret_tex_strs[1]);
                for (int z = 0; z < 4; z++)
                {
                    cell_off_sprs[z] = c.Load<Texture2D>(cell_off_tex_strs[z]);
                    cell_on_sprs[z] = c.Load<Texture2D>(cell_on_tex_strs[z]);
                    cell_on_per_sprs[z] = c.Load<Texture2D>(cell_on_per_tex_strs[z]);
                    laser_sprs[z] = c.Load<Texture2D>(laser_tex_strs[z]);
                    laser_per_sprs[z] = c.Load<Texture2D>(laser_per_tex_strs[z]);

                }
            }
        }

        public override Char char_rep()
        {
            return char_reps[direction.Direction];
        }

        public override bool can_enter(CDirection dir)
        {
            // Turret cells can never be entered or left in any direction.
            return false;
        }

        public override bool can_exit(CDirection dir)
        {
            return false;
        }
        /// <summary>
        /// Whether or not this LaserCell is shooting
        /// </summary>
        public bool Firing
        {
            get { return firing; }
            set { firing = value; }
        }

        /// <summary>
        /// A list of all of the cells that the laser occupies
        /// </summary>
        public List<Cell> CellsOccupied
        {
            get { return cellsOccupied; }
            set { cellsOccupied = value; }
        }

        public override void LoadContent(ContentManager c, Vector2 pos)
        {
            // Each child loads first, with the same pos.
            foreach (LaserCell l in children)
                l.LoadContent(c, pos);
            base.LoadContent(c, pos);
        }

        /// <summary>
        /// Phase timer on real time. Example: firing starts at 10000 ms; at 13000 ms a
        /// non-persistent turret stops, idles until 16000 ms, then fires again. A firing persistent
        /// turret never leaves the first branch, but an idle one still starts after waitFor.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (firing)
            {
                if (gameTime.TotalRealTime.TotalMilliseconds - lastShot.TotalMilliseconds >= fireFor && !persistent)
                {
                    firing = false;
                    lastShot = gameTime.TotalRealTime;
                }
            }
            else
            {
                // With lastShot at zero, an idle turret first fires once real time passes 3000 ms.
                if(gameTime.TotalRealTime.TotalMilliseconds - lastShot.TotalMilliseconds >= waitFor)
                {
                    
                   firing = true;
                    lastShot = gameTime.TotalRealTime;
                    
                }
            }
        }
        public override void Draw(SpriteBatch sb, float scale)
        {


            
           Texture2D spr=null;
            if (firing)
            {
                var tempSprs = persistent ? laser_per_sprs : laser_sprs;
                // A beam cell in the same X column as the turret gets entry 2 and any other cell
                // gets entry 0. The scale uses this turret's barrel height, so the segments match
                // the cell size.
                for (int x = 0; x < cellsOccupied.Count; x++ )
                {
                    if (cellsOccupied[x].Position.X == position.X)
                        spr = tempSprs[2];
                    else
                        spr = tempSprs[0];
                    sb.Draw(spr, cellsOccupied[x].Position, null, Color.White, 0.0f, new Vector2(0.0f, 0.0f), scale / Sprite.Height, SpriteEffects.None, 0);
                }
 
            }
            for (int x = 0; x < children.Count; x++)
            {
                // Children take this turret's firing state just before they are drawn, so their
                // beams and barrels switch in step with it.
                children[x].Firing = firing;
                children[x].Draw(sb, scale);

            }

            // The barrel and then the turret head are drawn after the beams and children, over the
            // same position.
            Texture2D bs = Sprite;
            sb.Draw(bs, position, null, Color.White, 0.0f, new Vector2(0.0f, 0.0f), scale / bs.Height, SpriteEffects.None, 1.0f);

            bs = firing ? turret_sprs[1] : turret_sprs[0];
            sb.Draw(bs, position, null, Color.White, 0.0f, new Vector2(0.0f, 0.0f), scale / bs.Height, SpriteEffects.None, 1.0f);
        }

    }
}
