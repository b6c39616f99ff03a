/*
 * Runs the title menu. LoadContent reads the saved configuration, starts the theme music and
 * builds the play, options and extras buttons, plus a purchase button when Config.IsTrial is set.
 * HandleInput tracks at most one pressed button, and a release whose last touch point still lies
 * inside an unlocked pressed button sets loadNext. Update then switches on that button's
 * LevelNumber to push the matching screen and exit this one, while the hardware Back button exits
 * the game. Draw shows the buttons and title at full strength, or dims them under a LOADING label
 * once loadNext is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Phone.Shell;
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class MainMenuScreen : GameScreen
    {
        #region Declaraciones

        Texture2D titleTexture;
        Texture2D backgroundTexture;

        SpriteFont font;
        Song mainTheme;

        //Indica si hay que cargar el siguiente screen
        bool loadNext;
        /// <summary>
        /// Gates the loadTimeout countdown in Update; while it is false the timeout keeps the value
        /// HandleInput gave it.
        /// </summary>
        bool cheatEnabled;
        /// <summary>
        /// Milliseconds to wait before the chosen screen opens. HandleInput sets it to 0 on each
        /// confirmed press, so with no countdown the switch happens on the next Update.
        /// </summary>
        int loadTimeout;
        /// <summary>
        /// Vertical shift for the title and caption text in Draw; it is only ever 0 on this screen.
        /// </summary>
        int offset;
        Color textColor;

        //Color
        Color backGroundColor;

        //Last touch position
        Vector2 lastTouchPosition;

        //Elemento Presionado
        Button pressedButton;

        //Lista de botones
        List<Button> buttonList;

        #endregion

        #region Inicialización

        /// <summary>
        /// Constructor por defecto.
        /// </summary>
        public MainMenuScreen()
        {
            //Inicializacion del Gesture Type
            EnabledGestures = GestureType.None;

            backGroundColor = Color.DimGray;

            offset = 0;
            // Button.Offset is a static value shared by every Button, and TankSelectionScreen sets
            // it to its scroll position. Zeroing it here and in Update keeps this menu from
            // starting at another screen's scroll.
            Button.Offset = 0;
            loadNext = false;
            cheatEnabled = false;
            loadTimeout = 0;
        }

        public override void LoadContent()
        {
            // Must run before HudColor and IsTrial are read, since the text colour and the
            // purchase button both come from the loaded configuration.
            Config.CargarConfig();
            textColor = Config.HudColor;
            // 30 is only the starting capacity; the list ends up with three buttons, or four in
            // trial mode.
            buttonList = new List<Button>(30);
            pressedButton = null;

            font = Load<SpriteFont>("Fonts/HUDFont");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");

            titleTexture = Load<Texture2D>("Textures/logojuego");
            SpriteFont menuFont = Load<SpriteFont>("Fonts/MenuFont");

            Texture2D bordeCasilla = Load<Texture2D>("Textures/Menu/button_border");
            Texture2D transparente = Load<Texture2D>("Textures/Menu/transparente");

            // A single sound instance is passed to all the buttons rather than one per button.
            SoundEffectInstance pressSound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            mainTheme = Load<Song>("Music/main_theme");
            // The music starts from LoadContent, so it plays as soon as the menu appears.
            MotorSonido.Instance.PlayMusic(mainTheme);

            // The integer before the colour (0 here) is the id that Update later reads back as
            // LevelNumber: 0 opens ModeSelectionScreen, 2 OptionsScreen, 3 InfoScreen and 4
            // PurchaseScreen.
            Button buttonPlay = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_play"),
                Load<Texture2D>("Textures/Menu/button_border_play"),
                transparente, transparente,
                menuFont, pressSound, 0, textColor, new Vector2(32, 260));
            // HandleInput presses only unlocked buttons, so each menu button is explicitly
            // unlocked.
            buttonPlay.IsLocked = false;
            buttonPlay.ShowNumber = false;
            buttonList.Add(buttonPlay);

            Button options = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_options"),
                Load<Texture2D>("Textures/Menu/button_border_options"),
                transparente, transparente,
                menuFont, pressSound, 2, textColor, new Vector2(32, 480));
            options.IsLocked = false;
            options.ShowNumber = false;
            buttonList.Add(options);

            Button extras = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_extras"),
                Load<Texture2D>("Textures/Menu/button_border_extras"),
                transparente, transparente,
                menuFont, pressSound, 3, textColor, new Vector2(256, 480));
            extras.IsLocked = false;
            extras.ShowNumber = false;
            buttonList.Add(extras);

            // The purchase button exists only in trial mode, which is also when Draw shows the
            // TRIAL label.
            if (Config.IsTrial)
            {
                Button purchase = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                    Load<Texture2D>("Textures/Menu/button_credits_back"),
                    Load<Texture2D>("Textures/Menu/button_purchase_border"),
                    transparente, transparente,
                    menuFont, pressSound, 4, textColor, new Vector2(64, 700));
                purchase.IsLocked = false;
                purchase.ShowNumber = false;
                buttonList.Add(purchase);
            }

        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }


        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Back is polled every frame and quits the whole game from this screen instead of
            // returning to an earlier one.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.Game.Exit();
            }

            if (loadNext)
            {
                if (cheatEnabled)
                {
                    // The countdown runs only while cheatEnabled is set; otherwise loadTimeout
                    // stays at the 0 set on release.
                    loadTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                }

                // With loadTimeout at 0, this condition holds on the first Update after a
                // confirmed press.
                if (loadTimeout <= 0)
                {
                    if (pressedButton != null)
                    {
                        // pressedButton is left set after a successful release so its id can be
                        // read here. Each case adds the new screen before calling ExitScreen on
                        // this one.
                        switch (pressedButton.LevelNumber)
                        {
                            case 0:
                                ScreenManager.AddScreen(new ModeSelectionScreen(), null);
                                ExitScreen();
                                break;
                            case 2:
                                ScreenManager.AddScreen(new OptionsScreen(), null);
                                ExitScreen();
                                break;
                            case 3:
                                ScreenManager.AddScreen(new InfoScreen(), null);
                                ExitScreen();
                                break;
                            case 4:
                                ScreenManager.AddScreen(new PurchaseScreen(), null);
                                ExitScreen();
                                break;
                            // Any other id opens nothing and leaves the screen as it is.
                            default:
                                break;
                        }
                    }
                }
            }
            // Reset every frame so the shared Button.Offset stays 0 while this menu is active.
            Button.Offset = 0;
            //Llamado del update de la base
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Replaces this screen with a fresh MainMenuScreen, which reloads the configuration and
        /// all content through LoadContent.
        /// </summary>
        private void service_Activated(object sender, ActivatedEventArgs e)
        {
            ScreenManager.AddScreen(new MainMenuScreen(), null);
            ExitScreen();
        }
        #endregion

        #region Input Handling


        public override void HandleInput(InputState input)
        {
            // Any active touch counts as a press; the branch below handles the frame with no
            // touches.
            if (input.TouchState.LongCount() > 0)
            {
                // Saved because TouchState is empty on release, so the release test checks this
                // last known point instead.
                lastTouchPosition = input.TouchState.Last().Position;

                // Once a button is held, sliding the finger onto another button does not change
                // the selection.
                if (pressedButton == null)
                {
                    foreach (Button button in buttonList)
                    {
                        if (button.CheckBounds(lastTouchPosition))
                        {
                            {
                                if (button.IsPressed == false && button.IsLocked==false)
                                {
                                    button.FingerDown();
                                    // pressedButton is null when this loop starts, so this fires
                                    // only when two button bounds both contain the touch. The
                                    // later button in the list wins and the earlier one is
                                    // released.
                                    if (pressedButton != null)
                                    {
                                        pressedButton.FingerUp();
                                    }
                                    pressedButton = button;
                                }
                            }
                        }
                    }
                }
            }

            else if (input.TouchState.LongCount() == 0)
            {
                // A press counts only if the finger was last seen inside the same button.
                // pressedButton stays set so Update can read its LevelNumber.
                if (pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition))
                {
                    pressedButton.FingerUp();
                    if(!pressedButton.IsLocked)
                    {
                        loadTimeout = 0;
                        loadNext = true;
                    }
                }
                else if(pressedButton!=null)
                {
                    // The finger was released outside the button, so the press is cancelled and
                    // nothing loads.
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }

            base.HandleInput(input);
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // The screen is cleared first, then the full background is drawn before any button or
            // text.
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            if (loadNext)
            {
                // While loading, the title, captions and buttons are all drawn at 0.3 alpha so
                // only the LOADING label stands out.
                ScreenManager.SpriteBatch.Draw(titleTexture, new Vector2(0, offset + 50), Color.Yellow * 0.3f);
                DrawString(font, "V1.2", new Vector2(400, offset), textColor, false, 0.3f);
                DrawString(font, "by GALTEVAN",new Vector2(240,offset+190), textColor, true, 0.3f);
                foreach (Button button in buttonList)
                {
                    // Transparency is written on each button just before drawing, so the dimming
                    // applies from the frame in which loadNext becomes true.
                    button.transparency = 0.3f;
                    button.Draw(gameTime);
                }
                DrawString(font, "LOADING...", new Vector2(240, 400), textColor, true, 1f);
            }
            else
            {
                foreach (Button button in buttonList)
                {
                    button.Draw(gameTime);
                }
                // Outside loading, the buttons are drawn before the title, so the logo lies on top
                // wherever they overlap.
                ScreenManager.SpriteBatch.Draw(titleTexture, new Vector2(0, offset + 50), Color.Yellow);
                DrawString(font, "V1.2", new Vector2(400, offset), textColor, false, 1f);
                DrawString(font, "by GALTEVAN", new Vector2(240, offset + 180), textColor, true, 1f);
                if (Config.IsTrial)
                {
                    // Shown only in trial mode, in yellow rather than the HUD colour.
                    DrawString(font, "TRIAL", new Vector2(300, offset + 150), Color.Yellow, true, 1f);
                }
            }

            ScreenManager.SpriteBatch.End();
        }

        #region Low Level

        /// <summary>
        /// Draws a black copy 3 pixels right and down first, then the coloured text on top, giving
        /// a drop shadow.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font,
                                                 text,
                                                 new Vector2(position.X + 3,
                                                             position.Y + 3),
                                                 Color.Black);


            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// Same shadow scheme, but the origin sits at half the font's line spacing so position.Y
        /// marks the vertical middle of the line, and the text is scaled by fontScale. With the
        /// plain Begin() used here, draw order rather than layer depth decides what overlaps.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font,
                                                 text,
                                                 new Vector2(position.X + 3,
                                                             position.Y + 3),
                                                 Color.Black, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);


            ScreenManager.SpriteBatch.DrawString(font, text, position, color,0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                // The cast applies to the measured width before halving, so the shift is in whole
                // pixels: a 101-pixel string moves 50 pixels left to centre on position.X.
                int length = (int)font.MeasureString(text).X / 2;
                position.X -= length;
            }

            // The shadow is offset 2 pixels here, and both shadow and text colours are scaled by
            // transparency, so 0.3 gives a faint copy of each.
            ScreenManager.SpriteBatch.DrawString(font,text,new Vector2(position.X + 2,position.Y + 2),
                                                 Color.Black*transparency);


            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }
        #endregion
        #endregion
    }
}
