/*
 * Runs one match of the tank game as a GameStateManagement screen: LoadContent loads the mode's
 * textures, fonts and pause buttons, then InitializeLevel reads a level XML picked by mode and
 * builds the Level, a Human player and an AI opponent set as each other's enemy. Each Update
 * advances them unless paused, checks for defeat or a cleared wave, and in survival mode raises
 * the wave instead of ending; Draw layers the field, weather, HUD and overlays. Pause, tutorial
 * and end-of-match flow share the fields paused, tutorial, tutorialStep, confirmation,
 * inputTimeout and gameOver. A finished match fades out for two seconds, then a stats screen
 * replaces this screen.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

using Tanks_Classic.Animaciones;
using Tanks_Classic.Particles;
using Tanks_Classic.Utils;

using Tanks_Classic;
using GestureType = Microsoft.Xna.Framework.Input.Touch.GestureType;

namespace Tanks_Classic
{
    /// <summary>
    /// One instance plays one level from start to end and is replaced by another screen when it
    /// exits. The same instance handles restarts: InitializeLevel rebuilds the level, player and AI
    /// in place, while textures, fonts and buttons loaded in LoadAssets are kept.
    /// </summary>
    class GameplayScreen : GameScreen
    {


        #region Constants

        /// <summary>
        /// Value in milliseconds that RiseSurvivalLevel copies into SurvivalLevelTimeout each time
        /// a survival wave is raised.
        /// </summary>
        private const int SurvivalLevelTimeoutDef = 15000;
        /// <summary>
        /// Shared length, in milliseconds, of two timed effects: the fade to the background colour
        /// after the match ends (FadeTimeout) and the survival "Level N" banner (LevelTextTimeout).
        /// With FadeTimeout at 500, Draw computes a fade opacity of 1 - 500/2000 = 0.75.
        /// </summary>
        private const int TextFadeTimeout = 2000;
        #endregion

        #region Textures
        /// <summary>
        /// Bottom HUD panel; it is also drawn tinted black over the playfield to act as a dimming
        /// rectangle behind the start prompt, tutorial messages and pause menu.
        /// </summary>
        private Texture2D backgroundTexture;
        private Texture2D enemiesIconTexture;
        /// <summary>
        /// Loaded in LoadAssets alongside the other HUD textures; none of the draw methods here
        /// draws it.
        /// </summary>
        private Texture2D powerupTexture;
        private Texture2D fireButtonTexture;
        private Texture2D hitTexture;
        private Texture2D join2BannerTexture;
        private Texture2D arrowTexture;
        /// <summary>
        /// Item sprite sheet for the current mode; it is handed to the AI in InitializeLevel and
        /// drawn whole on tutorial step 25, so it must be loaded before InitializeLevel runs.
        /// </summary>
        private Texture2D itemTexture;
        private Texture2D medalTexture;
        private Texture2D tapGestureTexture;
        private Texture2D flickGestureTexture;
        private Texture2D transparentTexture;
        /// <summary>
        /// Virtual d-pad sprite sheet holding five 135x135 frames side by side, one for each pad
        /// state; DrawHud picks the frame by source rectangle.
        /// </summary>
        private Texture2D dPadTexture;

        /// <summary>
        /// Four random emission points used only by the fire effect. InitializeLevel fills them
        /// when the effect is 4, and Draw moves the particle emitter to the next one on every drawn
        /// frame, so the flames flicker across the map.
        /// </summary>
        private Vector2[] FireEmissionPositions;
        #endregion

        #region Buttons
        /// <summary>
        /// The four main pause-menu buttons and the Yes/No pair are told apart by the number passed
        /// to their constructor, read back as LevelNumber: 0 continue, 1 restart, 2 back, 3 how to
        /// play, 4 yes, 5 no.
        /// </summary>
        private Button buttonContinue;
        private Button buttonRestart;
        private Button buttonBack;
        private Button buttonYes;
        private Button buttonNo;
        /// <summary>
        /// Button that received FingerDown during the current touch; while it is set, a new touch
        /// presses no other button, and the release check in HandleInputPauseMenu acts on it.
        /// </summary>
        private Button pressedButton;
        private Button buttonHowto;
        #endregion

        #region Input
        /// <summary>
        /// Kept across frames because a release frame has no touch points; the release check in
        /// HandleInputPauseMenu tests the button against the last position seen while the finger
        /// was down.
        /// </summary>
        private Vector2 lastTouchPosition;
        #endregion

        #region Variables

        //Extra features for secret keycodes
        Microsoft.Xna.Framework.Color textColor;
        /// <summary>
        /// Code given to the constructor. InitializeLevel compares it with a few fixed values to
        /// force a weather effect or to set the same gameplay flags on both the player and the AI,
        /// and it is compared again on every restart.
        /// </summary>
        int cheat = 0;

        /// <summary>
        /// hudFont is used for all HUD and menu text; hudFont15 is used only for the survival wave
        /// banner.
        /// </summary>
        SpriteFont hudFont;
        SpriteFont hudFont15;
        Human player;
        AI computer;
        /// <summary>
        /// Set once when the match is decided; the checks in Update test it first, so defeat or
        /// victory bookkeeping and the saving of config run only once per match.
        /// </summary>
        bool gameOver;
        /// <summary>
        /// Only decides which value is written to Config.Stats.Victory just before the stats screen
        /// is pushed.
        /// </summary>
        bool victory;
        /// <summary>
        /// True only while atmosphericParticles has been built and started for snow, rain or fire;
        /// Update and Draw skip the particle system otherwise.
        /// </summary>
        bool atmosphereActivated;
        /// <summary>
        /// Meaning depends on the effect: for rain it is a millisecond counter toward the next
        /// lightning frame, for fire it is an index 0 to 3 into FireEmissionPositions.
        /// </summary>
        int atmosphereState;

        /* Tutorial */
        Animacion animacionArrow;
        /// <summary>
        /// Tap and flick hand animations shown on tutorial steps that ask for a gesture; they are
        /// started once in LoadAssets and keep looping.
        /// </summary>
        Animacion animacionTap;
        Animacion animacionFlick;
        /// <summary>
        /// Shared generator for the fire emission points and the random restart value of the rain
        /// flash counter.
        /// </summary>
        Random random;

        /* Levels */
        Level level;
        /// <summary>
        /// Selects the level XML file and serves as the index for the medal arrays and the unlock
        /// counters written on victory.
        /// </summary>
        int levelNumber;

        /*Particles*/
        Tanks_Classic.Particles.ParticleSystem atmosphericParticles;
        /* Tutorial */
        bool tutorial = false;
        /// <summary>
        /// Position in the tutorial script. TutorialHandleInput advances it on gestures,
        /// TutorialUpdate advances it when the player completes a task, and DrawTutorialHUD draws
        /// the message for the current value; steps with no case draw nothing extra.
        /// </summary>
        int tutorialStep = 0;

        /*Pause*/
        bool paused;
        /// <summary>
        /// True while the Yes/No question is shown. lastButtonPressed holds 1 for restart or 2 for
        /// back, so both the question text and the action taken on Yes depend on it.
        /// </summary>
        bool confirmation;
        int lastButtonPressed;

        /*External Values*/
        int inputTimeout = 0;
        /// <summary>
        /// Texture stretched over the whole 480x800 screen for the weather tints, lightning flash
        /// and end-of-match fade.
        /// </summary>
        Texture2D squareTexture;
        /// <summary>
        /// Visual and rule set of this match; it picks textures, colours, level file, medal type
        /// and which level features stay active.
        /// </summary>
        private GameMode mode;
        #endregion

        #region Game Data

        TimeSpan GameplayTime;
        /// <summary>
        /// Counts down from TextFadeTimeout once gameOver is set; Draw turns the remaining time
        /// into the fade opacity, and Update leaves the screen when it drops below zero.
        /// </summary>
        int FadeTimeout;
        int SurvivalLevelTimeout;
        /// <summary>
        /// It is counted down inside DrawHud rather than in Update, so the banner time only passes
        /// on frames that are drawn.
        /// </summary>
        int LevelTextTimeout; // this timeout will force the game to show the text with 'LEVEL XX' for a while (only visible on Survival mode)

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores settings and picks the text colour; no content is loaded and no level is
        /// built until LoadContent calls LoadAssets.
        /// </summary>
        public GameplayScreen(int level, int code, GameMode Mode)
        {
            // Config.Mode 4 is treated as survival mode throughout this class; survival levels are
            // not recorded as the last level played.
            if (Config.Mode != 4)
            {
                Config.UltimoNivelJugado = level;
            }

            // Drags, holds and double taps are enabled along with taps, so the player can turn
            // the tank by dragging and stop it with a double tap.
            this.EnabledGestures = GestureType.Tap
                                 | GestureType.DoubleTap
                                 | GestureType.Hold
                                 | GestureType.HorizontalDrag
                                 | GestureType.VerticalDrag
                                 | GestureType.DragComplete;
            // Kept for InitializeLevel, which reads it again on each restart, so cheat effects
            // come back every time the level is rebuilt.
            this.cheat = code;

            random = new Random();
            levelNumber = level;
            atmosphereActivated = false;
            tutorial = false;
            tutorialStep = 0;

            mode = Mode;

            GameplayTime = TimeSpan.FromMilliseconds(0);
            SurvivalLevelTimeout = 30000;
            // Starting at 2000 ms makes the survival banner show for the first two seconds of
            // play.
            LevelTextTimeout = TextFadeTimeout;
            // MODE1991 uses its own fixed RGB colour and MONO lime green; MODE1985 and every other
            // mode take the configured HUD colour.
            switch (mode)
            {
                case GameMode.MODE1991:
                    textColor = new Microsoft.Xna.Framework.Color(193, 218, 130);
                    break;
                case GameMode.MODE1985:
                    textColor = Config.HudColor;
                    break;
                case GameMode.MONO:
                    textColor = Microsoft.Xna.Framework.Color.LimeGreen;
                    break;
                default:
                    textColor = Config.HudColor;
                    break;
            }

            confirmation = false;
        }
        #endregion



        #region Methods

        /// <summary>
        /// Loads everything the screen keeps for its lifetime, then builds the first level. The
        /// order matters: itemTexture and the fonts must exist before InitializeLevel, because the
        /// AI takes itemTexture and the HUD draws with the fonts from the first frame.
        /// </summary>
        public void LoadAssets()
        {
            squareTexture = Load<Texture2D>("Particles/pixel");
            join2BannerTexture = Load<Texture2D>("Textures/banner");
            backgroundTexture = Load<Texture2D>("Textures/HUD/HUDbg");
            powerupTexture = Load<Texture2D>("Textures/HUD/shield");
            transparentTexture = Load<Texture2D>("Textures/Menu/transparente");
            arrowTexture = Load<Texture2D>("Textures/Tank/white arrow");
            tapGestureTexture = Load<Texture2D>("Textures/HUD/gestoTap");
            flickGestureTexture = Load<Texture2D>("Textures/HUD/gestoFlick");
            // Mode-specific art: MONO and PACMAN get their own item, enemy-icon and hit sprites,
            // MODE1991 differs only in its item sheet and d-pad, and MODE1985, NIGHTMARE and any
            // other mode share one default set.
            switch (mode)
            {
                case GameMode.MODE1991:
                    itemTexture = Load<Texture2D>("Textures/Level/Items-1991");
                    enemiesIconTexture = Load<Texture2D>("Textures/HUD/Enemigos");
                    fireButtonTexture = Load<Texture2D>("Textures/HUD/FireButton");
                    hitTexture = Load<Texture2D>("Textures/HUD/hit");
                    dPadTexture = Load<Texture2D>("Textures/HUD/DPad1991");
                    break;
                case GameMode.MODE1985:
                    itemTexture = Load<Texture2D>("Textures/Level/Items");
                    enemiesIconTexture = Load<Texture2D>("Textures/HUD/Enemigos");
                    fireButtonTexture = Load<Texture2D>("Textures/HUD/FireButton");
                    hitTexture = Load<Texture2D>("Textures/HUD/hit");
                    dPadTexture = Load<Texture2D>("Textures/HUD/DPad");
                    break;
                case GameMode.NIGHTMARE:
                    itemTexture = Load<Texture2D>("Textures/Level/Items");
                    enemiesIconTexture = Load<Texture2D>("Textures/HUD/Enemigos");
                    fireButtonTexture = Load<Texture2D>("Textures/HUD/FireButton");
                    hitTexture = Load<Texture2D>("Textures/HUD/hit");
                    dPadTexture = Load<Texture2D>("Textures/HUD/DPad");
                    break;
                case GameMode.MONO:
                    itemTexture = Load<Texture2D>("Textures/Level/Items-mono");
                    enemiesIconTexture = Load<Texture2D>("Textures/HUD/EnemigosMono");
                    fireButtonTexture = Load<Texture2D>("Textures/HUD/FireButtonMono");
                    hitTexture = Load<Texture2D>("Textures/HUD/hitMono");
                    dPadTexture = Load<Texture2D>("Textures/HUD/DPadMono");
                    break;
                case GameMode.PACMAN:
                    itemTexture = Load<Texture2D>("Textures/Level/Items-pac");
                    enemiesIconTexture = Load<Texture2D>("Textures/HUD/EnemigosPac");
                    fireButtonTexture = Load<Texture2D>("Textures/HUD/FireButton");
                    hitTexture = Load<Texture2D>("Textures/HUD/hitPac");
                    dPadTexture = Load<Texture2D>("Textures/HUD/DPad");
                    break;
                default:
                    itemTexture = Load<Texture2D>("Textures/Level/Items");
                    enemiesIconTexture = Load<Texture2D>("Textures/HUD/Enemigos");
                    fireButtonTexture = Load<Texture2D>("Textures/HUD/FireButton");
                    hitTexture = Load<Texture2D>("Textures/HUD/hit");
                    dPadTexture = Load<Texture2D>("Textures/HUD/DPad");
                    break;
            }
            medalTexture = Load<Texture2D>("Textures/Menu/medals");

            // The arrow uses square frames of one tile; the tap and flick animations take the
            // texture height and 66 as frame size. All three are started now so they are already
            // running when a tutorial step draws them.
            animacionArrow = new Animacion(arrowTexture, "flechaRoja", 0.4f, true, GameConstants.TILE_SIZE, GameConstants.TILE_SIZE);
            animacionArrow.Play();
            animacionTap = new Animacion(tapGestureTexture, "tap", 0.8f, true, tapGestureTexture.Height, 66);
            animacionTap.Play();
            animacionFlick = new Animacion(flickGestureTexture, "tap", 0.8f, true, flickGestureTexture.Height, 66);
            animacionFlick.Play();

            hudFont = Load<SpriteFont>("Fonts/HUDFont");
            hudFont15 = Load<SpriteFont>("Fonts/HUDFont15");

            // One click sound instance is created and shared by all six pause buttons.
            SoundEffect clickSound = Load<SoundEffect>("Sounds/Menu1");
            SoundEffectInstance clickInstance = clickSound.CreateInstance();


            // The four main buttons sit in one column at x 64, spaced 150 px apart from y 150 down
            // to y 600, in the order how to play, restart, back, continue.
            buttonHowto = new Button(this.ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_howto_border"),
                transparentTexture,
                transparentTexture,
               hudFont, clickInstance, 3, textColor, new Vector2(64, 150));
            buttonHowto.IsLocked = false;
            buttonHowto.ShowNumber = false;

            buttonRestart = new Button(this.ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_restart_border"),
                transparentTexture,
                transparentTexture,
               hudFont, clickInstance, 1, textColor, new Vector2(64, 300));
            buttonRestart.IsLocked = false;
            buttonRestart.ShowNumber = false;



            buttonBack = new Button(this.ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_back_border"),
                transparentTexture,
                transparentTexture,
               hudFont, clickInstance, 2, textColor, new Vector2(64, 450));
            buttonBack.IsLocked = false;
            buttonBack.ShowNumber = false;

            buttonContinue = new Button(this.ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_continue_border"),
                transparentTexture,
                transparentTexture,
               hudFont, clickInstance, 0, textColor, new Vector2(64, 600));
            buttonContinue.IsLocked = false;
            buttonContinue.ShowNumber = false;

            // Yes and No share the row at y 500, at x 72 and x 312, and are only drawn, updated
            // and hit-tested while confirmation is true.
            buttonYes = new Button(this.ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_on_back"),
                Load<Texture2D>("Textures/Menu/button_yes_border"),
                transparentTexture,
                transparentTexture,
               hudFont, clickInstance, 4, textColor, new Vector2(72, 500));
            buttonYes.IsLocked = false;
            buttonYes.ShowNumber = false;

            buttonNo = new Button(this.ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_on_back"),
                Load<Texture2D>("Textures/Menu/button_no_border"),
                transparentTexture,
                transparentTexture,
               hudFont, clickInstance, 5, textColor, new Vector2(312, 500));

            buttonNo.IsLocked = false;
            buttonNo.ShowNumber = false;
            // Static offset shared by every Button; it is cleared here and again in DrawPauseMenu
            // before the buttons are drawn.
            Button.Offset = 0;
            pressedButton = null;
            // Builds the level, player and AI; it must run last because it uses the textures
            // loaded above.
            InitializeLevel();
        }


        #endregion

        #region Load/Unload

        /// <summary>
        /// LoadAssets runs before the base call, so the level and both sides already exist when the
        /// screen gets its first Update or Draw.
        /// </summary>
        public override void LoadContent()
        {
            LoadAssets();
            base.LoadContent();
            // Start only clears gameOver, which InitializeLevel has just cleared as well.
            Start();

        }


        /// <summary>
        /// Draw order sets the layering: map, AI tanks, player tank, then trees so they cover tanks
        /// passing under them, then weather particles and tints, the HUD, and the end-of-match fade
        /// on top of everything.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            DrawLevel(gameTime);
            DrawComputer(gameTime);
            DrawPlayer(gameTime);
            level.DrawTrees(gameTime);

            if (atmosphereActivated)
            { atmosphericParticles.Draw(gameTime); }


            // Rain: atmosphereState adds up elapsed milliseconds. Up to 10000 the screen gets a
            // navy tint at 50%; on the frame it passes 10000 a faint white wash is drawn instead,
            // and the counter jumps to a random value in 0..9999. A reset to 7000, for example,
            // brings the next flash about 3000 ms later.
            if (level.AtmosphericEffect == 3)
            {
                atmosphereState += gameTime.ElapsedGameTime.Milliseconds;
                if (atmosphereState > 10000)
                {
                    ScreenManager.SpriteBatch.Draw(squareTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, 480, 800), (Microsoft.Xna.Framework.Color.White * 0.1f));
                    atmosphereState = random.Next(0, 10000);
                }
                else
                {
                    ScreenManager.SpriteBatch.Draw(squareTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, 480, 800), (Microsoft.Xna.Framework.Color.Navy * 0.5f));
                }
            }
            else if (level.AtmosphericEffect == 4) //Fire
            {
                ScreenManager.SpriteBatch.Draw(squareTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, 480, 800), (Microsoft.Xna.Framework.Color.IndianRed * 0.2f));
                // The index cycles 0, 1, 2, 3, 0 one step per drawn frame; at 3 the increment
                // gives 4, which is reset to 0 before it is used.
                atmosphereState++;
                if (atmosphereState >= 4)
                {
                    atmosphereState = 0;
                }
                atmosphericParticles.EmissionPosition = FireEmissionPositions[atmosphereState];
            }

            DrawHud(gameTime);
            // The fade opacity grows from 0 to 1 as FadeTimeout drops from 2000 to 0; with 1500
            // left it is 1 - 1500/2000 = 0.25, so the field is still mostly visible.
            if (gameOver)
            {
                float transparency = 1.0f - (float)FadeTimeout / TextFadeTimeout;

                ScreenManager.SpriteBatch.Draw(squareTexture, new Microsoft.Xna.Framework.Rectangle(0, 0, 480, 800), Config.BackgroundColor * transparency);
            }
            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Does nothing at all while another screen, such as the how-to-play screen, covers this
        /// one, so the match and all timers freeze.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (!coveredByOtherScreen)
            {
                // inputTimeout keeps counting down even while paused; HandleInput refuses pause
                // and tutorial input until it reaches zero or below.
                if (inputTimeout > 0) inputTimeout -= gameTime.ElapsedGameTime.Milliseconds;

                // The hardware Back button toggles pause while the player is in play; before the
                // first tap or while the player is dead it leaves the level instead.
                if (Microsoft.Xna.Framework.Input.GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                {
                    if (player.state != PlayerState.WaitingToStart && player.state != PlayerState.Dead)
                    {
                        if (!paused)
                        {
                            paused = true;
                        }
                        else
                        {
                            paused = false;
                        }
                    }
                    else
                    {
                        // Back to level selection
                        if (Config.Mode == 4)
                        { ScreenManager.AddScreen(new ModeSelectionScreen(), null); }
                        else if (Config.IsTrial)
                        {
                            ScreenManager.AddScreen(new TrialLevelSelectionScreen(), null);
                        }
                        else if (mode != GameMode.PACMAN)
                        {
                            ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                        }
                        else
                        {
                            ScreenManager.AddScreen(new PacmanLevelSelectionScreen(), null);
                        }
                        // The new screen is added before this one exits, so there is no frame
                        // without a screen.
                        ExitScreen();

                    }
                }

                // Pausing freezes the player, the AI, the level and the play-time statistic; the
                // tutorial uses the same flag to hold the game still while its messages show.
                if (!paused)
                {
                    //Don't update if paused
                    player.Update(gameTime);
                    computer.Update(gameTime);
                    level.Update(gameTime);

                    // TimeSpan.Milliseconds is the millisecond component of the frame time, which
                    // equals the whole frame length for any frame shorter than one second.
                    Config.Stats.TimeSpent += TimeSpan.FromMilliseconds(gameTime.ElapsedGameTime.Milliseconds);

                }
                else
                {
                    // Paused. We will use this time to handle pause buttons.
                    UpdatePauseMenu(gameTime);
                }

                // Defeat: runs once, on the first frame the player has no lives left. It sets both
                // sides' end states, records the loss, saves config, blocks input for one second
                // and starts the fade.
                if (player.Lives <= 0 && gameOver == false)
                {
                    this.gameOver = true;
                    player.state = PlayerState.GameOver;
                    computer.state = PlayerState.Victorious;
                    this.victory = false;
                    Config.Stats.Victory = false;
                    // Stats are applied for full-version games and for survival even in trial; a
                    // trial game outside survival skips them but still saves config.
                    if (!Config.IsTrial || Config.Mode == 4)
                        Config.AplicarGameStats();
                    Config.GuardarConfig();
                    inputTimeout = 1000;
                    FadeTimeout = TextFadeTimeout;


                }
                // A wave is cleared when the AI has no tanks left to send and none on the field.
                // Outside survival, and at survival wave 20, this is victory; at any earlier
                // survival wave the wave is raised and play goes on.
                if (computer.TanksNumber == 0 && computer.ActiveTanks == 0)
                {
                    if (gameOver == false)// To prevent victory sound going off
                    {
                        if (Config.Mode != 4 || computer.SurvivalLevel == 20)
                        {
                            computer.state = PlayerState.GameOver;
                            player.state = PlayerState.Victorious;


                            this.gameOver = true;
                            this.victory = true;
                            Config.Stats.Victory = true;
                            if (!Config.IsTrial || Config.Mode == 4)
                                Config.AplicarGameStats();

                            // Rewards by game type: trial raises the trial unlock count, MODE1985,
                            // MODE1991 and MONO set a silver medal, NIGHTMARE a gold medal, PACMAN
                            // raises its own unlock count, and other modes unlock the next level
                            // plus a bronze medal if the player was never hit.
                            if (Config.IsTrial)
                            {
                                // Unlock counts only grow: with 7 unlocked, winning level 3 keeps
                                // 7, while winning level 7 raises it to 8.
                                if (Config.TrialUnlockedLevels < (levelNumber + 1)) Config.TrialUnlockedLevels = levelNumber + 1;
                            }
                            else if (mode == GameMode.MODE1985 || mode == GameMode.MODE1991 || mode == GameMode.MONO)
                            {
                                Config.SilverMedals[levelNumber] = true;
                            }
                            else if (mode == GameMode.NIGHTMARE)
                            {
                                Config.GoldMedals[levelNumber] = true;
                            }
                            else if (mode == GameMode.PACMAN)
                            {
                                if (Config.PacWarsUnlockedLevels < (levelNumber + 1)) Config.PacWarsUnlockedLevels = levelNumber + 1;
                            }
                            else
                            {
                                // Unlock next level
                                if (Config.UnlockedLevels < (levelNumber + 1)) Config.UnlockedLevels = levelNumber + 1;
                                if (player.UnHitted) Config.BronzeMedals[levelNumber] = true;
                            }

                            Config.GuardarConfig();

                            // Input is blocked for one second and the fade starts, so the screen
                            // exits about two seconds after victory.
                            inputTimeout = 1000;
                            FadeTimeout = TextFadeTimeout;
                        }
                        else // Survival mode
                        {
                            // Only reached below wave 20; gameOver stays false, so the same check
                            // runs again next frame and simply waits until the AI has tanks again.
                            RiseSurvivalLevel();
                        }
                    }
                }

                // After the fade drops below zero the stats screen replaces this one. Both
                // branches do the same apart from the victory flag, which already holds the value
                // set when the match ended.
                if (gameOver == true)
                {
                    FadeTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                    if (FadeTimeout < 0)
                    {
                        if (victory)
                        {
                            Config.Stats.Victory = true;
                            ScreenManager.AddScreen(new GameStatsScreen(), null);
                            ExitScreen();
                        }
                        else
                        {
                            Config.Stats.Victory = false;
                            ScreenManager.AddScreen(new GameStatsScreen(), null);
                            ExitScreen();
                        }
                    }
                }


                // Particles keep updating even while the game is paused, so snow, rain and fire
                // stay in motion under the pause menu.
                if (atmosphereActivated)
                {
                    atmosphericParticles.Update(gameTime);
                }
                // Runs whether or not the game is paused; its checks only succeed once the player
                // has been unpaused and has carried out the task.
                if (tutorial)
                {
                    TutorialUpdate(gameTime);
                }
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
        }


        #endregion

        #region Input Handling

        /// <summary>
        /// Input is routed by state. While paused, nothing is accepted until inputTimeout runs out;
        /// outside a tutorial a paused game feeds only the pause menu. Otherwise, unless the match
        /// is over, raw touches go to the player only when unpaused, and each gesture goes either
        /// to the tutorial script or to the player.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (!paused || inputTimeout <= 0)
            {
                // A tutorial level has no pause menu: its taps go to the tutorial, which hands
                // them on to the player.
                if (paused && !tutorial)
                    HandleInputPauseMenu(input);
                else
                {
                    if (!gameOver)
                    {
                        if (!paused)
                            player.HandleInput(input.TouchState);
                        foreach (GestureSample Gesture in input.Gestures)
                        {
                            if (tutorial)
                                TutorialHandleInput(Gesture);
                            else
                                player.HandleInput(Gesture);

                        }
                    }
                }
            }
        }
        #endregion

        #region Draw methods
        /// <summary>
        /// Clears the back buffer to black; Draw does not call it.
        /// </summary>
        private void DrawBackground()
        {
            ScreenManager.Game.GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
        }

        /// <summary>
        /// Draws the bottom panel from y 656 and then lays it out by control scheme: the
        /// virtual-pad layout adds the d-pad and uses its own positions, the other layout shows the
        /// "Shield" label and the aim objective. In survival the level and enemy counter are
        /// replaced by score and multiplier. The start prompt, tutorial text, pause menu and top
        /// banner follow.
        /// </summary>
        private void DrawHud(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 656, 480, 144), Microsoft.Xna.Framework.Color.White);
            Microsoft.Xna.Framework.Color dColor;
            // Icon tint: plain white except in MODE1991, where icons take the mode's text colour.
            if (mode != GameMode.MODE1991)
            {
                dColor = Microsoft.Xna.Framework.Color.White;
            }
            else
            {
                dColor = textColor;
            }
            // D-pad frames sit 144 px apart: x 0 idle, 144 up, 288 right, 432 down, 576 left.
            // Directions are tested in the order up, right, down, left, so if two flags are set
            // the earlier one is shown.
            if (Config.Control == ControlScheme.VIRTUAL_PAD)
            {
                //New HUD with D-Pad
                if (player.UpPressed)
                {
                    ScreenManager.SpriteBatch.Draw(dPadTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.DPAD_LEFT, GameConstants.DPAD_TOP), new Rectangle(144, 0, 135, 135), Microsoft.Xna.Framework.Color.White);
                }
                else if (player.RightPressed)
                {
                    ScreenManager.SpriteBatch.Draw(dPadTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.DPAD_LEFT, GameConstants.DPAD_TOP), new Rectangle(288, 0, 135, 135), Color.White);
                }
                else if (player.DownPressed)
                {
                    ScreenManager.SpriteBatch.Draw(dPadTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.DPAD_LEFT, GameConstants.DPAD_TOP), new Rectangle(432, 0, 135, 135), Color.White);
                }
                else if (player.LeftPressed)
                {
                    ScreenManager.SpriteBatch.Draw(dPadTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.DPAD_LEFT, GameConstants.DPAD_TOP), new Rectangle(576, 0, 135, 135), Color.White);
                }
                else
                {
                    ScreenManager.SpriteBatch.Draw(dPadTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.DPAD_LEFT, GameConstants.DPAD_TOP), new Rectangle(0, 0, 135, 135), Microsoft.Xna.Framework.Color.White);
                }

                if (Config.Mode != 4)
                {
                    DrawString(hudFont, "Level " + levelNumber, new Microsoft.Xna.Framework.Vector2(190, 670), textColor);
                    ScreenManager.SpriteBatch.Draw(enemiesIconTexture, new Microsoft.Xna.Framework.Vector2(190, 756), dColor);
                    DrawString(hudFont, "x" + computer.TanksNumber, new Microsoft.Xna.Framework.Vector2(224, 756), textColor);

                }
                else
                {
                    DrawString(hudFont, Config.Stats.Score.ToString(), new Microsoft.Xna.Framework.Vector2(190, 670), Microsoft.Xna.Framework.Color.Yellow);
                    DrawString(hudFont, "  x" + Config.Stats.Multiplier, new Microsoft.Xna.Framework.Vector2(190, 756), Microsoft.Xna.Framework.Color.White);
                    // Survival wave banner. Every fifth wave except 20 reads "Bonus Level", others
                    // read "Level N" up to 20: wave 10 shows the bonus text, wave 20 shows "Level
                    // 20", and no banner is drawn past 20.
                    if (LevelTextTimeout > 0)
                    {
                        LevelTextTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                        if ((computer.SurvivalLevel % 5) == 0 && computer.SurvivalLevel != 20)
                            DrawString(hudFont15, "Bonus Level", new Microsoft.Xna.Framework.Vector2(100, 280), Microsoft.Xna.Framework.Color.Yellow);
                        else if (computer.SurvivalLevel < 21)
                            DrawString(hudFont15, "Level " + computer.SurvivalLevel, new Microsoft.Xna.Framework.Vector2(157, 280), Microsoft.Xna.Framework.Color.Yellow);

                    }
                }
                //Hits
                if (player.Tank != null)
                    for (int x = 0; x < player.Tank.Properties.Hits; x++)
                    {
                        ScreenManager.SpriteBatch.Draw(hitTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.HUD_PLAYER_LIVES_LEFT_VPAD + (x * 25), GameConstants.HUD_PLAYER_LIVES_TOP_VPAD), dColor);
                    }
                else
                    for (int x = 0; x < 3; x++)
                    {
                        ScreenManager.SpriteBatch.Draw(hitTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.HUD_PLAYER_LIVES_LEFT_VPAD + (x * 25), GameConstants.HUD_PLAYER_LIVES_TOP_VPAD), dColor);
                    }


            }
            else
            {
                // Same hit icons as in the pad layout, drawn at the positions used when the
                // virtual pad is off.
                if (player.Tank != null)
                    for (int x = 0; x < player.Tank.Properties.Hits; x++)
                    {
                        ScreenManager.SpriteBatch.Draw(hitTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.HUD_HITS_LEFT + (x * 25), GameConstants.HUD_HITS_TOP), dColor);
                    }
                else
                    for (int x = 0; x < 3; x++)
                    {
                        ScreenManager.SpriteBatch.Draw(hitTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.HUD_HITS_LEFT + (x * 25), GameConstants.HUD_HITS_TOP), dColor);
                    }
                DrawString(hudFont, "Shield", new Microsoft.Xna.Framework.Vector2(10, 691), textColor);

                if (Config.Mode != 4)
                {
                    DrawString(hudFont, "Level " + levelNumber, new Microsoft.Xna.Framework.Vector2(340, 691), textColor);
                    ScreenManager.SpriteBatch.Draw(enemiesIconTexture, new Microsoft.Xna.Framework.Vector2(GameConstants.HUD_ENEMY_LEFT, GameConstants.HUD_ENEMY_TOP), dColor);
                    DrawString(hudFont, "x" + computer.TanksNumber, new Microsoft.Xna.Framework.Vector2(GameConstants.HUD_ENEMY_LIVES_LEFT, GameConstants.HUD_ENEMY_LIVES_TOP), textColor);
                }
                else
                {
                    DrawString(hudFont, "Score", new Microsoft.Xna.Framework.Vector2(340, 691), Microsoft.Xna.Framework.Color.Yellow);
                    DrawString(hudFont, Config.Stats.Score.ToString(), new Microsoft.Xna.Framework.Vector2(350, 723), Microsoft.Xna.Framework.Color.Yellow);
                    DrawString(hudFont, "  x" + Config.Stats.Multiplier, new Microsoft.Xna.Framework.Vector2(350, 756), Microsoft.Xna.Framework.Color.White);
                    // Unlike the pad layout, this banner always reads "Level N", with no bonus
                    // label.
                    if (LevelTextTimeout > 0)
                    {
                        LevelTextTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                        DrawString(hudFont15, "Level " + computer.SurvivalLevel, new Microsoft.Xna.Framework.Vector2(157, 280), Microsoft.Xna.Framework.Color.Yellow);

                    }
                }
            }

            // Fire button tint: MODE1991 uses the text colour, MONO white, every other mode red.
            Microsoft.Xna.Framework.Color fireColor;
            if (mode == GameMode.MODE1991)
            {
                fireColor = textColor;
            }
            else if (mode == GameMode.MONO)
            {
                fireColor = Microsoft.Xna.Framework.Color.White;
            }
            else
            {
                fireColor = Color.Red;
            }

            float fireX;
            if (Config.Control == ControlScheme.VIRTUAL_PAD)
            {
                fireX = GameConstants.FIRE_BUTTON_LEFT_VPAD;
            }
            else
            {
                fireX = GameConstants.FIRE_BUTTON_LEFT;
            }


            // The fire button sheet has two 96x96 frames: x 0 released and x 96 pressed.
            if (!player.FireButtonPressed)
                ScreenManager.SpriteBatch.Draw(fireButtonTexture, new Microsoft.Xna.Framework.Vector2(fireX, GameConstants.FIRE_BUTTON_TOP), new Rectangle(0, 0, 96, 96), fireColor);
            else
                ScreenManager.SpriteBatch.Draw(fireButtonTexture, new Microsoft.Xna.Framework.Vector2(fireX, GameConstants.FIRE_BUTTON_TOP), new Rectangle(96, 0, 96, 96), fireColor);

            // The tank's aim objective is drawn only when a tank exists and the virtual pad is not
            // in use.
            if ((player.Tank != null) && (Config.Control != ControlScheme.VIRTUAL_PAD))
            {
                player.Tank.DrawObjective(gameTime);
            }
            // Before the first tap and after each death the playfield below y 80 is covered, fully
            // black in MODE1991, MODE1985 and MONO and half black in other modes, with the level
            // number, name and start prompt centred at x 240.
            if (player.state == PlayerState.WaitingToStart || player.state == PlayerState.Dead)
            {
                switch (mode)
                {
                    case GameMode.MODE1991:
                    case GameMode.MODE1985:
                    case GameMode.MONO:
                        ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), Microsoft.Xna.Framework.Color.Black);
                        break;
                    default:
                        ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), Microsoft.Xna.Framework.Color.Black * 0.5f);
                        break;
                }
                DrawString(hudFont, "LEVEL " + levelNumber, new Microsoft.Xna.Framework.Vector2(240, 200), textColor, true, 1.0f);
                DrawString(hudFont, level.LevelName, new Microsoft.Xna.Framework.Vector2(240, 240), textColor, true, 1.0f);
                DrawString(hudFont, "TAP TO START", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
            }
            if (tutorial)
            {
                DrawTutorialHUD(gameTime);
            }
            // The pause menu appears only outside the tutorial. In the tutorial, paused just
            // freezes play, and "Tap to continue." appears once inputTimeout has run out and the
            // script has left step 0.
            if (paused == true && !tutorial)
            {
                DrawPauseMenu(gameTime);
            }
            else if ((paused == true) && (inputTimeout <= 0) && (tutorialStep != 0))
            {
                DrawString(hudFont, "Tap to continue.", new Microsoft.Xna.Framework.Vector2(240, 600), textColor, true, 1.0f);
            }

            // The top banner is drawn last so it stays above every overlay, tinted with the mode's
            // text colour.
            ScreenManager.SpriteBatch.Draw(join2BannerTexture, new Microsoft.Xna.Framework.Vector2(0, 0), textColor);
        }
        #endregion Main methods

        #region Initialization

        /// <summary>
        /// Initialize a level and compose the landscape 
        /// </summary>
        private void InitializeLevel()
        {
            // Stats are reset here, so a restart from the pause menu begins with fresh stats, as
            // does the first load.
            Utils.Config.RestablecerGameStats();
            Utils.Config.Stats.Level = levelNumber;
            // Clearing paused also resumes play after a restart; the tutorial case below pauses
            // again.
            paused = false;
            string levelPath;
            // The level file prefix follows the game type: survival "levelS", trial "levelT",
            // PACMAN "levelP", any other mode "level". Level 5 in PACMAN outside trial loads
            // Content/Levels/levelP5.xml. Trial is checked first, so a trial PACMAN game loads a
            // "levelT" file.
            if (Config.Mode == 4)
            { // Survival mode
                levelPath = "Content/Levels/levelS" + levelNumber + ".xml";
                LevelTextTimeout = TextFadeTimeout;
            }
            else if (Config.IsTrial)
            {
                levelPath = "Content/Levels/levelT" + levelNumber + ".xml";
            }
            else if (mode != GameMode.PACMAN)
            {
                levelPath = "Content/Levels/level" + levelNumber + ".xml";
            }
            else
            {
                levelPath = "Content/Levels/levelP" + levelNumber + ".xml";
            }

            this.level = new Level(this.ScreenManager.Game, ScreenManager.SpriteBatch, levelPath, mode);

            level.Initialize();

            // These codes override the level's own effect before the switch below builds it: 3141
            // gives effect 3, 2414 effect 2, 6666 effect 4. The mode switch further down still
            // resets the effect to 0 in MODE1991, MODE1985, MONO and PACMAN.
            if (cheat == 3141)
            {
                level.AtmosphericEffect = 3;
            }
            if (cheat == 2414)
            {
                level.AtmosphericEffect = 2;
            }
            if (cheat == 6666)
            {
                level.AtmosphericEffect = 4;
            }
            // Effect 1 starts the tutorial paused at step 0, so the level is frozen until the
            // first gesture; effects 2 and 3 start a particle system read from XML and centred on
            // the screen at (240, 400); effect 4 also picks the fire emission points.
            switch (level.AtmosphericEffect)
            {
                case 1: //Tutorial
                    atmosphereActivated = false;
                    tutorial = true;
                    tutorialStep = 0;
                    paused = true;
                    break;
                case 2: //Snow
                    // A new particle system is built on every call, so a restart replaces the
                    // previous one.
                    atmosphericParticles = new Tanks_Classic.Particles.ParticleSystem(this.ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Particles/pixel"));
                    atmosphericParticles.LoadXML("Content/Particles/nieve.xml");
                    atmosphericParticles.Initialize();
                    atmosphericParticles.StartEmission();
                    atmosphericParticles.EmissionPosition = new Microsoft.Xna.Framework.Vector2(240, 400);
                    atmosphereActivated = true;
                    atmosphereState = 0;
                    tutorial = false;
                    break;
                case 3: //Rain
                    atmosphericParticles = new Tanks_Classic.Particles.ParticleSystem(this.ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Particles/rain"));
                    atmosphericParticles.LoadXML("Content/Particles/lluvia.xml");
                    atmosphericParticles.Initialize();
                    atmosphericParticles.StartEmission();
                    atmosphericParticles.EmissionPosition = new Microsoft.Xna.Framework.Vector2(240, 400);
                    atmosphereActivated = true;
                    tutorial = false;
                    atmosphereState = 0;
                    break;
                case 4: // Fire
                    atmosphericParticles = new Tanks_Classic.Particles.ParticleSystem(this.ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Particles/pixel"));
                    atmosphericParticles.LoadXML("Content/Particles/fuegoPixelado.xml");
                    atmosphericParticles.Initialize();
                    atmosphericParticles.StartEmission();


                    FireEmissionPositions = new Vector2[4];
                    for (int i = 0; i < 4; i++)
                    {
                        // Random.Next excludes its upper bound, so points fall in x 50..429 and y
                        // 50..749.
                        FireEmissionPositions[i] = new Vector2(random.Next(50, 430), random.Next(50, 750));

                    }
                    atmosphericParticles.EmissionPosition = FireEmissionPositions[0];
                    atmosphereActivated = true;
                    tutorial = false;
                    atmosphereState = 0;
                    break;
                default:
                    atmosphereActivated = false;
                    tutorial = false;
                    break;
            }


            // Both sides are built after the level because each takes it, and the AI also takes
            // the item sheet loaded in LoadAssets.
            player = new Human(this.ScreenManager.Game, ScreenManager.SpriteBatch, level, mode);
            player.Name = "Player";


           computer = new AI(this.ScreenManager.Game, ScreenManager.SpriteBatch, level, itemTexture, mode);
            // Mode rules override the level file: MODE1991, MODE1985, MONO and PACMAN drop
            // tutorial and weather and set the effect to 0 so Draw's tint branches stay off;
            // NIGHTMARE keeps weather but drops the tutorial; any other mode keeps whatever the
            // level set, so only those modes can run the tutorial.
            switch (mode)
            {
                case GameMode.MODE1991:
                    tutorial = false;
                    atmosphereActivated = false;
                    level.AtmosphericEffect = 0;
                    paused = false;
                    break;
                case GameMode.MODE1985:
                    tutorial = false;
                    atmosphereActivated = false;
                    level.AtmosphericEffect = 0;
                    paused = false;
                    break;
                case GameMode.NIGHTMARE:
                    tutorial = false;
                    paused = false;
                    break;
                case GameMode.MONO:
                case GameMode.PACMAN:
                    tutorial = false;
                    atmosphereActivated = false;
                    level.AtmosphericEffect = 0;
                    paused = false;
                    break;
            }
            // Each cheat flag is set on both sides alike, so the player and the AI get the same
            // advantage.
            if ((cheat == 1111) || (cheat == 1234))
            { player.basicHacking = true; computer.basicHacking = true; }
            if (cheat == 1618)
            { player.godMode = true; computer.godMode = true; }
            if (cheat == 2718)
            { player.speedyGonzales = true; computer.speedyGonzales = true; }
            if (cheat == 4325)
            { player.toughMan = true; computer.toughMan = true; }

            // The mode is assigned before Initialize, and each side gets its enemy only after both
            // have been initialized.
            computer.GameMode = mode;
            player.GameMode = mode;
            player.Initialize();
            computer.Initialize();
            player.setEnemy(computer);
            computer.setEnemy(player);
            // In the tutorial neither side can fire until tutorial step 19 turns firing back on.
            if (tutorial)
            {
                player.FireEnabled = false;
                computer.FireEnabled = false;
            }

            // Restart also lands here, so a finished match is never carried into the rebuilt
            // level.
            gameOver = false;
            victory = false;




        }
        /// <summary>
        /// DrawPlayer, DrawLevel and DrawComputer only forward to their object's Draw; Draw calls
        /// them in the order level, computer, player.
        /// </summary>
        private void DrawPlayer(GameTime gameTime)
        {
            player.Draw(gameTime);
        }

        private void DrawLevel(GameTime gameTime)
        {
            level.Draw(gameTime);
        }

        private void DrawComputer(GameTime gameTime)
        {
            computer.Draw(gameTime);
        }

        /// <summary>
        /// Called once from LoadContent after the level is built.
        /// </summary>
        private void Start()
        {
            gameOver = false;
        }

        /// <summary>
        /// Text with a drop shadow: the same string is drawn first in black one pixel down and
        /// right, then in the requested colour on top.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Microsoft.Xna.Framework.Vector2(position.X + 1, position.Y + 1), Microsoft.Xna.Framework.Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }
        /// <summary>
        /// Scaled variant: the origin is half the font's line spacing, so position marks the
        /// vertical middle of the text rather than its top.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Microsoft.Xna.Framework.Vector2(position.X + 1, position.Y + 1),
                Microsoft.Xna.Framework.Color.Black, 0,
                new Microsoft.Xna.Framework.Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0,
                new Microsoft.Xna.Framework.Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);
        }
        /// <summary>
        /// Variant used for centred messages: with center set, half the measured width is taken off
        /// x, so a 200 px wide string at x 240 starts at x 140. The shadow is two pixels away, and
        /// transparency scales both the shadow and the text colour.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Microsoft.Xna.Framework.Vector2 position, Microsoft.Xna.Framework.Color color, bool center, float transparency)
        {
            if (center)
            {
                int xpos = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - xpos;
            }
            ScreenManager.SpriteBatch.DrawString(font, text, new Microsoft.Xna.Framework.Vector2(position.X + 2, position.Y + 2), Microsoft.Xna.Framework.Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);

        }

        /// <summary>
        /// Draws the overlay for the current tutorial step, most of them dimming the field and
        /// showing centred text; steps 14 and 17 show only the target arrow so the player can see
        /// the field while acting, and steps 0, 6 to 8, 10 to 12 and 20 draw nothing.
        /// </summary>
        private void DrawTutorialHUD(GameTime gameTime)
        {
            switch (tutorialStep)
            {
                case 1:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Welcome to tanks classic!", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    break;
                case 2:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "I Will teach you how to play", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    break;
                case 3:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Take your time to study the ", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "battlefield before start.", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    break;
                case 4:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "This is your tank.", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    // The arrow is placed from the tank's logic position shifted by (+0.3, -0.7)
                    // logic units and then converted to screen coordinates, so it follows the
                    // tank.
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(player.Tank.RealPosition.X + 0.3f, player.Tank.RealPosition.Y - 0.7f)), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 5:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Tap on the battlefield", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "to move your tank.", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "The tank will move ", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    DrawString(hudFont, "automatically to that point.", new Microsoft.Xna.Framework.Vector2(240, 400), textColor, true, 1.0f);
                    animacionTap.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(207, 500), Microsoft.Xna.Framework.Color.White, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 9:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Tap on your tank when", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "it's moving to stop it", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "and cancel the route.", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);

                    animacionTap.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(player.Tank.RealPosition.X - 0.4f, player.Tank.RealPosition.Y - 1.2f)), Microsoft.Xna.Framework.Color.White, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 13:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Move the tank to this position.", new Microsoft.Xna.Framework.Vector2(240, 200), textColor, true, 1.0f);
                    // Steps 13 and 14 point at logic position (6, 4) while TutorialUpdate waits
                    // for the tank to stop on cell (5, 4).
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(6, 4)), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 14:
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(6, 4)), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 15:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "If your tank is stationary,", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "you can reorientate it by", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "dragging your finger over", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    DrawString(hudFont, "the screen.", new Microsoft.Xna.Framework.Vector2(240, 400), textColor, true, 1.0f);
                    animacionFlick.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(227, 450), Microsoft.Xna.Framework.Color.White, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 16:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Reorientate the tank to", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "face this car.", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    animacionFlick.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(227, 450), Microsoft.Xna.Framework.Color.White, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(6, 3)), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 17:
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(6, 3)), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 18:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "You can fire by pressing ", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "the red button below.", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    animacionTap.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(217, 670), Microsoft.Xna.Framework.Color.White, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 19:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Fire to destroy the car.", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    animacionTap.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(217, 670), Microsoft.Xna.Framework.Color.White, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 21:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Good!", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "Now you will be able to", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "pass over it.", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    break;
                case 22:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "There are different kinds of", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "destructible obstacles on the", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    DrawString(hudFont, "battlefield like the car.", new Microsoft.Xna.Framework.Vector2(240, 400), textColor, true, 1.0f);
                    DrawString(hudFont, "However, others like buildings", new Microsoft.Xna.Framework.Vector2(240, 450), textColor, true, 1.0f);
                    DrawString(hudFont, "cannot be destroyed.", new Microsoft.Xna.Framework.Vector2(240, 500), textColor, true, 1.0f);
                    break;
                case 23:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "This is an enemy tank.", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "You have to destroy all", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "enemy tanks to win the battle.", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    // Points at the enemy tank's current position with the same offset as the
                    // player's arrow, and clamps y to 0 so the arrow stays on screen when that
                    // tank is near the top edge.
                    Microsoft.Xna.Framework.Vector2 vector = Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(computer.GetEnemyTank().RealPosition.X + 0.3f,
                        computer.GetEnemyTank().RealPosition.Y - 0.7f));
                    if (vector.Y < 0) vector.Y = 0;
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, vector,
                        Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                // Switch order does not matter: the script reaches step 24 before step 25.
                case 25:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "There are many kinds of", new Microsoft.Xna.Framework.Vector2(240, 200), textColor, true, 1.0f);
                    DrawString(hudFont, "enemy tanks.", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "Some of them will throw", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "a powerup when they die:", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    ScreenManager.SpriteBatch.Draw(itemTexture, new Microsoft.Xna.Framework.Vector2(140, 385), Microsoft.Xna.Framework.Color.White);
                    DrawString(hudFont, "Take powerups by walking over", new Microsoft.Xna.Framework.Vector2(240, 460), textColor, true, 1.0f);
                    DrawString(hudFont, "them with your tank.", new Microsoft.Xna.Framework.Vector2(240, 510), textColor, true, 1.0f);
                    break;
                case 24:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Enemy tanks will appear", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "once in a while on these", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "entrances. Keep an eye", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    DrawString(hudFont, "on them.", new Microsoft.Xna.Framework.Vector2(240, 400), textColor, true, 1.0f);
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, Functions.Logic2Screen(new Microsoft.Xna.Framework.Vector2(0.7f, 0.5f)), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 26:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "You can see the remaining", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "enemy tanks in this level", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "down in the screen", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(400, 700), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 27:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "On the other side you can", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "see your tank's shield.", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "Your tank can only be hit", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    // The shield count shown is read from the tank's properties so the text
                    // matches the tank in use.
                    DrawString(hudFont, player.Tank.Properties.MaxHits + " times before exploding", new Microsoft.Xna.Framework.Vector2(240, 400), textColor, true, 1.0f);
                    animacionArrow.Draw(gameTime, ScreenManager.SpriteBatch, new Microsoft.Xna.Framework.Vector2(100, 700), Microsoft.Xna.Framework.Color.Red, 0, player.Tank.origin, 1.0f, SpriteEffects.None, 0);
                    break;
                case 28:
                    ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720), (Color.Black * 0.5f));
                    DrawString(hudFont, "Congratulations!", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                    DrawString(hudFont, "You have completed the", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                    DrawString(hudFont, "tutorial. Try to destroy", new Microsoft.Xna.Framework.Vector2(240, 350), textColor, true, 1.0f);
                    DrawString(hudFont, "all the tanks.", new Microsoft.Xna.Framework.Vector2(240, 400), textColor, true, 1.0f);
                    break;

            }
        }

        #endregion
        /// <summary>
        /// Handles the three steps that wait for a task rather than a tap. When a task is done the
        /// step advances, play is paused and input is blocked for two seconds so the next message
        /// cannot be skipped at once.
        /// </summary>
        private void TutorialUpdate(GameTime gameTime)
        {
            switch (tutorialStep)
            {
                case 14:
                    if (player.Tank.CurrentState == TankState.Idle)
                    {
                        // Point equality means the tank must be idle exactly on cell (5, 4); being
                        // idle elsewhere does not advance the step.
                        if (player.Tank.LogicPosition == new Microsoft.Xna.Framework.Point(5, 4))
                        {
                            tutorialStep++;
                            paused = true;
                            inputTimeout = 2000;
                        }
                    }
                    break;
                case 17:
                    if (player.Tank.CurrentState == TankState.Idle)
                    {
                        if (player.Tank.LogicPosition == new Microsoft.Xna.Framework.Point(5, 4))
                        {
                            // Facing up is GameConstants.UP (-π/2), the angle every turn of the
                            // tank sets exactly.
                            if (player.Tank.Direction == GameConstants.UP)
                            {
                                tutorialStep++;
                                paused = true;
                                inputTimeout = 2000;
                            }
                        }
                    }
                    break;
                case 20: // Waiting for firing and destroy the wall
                    // Step 20 ends once tile (5, 3) reads WallState0; step 21's message then tells
                    // the player the way is open.
                    if (level.GetTileType(5, 3) == TileType.WallState0)
                    {
                        tutorialStep++;
                        paused = true;
                        inputTimeout = 2000;
                    }

                    break;

            }
        }

        /// <summary>
        /// Advances the script on each gesture; every enabled gesture, drags and holds included,
        /// counts. Step 0 passes the gesture to the player and pauses on the first message. Message
        /// steps advance with a 500 ms lock. Steps 5-7, 9-11 and 13 unpause and pass the gesture
        /// on, so it moves the tank. Steps 8 and 12 pause with a 2 s lock, 16 and 28 just unpause,
        /// 19 enables firing, and any other step passes gestures to the player.
        /// </summary>
        private void TutorialHandleInput(GestureSample gestureSample)
        {
            switch (tutorialStep)
            {
                case 0:
                    player.HandleInput(gestureSample);
                    tutorialStep++;
                    paused = true;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 15:
                case 18:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                    tutorialStep++;
                    // The short lock stops one burst of gestures from racing through several
                    // messages, because HandleInput holds back gestures while paused until
                    // inputTimeout runs out.
                    inputTimeout = 500;
                    break;
                case 5:
                case 6:
                case 7:
                case 9:
                case 10:
                case 11:
                case 13:
                    // A tap on step 5, for example, unpauses, moves to step 6 and also sends the
                    // tank toward the tapped point, so the lesson's first move happens on the same
                    // tap.
                    if (paused) paused = false;
                    tutorialStep++;
                    player.HandleInput(gestureSample);
                    break;
                case 8:
                case 12:
                    // After free movement on steps 6 and 7, the tap on step 8 freezes play for two
                    // seconds and brings up step 9's message; step 12 does the same before step
                    // 13.
                    if (!paused)
                    {
                        paused = true;
                        inputTimeout = 2000;
                    }
                    tutorialStep++;
                    break;
                case 16:
                case 28:
                    if (paused) paused = false;
                    tutorialStep++;
                    break;
                case 19:
                    if (paused) paused = false;
                    // Firing is turned back on for both sides only here, just before step 20 waits
                    // for the wall to be shot.
                    player.FireEnabled = true;
                    computer.FireEnabled = true;
                    tutorialStep++;
                    break;
                default:
                    if (paused) paused = false;
                    player.HandleInput(gestureSample);
                    break;

            }
        }


        /// <summary>
        /// Press-and-release handling for pause buttons. While any finger is down, the button under
        /// the last touch point gets FingerDown if none is held yet. On the first frame with no
        /// touches, the held button's action runs only if the finger was released inside it;
        /// released elsewhere, the button is let go with no action, so dragging off a button
        /// cancels it.
        /// </summary>
        private void HandleInputPauseMenu(InputState input)
        {
            // LongCount over the touch collection just asks whether any finger is down this frame.
            if (input.TouchState.LongCount() > 0)
            {

                lastTouchPosition = input.TouchState.Last().Position;

                if (pressedButton == null)
                {
                    // Only the group on screen is hit-tested: the four main buttons normally, Yes
                    // and No while the question is shown.
                    if (confirmation == false)
                    {
                        if (buttonContinue.CheckBounds(lastTouchPosition))
                        {
                            if ((buttonContinue.IsPressed == false) && (buttonContinue.IsLocked == false))
                            {
                                buttonContinue.FingerDown();
                                // Only matters if one touch point falls inside two buttons in the
                                // same frame: the later one is kept and the earlier one is let go.
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = buttonContinue;

                            }
                        }
                        if (buttonRestart.CheckBounds(lastTouchPosition))
                        {
                            if ((buttonRestart.IsPressed == false) && (buttonRestart.IsLocked == false))
                            {
                                buttonRestart.FingerDown();
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = buttonRestart;

                            }
                        }
                        if (buttonBack.CheckBounds(lastTouchPosition))
                        {
                            if ((buttonBack.IsPressed == false) && (buttonBack.IsLocked == false))
                            {
                                buttonBack.FingerDown();
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = buttonBack;

                            }
                        }
                        if (buttonHowto.CheckBounds(lastTouchPosition))
                        {
                            if ((buttonHowto.IsPressed == false) && (buttonHowto.IsLocked == false))
                            {
                                buttonHowto.FingerDown();
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = buttonHowto;

                            }
                        }


                    }
                    else // Confirmation
                    {
                        if (buttonYes.CheckBounds(lastTouchPosition))
                        {
                            if ((buttonYes.IsPressed == false) && (buttonYes.IsLocked == false))
                            {
                                buttonYes.FingerDown();
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = buttonYes;

                            }
                        }
                        if (buttonNo.CheckBounds(lastTouchPosition))
                        {
                            if ((buttonNo.IsPressed == false) && (buttonNo.IsLocked == false))
                            {
                                buttonNo.FingerDown();
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = buttonNo;

                            }
                        }

                    }
                }
            }
            else if (input.TouchState.LongCount() == 0)
            {
                if ((pressedButton != null) && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition))
                {
                    pressedButton.FingerUp();
                    if (!pressedButton.IsLocked)
                    {

                        // Dispatch on the number given at construction. Continue resumes; restart
                        // and back only raise the question and remember which one asked; how to
                        // play pushes its screen on top while this one stays paused; Yes carries
                        // out the remembered action; No closes the question.
                        switch (pressedButton.LevelNumber)
                        {

                            case 0: // Continue
                                paused = false;
                                break;
                            case 1: // Restart
                                lastButtonPressed = pressedButton.LevelNumber;
                                confirmation = true;
                                break;
                            case 2: // Back
                                lastButtonPressed = pressedButton.LevelNumber;
                                confirmation = true;
                                break;
                            case 3: // How to play
                                this.ScreenManager.AddScreen(new HowtoScreen(), null);
                                break;
                            case 4: // Yes
                                switch (lastButtonPressed)
                                {
                                    case 2:
                                        // The back destination is survival to mode selection,
                                        // trial to trial levels, Config.Mode 3 to the PACMAN list,
                                        // anything else to the normal list; the new screen is
                                        // added before this one exits.
                                        if (Config.Mode == 4)
                                        { ScreenManager.AddScreen(new ModeSelectionScreen(), null); }
                                        else if (Config.IsTrial)
                                        {
                                            ScreenManager.AddScreen(new TrialLevelSelectionScreen(), null);
                                        }
                                        else if (Config.Mode != 3)
                                        {
                                            ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                                        }
                                        else
                                        {
                                            ScreenManager.AddScreen(new PacmanLevelSelectionScreen(), null);
                                        }
                                        ExitScreen();
                                        break;
                                    case 1:
                                        // Restarting rebuilds the level, player and AI in place;
                                        // InitializeLevel clears paused, so play resumes at once
                                        // unless the level is a tutorial.
                                        InitializeLevel();
                                        break;
                                }

                                confirmation = false;
                                break;
                            case 5:
                                confirmation = false;
                                break;
                        }


                    }
                }
                else if (pressedButton != null)
                {
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }
        }

        /// <summary>
        /// Draws over the HUD and field: a 70% black layer, the title, then either the four main
        /// buttons or the confirmation question. The question adds a second 70% layer, so the main
        /// menu's backdrop ends up darker still.
        /// </summary>
        private void DrawPauseMenu(GameTime time)
        {
            //Draw a translucent shadow in the background
            ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720),
                Microsoft.Xna.Framework.Color.Black * 0.7f);

            DrawString(hudFont, "Paused", new Microsoft.Xna.Framework.Vector2(240, 90), textColor, true, 1.0f);

            // The shared Button offset is cleared every frame before any button draws.
            Button.Offset = 0;
            if (confirmation == false)
            {
                buttonHowto.Draw(time);
                buttonBack.Draw(time);
                buttonRestart.Draw(time);
                buttonContinue.Draw(time);
            }
            else
            {
                //Draw a translucent shadow in the background
                ScreenManager.SpriteBatch.Draw(backgroundTexture, new Microsoft.Xna.Framework.Rectangle(0, 80, 480, 720),
                Microsoft.Xna.Framework.Color.Black * 0.7f);
                switch (lastButtonPressed)
                {
                    case 1:
                        DrawString(hudFont, "Are you sure you want", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                        DrawString(hudFont, "to restart the game?", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                        break;
                    case 2:
                        DrawString(hudFont, "Are you sure you want", new Microsoft.Xna.Framework.Vector2(240, 250), textColor, true, 1.0f);
                        DrawString(hudFont, "to exit to the menu?", new Microsoft.Xna.Framework.Vector2(240, 300), textColor, true, 1.0f);
                        break;
                }
                // The warning differs by game type because survival loses the run's score as well
                // as the level.
                if (Config.Mode != 4)
                {
                    DrawString(hudFont, "You will loose all your", new Microsoft.Xna.Framework.Vector2(240, 370), textColor, true, 1.0f);
                    DrawString(hudFont, "progress in this level", new Microsoft.Xna.Framework.Vector2(240, 420), textColor, true, 1.0f);
                }
                else //Survival mode
                {
                    DrawString(hudFont, "You will loose all your", new Microsoft.Xna.Framework.Vector2(240, 370), textColor, true, 1.0f);
                    DrawString(hudFont, "progress and score", new Microsoft.Xna.Framework.Vector2(240, 420), textColor, true, 1.0f);
                }


                buttonYes.Draw(time);
                buttonNo.Draw(time);
            }

        }

        /// <summary>
        /// Mirrors DrawPauseMenu and the hit tests: only the button group currently on screen is
        /// updated.
        /// </summary>
        private void UpdatePauseMenu(GameTime time)
        {
            if (confirmation == false)
            {
                buttonHowto.Update(time);
                buttonBack.Update(time);
                buttonRestart.Update(time);
                buttonContinue.Update(time);
            }
            else
            {
                buttonYes.Update(time);
                buttonNo.Update(time);
            }
        }

        /// <summary>
        /// Starts the next survival wave in place, keeping the same map and player. It resets the
        /// AI's spawn timer and kill count, raises the wave, shows the banner, sets the wave's tank
        /// count and then rewrites map tiles at waves above 5, 10 and 15. These blocks run again on
        /// every later wave, and the later blocks overwrite some cells set by earlier ones, for
        /// example (4, 0) and (5, 0).
        /// </summary>
        private void RiseSurvivalLevel()
        {
            SurvivalLevelTimeout = SurvivalLevelTimeoutDef;
            computer.tankTimeout = 5000;
            computer.SurvivalLevel++;
            LevelTextTimeout = TextFadeTimeout;
            computer.SurvivalDestroyedTankCount = 0;
            // The stats copy is updated first because the tank count below is computed from it.
            Config.Stats.SurvivalLevel = computer.SurvivalLevel;
            // Seven tanks plus the wave number, capped at 20: wave 6 gets 13 tanks, and wave 13
            // and later get 20.
            computer.TanksNumber = 7 + Config.Stats.SurvivalLevel;
            if (computer.TanksNumber > 20)
                computer.TanksNumber = 20;

            if (computer.SurvivalLevel > 5)
            {
                level.ChangeTile(4, 5, 80);
                level.ChangeTile(5, 5, 80);
                level.ChangeTile(4, 6, 80);
                level.ChangeTile(5, 6, 80);
            }
            if (computer.SurvivalLevel > 10)
            {
                level.ChangeTile(4, 0, 0);
                level.ChangeTile(5, 0, 0);
                level.ChangeTile(4, 1, 80);
                level.ChangeTile(5, 1, 80);

                level.ChangeTile(0, 5, 0);
                level.ChangeTile(0, 6, 0);
                level.ChangeTile(1, 5, 80);
                level.ChangeTile(1, 6, 80);

                level.ChangeTile(8, 5, 80);
                level.ChangeTile(8, 6, 80);
                level.ChangeTile(9, 5, 0);
                level.ChangeTile(9, 6, 0);


                level.ChangeTile(4, 10, 80);
                level.ChangeTile(5, 10, 80);
                level.ChangeTile(4, 11, 0);
                level.ChangeTile(5, 11, 0);
            }
            if (computer.SurvivalLevel > 15)
            {
                level.ChangeTile(1, 0, 28);
                level.ChangeTile(2, 0, 28);
                level.ChangeTile(4, 0, 28);
                level.ChangeTile(5, 0, 28);
                level.ChangeTile(7, 0, 28);
                level.ChangeTile(8, 0, 28);

                level.ChangeTile(0, 1, 28);
                level.ChangeTile(9, 1, 28);

                level.ChangeTile(0, 2, 28);
                level.ChangeTile(9, 2, 28);

                level.ChangeTile(0, 5, 28);
                level.ChangeTile(9, 5, 28);
                level.ChangeTile(0, 6, 28);
                level.ChangeTile(9, 6, 28);

                level.ChangeTile(0, 9, 28);
                level.ChangeTile(9, 9, 28);

                level.ChangeTile(0, 10, 28);
                level.ChangeTile(9, 10, 28);

                level.ChangeTile(1, 11, 28);
                level.ChangeTile(2, 11, 28);
                level.ChangeTile(4, 11, 28);
                level.ChangeTile(5, 11, 28);
                level.ChangeTile(7, 11, 28);
                level.ChangeTile(8, 11, 28);
            }

        }
        #region Collisions

        #endregion
    }
}
