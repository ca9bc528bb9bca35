/*
 * Enemy occupant that patrols a fixed list of directions. loadPath turns a letter string into
 * steps through extendPath, and endPath then closes the route so that it can be walked in a cycle.
 * Once the path is defined and the move delay has passed, next_move hands out path[cpos]. move
 * then relocates the enemy on the board and advances cpos by forb, wrapping at both ends. reverse
 * turns the enemy around mid-route. The textures are static and shared, loaded in LoadContent, and
 * move alternates between two frames per direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ThisWayThatWay
{
    class Enemy:Occupant
    {
        /// <summary>
        /// Shared by every enemy and indexed [dir.Direction, frame], so the row order must match
        /// the direction constants' values.
        /// </summary>
        static Texture2D[,] sprites = new Texture2D[4,2];
        static string[,] text_locs = {{"Sprites\\Enemies\\enemy_left1" ,"Sprites\\Enemies\\enemy_left2"},
                {"Sprites\\Enemies\\enemy_right1" ,"Sprites\\Enemies\\enemy_right2"},
                {"Sprites\\Enemies\\enemy_back1" ,"Sprites\\Enemies\\enemy_back2"},
                {"Sprites\\Enemies\\enemy_front1" ,"Sprites\\Enemies\\enemy_front2"}};
        static int eColor = 0;
        Vector2 origin;
        float rotAngle = 0.0f;
        
        Texture2D eSprite;
        protected string text_loc = "Sprites\\Enemies\\enemy_front1";
        /// <summary>
        /// Index into path of the step to take next.
        /// </summary>
        int cpos = 0;
        /// <summary>
        /// +1 walks the path forward and -1 backward; reverse flips the sign.
        /// </summary>
        int forb = 1;

        /// <summary>
        /// Running sum of the movements added so far; endPath tests it for zero to see whether the
        /// route already returns to its start.
        /// </summary>
        IntPair curoff = new IntPair(0,0);
        List<CDirection> path = new List<CDirection>();
        /// <summary>
        /// False until endPath finds at least one step; until then next_move defers to the base
        /// class.
        /// </summary>
        bool pathDefined = false;

        Texture2D sprite = null;

        public Enemy() { }

        public Enemy(Vector2 pos, IntPair c)
            : base(pos, c)
        {
            text_loc = text_locs[0, 0];
            cell = c;
            // Length of a 4x2 array is 8, so eColor stays in 0 to 7; it starts at 0 and nothing
            // shown here changes it.
            eColor %= text_locs.Length;
            
        }
        public override Texture2D Sprite
        {
            get
            {
                return sprite;
            }
            set
            {
                sprite = value;
            }
        }
        
        /// <summary>
        /// loadPath calls this once per recognised letter; endPath must follow once the whole path
        /// has been added.
        /// </summary>
        public void extendPath(CDirection d)
        {
            curoff = curoff + d.Movement;
            path.Add(d);
        }

        /// <summary>
        /// A closed loop (net offset zero) is kept as is. An open path gets its reverse appended:
        /// "RRU" becomes R,R,U,D,L,L, so the enemy walks back to where it started. An empty path
        /// stays undefined, so the enemy stands still.
        /// </summary>
        public void endPath()
        {
            if (curoff.X == 0 && curoff.Y == 0) { }
            else {
                // The second half is built on a copy, reversed in order and then step by step, so
                // the forward half stays intact while it is appended.
                var tpath = new List<CDirection>(path);
                tpath.Reverse();
                for (int x = 0; x < tpath.Count; x++)
                {
                    tpath[x] = tpath[x].reverse();
                }
                path.AddRange(tpath);
            }
            pathDefined = path.Count > 0;
        }
        public override CDirection next_move(GameTime gameTime)
        {
            // Moves only once the path is defined and the move delay since the last move has
            // passed; otherwise the base class decides.
            if (pathDefined && gameTime.TotalRealTime.TotalMilliseconds - lastMoved.TotalMilliseconds >= moveDelay)
            {
                // The step is stored as the current direction before it is returned; cpos only
                // advances later, in move.
                cdir = path[cpos];
                return path[cpos];
            }
                
            return base.next_move(gameTime);
        }

        public override bool Moveable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Turns the enemy around mid-route: every stored step is reversed, forb flips, and cpos
        /// steps once in the new sense. Example with 4 steps, cpos 0 and forb 1: forb becomes -1,
        /// (0 - 1) % 4 is -1 in C#, and cpos wraps to 3.
        /// </summary>
        public override void reverse()
        {
            forb *= -1;
            for (int x = 0; x < path.Count; x++)
            {
                path[x] = path[x].reverse();
            }
            cpos = (cpos + forb) % path.Count;
            // C# % keeps the sign of the dividend, so -1 is the only negative result possible
            // here, and it wraps to the last index.
            if (cpos == -1)
            {
                cpos = path.Count - 1;
            }
        }

        /// <summary>
        /// Chooses the next animation frame, moves the occupant one step on the current board, then
        /// advances cpos in the same way as reverse. When the direction changes, the frame of the
        /// new direction is picked from the frame shown for the old one.
        /// </summary>
        public override bool move(CDirection dir, GameTime gameTime)
        {
            //sets animation sprites(until they are made)
            if (dir.Direction == CurrentDir.Direction)
            {
                //if the direction being moved is the current direction being moved
                //if its the sprite left alternate it sets it to right
                if (eSprite == sprites[dir.Direction, 0])
                    eSprite = sprites[dir.Direction, 1];
                else
                    eSprite = sprites[dir.Direction, 0];
            }
            else
            {
                //if its the sprite left alternate it sets it to right
                if (eSprite == sprites[CurrentDir.Direction, 0])
                    eSprite = sprites[dir.Direction, 1];
                else
                    eSprite = sprites[dir.Direction, 0];
               
            }
            // Moves the occupant from cell to the cell one step away in dir.
            Board.CurBoard.move_occupant(cell, dir.new_position(cell));
            cpos = (cpos + forb) % path.Count;
            if (cpos == -1)
            {
                cpos = path.Count - 1;
            }
            return base.move(dir, gameTime);
            
        }

        /// <summary>
        /// Builds one character per step from each direction's char_rep. For example, loadPath("R")
        /// gives R followed by L after endPath, so the result is "RL".
        /// </summary>
        public string pathToString()
        {
            char[] chars = new char[path.Count];
            for(int i = 0; i<path.Count();i++){
                chars[i] = path[i].char_rep();
            }
            return new string(chars);

        }

        /// <summary>
        /// Reloads all eight shared textures on each call. It then sets this enemy's starting
        /// frame, and sets both position and destination to pos so that it starts at rest.
        /// </summary>
        public override void LoadContent(ContentManager c, Vector2 pos)
        {
            for (int x = 0; x < 4; x++)
            {
                for (int y = 0; y < 2; y++)
                    sprites[x,y] = c.Load<Texture2D>(text_locs[x,y]);
            }
            // Starts facing front (down), and the origin is the sprite centre.
            eSprite = sprites[CDirection.DOWN,0];
            origin = new Vector2(eSprite.Width / 2, eSprite.Height / 2);
            position = pos;
            destination = pos;
        }

        /// <summary>
        /// Unknown characters are skipped; endPath always runs, and an empty string leaves the
        /// path undefined.
        /// </summary>
        public void loadPath(String spath)
        {
            
            var chars = spath.ToCharArray();
            // Each letter appends a new direction object. Matching is case-sensitive, so lowercase
            // letters are skipped like any other character.
            for (int x = 0; x < chars.Length; x++)
            {
                switch (chars[x])
                {
                    case 'U':
                        {
                            extendPath(new CDirUp());
                            break;
                        }
                    case 'D':
                        {
                            extendPath(new CDirDown());
                            break;
                        }
                    case 'L':
                        {
                            extendPath(new CDirLeft());
                            break;
                        }
                    case 'R':
                        {
                            extendPath(new CDirRight());
                            break;
                        }
                }
            }
            endPath();

        }

        public override string Text_loc
        {
            get { return text_loc; }
        }

        public override char char_rep()
        {
            // Map character used when the board is written out as text.
            return 'n';
        }

        public override bool kills_player()
        {
            // Enemies report themselves as not deadly through this check.
            return false;
        }
        //method that updates the enemies rotation
        public override void Update(GameTime gameTime)
        {
            
            // Adds the elapsed seconds, so the angle turns one radian per second. The float modulo
            // keeps it in [0, 2π) because the angle only grows.
            float elapsedTime = (float) gameTime.ElapsedGameTime.TotalSeconds;
            rotAngle += elapsedTime;
            float circle = MathHelper.Pi * 2;
            rotAngle = rotAngle % circle;
                       
            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch sb, float scale)
        {

            // Scaling by scale over the sprite height draws the sprite scale pixels tall, with its
            // top-left corner at position.
            sb.Draw(eSprite, position, null, Color.White, 0.0f, Vector2.Zero, scale / eSprite.Height, SpriteEffects.None, 0.0f);
        
        }
    }
}
