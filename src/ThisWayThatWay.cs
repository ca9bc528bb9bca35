/*
 * Runs the game: it waits for a controller, asks for a storage device, loads the save, then sends
 * gamepad input either to the main menu screen or to the active board. Each frame compares the
 * current gamepad state with the previous one, so buttons act only when first pressed. A held
 * direction also fires again once 250 ms of real time have passed since the last directional
 * action. Picking a level builds a Board from it, and finishing or backing out returns to the
 * menu. Background music rotates through three songs as each one ends.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace ThisWayThatWay
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class ThisWayThatWay : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        private MainScreen mainScreen;
        private ControllerDetectionScreen controllerDetectionScreen;

        public static Texture2D noDeviceTexture;
        public static Texture2D loadingTexture;
        public static Texture2D backgroundTexture;
        public static Texture2D AButtonTexture;
        public static Texture2D BButtonTexture;
        public static SoundEffect OKSound, ErrorSound, MoveSound;

        public static StorageDevice storageDevice;
        /// <summary>
        /// This is true while a storage selector call is pending; result holds that call's handle.
        /// </summary>
        private bool requestingStorageDevice = false;
        /// <summary>
        /// Set after a selector call completes, which stops new requests. It is cleared when the
        /// device disconnects or when B is pressed on the no-device popup.
        /// </summary>
        private bool triedGettingDevice = false;
        /// <summary>
        /// While set, the no-device image is drawn and only A or B are handled, apart from the Y
        /// marketplace check.
        /// </summary>
        private bool showingDevicePopup = false;
        /// <summary>
        /// Starts true, so the Loading popup covers the menu until the first storage selection
        /// completes and the save is loaded.
        /// </summary>
        private bool loading = true;
        /// <summary>
        /// Recorded in LoadContent. When Update sees trial mode has ended, it reloads the save and
        /// returns to the menu.
        /// </summary>
        private bool wasInTrial = false;
        public static SignedInGamer gamer;
        private IAsyncResult result;

        private static string backgroundAsset = "Sprites\\UIArt\\background";
        private static string noDeviceAsset = "Sprites\\UIArt\\nodevicepopup";
        private static string AButtonAsset = "Sprites\\xboxControllerButtonA";
        private static string BButtonAsset = "Sprites\\xboxControllerButtonB";
        private static string moveSoundAsset = "Audio\\UI_Clicks06";
        private static string OKSoundAsset = "Audio\\UI_Clicks08";
        private static string ErrorSoundAsset = "Audio\\errorsound";
        private static string loadingAsset = "Sprites\\UIArt\\popup";

        private Board board;
        private Level currentLevel;
        /// <summary>
        /// Real time of the last directional action, used by Update to decide when a held direction
        /// repeats.
        /// </summary>
        private TimeSpan lastInput = new TimeSpan(0,0,0);

        private Song backgroundSong1, backgroundSong2, backgroundSong3;

        /// <summary>
        /// Chooses whether input and drawing go to the menu or to the board.
        /// </summary>
        private bool onMainScreen = true;

        /// <summary>
        /// One less than PlayerIndex.One marks that no controller has been picked yet. Update and
        /// Draw show the controller detection screen until it becomes a real index.
        /// </summary>
        private PlayerIndex playerIndex = PlayerIndex.One - 1;

        /// <summary>
        /// Requests a 1280 by 720 back buffer and looks for content under Content.
        /// </summary>
        public ThisWayThatWay()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;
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
            controllerDetectionScreen = new ControllerDetectionScreen();
            mainScreen = MainScreen.getInstance();

            // The gamer services component is added before base.Initialize so it is initialized
            // with the other components. Gamer and Guide calls need it running.
            Components.Add(new GamerServicesComponent(this));

            base.Initialize();
        }

        /// <summary>
        /// prevGamer is the last gamer gSignedIn saw, so the save is reloaded only when the gamer
        /// changes.
        /// </summary>
        SignedInGamer prevGamer = null;
        bool noGamer = false;
        /// <summary>
        /// Acts only once playback has stopped. It then moves repeats through 0 to 8 and picks a
        /// song: 0 plays the first, 1 to 5 the second, and 6 to 8 the third. Starting from 0, the
        /// first stop sets repeats to 1 and plays the second song; after nine stops the count is
        /// back to 0.
        /// </summary>
        public void OnSongChanged(Object sender, EventArgs e)
        {
            if (MediaPlayer.State != MediaState.Stopped) return;

            repeats = (repeats + 1) % 9;

            if (repeats < 1) MediaPlayer.Play(backgroundSong1);
            else if (repeats < 6) MediaPlayer.Play(backgroundSong2);
            else MediaPlayer.Play(backgroundSong3);
        }

        /// <summary>
        /// Handles both sign-in and sign-out. Once a controller is chosen it reads the gamer at
        /// that index, and any change from the previous gamer reloads the save and returns to the
        /// menu.
        /// </summary>
        public void gSignedIn(object sender, EventArgs e)
        {
            if (playerIndex >= PlayerIndex.One) gamer = Gamer.SignedInGamers[playerIndex];
            if(gamer != prevGamer){
                mainScreen.loadSave(storageDevice, Content);
                onMainScreen = true;
            }

            prevGamer = gamer;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            wasInTrial = Guide.IsTrialMode;
            spriteBatch = new SpriteBatch(GraphicsDevice);

            onMainScreen = true;

            // Board drawing is kept inside a rectangle starting 50 pixels in from the left and
            // top. Its width is the viewport width less 50 and its height the viewport height less
            // 75.
            Board.SafeArea = new Rectangle(50, 50, graphics.GraphicsDevice.Viewport.Width - 50,
                graphics.GraphicsDevice.Viewport.Height - 75);

            controllerDetectionScreen.LoadContent(Content);

            backgroundTexture = Content.Load<Texture2D>(backgroundAsset);
            loadingTexture = Content.Load<Texture2D>(loadingAsset);

            mainScreen.LoadContent(Content, graphics.GraphicsDevice.Viewport);

            noDeviceTexture = Content.Load<Texture2D>(noDeviceAsset);
            AButtonTexture = Content.Load<Texture2D>(AButtonAsset);
            BButtonTexture = Content.Load<Texture2D>(BButtonAsset);

            OKSound = Content.Load<SoundEffect>(OKSoundAsset);
            MoveSound = Content.Load<SoundEffect>(moveSoundAsset);

            // Sign-out uses the same handler, so the gamer-change check runs on both events.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(gSignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(gSignedIn);

            backgroundSong1 = Content.Load<Song>("Audio\\coolgroovin");
            backgroundSong2 = Content.Load<Song>("Audio\\filialfunk");
            backgroundSong3 = Content.Load<Song>("Audio\\thesockhopswing");

            // With repeating turned off, each song ends and raises ActiveSongChanged, and
            // OnSongChanged picks the next one.
            MediaPlayer.ActiveSongChanged += new EventHandler(OnSongChanged);
            MediaPlayer.Play(backgroundSong1);
            MediaPlayer.IsRepeating = false;
        }

        /// <summary>
        /// Song rotation counter used by OnSongChanged, kept in the range 0 to 8.
        /// </summary>
        int repeats = 0;

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Last frame's pad state. Comparing it with the current state turns a held button into a
        /// single press.
        /// </summary>
        private GamePadState previousGamePadState = GamePad.GetState(0);

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (wasInTrial && !Guide.IsTrialMode)
            {
                mainScreen.loadSave(storageDevice, Content);
                wasInTrial = false;
                onMainScreen = true;
            }

            // A held direction repeats once more than 250 ms of real time have passed since the
            // last directional action. For example, an action at 1000 ms lets the held direction
            // fire again on the first frame after 1250 ms.
            bool forceRepeat = false;
            
            if(gameTime.TotalRealTime.TotalMilliseconds - lastInput.TotalMilliseconds > 250){
                    forceRepeat = true;
            }

            // Until a controller is chosen, only the detection screen updates and the rest of the
            // frame is skipped.
            if (playerIndex < PlayerIndex.One)
            {
                playerIndex = controllerDetectionScreen.Update();

                if (playerIndex < PlayerIndex.One) return;

                // Seeding the previous state from the chosen pad stops a button held during
                // detection from counting as a fresh press. forceRepeat still lets a held
                // direction act at once.
                previousGamePadState = GamePad.GetState(playerIndex);
                forceRepeat = true;

                mainScreen.playerIndex = playerIndex;
            }

            
            // A disconnected device clears triedGettingDevice, so the selector is shown again on a
            // later frame.
            if (storageDevice != null && !storageDevice.IsConnected)
            {
                triedGettingDevice = false;
            }

            
            // Starts the storage selector only when the Guide is closed and no request is pending
            // or already finished.
            if (!Guide.IsVisible && !requestingStorageDevice && !triedGettingDevice)
            {
                requestingStorageDevice = true;
                result = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);
            }
            // Polled every frame until the selector call completes. A null or disconnected choice
            // raises the no-device popup, but the save is loaded either way using whatever
            // storageDevice holds, and then the loading overlay is cleared.
            if (requestingStorageDevice && result.IsCompleted)
            {
                loading = true;
                StorageDevice device = Guide.EndShowStorageDeviceSelector(result);
                if (device != null && device.IsConnected)
                {
                    storageDevice = device;
                }
                else
                {
                    showingDevicePopup = true;
                }
                triedGettingDevice = true;
                requestingStorageDevice = false;


                mainScreen.loadSave(storageDevice, Content);
                loading = false;


            }

            GamePadState gamePadState = GamePad.GetState(playerIndex);

            gamer = Gamer.SignedInGamers[playerIndex];

            // Y opens the marketplace, but only for a gamer signed in to Live on the chosen pad.
            if (gamePadState.IsButtonDown(Buttons.Y) && previousGamePadState.IsButtonUp(Buttons.Y)
                && gamer != null && gamer.IsSignedInToLive)
            {
                Guide.ShowMarketplace(playerIndex);
            }

            if (showingDevicePopup)
            {
                // B clears triedGettingDevice so the selector is requested again. A just closes
                // the popup.
                if (gamePadState.IsButtonDown(Buttons.B) && previousGamePadState.IsButtonUp(Buttons.B))
                {
                    triedGettingDevice = false;
                    showingDevicePopup = false;
                }
                else if (gamePadState.IsButtonDown(Buttons.A) && previousGamePadState.IsButtonUp(Buttons.A))
                {
                    showingDevicePopup = false;
                }
            }
            else
            {
                // Only the first matching branch runs each frame, so directions take priority over
                // triggers and buttons. Directions fire on a new press or a repeat; triggers,
                // shoulders and buttons fire only on a new press.
                if (onMainScreen)
                {
                    if ((gamePadState.IsButtonDown(Buttons.DPadDown) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadDown)))||
                        (gamePadState.ThumbSticks.Left.Y < - 0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.Y < -0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        mainScreen.cursorDown();
                    }
                    else if ((gamePadState.IsButtonDown(Buttons.DPadUp) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadUp))) ||
                        (gamePadState.ThumbSticks.Left.Y > 0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.Y > 0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        mainScreen.cursorUp();
                    }
                    else if ((gamePadState.IsButtonDown(Buttons.DPadRight) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadRight))) ||
                        (gamePadState.ThumbSticks.Left.X > 0.5 && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.X > 0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        mainScreen.cursorRight();
                    }
                    else if ((gamePadState.IsButtonDown(Buttons.DPadLeft) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadLeft))) ||
                        (gamePadState.ThumbSticks.Left.X < -0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.X < -0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        mainScreen.cursorLeft();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.LeftTrigger) && previousGamePadState.IsButtonUp(Buttons.LeftTrigger)
                    || gamePadState.IsButtonDown(Buttons.LeftShoulder) && previousGamePadState.IsButtonUp(Buttons.LeftShoulder))
                    {
                        mainScreen.leftTrigger();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.RightTrigger) && previousGamePadState.IsButtonUp(Buttons.RightTrigger)
                    || gamePadState.IsButtonDown(Buttons.RightShoulder) && previousGamePadState.IsButtonUp(Buttons.RightShoulder))
                    {
                        mainScreen.rightTrigger();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.B) && previousGamePadState.IsButtonUp(Buttons.B))
                    {
                        mainScreen.escape();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.X) && previousGamePadState.IsButtonUp(Buttons.X))
                    {
                        mainScreen.X();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.A) && previousGamePadState.IsButtonUp(Buttons.A))
                    {
                        // A either quits when the menu's quit item is selected or asks the menu
                        // for a level. A non-null level switches to a board built with no
                        // carried-over player, sized as a square of the viewport height.
                        if (mainScreen.quitSelected())
                        {
                            Exit();
                        }
                        else
                        {
                            currentLevel = mainScreen.enter();
                            if (currentLevel != null)
                            {
                                onMainScreen = false;
                                board = Board.read_level(currentLevel, null);
                                board.LoadContent(Content,
                                    new Vector2(graphics.GraphicsDevice.Viewport.Height,
                                    graphics.GraphicsDevice.Viewport.Height));
                            }
                        }
                    }
                }
                else
                {
                    if ((gamePadState.IsButtonDown(Buttons.DPadLeft) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadLeft)))||
                        (gamePadState.ThumbSticks.Left.X < -0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.X < -0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        board.cursorLeft(gameTime);
                    }
                    else if ((gamePadState.IsButtonDown(Buttons.DPadRight) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadRight)))||
                        (gamePadState.ThumbSticks.Left.X > 0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.X > 0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        board.cursorRight(gameTime);
                    }
                    else if ((gamePadState.IsButtonDown(Buttons.DPadDown) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadDown)))||
                        (gamePadState.ThumbSticks.Left.Y < -0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.Y < -0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        board.cursorDown(gameTime);
                    }
                    else if ((gamePadState.IsButtonDown(Buttons.DPadUp) && (forceRepeat || previousGamePadState.IsButtonUp(Buttons.DPadUp)))||
                        (gamePadState.ThumbSticks.Left.Y > 0.5f && (forceRepeat || !(previousGamePadState.ThumbSticks.Left.Y > 0.5f))))
                    {
                        lastInput = gameTime.TotalRealTime;
                        board.cursorUp(gameTime);
                    }
                    else if (gamePadState.IsButtonDown(Buttons.Start) && previousGamePadState.IsButtonUp(Buttons.Start))
                    {
                        board.start();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.X) && previousGamePadState.IsButtonUp(Buttons.X))
                    {
                        //Used in instructions
                        board.endInstr();
                    }
                    else if (gamePadState.IsButtonDown(Buttons.A) && previousGamePadState.IsButtonUp(Buttons.A))
                    {
                        // The pause state and unlock notices are read before board.enter, because
                        // enter may change them. The press counts as used by the board if
                        // instructions are showing, if it unpaused the board, or if an unlock
                        // notice was up. Otherwise a returned level is loaded with the current
                        // player carried over, and null returns to the menu.
                        bool paused = board.Paused;
                        bool newStuff = board.characterUnlocked || board.levelsUnlocked;
                        Level nextLevel = board.enter();
                        if (board.ViewingInstructions || (paused && !board.Paused) || newStuff);
                        else
                        {
                            if (!board.ViewingInstructions)
                            {
                                if (nextLevel != null)
                                {
                                    currentLevel = nextLevel;
                                    board = Board.read_level(currentLevel, board.Player);
                                    board.LoadContent(Content, new Vector2(
                                        graphics.GraphicsDevice.Viewport.Height,
                                        graphics.GraphicsDevice.Viewport.Height));
                                }
                                else
                                {
                                    onMainScreen = true;
                                    
                                }
                            }
                        }
                    }
                    else if (gamePadState.IsButtonDown(Buttons.B) && previousGamePadState.IsButtonUp(Buttons.B))
                    {
                        // B returns to the menu when the board's escape reports false.
                        if (!board.escape()) onMainScreen = true;
                    }
                }
            }
            // The menu updates only while it is shown. An existing board keeps updating even while
            // the menu is up.
            if(onMainScreen) mainScreen.Update(gameTime);
            if (board != null)
            {
                // The board is paused when the window is inactive, the Guide is open or the pad is
                // disconnected. Nothing here unpauses it.
                if ((!IsActive || Guide.IsVisible || !gamePadState.IsConnected) && !board.Paused) board.Paused = true;
                board.Update(gameTime);
            }
            // Saved last, so every press test in this frame compared against the previous frame.
            previousGamePadState = gamePadState;
                
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Everything is drawn in one sprite batch. The background goes first, then either the
            // controller detection screen, the menu with an optional Loading popup, or the board.
            // The no-device popup is drawn last, on top of whichever is showing.
            GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            spriteBatch.Draw(backgroundTexture, new Vector2(0, 0), Color.White); 

            if (playerIndex < PlayerIndex.One) controllerDetectionScreen.Draw(spriteBatch);
            else if (onMainScreen)
            {
                mainScreen.Draw(spriteBatch);
                if (loading)
                {
                    spriteBatch.Draw(loadingTexture, new Vector2(360, 150), Color.White);
                    // Both lines of text are centred horizontally on the popup and placed at fixed
                    // offsets from its top.
                    spriteBatch.DrawString(MainScreen.font, "Loading...", 
                        Board.centerPos(MainScreen.font, "Loading...", new Vector2(360 + loadingTexture.Width/2, 100 + loadingTexture.Height/2 )),
                        Color.Black);
                    spriteBatch.DrawString(MainScreen.fontM, "Keep cool, my babies.",
                        Board.centerPos(MainScreen.fontM, "Keep cool, my babies.", new Vector2(360 + loadingTexture.Width / 2, 175 + loadingTexture.Height / 2)),
                        Color.Black);

                }
            }
            else
            {
                board.Draw(spriteBatch);
            }
            if(showingDevicePopup) spriteBatch.Draw(noDeviceTexture, new Vector2(340, 160), Color.White);
            
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
