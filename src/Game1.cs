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
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Board board;

        /// <summary>
        /// Holds the keyboard state from the previous Update so a held key is handled as one press,
        /// not one move per frame.
        /// </summary>
        KeyboardState previousKeyboardState = Keyboard.GetState();
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The board is built here, before LoadContent runs, because LoadContent passes content
            // to it and would otherwise find it null.
            board = new Board(20);
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Both components are the viewport height, so the board area is square and sized to
            // the shorter screen side on a landscape display.
            board.LoadContent(Content, new Vector2(graphics.GraphicsDevice.Viewport.Height, graphics.GraphicsDevice.Viewport.Height));
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

                
            KeyboardState currentKeyboardState = Keyboard.GetState();
            // A move fires only on the frame the key goes from up to down. The else-if chain means
            // at most one direction is sent per frame, with Left taking priority when several keys
            // are pressed together.
            if (currentKeyboardState.IsKeyDown(Keys.Left) == true && previousKeyboardState.IsKeyDown(Keys.Left) == false)
            {
                board.move_player(new CDirLeft(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Right) == true && previousKeyboardState.IsKeyDown(Keys.Right) == false)
            {
                board.move_player(new CDirRight(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Down) == true && previousKeyboardState.IsKeyDown(Keys.Down) == false)
            {
                board.move_player(new CDirDown(), gameTime);
            }
            else if (currentKeyboardState.IsKeyDown(Keys.Up) == true && previousKeyboardState.IsKeyDown(Keys.Up) == false)
            {   
                board.move_player(new CDirUp(), gameTime);
            }
            
            // This must run after the key checks. Otherwise the current state would be compared
            // with itself and no press would ever be detected.
            previousKeyboardState = currentKeyboardState;

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);



            // Alpha blending lets transparent sprite pixels show the board drawn beneath them.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);  
            board.Draw(spriteBatch);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
