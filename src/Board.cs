/*
 * Holds a square grid of cells, plus the player, enemies, pushable blocks and lasers on it, and
 * runs one level from loading to the end screen. read_level parses a level text file into a new
 * Board, and LoadContent then lays the grid out on screen. Each frame, Update resolves death or
 * win, steps enemies and blocks, retraces laser beams and applies cell effects, while Draw paints
 * the grid, occupants, HUD and popups. The cursor, enter, start and escape methods route input to
 * movement, the pause menu, instruction pages or end-screen choices, depending on the mode flags.
 * write_level writes the grid back in the format read_level reads, and grid indices are always
 * [row, column], matching IntPair X and Y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace ThisWayThatWay
{
    class Board
    {
        /// <summary>
        /// Screen region that LoadContent uses to size and place the grid, so it must be set before
        /// any board loads content.
        /// </summary>
        public static Rectangle SafeArea;

        /// <summary>
        /// Side lengths of the grid. The constructors and scale_board always keep them equal, and
        /// loops in this class use either one for both dimensions.
        /// </summary>
        int BOARDWIDTH;
        int BOARDHEIGHT;

        /// <summary>
        /// Indexed [row, column]; the constructor and scale_board fill every slot, so a slot never
        /// holds null.
        /// </summary>
        Cell[,] board;

        /// <summary>
        /// The occupant the user steers. During read_level its Cell doubles as the write cursor for
        /// update_square, addrem_occupant and the new_* factories, before being set to the start
        /// square.
        /// </summary>
        Occupant player;

        IntPair startpos;

        /// <summary>
        /// Screen position of cell [0,0], the bottom-left of the grid; get_position offsets from
        /// here, with higher rows drawn further up the screen.
        /// </summary>
        Vector2 position;
        /// <summary>
        /// Pixel step between neighbouring cells, one more than the sprite scale, which leaves a
        /// one-pixel gap between cells.
        /// </summary>
        Vector2 cellSize;

        /// <summary>
        /// Sprite scale passed to every Draw call, equal to the horizontal cell scale computed in
        /// LoadContent.
        /// </summary>
        public float scaleCell;

        string popup_str = "Sprites\\UIArt\\popup";
        string bigpopup_str = "Sprites\\UIArt\\bigpopup";
        string savingPopup_str = "Sprites\\UIArt\\savepopup";
        string targetAwardAsset = "Sprites\\star";
        string beatAwardAsset = "Sprites\\star_silver";
        string unbeatenAwardAsset = "Sprites\\star_empty";
        string green_str = "Sprites\\UIArt\\green";

        SpriteFont font;
        Vector2 fontPos;
        Vector2 poppos;
        Vector2 bigpoppos;

        /// <summary>
        /// Level this board was read from; it supplies names, scores and the instructions index,
        /// and enter returns it to replay it.
        /// </summary>
        Level level;
        /// <summary>
        /// Index into endgameOptions highlighted on the end screen; it is reset to 0 whenever
        /// Update picks a new option set.
        /// </summary>
        int optionSelected = 0;
        /// <summary>
        /// Level behind a "Next Level" entry, chosen in Update on death or win; when it is null,
        /// the option sets without that entry are used.
        /// </summary>
        Level nextLevel = null;

        Texture2D popup_tex;
        Texture2D bigpopup_tex;

        Texture2D targetAward_tex;
        Texture2D beatAward_tex;
        Texture2D unbeatenAward_tex;

        Texture2D green_tex;

        Texture2D savingPopup_tex;

        /// <summary>
        /// Mode flags. viewingInstructions hands input and drawing to the level's instruction set,
        /// and paused freezes Update and routes up, down and enter to the pause menu.
        /// </summary>
        private bool viewingInstructions = false;
        private bool paused = false;
        /// <summary>
        /// Assigned only by read_level. LoadContent, Update and Draw iterate these lists, so a
        /// board built by a constructor alone must get them before those methods run.
        /// </summary>
        List<Occupant> enemies;
        List<Occupant> blocks;

        /// <summary>
        /// The menus below are shown as-is. enter tells the end-screen menus apart by reference, so
        /// endgameOptions must hold one of these exact arrays, and each array's order decides what
        /// an option index means.
        /// </summary>
        string[] pause_strings = new string[]
            {"Resume", "Restart", "Level Select"};
        string[] winner_next_strings = new string[] 
            {"Next Level", "Replay Level", "Level Select"};
        string[] winner_nonext_strings = new string[]
            {"Level Select", "Replay Level"};

        string[] loser_next_strings = new string[]
            {"Replay Level", "Next Level", "Level Select"};
        string[] loser_nonext_strings = new string[]
            {"Replay Level", "Level Select"};

        /// <summary>
        /// End-screen menu currently shown; it is null until the player dies or wins, and Draw
        /// shows no end screen while it is null.
        /// </summary>
        string[] endgameOptions = null;
        /// <summary>
        /// Index into pause_strings. start does not reset it, so reopening the pause menu keeps the
        /// last highlighted entry.
        /// </summary>
        int pause_selected = 0;
        /// <summary>
        /// When true, Draw skips the instructions screen, the player sprite and the score text,
        /// leaving the grid, enemies, blocks, lasers and popups.
        /// </summary>
        bool preview = false;
        /// <summary>
        /// Taken by Update for its whole movement phase and by Draw while it paints occupants; each
        /// releases it at the end of that phase, so the two never overlap when called from
        /// different threads.
        /// </summary>
        System.Threading.Mutex movingEnemies = new System.Threading.Mutex();

        /// <summary>
        /// True only while MainScreen.saveData runs inside Update; Draw shows the saving popup
        /// while it is set.
        /// </summary>
        bool saving = false;

        public bool Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        /// <summary>
        /// Laser cells in row-major grid order, the same order in which read_level reads, and
        /// write_level writes, their direction lines.
        /// </summary>
        public List<LaserCell> lasers;

        /// <summary>
        /// Board most recently built by read_level, exposed through CurBoard.
        /// </summary>
        static Board curBoard;
        /// <summary>
        /// Best score the level held before the latest win, or 0 if it had not been beaten;
        /// drawEndScreen compares it with the new move count.
        /// </summary>
        int oldHighScore;
        /// <summary>
        /// Set after a win when new levels or a new character became available. While either is
        /// true, movement and menu keys are ignored, and enter or escape clears one flag at a time,
        /// character first.
        /// </summary>
        public bool levelsUnlocked;
        public bool characterUnlocked;

        public bool ViewingInstructions
        {
            get { return viewingInstructions; }
        }
        public bool PlayerWon()
        {
            return player.isWinner();
        }

        /// <summary>
        /// HighScore and TargetScore write straight through to the current level.
        /// </summary>
        public int HighScore
        {
            set { level.HighScore = value; }
        }

        public int TargetScore
        {
            set { level.Target = value; }
        }

        /// <summary>
        /// Builds a dim by dim grid of transparent cells with a default player at [0,0]; enemies,
        /// blocks and lasers stay unset.
        /// </summary>
        public Board(int dim)
        {
            BOARDWIDTH = dim;
            BOARDHEIGHT = dim;
            board = new Cell[BOARDHEIGHT, BOARDWIDTH];
            for (int i = 0; i < BOARDWIDTH; i++)
            {
                for (int j = 0; j < BOARDWIDTH; j++)
                {
                    board[i, j] = new TransparentCell();
                }
            }
            player = new Player();
            player.Cell = new IntPair(0, 0);
        }

        /// <summary>
        /// Same grid as the one-argument constructor, but the given occupant replaces the default
        /// player.
        /// </summary>
        public Board(int dim, Occupant usr)
            : this(dim)
        {
            player = usr;
        }

        /// <summary>
        /// Checks that X is a row below BOARDHEIGHT and Y is a column below BOARDWIDTH. On a 10 by
        /// 10 board, (9,0) passes, while (10,0) and (0,-1) fail.
        /// </summary>
        bool legal_cell(IntPair pos)
        {
            if (pos.X < 0 || pos.X >= BOARDHEIGHT ||
                pos.Y < 0 || pos.Y >= BOARDWIDTH)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Moves whatever occupies cell a into cell b and empties a; b's previous occupant is
        /// overwritten.
        /// </summary>
        public void move_occupant(IntPair a, IntPair b)
        {
            Occupant temp = get_cell(a).Contains;
            get_cell(b).Contains = get_cell(a).Contains;
            get_cell(a).Contains = null;
            if (get_cell(b).Contains == null)
                blocks.Remove(temp);
        }

        /// <summary>
        /// Tries to step the player one cell along dir. The target must be on the grid. Unless the
        /// player is Super, the current cell must allow leaving, the target must allow entering,
        /// and the player's can_move must agree; Super skips every check except bounds and never
        /// pushes. A non-Enemy occupant on the target is pushed only if it is moveable, can leave
        /// its cell, and the cell beyond is on the grid, enterable, empty and free of enemies;
        /// otherwise the player stays put.
        /// </summary>
        public void move_player(CDirection dir, GameTime gt)
        {
            // newp is the target cell; counterp is one further step along dir, where a pushed
            // occupant would land.
            IntPair newp = dir.new_position(player.Cell);
            IntPair counterp = dir.new_position(newp);
            if (legal_cell(newp) &&
                (get_cell(player.Cell).can_exit(dir) &&
                 legal_cell(newp) &&
                 get_cell(newp).can_enter(dir) &&
                 player.can_move(dir) || player.Super))
            {
                Occupant o = get_cell(newp).Contains;
                // An Enemy on the target does not block the move; the player walks into it, and
                // Update's containsEnemy check then reports the collision.
                if ((o != null) && (o.GetType() != typeof(Enemy)) && !player.Super)
                {
                    if (o.Moveable &&
                        get_cell(newp).can_exit(dir) &&
                        legal_cell(counterp) &&
                        get_cell(counterp).can_enter(dir) &&
                        get_cell(counterp).Contains == null &&
                        !containsEnemy(get_position(counterp.X, counterp.Y), player.Immobilized) 
                        &&
                        o.can_move(dir))
                    {
                        // The pushed object gets the player's velocity and move delay, so both
                        // travel together.
                        o.push(dir, gt, player.Velocity,player.MoveDelay) ;
                        if (!player.Super)
                            get_cell(player.Cell).visit();
                        player.move(dir, gt);
                        player.Pushing = o;
                        // Visited cells are marked only for a non-Super player, both the cell
                        // being left and, when pushing, the one entered.
                        if (!player.Super)
                            get_cell(newp).visit();
                    }
                }
                else
                {
                    if (!player.Super)
                        get_cell(player.Cell).visit();
                    player.move(dir, gt);
                    player.Cell = newp;
                }
            }
        }

        /// <summary>
        /// Moves a non-player occupant one cell along dir; Update uses it for enemies. Returns 0
        /// when e moved, pushing or not, and -1 when it was blocked, in which case e.reverse() runs
        /// first. Enemies refuse cells whose kills_player is true, other types do not, and an Enemy
        /// already on the target is not treated as an obstacle.
        /// </summary>
        public int move_occ(Occupant e, CDirection dir, GameTime gt)
        {
            CDirection temp_dir = dir;
            IntPair cur = e.Cell;
            IntPair newp = dir.new_position(cur);
            IntPair counterp = dir.new_position(newp);

            // An ice cell on the target can turn the direction of anything e pushes: temp_dir
            // replaces dir for the pushed object's landing cell and push direction, while e itself
            // still moves along dir. counterp is then recomputed from newp along temp_dir.
            if (legal_cell(newp) &&
                get_cell(newp).GetType() == typeof(IceCell)) 
                temp_dir = ((IceCell)get_cell(newp)).RedirectsTo(e, dir);
            counterp = temp_dir.new_position(newp);

            if (legal_cell(newp) &&
                get_cell(cur).can_exit(dir) &&
                legal_cell(newp) &&
                get_cell(newp).can_enter(dir) && 
                ((e.GetType() == typeof(Enemy) && !get_cell(newp).kills_player()) 
                    || e.GetType() != typeof(Enemy)))
            {
                Occupant o = get_cell(newp).Contains;
                if ((o != null) && (o.GetType() != typeof(Enemy)))
                {
                    // Pushing needs e.canPush plus the same checks as in move_player, except that
                    // the landing cell must accept entry from temp_dir.
                    if (e.canPush() &&
                        o.Moveable &&
                        get_cell(newp).can_exit(dir) &&
                        legal_cell(counterp) &&
                        get_cell(counterp).can_enter(temp_dir) &&
                        get_cell(counterp).Contains == null &&
                        !containsEnemy(get_position(counterp.X, counterp.Y), e.Immobilized) 
                        && o.can_move(dir))
                    {
                        o.push(temp_dir, gt, e.Velocity, e.MoveDelay);
                        get_cell(cur).visit();
                        e.Pushing = o;
                        e.move(dir, gt);
                        get_cell(newp).visit();
                        return 0;
                    }
                    else
                    {
                        e.reverse();
                        return -1;
                    }
                }
                else
                {
                    // Plain step into an empty or enemy-held cell; here only the cell being left
                    // is marked visited.
                    e.move(dir, gt);
                    get_cell(cur).visit();
                    return 0;
                }
            }
            else
            {
                e.reverse();
                return -1;
            }
        }

        /// <summary>
        /// Replaces the cell under the player's Cell with c, so callers must first move player.Cell
        /// to the target square, as read_level does.
        /// </summary>
        public void update_square(Cell c)
        {
            board[player.Cell.X, player.Cell.Y] = c;
        }

        /// <summary>
        /// Toggles the occupant at the player's Cell: it clears an existing occupant and returns
        /// false, or places o and returns true. Calling it on an occupied square removes rather
        /// than adds.
        /// </summary>
        public bool addrem_occupant(Occupant o)
        {
            if (board[player.Cell.X, player.Cell.Y].Contains != null)
            {
                board[player.Cell.X, player.Cell.Y].Contains = null;
                return false;
            }
            else
            {
                board[player.Cell.X, player.Cell.Y].Contains = o;
                return true;
            }
        }

        public bool Paused
        {
            get { return paused; }
            set { paused = value; }
        }

        /// <summary>
        /// Column y moves right and row x moves up from position. With position (510,614) and
        /// cellSize (67,67), cell (2,3) sits at (510+201, 614−134) = (711,480).
        /// </summary>
        public Vector2 get_position(int x, int y)
        {
            return position +
                cellSize * new Vector2(y, -x);
        }

        /// <summary>
        /// No bounds check; positions that may lie off the grid must pass legal_cell first.
        /// </summary>
        public Cell get_cell(IntPair p)
        {
            return board[p.X, p.Y];
        }

        /// <summary>
        /// Lays the grid out inside SafeArea and loads every texture. The cell scale is
        /// (SafeArea.Height − 50) / dim − 1 in integer division: for a height of 720 and dim 10
        /// that is 670/10 − 1 = 66, a 67-pixel step. It needs the enemies and blocks lists from
        /// read_level; pos, shifted by (25, −150), is passed on to player.LoadContent.
        /// </summary>
        public void LoadContent(ContentManager cm, Vector2 pos)
        {
            // Both scales derive from the height so cells stay square; the safe area's width only
            // affects horizontal placement.
            float scaleX = (SafeArea.Height - 50) / BOARDWIDTH - 1;
            
            float scaleY = (SafeArea.Height - 50) / BOARDHEIGHT - 1;

            // Centres the grid horizontally, then shifts it 200 pixels right. With a width of 1280
            // and scale 66 on a 10-wide board, that is 640 − 330 + 200 = 510. The bottom row sits
            // 40 pixels plus one cell scale above SafeArea.Bottom.
            float xposl = SafeArea.Width / 2  - scaleX * BOARDHEIGHT/2f + 200;
            float yposl = SafeArea.Bottom - 40 - scaleY;

            Vector2 xy = new Vector2(xposl, yposl);
            position = xy;

            // The top row lies (dim − 1)·(scale + 1) above the bottom row, so BoardBase is the
            // grid's top-left corner with a further 25-pixel margin on the left and top.
            player.BoardBase = xy - new Vector2(25, scaleY * (BOARDHEIGHT - 1) + BOARDHEIGHT - 1 + 25);
            player.BoardDim = BOARDHEIGHT;

            green_tex = cm.Load<Texture2D>(green_str);
            font = cm.Load<SpriteFont>("coolvetica-medium");
            fontPos = new Vector2(SafeArea.Left + 25, SafeArea.Top + 25);
            poppos = new Vector2(SafeArea.Width / 4, 150);
            popup_tex = cm.Load<Texture2D>(popup_str);
            bigpoppos = new Vector2(25 + 440, 100);
            bigpopup_tex = cm.Load<Texture2D>(bigpopup_str);
            targetAward_tex = cm.Load<Texture2D>(targetAwardAsset);
            beatAward_tex = cm.Load<Texture2D>(beatAwardAsset);
            unbeatenAward_tex = cm.Load<Texture2D>(unbeatenAwardAsset);
            // After these loads, a throwaway instance of each cell and occupant type is given the
            // ContentManager through setSprite before the grid itself loads.
            savingPopup_tex = cm.Load<Texture2D>(savingPopup_str);
            (new WinnerCell()).setSprite(cm);
            (new TransparentCell()).setSprite(cm);
            (new OpaqueCell()).setSprite(cm);
            (new StartCell()).setSprite(cm);
            (new HoleCell()).setSprite(cm);
            (new DeterioratingCell()).setSprite(cm);
            (new IceCell()).setSprite(cm);
            (new LaserCell()).setSprite(cm);
            (new Block()).setSprite(cm);
            (new Player()).setSprite(cm);
            (new Enemy()).setSprite(cm);

            scaleCell = scaleX;

            // cellSize pairs (scaleY+1, scaleX+1), while cells get (scaleX+1, scaleY+1); on a
            // square board the two are equal.
            cellSize = new Vector2(scaleY + 1, scaleX + 1);

            // Each row starts again at xposl, and the next row is placed one step higher. xy is a
            // Vector2 copy, so position keeps the location of [0,0].
            for (int i = 0; i < BOARDWIDTH; i++)
            {
                for (int j = 0; j < BOARDHEIGHT; j++)
                {
                    board[i, j].CellSize = new Vector2(scaleX + 1, scaleY + 1);
                    board[i, j].LoadContent(cm, xy);
                    xy.X += scaleX + 1;
                }
                xy.Y -= scaleY + 1;
                xy.X = xposl;
            }
            // Enemies, blocks and the player are placed through get_position, so they share the
            // grid's coordinates.
            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].CellSize = new Vector2(scaleX + 1, scaleY + 1);
                enemies[i].LoadContent(cm, get_position(enemies[i].Cell.X, enemies[i].Cell.Y));
            }
            for (int i = 0; i < blocks.Count; i++)
            {
                blocks[i].CellSize = new Vector2(scaleX + 1, scaleY + 1);
                blocks[i].LoadContent(cm, get_position(blocks[i].Cell.X, blocks[i].Cell.Y));
            }
            player.CellSize = new Vector2(scaleX + 1, scaleY + 1);
            player.LoadContent(cm, get_position(player.Cell.X, player.Cell.Y), 
                new Vector2(pos.X + 25, pos.Y - 150));
        }

        /// <summary>
        /// Depending on mode, down moves the pause highlight (with a sound), walks the player, or
        /// moves the end-screen highlight. All of it is ignored while an unlock popup or the
        /// instructions show, and the highlight stops at the last entry instead of wrapping.
        /// </summary>
        public void cursorDown(GameTime gt)
        {
            if (characterUnlocked || levelsUnlocked || viewingInstructions)
                return;
            if (paused)
            {
                if (pause_selected < pause_strings.Length - 1)
                {
                    pause_selected++;
                    LevelSelector.MoveSound.Play(0.5f, 0, 0);
                }
            }
            else if (Player.Alive)
                move_player(new CDirDown(), gt);
            else
            {
                if (optionSelected < endgameOptions.Length - 1)
                    optionSelected++;
            }
        }

        /// <summary>
        /// Mirror of cursorDown, stopping at the first entry.
        /// </summary>
        public void cursorUp(GameTime gt)
        {
            if (characterUnlocked || levelsUnlocked || viewingInstructions)
                return;
            if (paused)
            {
                if (pause_selected > 0)
                {
                    pause_selected--;
                    LevelSelector.MoveSound.Play(0.5f, 0, 0);
                }
            }
            else if (Player.Alive)
                move_player(new CDirUp(), gt);
            else
            {
                if (optionSelected > 0)
                    optionSelected--;
            }
        }
        /// <summary>
        /// Left and right only move the player, since every menu here is vertical.
        /// </summary>
        public void cursorLeft(GameTime gt)
        {
            if (characterUnlocked || levelsUnlocked || viewingInstructions)
                return;
            if (!paused && Player.Alive)
                move_player(new CDirLeft(), gt);
        }
        public void cursorRight(GameTime gt)
        {
            if (characterUnlocked || levelsUnlocked || viewingInstructions)
                return;
            if (!paused && Player.Alive)
                move_player(new CDirRight(), gt);
        }

        /// <summary>
        /// Confirms the current choice and returns either the current level, nextLevel, or null,
        /// depending on mode and option. The instructions screen, the unlock popups and the pause
        /// menu are served first. While the player is alive and the game is not paused, it returns
        /// the current level.
        /// </summary>
        public Level enter()
        {
            if (viewingInstructions)
            {
                // The instructions screen closes only when the instruction set's own enter returns
                // true; either way, the current level is returned.
                if (InstructionsSelector.getInstance()
                    .Instructions[level.Instructions].enter())
                {
                    viewingInstructions = false;
                }
                return level;
            }
            else if (characterUnlocked)
            {
                characterUnlocked = false;
                return null;
            }
            else if (levelsUnlocked)
            {
                levelsUnlocked = false;
                return null;
            }
            else
            {
                // Pause menu indices: 0 Resume, 1 Restart, 2 Level Select. Resume also clears
                // paused, so both 0 and 2 return null but leave different pause states behind.
                if (paused)
                {
                    LevelSelector.OKSound.Play(0.5f, 0, 0);
                    switch (pause_selected)
                    {
                        case 0:
                            paused = false;
                            return null;
                        case 1:
                            return level;
                        case 2:
                            return null;
                    }
                }
                if (Player.Alive)
                    return level;
                // Option indices follow each array's order, so index 0 means "Next Level" after a
                // win with a next level but "Replay Level" after a death.
                if (endgameOptions == winner_next_strings)
                {
                    switch (optionSelected)
                    {
                        case 0:
                            return nextLevel;
                        case 1:
                            return level;
                        case 2:
                            return null;
                    }
                    return null;
                }
                if (endgameOptions == winner_nonext_strings)
                {
                    switch (optionSelected)
                    {
                        case 0:
                            return null;
                        case 1:
                            return level;
                    }
                    return null;
                }
                if (endgameOptions == loser_next_strings)
                {
                    switch (optionSelected)
                    {
                        case 0:
                            return level;
                        case 1:
                            return nextLevel;
                        case 2:
                            return null;
                    }
                    return null;
                }
                // The remaining case is loser_nonext_strings: 0 returns the level to replay, and 1
                // returns null for Level Select.
                switch (optionSelected)
                {
                    case 0:
                        return level;
                    case 1:
                        return null;
                }
                return null;
            }

        }
        /// <summary>
        /// Toggles pause, but does nothing once the player is dead, so the end screen cannot be
        /// paused.
        /// </summary>
        public void start()
        {
            if (!Player.Alive)
                return;
            paused = !paused;
        }

        /// <summary>
        /// Leaves the instructions screen unconditionally, first calling escape on the open
        /// instruction set when one is showing.
        /// </summary>
        public void endInstr()
        {
            if (viewingInstructions)
                InstructionsSelector.getInstance()
                    .Instructions[level.Instructions].escape();
            viewingInstructions = false;
        }

        /// <summary>
        /// Backs out of the topmost overlay and returns true if one took the key; false means
        /// nothing was open. The instructions stay open here and only receive back().
        /// </summary>
        public bool escape()
        {
            if (viewingInstructions)
            {
                InstructionsSelector.getInstance()
                    .Instructions[level.Instructions].back();
                return true;
            }
            else if (characterUnlocked)
            {
                characterUnlocked = false;
                return true;
            }
            else if (levelsUnlocked)
            {
                levelsUnlocked = false;
                return true;
            }
            else if (paused)
            {
                paused = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// These factories build a cell or occupant positioned at the player's current Cell without
        /// placing it; callers pass the result to update_square or addrem_occupant.
        /// </summary>
        public Cell new_transparent_cell()
        {
            return new TransparentCell(get_position(
                player.Cell.X,
                player.Cell.Y));
        }

        /// <summary>
        /// Keeps a single start square: the previous one, if inside the grid, reverts to
        /// transparent before StartPos moves to the player's Cell.
        /// </summary>
        public Cell new_start_cell()
        {
            if (startpos != null &&
                startpos.X < BOARDWIDTH &&
                startpos.Y < BOARDWIDTH)
            {
                board[startpos.X, startpos.Y] = new TransparentCell(
                    get_position(
                        startpos.X,
                        startpos.Y));
            }
            StartPos = player.Cell;
            return new StartCell(get_position(
                player.Cell.X,
                player.Cell.Y));
        }

        public Cell new_opaque_cell()
        {
            return new OpaqueCell(get_position(
                player.Cell.X,
                player.Cell.Y));
        }

        public Cell new_winner_cell()
        {
            return new WinnerCell(get_position(
                player.Cell.X,
                player.Cell.Y));
        }

        public Cell new_hole_cell()
        {
            return new HoleCell(get_position(
                player.Cell.X,
                player.Cell.Y));
        }

        public Cell new_deteriorating_cell()
        {
            return new DeterioratingCell(get_position(
                player.Cell.X,
                player.Cell.Y));
        }

        /// <summary>
        /// Null directions build the ice cell that level files mark with 'a'.
        /// </summary>
        public Cell new_ice_cell(CDirection dir1, CDirection dir2)
        {
            return new IceCell(get_position(
                player.Cell.X,
                player.Cell.Y), dir1, dir2);
        }

        public Cell new_laser_cell(CDirection dir)
        {
            return new LaserCell(get_position(
                player.Cell.X,
                player.Cell.Y), dir);
        }

        /// <summary>
        /// Blocks and enemies receive player.Cell.Copy() rather than the player's own IntPair,
        /// which read_level keeps changing as its cursor.
        /// </summary>
        public Occupant new_block()
        {
            return new Block(get_position(
                player.Cell.X,
                player.Cell.Y), player.Cell.Copy());
        }

        public Occupant new_enemy()
        {
            return new Enemy(get_position(
                player.Cell.X,
                player.Cell.Y), player.Cell.Copy());
        }

        /// <summary>
        /// Resizes to w by w, keeping the cells in the overlap and filling new rows and columns
        /// with transparent cells; for example, 5 to 7 keeps [0..4, 0..4]. StartPos is cleared if
        /// it falls outside, the player cursor returns to (0,0), occupant lists are left as they
        /// are, and w below 1 is ignored.
        /// </summary>
        public void scale_board(int w)
        {
            if (w < 1)
                return;
            player.Cell = new IntPair(0, 0);
            Cell[,] newboard = new Cell[w, w];
            int smaller = w > BOARDWIDTH ? BOARDWIDTH : w;
            for (int i = 0; i < w; i++)
            {
                for (int j = 0; j < w; j++)
                {
                    if (i >= BOARDWIDTH || j >= BOARDWIDTH)
                        newboard[i, j] = new TransparentCell();
                    else
                        newboard[i, j] = board[i, j];
                }
            }
            if (startpos != null &&
                (startpos.X >= w || startpos.Y >= w))
            {
                startpos = null;
            }
            board = newboard;
            BOARDWIDTH = w;
            BOARDHEIGHT = w;
        }

        /// <summary>
        /// Row in X, column in Y; scale_board may set it to null.
        /// </summary>
        public IntPair StartPos
        {
            get { return startpos; }
            set { startpos = value; }
        }

        public int Width
        {
            get { return this.BOARDWIDTH; }
        }

        public static Board CurBoard
        {
            get { return Board.curBoard; }
            set { Board.curBoard = value; }
        }

        public Occupant Player
        {
            get { return player; }
        }

        /// <summary>
        /// Writes Content/Levels/level{leveli}.txt under the title folder: the size, the start
        /// column, the start row, dim rows of cell letters, dim rows of occupant letters ('N' for
        /// none), then one path line per enemy and one direction line per laser. StartPos must be
        /// set.
        /// </summary>
        public void write_level(int leveli)
        {
            String levelname = String.Format("Levels/level{0}.txt", leveli);
            levelname = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelname);
            StreamWriter wr = System.IO.File.CreateText(levelname);
            char[] row = new char[BOARDWIDTH];
            // These local lists are rebuilt from the grid scan, so the enemy and laser lines come
            // out in row-major order, as read_level expects.
            List<Enemy> enemies = new List<Enemy>();
            List<LaserCell> lasers = new List<LaserCell>();
            wr.WriteLine(Convert.ToString(BOARDWIDTH));
            wr.WriteLine(StartPos.Y);
            wr.WriteLine(StartPos.X);
            for (int i = 0; i < BOARDWIDTH; i++)
            {
                for (int j = 0; j < BOARDWIDTH; j++)
                {
                    row[j] = board[i, j].char_rep();
                    // Lasers are recognised by their letters, so any cell reporting one of these
                    // letters must be a LaserCell or the cast fails.
                    if (row[j] == 't' || row[j] == 'y' || 
                        row[j] == 'u' || row[j] == 'i')
                        lasers.Add((LaserCell) board[i, j]);
                }
                wr.WriteLine(new string(row));
            }
            for (int i = 0; i < BOARDWIDTH; i++)
            {
                for (int j = 0; j < BOARDWIDTH; j++)
                {
                    Occupant o = board[i, j].Contains;
                    if (o == null)
                        row[j] = 'N';
                    else
                        row[j] = o.char_rep();
                    if (row[j] == 'n')
                    {
                        enemies.Add((Enemy) board[i, j].Contains);
                    }
                }
                wr.WriteLine(new string(row));
            }
            for (int i = 0; i < enemies.Count; i++)
            {
                wr.WriteLine(enemies[i].pathToString());
            }
            for (int i = 0; i < lasers.Count; i++)
            {
                wr.WriteLine(lasers[i].dirsToString());
            }
            wr.Close();
        }

        /// <summary>
        /// Builds a Board from Content/Levels/{Filename}.txt, falling back to Levels/level.txt if
        /// that file is missing. When mv is given, it becomes the player. The cell grid and
        /// occupant grid are filled by moving player.Cell over every square, then enemy paths and
        /// laser directions are read, the player is set on the start square, and the instructions
        /// screen is flagged if needed.
        /// </summary>
        public static Board read_level(Level level, Occupant mv)
        {
            String levelname = String.Format("Levels/{0}.txt",
                level.Filename);
            levelname = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelname);
            List<Occupant> enemies = new List<Occupant>();
            List<Occupant> blocks = new List<Occupant>();
            List<LaserCell> lasers = new List<LaserCell>();
            if (!System.IO.File.Exists(levelname))
            {
                levelname = "Levels/level.txt";
                levelname = Path.Combine(StorageContainer.TitleLocation, "Content/" + levelname);
            }
            StreamReader r = new StreamReader(levelname);
            string line = r.ReadLine();
            int dim = Convert.ToInt32(line);
            int startx = Convert.ToInt32(r.ReadLine());
            int starty = Convert.ToInt32(r.ReadLine());
            // The constructor fills the grid with transparent cells, so any letter not matched
            // below leaves a transparent cell.
            Board b = mv == null ? new Board(dim) : new Board(dim, mv);
            Board.curBoard = b;
            // From here player.Cell is the write cursor: Y is the column, bumped per character,
            // and X is the row, bumped per line.
            b.player.Cell = IntPair.Zero();
            for (int i = 0; i < dim; i++)
            {
                line = r.ReadLine();
                char[] row = line.ToCharArray();
                for (int j = 0; j < row.Length; j++)
                {
                    char c = row[j];
                    if (c == 'z')
                    {
                        b.update_square(b.new_transparent_cell());
                    }
                    else if (c == 'x')
                    {
                        b.update_square(b.new_opaque_cell());
                    }
                    else if (c == 'c')
                    {
                        b.update_square(b.new_winner_cell());
                    }
                    else if (c == 'v')
                    {
                        b.update_square(b.new_hole_cell());
                    }
                    else if (c == 'm')
                    {
                        b.update_square(b.new_deteriorating_cell());
                    }
                    else if (c == 'a')
                    {
                        b.update_square(b.new_ice_cell(null, null));
                    }
                    else if (c == 'e')
                    {
                        // Letters e, q, w and r give ice cells with fixed direction pairs; t, y, u
                        // and i give lasers facing left, right, up and down, which are also
                        // recorded for the direction lines.
                        b.update_square(b.new_ice_cell(new CDirUp(), new CDirLeft()));
                    }
                    else if (c == 'q')
                    {
                        b.update_square(b.new_ice_cell(new CDirLeft(), new CDirDown()));
                    }
                    else if (c == 'w')
                    {
                        b.update_square(b.new_ice_cell(new CDirRight(), new CDirUp()));
                    }
                    else if (c == 'r')
                    {
                        b.update_square(b.new_ice_cell(new CDirDown(), new CDirRight()));
                    }
                    else if (c == 't')
                    {
                        Cell newl = b.new_laser_cell(new CDirLeft());
                        lasers.Add((LaserCell)newl);
                        b.update_square(newl);
                    }
                    else if (c == 'y')
                    {
                        Cell newr = b.new_laser_cell(new CDirRight());
                        lasers.Add((LaserCell)newr);
                        b.update_square(newr);
                    }
                    else if (c == 'u')
                    {
                        Cell newu = b.new_laser_cell(new CDirUp());
                        lasers.Add((LaserCell)newu);
                        b.update_square(newu);
                    }
                    else if (c == 'i')
                    {
                        Cell newd = b.new_laser_cell(new CDirDown());
                        lasers.Add((LaserCell)newd);
                        b.update_square(newd);
                    }
                    else if (c == 'f')
                    {
                        b.update_square(b.new_start_cell());
                    }
                    b.player.Cell.Y++;
                }
                b.player.reset();
                b.player.Cell.X++;
                b.player.Cell.Y = 0;
            }

            b.player.Cell = IntPair.Zero();
            for (int i = 0; i < dim; i++)
            {
                line = r.ReadLine();
                char[] row = line.ToCharArray();
                for (int j = 0; j < row.Length; j++)
                {
                    char c = row[j];
                    // Only 'b' and 'n' create occupants; any other letter, including 'N', leaves
                    // the square empty. Enemies are collected in row-major order, matching the
                    // order of path lines.
                    if (c == 'b')
                    {
                        Occupant newb = b.new_block();
                        b.addrem_occupant(newb);
                        blocks.Add(newb);
                    }
                    if (c == 'n')
                    {
                        Occupant newe = b.new_enemy();
                        b.addrem_occupant(newe);
                        enemies.Add(newe);
                    }
                    b.player.Cell.Y++;
                }
                b.player.Cell.X++;
                b.player.Cell.Y = 0;
            }
            // The lines after the grids are read in a fixed order: first one path per enemy, then
            // one direction set per laser. At end of file ReadLine returns null, which is what
            // these loaders then receive.
            for (int i = 0; i < enemies.Count; i++)
            {
                ((Enemy) enemies[i]).loadPath(r.ReadLine());
            }
            for (int i = 0; i < lasers.Count; i++)
                lasers[i].loadDirections(r.ReadLine());
            r.Close();

            // The file's second line is the column and its third the row, so they are swapped into
            // IntPair(row, column); lines "2" then "5" put the start at row 5, column 2.
            b.StartPos = new IntPair(starty, startx);
            b.player.Cell.X = starty;
            b.player.Cell.Y = startx;

            b.level = level;
            b.enemies = enemies;
            b.blocks = blocks;
            b.lasers = lasers;
            // Only a Player gets the textures of the character chosen in PlayerSelector.
            if (b.player is Player)
                ((Player)b.player).Moved_spr = PlayerSelector.getInstance().getChosenPlayer().Textures;
            // Instructions open automatically only when the level has an instructions index, its
            // group's Beaten() returns 0, and that instruction set has not been viewed.
            if (level.Instructions >= 0 && level.Group != null &&
                level.Group.Beaten() == 0 &&
                !InstructionsSelector.getInstance().Instructions[level.Instructions].Viewed)
            {
                b.viewingInstructions = true;
            }
            return b;
        }

        /// <summary>
        /// True when any occupant in list is within 0.8 of a cell width of pos; with 67-pixel cells
        /// that means under 53.6 pixels. It compares each occupant's position vector rather than
        /// its Cell, so contact registers mid-slide, and immob true always yields false.
        /// </summary>
        public bool containsThing(List<Occupant> list, Vector2 pos, bool immob)
        {
            for (int i = 0; i < list.Count; i++)
            {
                float d = Vector2.Distance(list[i].position, pos);
                if (!immob && d < 0.8f * cellSize.X) return true;
            }
            return false;
        }

        /// <summary>
        /// True when pos is within 0.3 of a cell width (20.1 pixels for 67-pixel cells) of any cell
        /// in a firing laser's beam. Lasers that are not firing, or whose beam has not been traced,
        /// are skipped.
        /// </summary>
        public bool containsLaser(Vector2 pos)
        {
            for (int i = 0; i < lasers.Count; i++)
            {
                List<Cell> cells = lasers[i].CellsOccupied;
                if (cells == null || !lasers[i].Firing) continue;
                for (int j = 0; j < cells.Count; j++)
                {
                    float d = Vector2.Distance(cells[j].Position, pos);
                    if (d < 0.3f * cellSize.X) return true;
                }
            }
            return false;
        }

        public bool containsEnemy(Vector2 pos, bool immob)
        {
            return containsThing(enemies, pos, immob);
        }

        public bool containsBlock(Vector2 pos, bool immob)
        {
            return containsThing(blocks, pos, immob);
        }

        /// <summary>
        /// Per frame: while instructions show, only they update; while paused, nothing does; a
        /// Super player alone is updated, with no collisions. For a live, normal player, death is
        /// checked and then the win, after which enemies, blocks, laser beams, cells and the player
        /// are updated under the mutex. A death or win found this frame still lets the rest of the
        /// frame run.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (viewingInstructions)
            {
                InstructionsSelector.getInstance().Instructions[level.Instructions].Update(gameTime);
            }
            else
            {
                if (paused) return;
                if (player.Super)
                {
                    player.Update(gameTime);
                }
                else
                {
                    if (!player.Alive)
                        return;
                    // Death is checked before the win, so touching an enemy, block or beam on the
                    // goal square still counts as a death.
                    if (get_cell(player.Cell).kills_player() ||
                        containsEnemy(player.position, player.Immobilized) ||
                        containsBlock(player.position, player.Immobilized) ||
                        containsLaser(player.position))
                    {
                        player.Kill(get_cell(player.Cell).kills_player());
                        // If the level being played is the one selected on the main screen, the
                        // next level is MainScreen's nextLevel; otherwise the selected level is
                        // offered as next.
                        Level selected = MainScreen.getInstance().selectedLevel();
                        if (selected == level)
                            nextLevel = MainScreen.getInstance().nextLevel();
                        else nextLevel = selected;
                        endgameOptions = (nextLevel == null ?
                            loser_nonext_strings : loser_next_strings);
                        optionSelected = 0;
                    }
                    else if (get_cell(player.Cell).is_winner())
                    {
                        player.Won();
                        // oldHighScore is captured before updateHighScore overwrites the record,
                        // so drawEndScreen can tell whether this run set a new best.
                        oldHighScore = level.Beaten ? level.HighScore : 0;
                        level.updateHighScore(player.Moves);
                        // wereLevelsUnlocked and wasCharacterUnlocked are each called once before
                        // updateLocked and once after; only the second results are kept.
                        LevelSelector.getInstance().wereLevelsUnlocked();
                        PlayerSelector.getInstance().wasCharacterUnlocked();
                        LevelSelector.updateLocked();
                        levelsUnlocked = LevelSelector.getInstance().wereLevelsUnlocked();
                        characterUnlocked = PlayerSelector.getInstance().wasCharacterUnlocked();
                        Level selected = MainScreen.getInstance().selectedLevel();
                        // saving is set only around the saveData call, so Draw shows the saving
                        // popup only if it runs during that call.
                        saving = true;
                        MainScreen.saveData(ThisWayThatWay.storageDevice);
                        saving = false;
                        if (selected == level)
                            nextLevel = MainScreen.getInstance().nextLevel();
                        else nextLevel = selected;
                        endgameOptions = (nextLevel == null ?
                            winner_nonext_strings : winner_next_strings);
                        optionSelected = 0;
                    }

                    movingEnemies.WaitOne();
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        // A null direction means the enemy does not step this frame and only gets
                        // Update; otherwise move_occ makes the move.
                        CDirection tomove = enemies[i].next_move(gameTime);
                        if (tomove != null)
                        {
                            move_occ(enemies[i], tomove, gameTime);
                        }
                        else enemies[i].Update(gameTime);
                    }

                    for (int i = 0; i < blocks.Count; i++)
                    {
                        Occupant curBlock = blocks[i];
                        // If the block's cell rejects its effect, the block's move is cancelled
                        // with cancelMove and the cell's effect is applied once more.
                        if (!get_cell(curBlock.Cell).affect_occupant(curBlock, 
                            gameTime))
                        {
                            blocks[i].cancelMove();
                            get_cell(curBlock.Cell).affect_occupant
                                (curBlock, gameTime);
                        }
                        curBlock.Update(gameTime);
                    }

                    // Beams are retraced each frame. From each laser cell, for each direction, the
                    // beam extends cell by cell until it leaves the grid, meets a cell holding a
                    // block, or reaches a cell that cannot be entered along that direction. For
                    // example, a laser at (2,0) stepping by (0,1) on an empty row of 5 covers
                    // (2,1) to (2,4).
                    for (int i = 0; i < BOARDWIDTH; i++)
                    {
                        for (int j = 0; j < BOARDWIDTH; j++)
                        {
                            if (board[i, j].GetType() == typeof(LaserCell))
                            {
                                List<Cell> laserdest = new List<Cell>();
                                List<CDirection> dirs =
                                    ((LaserCell)board[i, j]).getDirections();
                                for (int k = 0; k < dirs.Count; k++)
                                {
                                    IntPair laserp =
                                        new IntPair(i, j) + dirs[k].Movement;
                                    while (legal_cell(laserp) &&
                                        !containsBlock(get_cell(laserp).Position, false) &&
                                        get_cell(laserp).can_enter(dirs[k]))
                                    {
                                        laserdest.Add(get_cell(laserp));
                                        laserp += dirs[k].Movement;
                                    }
                                }
                                ((LaserCell)board[i, j]).CellsOccupied = laserdest;
                            }
                            board[i, j].Update(gameTime);
                        }
                    }
                    // The player is updated last, after enemies and blocks, and its cell's effect
                    // uses the same cancel-and-reapply rule as for blocks.
                    player.Update(gameTime);
                    if (!get_cell(player.Cell).affect_occupant(player, 
                        gameTime))
                    {
                        player.cancelMove();
                        get_cell(player.Cell).affect_occupant
                            (player, gameTime);
                    }
                    movingEnemies.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Draws t unscaled and untinted, with its top-left at pos, at layer depth 1.
        /// </summary>
        public void drawit(SpriteBatch sb, Texture2D t, Vector2 pos)
        {
            sb.Draw(t, pos, null, Color.White, 0, 
                new Vector2(0, 0), 1.0f, SpriteEffects.None, 1f);
        }

        /// <summary>
        /// The green backing is drawn first, scaled so its width covers the grid plus 50 pixels;
        /// for 10 cells of 67 pixels that is 720 pixels divided by the texture width. Laser cells
        /// are skipped here because Draw paints them after the occupants.
        /// </summary>
        public void drawBoard(SpriteBatch sb)
        {
            sb.Draw(green_tex, player.BoardBase, null, Color.White, 0, 
                new Vector2(0, 0), (BOARDWIDTH * (scaleCell+1) + 50) / green_tex.Width, SpriteEffects.None, 1f);
            for (int i = 0; i < BOARDWIDTH; i++)
            {
                for (int j = 0; j < BOARDHEIGHT; j++)
                {
                    if (board[i, j].GetType() != typeof(LaserCell))
                        board[i, j].Draw(sb, scaleCell);
                }
            }
        }

        /// <summary>
        /// Paints in layers: grid, then player, enemies, blocks and lasers under the mutex, then
        /// the HUD, the end or unlock popup, the pause menu and the saving popup, each covering
        /// what came before. Outside preview, the instructions screen replaces all of this.
        /// </summary>
        public void Draw(SpriteBatch sb)
        {
            if (viewingInstructions && !preview)
            {
                InstructionsSelector.getInstance().Instructions[level.Instructions].Draw(sb);
            }
            else
            {

                drawBoard(sb);

                movingEnemies.WaitOne();
                if (!preview)
                    player.Draw(sb, scaleCell);
                for (int i = 0; i < enemies.Count; i++)
                    enemies[i].Draw(sb, scaleCell);

                for (int i = 0; i < blocks.Count; i++)
                    blocks[i].Draw(sb, scaleCell);

                for (int i = 0; i < lasers.Count; i++)
                    lasers[i].Draw(sb, scaleCell);

                movingEnemies.ReleaseMutex();

                string lvlname;
                if (!preview && !player.Super)
                {
                    sb.DrawString(this.font, "Group " + level.Group.Name,
                        fontPos - new Vector2(0, 25), Color.Black);
                    sb.DrawString(this.font, level.Name, fontPos + new Vector2(10, 25),
                        Color.Black);
                    // Labels and values are two text blocks 275 pixels apart, kept on the same
                    // lines by the same leading blank lines. Until the level is beaten, the best
                    // and target values show as dashes.
                    lvlname = "\n\n    This Try:\nYour Best:\n      Target:";
                    sb.DrawString(this.font, lvlname, fontPos, Color.Black);
                    if (!level.Beaten)
                        lvlname = String.Format("\n\n{0}\n--\n--",
                            player.Moves);
                    else
                        lvlname = String.Format("\n\n{0}\n{1}\n{2}",
                            player.Moves, level.HighScore, level.Target);
                    sb.DrawString(this.font, lvlname, fontPos + new Vector2(275, 0),
                        Color.Black);

                    // The A and B button hints, labelled Restart and Levels, appear only while the
                    // player is alive.
                    if (Player.Alive)
                    {
                        sb.Draw(ThisWayThatWay.AButtonTexture, fontPos + new Vector2(10, 425), null,
                            Color.White, 0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 1f);
                        sb.Draw(ThisWayThatWay.BButtonTexture, 
                            fontPos + new Vector2(10, 425 + ThisWayThatWay.AButtonTexture.Height), null,
                            Color.White, 0f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 1f);

                        lvlname = " Restart";
                        sb.DrawString(this.font, lvlname, fontPos + new Vector2(ThisWayThatWay.AButtonTexture.Width * .5f + 10, 390),
                            Color.Black);
                        lvlname = " Levels";
                        sb.DrawString(this.font, lvlname, fontPos + new Vector2(ThisWayThatWay.AButtonTexture.Width * .5f + 10, 390 + ThisWayThatWay.AButtonTexture.Height),
                            Color.Black);
                    }
                }
                Vector2 middle;
                // An unlock popup replaces the end screen; enter or escape clears it, and the end
                // screen shows once neither flag is set.
                if (!Player.Alive && endgameOptions != null)
                {
                    if (characterUnlocked)
                    {
                        middle = new Vector2(poppos.X + popup_tex.Width / 2 - 5,
                            poppos.Y + popup_tex.Height / 2 - 50);
                        drawit(sb, popup_tex, poppos);
                        sb.DrawString(MainScreen.font, "Character Unlocked!",
                            centerPos(MainScreen.font, "Character Unlocked", middle),
                            Color.Black);
                    }
                    else if (levelsUnlocked)
                    {
                        middle = new Vector2(poppos.X + popup_tex.Width / 2 - 5,
                            poppos.Y + popup_tex.Height / 2 - 50);
                        drawit(sb, popup_tex, poppos);
                        sb.DrawString(MainScreen.font, "Levels Unlocked!",
                            centerPos(MainScreen.font, "Levels Unlocked", middle),
                            Color.Black);
                    }
                    else drawEndScreen(sb);
                }
                if (paused)
                {
                    // The title is centred 50 pixels below the popup's top. Options follow at
                    // +160, +220 and +280, and the selected one is blue.
                    middle = new Vector2(poppos.X + popup_tex.Width / 2,
                        poppos.Y + 50);
                    drawit(sb, popup_tex, poppos);
                    sb.DrawString(MainScreen.font, "Paused",
                        centerPos(MainScreen.font, "Paused", middle),
                        Color.Black);
                    middle.Y += 50;
                    for (int i = 0; i < pause_strings.Length; i++)
                    {
                        middle.Y += 60;
                        Color c = (i == pause_selected ?
                            Color.Blue : Color.Black);
                        sb.DrawString(this.font, pause_strings[i],
                            centerPos(this.font, pause_strings[i], middle),
                            c);
                    }
                }
                if (saving)
                    drawit(sb, savingPopup_tex, poppos);
            }


        }

        /// <summary>
        /// Picks a headline and star texture from the result, then lists endgameOptions below them.
        /// Reaching the target beats a new best, which beats a first clear (oldHighScore 0);
        /// anything else is a plain finish. With target 12, an old best of 20 and 15 moves, the
        /// screen shows "Good Job!" with the silver star.
        /// </summary>
        public void drawEndScreen(SpriteBatch spriteBatch)
        {
            string endnote;
            string subnote = "";
            Texture2D stars;
            Vector2 middle = new Vector2(bigpoppos.X + bigpopup_tex.Width / 2,
                bigpoppos.Y + 20);
            if (this.Player.isWinner())
            {
                if (player.Moves <= level.Target)
                {
                    endnote = "Fantastic!";
                    subnote = "You've mastered this level.";
                    stars = targetAward_tex;
                }
                else if (oldHighScore > player.Moves)
                {
                    endnote = "Good Job!";
                    subnote = "You got a new best.";
                    stars = beatAward_tex;
                }
                else if (oldHighScore == 0)
                {
                    endnote = "Congratulations!";
                    subnote = "Now go for the target score.";
                    stars = beatAward_tex;
                }
                else
                {
                    endnote = "Level Finished!";
                    stars = beatAward_tex;
                }
            }
            else
            {
                endnote = "Oh no! You died!";
                stars = unbeatenAward_tex;
            }

            // With a subnote, the title sits 20 pixels below the popup's top, the subnote 95 and
            // the stars 170. Without one, the title sits 45 below and the stars 120.
            if (subnote == "")
                middle.Y += 25;

            spriteBatch.Draw(bigpopup_tex, bigpoppos, new Color(255, 255, 255, 220));
            spriteBatch.DrawString(MainScreen.font, endnote,
                centerPos(MainScreen.font, endnote, middle),
                Color.Black);

            if (subnote != "")
                middle.Y += 75;

            spriteBatch.DrawString(LevelSelector.fontS, subnote,
                centerPos(LevelSelector.fontS, subnote, middle),
                Color.Black);

            spriteBatch.Draw(stars, new Vector2(middle.X - stars.Width / 2,
                middle.Y + 75), Color.White);


            // Options are spaced 200 / count apart in integer division: 66 pixels for three
            // options, 100 for two, with the first one step below middle.Y + 125.
            middle.Y += 125;
            for (int i = 0; i < endgameOptions.Length; i++)
            {
                middle.Y += 200/endgameOptions.Length;
                spriteBatch.DrawString(this.font, endgameOptions[i],
                    centerPos(this.font, endgameOptions[i], middle),
                    (optionSelected == i ? Color.Blue : Color.Black));
            }
        }

        /// <summary>
        /// Returns the top-left that centres str on pos; text measuring 100 by 40 centred on
        /// (400,300) starts at (350,280).
        /// </summary>
        public static Vector2 centerPos(SpriteFont f, String str, Vector2 pos)
        {
            Vector2 measure = f.MeasureString(str);
            return pos - measure / 2;
        }

        /// <summary>
        /// Draws only the backing and cells, at the place LoadContent set.
        /// </summary>
        public void drawPreview(SpriteBatch spriteBatch, Vector2 position)
        {
            drawBoard(spriteBatch);
        }
    }
}
