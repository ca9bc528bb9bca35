/*
 * Interactive editor for numbered board levels. It loads a level, then lets key presses move the
 * player, place cells, lasers, blocks and enemies, resize the board, save, reload and switch
 * levels. It draws the board with a level label every frame. Update handles at most one newly
 * pressed key per frame, then always updates the board and stores the keyboard state for the next
 * frame's press test. Whenever the board is replaced or resized, Board.LoadContent runs again with
 * a square area as tall as the viewport.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace ThisWayThatWay
{
    public class LevelEditor : Game{
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Board board;
        SpriteFont font;
        Vector2 fontPos;
        /// <summary>
        /// Built fresh on every read from levelIndex, so changing the index before reading is
        /// enough to target another file; with levelIndex 3 the filename is "level3".
        /// </summary>
        private Level currentLevel
        {
            get { return new Level { Filename = "level" + levelIndex }; }
        }
        int levelIndex = 1;
        /// <summary>
        /// Enemy whose path is being recorded from arrow presses; null when none is, set by N and
        /// cleared by Space or a failed placement.
        /// </summary>
        private Enemy currenemy;


        /// <summary>
        /// Seeded at construction so the first Update has a previous state to compare with; a key
        /// already held then does not count as a new press.
        /// </summary>
        KeyboardState previousKeyboardState = Keyboard.GetState();

        public LevelEditor()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

        }

        protected override void Initialize()
        {
            Occupant o = new Occupant();
            o.Super = true;
            board = Board.read_level(currentLevel, o);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("myfont");

            // Label anchor 100 pixels left of the right edge and a quarter of the way down; on an
            // 800x600 viewport that is (700, 150).
            fontPos = new Vector2(graphics.GraphicsDevice.Viewport.Width - 100, graphics.GraphicsDevice.Viewport.Height/4);
            // Board.SafeArea is static, so setting it here affects every board read later.
            Board.SafeArea = graphics.GraphicsDevice.Viewport.TitleSafeArea;
            // Square area as tall as the viewport, so 800x600 gives (600, 600); the same value is
            // passed after every reload and resize below.
            board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));

        }

        protected override void UnloadContent()
        {
        }

        protected override  void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            //Update the keyboard state
            KeyboardState currentKeyboardState = Keyboard.GetState();
            // Each branch fires only on the frame its key goes down, and the else-if chain means
            // only the first newly pressed key in this order is handled that frame; if Left and Z
            // go down together, only Left acts.
            if (currentKeyboardState.IsKeyDown(Keys.Left) && !previousKeyboardState.IsKeyDown(Keys.Left))
            {
                // While an enemy is being recorded, the step is appended to its path before the
                // player moves in the same direction.
                if (currenemy != null)
                {
                    currenemy.extendPath(new CDirLeft());
                }
                board.move_player(new CDirLeft(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Right) && !previousKeyboardState.IsKeyDown(Keys.Right))
            {
                if (currenemy != null)
                {
                    currenemy.extendPath(new CDirRight());
                }
                board.move_player(new CDirRight(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Down) && !previousKeyboardState.IsKeyDown(Keys.Down))
            {
                if (currenemy != null)
                {
                    currenemy.extendPath(new CDirDown());
                }
                board.move_player(new CDirDown(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Up) && !previousKeyboardState.IsKeyDown(Keys.Up))
            {
                if (currenemy != null)
                {
                    currenemy.extendPath(new CDirUp());
                }
                board.move_player(new CDirUp(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Space) && !previousKeyboardState.IsKeyDown(Keys.Space)){
                // Space finishes the recorded path and stops recording; with no enemy being
                // recorded it does nothing.
                if (currenemy != null)
                {
                    currenemy.endPath();
                    currenemy = null;
                }
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Z) && !previousKeyboardState.IsKeyDown(Keys.Z))
            {
                board.update_square(board.new_transparent_cell());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.X) && !previousKeyboardState.IsKeyDown(Keys.X))
            {
                board.update_square(board.new_opaque_cell());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.C) && !previousKeyboardState.IsKeyDown(Keys.C))
            {
                board.update_square(board.new_winner_cell());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.V) && !previousKeyboardState.IsKeyDown(Keys.V))
            {
                board.update_square(board.new_hole_cell());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.M) && !previousKeyboardState.IsKeyDown(Keys.M))
            {
                board.update_square(board.new_deteriorating_cell());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.A) && !previousKeyboardState.IsKeyDown(Keys.A))
            {
                // A passes two null directions, while Q, W, E and R each pass a different pair of
                // directions.
                board.update_square(board.new_ice_cell(null, null));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Q) && !previousKeyboardState.IsKeyDown(Keys.Q))
            {
                board.update_square(board.new_ice_cell(new CDirUp(), new CDirLeft()));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.W) && !previousKeyboardState.IsKeyDown(Keys.W))
            {
                board.update_square(board.new_ice_cell(new CDirLeft(), new CDirDown()));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.E) && !previousKeyboardState.IsKeyDown(Keys.E))
            {
                board.update_square(board.new_ice_cell(new CDirRight(), new CDirUp()));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.R) && !previousKeyboardState.IsKeyDown(Keys.R))
            {
                board.update_square(board.new_ice_cell(new CDirDown(), new CDirRight()));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.H) && !previousKeyboardState.IsKeyDown(Keys.H))
            {
                // The type test uses GetType, so only an exact LaserCell matches, not a subclass.
                // On a match the new laser becomes a child of the existing cell and the square is
                // not replaced. Otherwise the laser is registered in board.lasers and placed like
                // other cells.
                LaserCell newLaser = (LaserCell)board.new_laser_cell(new CDirLeft());
                if (board.get_cell(board.Player.Cell).GetType() == typeof(LaserCell))
                    ((LaserCell)board.get_cell(board.Player.Cell)).addChild(newLaser);
                else
                {
                    board.lasers.Add(newLaser);
                    board.update_square(newLaser);
                }
            }
            else if (currentKeyboardState.IsKeyDown(Keys.J) && !previousKeyboardState.IsKeyDown(Keys.J))
            {
                // Same as H, with a right-pointing laser; K and L below use up and down.
                LaserCell newLaser = (LaserCell)board.new_laser_cell(new CDirRight());
                if (board.get_cell(board.Player.Cell).GetType() == typeof(LaserCell))
                    ((LaserCell)board.get_cell(board.Player.Cell)).addChild(newLaser);
                else
                {
                    board.lasers.Add(newLaser);
                    board.update_square(newLaser);
                }
            }
            else if (currentKeyboardState.IsKeyDown(Keys.K) && !previousKeyboardState.IsKeyDown(Keys.K))
            {
                LaserCell newLaser = (LaserCell)board.new_laser_cell(new CDirUp());
                if (board.get_cell(board.Player.Cell).GetType() == typeof(LaserCell))
                    ((LaserCell)board.get_cell(board.Player.Cell)).addChild(newLaser);
                else
                {
                    board.lasers.Add(newLaser);
                    board.update_square(newLaser);
                }
            }
            else if (currentKeyboardState.IsKeyDown(Keys.L) && !previousKeyboardState.IsKeyDown(Keys.L))
            {
                LaserCell newLaser = (LaserCell)board.new_laser_cell(new CDirDown());
                if (board.get_cell(board.Player.Cell).GetType() == typeof(LaserCell))
                    ((LaserCell)board.get_cell(board.Player.Cell)).addChild(newLaser);
                else
                {
                    board.lasers.Add(newLaser);
                    board.update_square(newLaser);
                }
            }
            else if (currentKeyboardState.IsKeyDown(Keys.B) && !previousKeyboardState.IsKeyDown(Keys.B))
            {
                // The result of addrem_occupant is ignored here, unlike N below.
                board.addrem_occupant(board.new_block());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.N) && !previousKeyboardState.IsKeyDown(Keys.N))
            {
                currenemy = (Enemy)board.new_enemy();
                // When the board reports false the enemy is not tracked, so arrow keys extend no
                // path.
                if (!board.addrem_occupant(currenemy))
                {
                    currenemy = null;
                }
            }
            else if (currentKeyboardState.IsKeyDown(Keys.F) && !previousKeyboardState.IsKeyDown(Keys.F))
            {
                board.update_square(board.new_start_cell());
            }
            else if (currentKeyboardState.IsKeyDown(Keys.P) && !previousKeyboardState.IsKeyDown(Keys.P))
            {
                // Grow by one, then reload content as after every board change here.
                board.scale_board(board.Width + 1);
                board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.O) && !previousKeyboardState.IsKeyDown(Keys.O) && board.Width > 1)
            {
                // The Width > 1 test in the condition keeps O from going below width 1; at width 1
                // an O press falls through to the later branches, whose own keys must be newly
                // pressed.
                board.scale_board(board.Width - 1);
                board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.S) && !previousKeyboardState.IsKeyDown(Keys.S) && board.StartPos != null)
            {
                // A start cut off by O is dropped, so nothing is saved until F places another.
                board.write_level(levelIndex);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.D) && !previousKeyboardState.IsKeyDown(Keys.D))
            {
                // Rereads the current level file, replacing this board and any unsaved edits while
                // keeping the same player object.
                board = Board.read_level(currentLevel, board.Player);
                board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.U) && !previousKeyboardState.IsKeyDown(Keys.U))
            {
                levelIndex--;
                board = Board.read_level(currentLevel, board.Player);
                board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));
            }
            else if (currentKeyboardState.IsKeyDown(Keys.I) && !previousKeyboardState.IsKeyDown(Keys.I))
            {
                levelIndex++;
                board = Board.read_level(currentLevel, board.Player);
                board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));
            }
            // Runs every frame whatever key was handled; previousKeyboardState is stored after it
            // so next frame's press tests see this frame's keys.
            board.Update(gameTime);
            previousKeyboardState = currentKeyboardState;

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            
                // BackToFront puts larger depths behind; the label uses 0.5 and Cell.Draw uses 1,
                // so cells sit behind the text. SaveState restores device state at End.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                SpriteSortMode.BackToFront,
                SaveStateMode.SaveState);



                // Label text holds the level number, e.g. "level3", on its first line.
                string fps = string.Format("level{0}\nPress 'l' to restart level.", levelIndex);
                // An origin at half the measured size centres the label on fontPos.
                Vector2 FontOrigin = font.MeasureString(fps) / 2;
                spriteBatch.DrawString(font, fps, fontPos, Color.LightGreen,
                    0, FontOrigin, 1.0f, SpriteEffects.None, 0.5f);
             
            // Drawn inside the same Begin/End batch, so depth sorting covers both board and label.
            board.Draw(spriteBatch);
            spriteBatch.End();
            
                
            
            base.Draw(gameTime);
        }
    }
}
