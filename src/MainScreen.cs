/*
 * Runs the title menu as a singleton state machine over the main options, instructions, level
 * selection, character selection and credits, keyed by the gameScreen constants. LoadContent reads
 * the player and instruction selectors from XML under the title folder and registers them as their
 * classes' instances. loadSave then picks the level data, a saved copy from the player's storage
 * container when available, otherwise the shipped XML, and loads it. Input methods either move the
 * main menu cursor or forward to the active selector. saveData writes the current level selector
 * back to the same file name that loadSave reads.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;


namespace ThisWayThatWay
{
	class MainScreen
	{
		/// <summary>
		/// Screen identifiers. INSTR is the only negative one, which escape and X use: their result
		/// is true exactly while gameScreen is below zero. LEVELS minus one is MAIN.
		/// </summary>
		const int MAIN = 0;
		const int INSTR = -1;
		const int LEVELS = 1;
		const int CHARS = 2;
        const int CREDITS = 3;

		int gameScreen = MAIN;
		/// <summary>
		/// Order matters: enter maps indices 1 to 3 to screens, and quitSelected treats the last
		/// entry as Quit.
		/// </summary>
		string[] options_str = {"Play","Learn to Play","Character Selection", "Credits", "Quit"};
        string credits_asset = "Sprites\\Instructions\\credits";

		Texture2D credits_spr;
        
		int optionSelected = 0;

		Vector2 titlePos;
		Vector2 optPos;
		Vector2 instrPos;
		Vector2 levelPos;

		List<int> targetScores;

		/// <summary>
		/// Static so other classes can draw with the same fonts after LoadContent has set them.
		/// </summary>
		public static SpriteFont font, fontM;

		LevelSelector levelSelector;
		InstructionsSelector instructionsSelector;
		PlayerSelector playerSelector;

		public PlayerIndex playerIndex;
		
		public List<int> TargetScores
		{
			set { targetScores = value; }
		}
		private static MainScreen instance = null;
		/// <summary>
		/// Lazily creates the single instance; the constructor is private, so this is the only way
		/// to get one.
		/// </summary>
		public static MainScreen getInstance()
		{
			if (instance == null)
				instance = new MainScreen();
			return instance;
		}

		private MainScreen()
		{
		}

		public void LoadContent(ContentManager Content, Viewport screen)
		{
            // Both selector files are read from the title's install location, not from user
            // storage.
            string filepath = Path.Combine(StorageContainer.TitleLocation, "Content/PlayerSelector.xml");
            credits_spr = Content.Load<Texture2D>(credits_asset);
            FileStream fs = File.OpenRead(filepath);
            XmlSerializer serializer = new XmlSerializer(typeof(PlayerSelector));
            playerSelector = (PlayerSelector)serializer.Deserialize(fs);
            // The deserialized object is registered as the class instance before its Load runs.
            PlayerSelector.setInstance(playerSelector);
            fs.Close();
            playerSelector.Load(Content);

            filepath = Path.Combine(StorageContainer.TitleLocation, "Content/InstructionsSelector.xml");
            fs = File.OpenRead(filepath);
            serializer = new XmlSerializer(typeof(InstructionsSelector));
            instructionsSelector = (InstructionsSelector)serializer.Deserialize(fs);
            InstructionsSelector.setInstance(instructionsSelector);
            fs.Close();
            instructionsSelector.Load(Content, screen);

			// Title and option positions are offsets from the title-safe area; the instruction and
			// level positions scale with the full viewport width instead.
			titlePos = new Vector2(screen.TitleSafeArea.Left + 500, screen.TitleSafeArea.Top + 100);
			optPos = new Vector2(screen.TitleSafeArea.Left + 50, screen.TitleSafeArea.Bottom - 400);
			instrPos = new Vector2(screen.Width / 10, 100);
			levelPos =new Vector2(screen.Width / 10, 80);
			font = Content.Load<SpriteFont>("coolvetica-large");
			fontM = Content.Load<SpriteFont>("coolvetica-small");
		}
		/// <summary>
		/// Reads the shipped level file into levelSelector and registers it, but does not call
		/// Load; callers do that.
		/// </summary>
		private void loadOriginal()
		{
            // Trial mode uses a separate level file, both here and for save files.
            string path = Guide.IsTrialMode ? "Content/TrialLevels.xml" : "Content/LevelSelector.xml";
            string filepath = Path.Combine(StorageContainer.TitleLocation, path);
            FileStream fs = File.OpenRead(filepath);
            XmlSerializer serializer = new XmlSerializer(typeof(LevelSelector));
            levelSelector = (LevelSelector)serializer.Deserialize(fs);
            LevelSelector.setInstance(levelSelector);
            fs.Close();
		}
		/// <summary>
		/// Falls back to shipped levels when there is no device or no signed-in gamer for
		/// playerIndex; otherwise it prefers a save file in the "ThisWayThatWay" container. Every
		/// path ends with levelSelector.Load.
		/// </summary>
		public void loadSave(StorageDevice device, ContentManager content)
		{

            //no device or gamer is null, load original
            if (device == null || Gamer.SignedInGamers[playerIndex] == null)
            {
                loadOriginal();
                
            }
            else
            {
                StorageContainer container;
                try
                {
                    container = device.OpenContainer("ThisWayThatWay");
                }
                catch
                {
                    loadOriginal();
                    // No container was opened, so the shipped levels are loaded here and no save
                    // file is looked for.
                    levelSelector.Load(content);
                    return;
                }
                string path = Guide.IsTrialMode ? "TrialLevels.xml" : "LevelSelector.xml";
                string filepath = Path.Combine(container.Path, path);

                // A missing save file, e.g. on first play, falls back to the shipped levels.
                if (!File.Exists(filepath)) //if save file does not exist, load original
                {
                    loadOriginal();    
                }
                else
                {
                    FileStream fs = File.Open(filepath, FileMode.Open);
                    XmlSerializer serializer = new XmlSerializer(typeof(LevelSelector));
                    levelSelector = (LevelSelector)serializer.Deserialize(fs);
                    LevelSelector.setInstance(levelSelector);
                    fs.Close();
                }
                // The container is disposed only after the save file has been read and closed.
                container.Dispose();
            }
            levelSelector.Load(content);
            
		}
		public void cursorDown()
		{
			switch (gameScreen)
			{
				case MAIN:
					// Down stops at the last option, index 4 (Quit), with the move sound only on
					// an actual move.
					if (optionSelected < options_str.Length - 1)
					{
						optionSelected++;
						ThisWayThatWay.MoveSound.Play(0.5f, 0, 0);
					}
					break;
				case INSTR:
					instructionsSelector.cursorDown();
					break;
				case LEVELS:
					levelSelector.cursorDown();
					break;
				case CHARS:
					playerSelector.cursorDown();
					break;
			}
			
		}
		public void cursorUp()
		{
			switch (gameScreen)
			{
				case MAIN:
					if (optionSelected > 0)
					{
						optionSelected--;
						ThisWayThatWay.MoveSound.Play(0.5f, 0, 0);
					}
					break;
				case INSTR:
					instructionsSelector.cursorUp();
					break;
				case LEVELS:
					levelSelector.cursorUp();
					break;
				case CHARS:
					playerSelector.cursorUp();
					break;
			}
		}
		/// <summary>
		/// On the main menu left acts like up.
		/// </summary>
		public void cursorLeft()
		{
			switch (gameScreen)
			{
				case MAIN:
					if (optionSelected > 0)
					{
						optionSelected--;
						ThisWayThatWay.MoveSound.Play(0.5f, 0, 0);
					}
					break;
				case INSTR:
					instructionsSelector.cursorLeft();
					break;
				case LEVELS:
					levelSelector.cursorLeft();
					break;
				case CHARS:
					playerSelector.cursorLeft();
					break;
			}
		}
		public void cursorRight()
		{
			switch (gameScreen)
			{
				case MAIN:
					// Right only advances while the index is below 2, so from 0 it reaches 1, then
					// 2, and stops there.
					if (optionSelected < 2)
					{
						optionSelected++;
						ThisWayThatWay.MoveSound.Play(0.5f, 0, 0);
					}
					break;
				case INSTR:
					instructionsSelector.cursorRight();
					break;
				case LEVELS:
					levelSelector.cursorRight();
					break;
				case CHARS:
					playerSelector.cursorRight();
					break;
			}
		}
		/// <summary>
		/// Triggers have an effect only on the level screen.
		/// </summary>
		public void leftTrigger()
		{
			if (gameScreen == LEVELS)
				levelSelector.leftTrigger();
		}
		public void rightTrigger()
		{
			if (gameScreen == LEVELS)
				levelSelector.rightTrigger();
		}

		/// <summary>
		/// On the main menu, indices 1 to 3 switch to instructions, characters and credits.
		/// </summary>
		public Level enter() // returns a level if one was selected
		{
			switch (gameScreen)
			{
				case INSTR:
					instructionsSelector.enter();
					break;
				case MAIN:
					if (optionSelected == 1)
						gameScreen = INSTR;
					else if (optionSelected == 2)
						gameScreen = CHARS;
                    else if (optionSelected == 3)
                        gameScreen = CREDITS;
					else
					{
						// Opening the level screen resets the main cursor to 0 and puts the
						// selector straight into the first class's group list.
						optionSelected = 0;
						gameScreen = LEVELS;
						levelSelector.SelectingClass = false;
						levelSelector.LevelClasses[0].SelectingGroup = true;
					}                   
					break;
				case LEVELS:
					// The LEVELS case returns before the shared confirm sound below, so that sound
					// is not played on this path.
					return levelSelector.enter();
				case CHARS:
					playerSelector.enter();
					break;
                case CREDITS:
                    gameScreen = MAIN;
                    break;
			}
            ThisWayThatWay.OKSound.Play(0.5f, 0, 0);
			return null;
		}
		/// <summary>
		/// On the instructions screen, returns to the main menu when instructionsSelector.escape
		/// reports done, otherwise returns true; on any other screen it reports whether gameScreen
		/// is negative.
		/// </summary>
		public bool X()
		{
			if (gameScreen == INSTR)
			{
				if (instructionsSelector.escape())
					gameScreen = MAIN;
				else
					return true;
			}
			return (gameScreen < 0);
		}
		/// <summary>
		/// Steps back one screen. From MAIN it returns false without changing state. From INSTR it
		/// stays put unless back() reports done. The result is true only while still on INSTR.
		/// </summary>
		public bool escape()
		{
			if (gameScreen == LEVELS)
			{
				// LEVELS is 1, so the decrement lands on MAIN.
				if (levelSelector.escape())
					gameScreen--;
			}
			else if (gameScreen == INSTR)
			{
                
				if (instructionsSelector.back())
					gameScreen = MAIN;
			}
			else if (gameScreen == CHARS)
			{
				// Character selection always returns to the main menu, whatever the selector's
				// escape does.
				playerSelector.escape();
				gameScreen = MAIN;
			}
			else if (gameScreen == MAIN)
			{
				return false;
            }
            else if (gameScreen == CREDITS)
            {
                gameScreen = MAIN;
            }
			else
			{
				if (gameScreen > MAIN)
					gameScreen--;
				else
					gameScreen = MAIN;
			}
			return gameScreen < 0;

		}
		/// <summary>
		/// Static, so it reads playerIndex and levelSelector through the singleton. Nothing is
		/// written when no gamer is signed in at playerIndex, and a container that fails to open
		/// silently skips the save.
		/// </summary>
		public static void saveData(StorageDevice device)
        {
            //if there is no user signed in
            if(Gamer.SignedInGamers[MainScreen.getInstance().playerIndex] == null)
            {
            }
            else //save normally
            {
                StorageContainer container;
                try
                {
                    container = device.OpenContainer("ThisWayThatWay");
                }
                catch
                {
                    return;
                }
                string path = Guide.IsTrialMode ? "TrialLevels.xml" : "LevelSelector.xml";
                string filepath = Path.Combine(container.Path, path);
                // FileMode.Create replaces any earlier save with the current level selector.
                FileStream fs = File.Open(filepath, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(LevelSelector));
                serializer.Serialize(fs, MainScreen.getInstance().levelSelector);
                fs.Close();
                container.Dispose();
            }

		}
		/// <summary>
		/// True only when the main menu is showing and the cursor is on the last option.
		/// </summary>
		public bool quitSelected()
		{
			return (gameScreen == MAIN && optionSelected == options_str.Length - 1);
		}
		public Level nextLevel()
		{
			return levelSelector.nextLevel();
		}
		public Level selectedLevel()
		{
			return levelSelector.selectedLevel();
		}

		/// <summary>
		/// Only the instructions screen needs per-frame updates.
		/// </summary>
		public void Update(GameTime gameTime)
		{
			if (gameScreen == INSTR)
				instructionsSelector.Update(gameTime);
		}

		/// <summary>
		/// Draws at full size, white tint, no rotation, origin at the top-left corner, layer depth
		/// 1.
		/// </summary>
		static public void drawit(SpriteBatch sb, Texture2D t, Vector2 pos)
		{
			sb.Draw(t, pos, null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1);
		}
		public void Draw(SpriteBatch sb)
		{
			switch (gameScreen)
			{
				case MAIN:
					sb.DrawString(font, "This Way That Way", titlePos, Color.Black);
					Vector2 step = optPos;
					for (int i = 0; i < options_str.Length; i++)
					{
						if (optionSelected == i)
							sb.DrawString(font, options_str[i], step, Color.Blue);
						else
							sb.DrawString(font, options_str[i], step, Color.Black);
						// Options are stacked 75 pixels apart, with the selected one drawn in
						// blue.
						step.Y += 75;
					}
					// The purchase image appears only in trial mode, once its texture is loaded
					// and a gamer is signed in to Live.
					if (Guide.IsTrialMode && LevelSelector.purchaseTexture != null && ThisWayThatWay.gamer != null && ThisWayThatWay.gamer.IsSignedInToLive)
						sb.Draw(LevelSelector.purchaseTexture,new Vector2(750,400),Color.White);

					break;
				case INSTR:
					instructionsSelector.Draw(sb);
					break;
				case LEVELS:
					levelSelector.Draw(sb);
					break;
				case CHARS:
					playerSelector.Draw(sb);
					break;
                // Credits are a single full-screen image drawn at the origin.
                case CREDITS:
                    drawit(sb, credits_spr, new Vector2(0, 0));
                    break;


			}
		}
	}
}
