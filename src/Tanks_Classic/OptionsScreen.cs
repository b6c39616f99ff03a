/*
 * Builds and runs an options menu for sound, control scheme and resetting saved data. LoadContent
 * lays out eight touch buttons and the heading texts, and marks the current sound and control
 * choices in yellow. HandleInput tracks one pressed button from finger down to finger up and sets
 * loadNext when the finger lifts inside it. Update then runs that button's action on Utils.Config,
 * saving after each sound or control change. The Back button and the yes/no buttons move the
 * screen between the normal layout and a reset confirmation layout; the confirmation flag also
 * tells Draw which texts to show.
 */
#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Xml.Serialization;
using GameStateManagement;
#endregion

namespace Tanks_Classic
{
    /// <summary>
    /// The buttons are addressed by fixed list position (0 sound on, 1 sound off, 2 hidden, 3
    /// reset, 4 yes, 5 no, 6 virtual pad, 7 gestures), so the order of the Add calls in LoadContent
    /// must match the indexes used in Update.
    /// </summary>
    class OptionsScreen : GameScreen
    {
        #region Fields and properties
        private Texture2D backgroundTexture;
        private SpriteFont font;
        private SpriteFont font15;
        /// <summary>
        /// Set by HandleInput when a press ends inside its button; Update runs the action and
        /// clears it in every case from 0 to 7 except 2.
        /// </summary>
        private bool loadNext;
        /// <summary>
        /// Four slots that all start at -1.
        /// </summary>
        private int[] code;
        /// <summary>
        /// Set to 0 when a press completes, so the pending action runs on the next Update.
        /// </summary>
        private int loadTimeout;
        /// <summary>
        /// Counts down by elapsed milliseconds in Update while positive.
        /// </summary>
        private int dragTimeout;
        /// <summary>
        /// True while the reset confirmation is showing; it switches Draw to the warning text and
        /// makes Back return to the normal layout instead of leaving.
        /// </summary>
        private bool confirmation;
        
        private Color textColor;
        private Color backGroundColor;
        /// <summary>
        /// Kept between frames because release frames have no touches; the release test reuses the
        /// last position seen while touching.
        /// </summary>
        private Vector2 lastTouchPosition;

        /// <summary>
        /// The button currently held down, or the one whose release is waiting for Update. It stays
        /// set after a completed press, and the switch in Update reads it.
        /// </summary>
        private Button pressedButton;
        private List<MenuText> textList;
        private List<Button> buttonList;

        /// <summary>
        /// Running vertical cursor for the Add* helpers; each helper moves it down after placing
        /// its text.
        /// </summary>
        private int yPos;
        #endregion

        #region Initialization methods

        public OptionsScreen()
        {
            // Limits gesture delivery to free drags and drag completion.
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;
            textColor = Color.White;
            backGroundColor = Color.DimGray;

            loadNext = false;
            // The four entries start as -1.
            code = new int[4];
            for(int i = 0; i < 4; i++)
            {
                code[i] = -1;
            }
            loadTimeout = 0;
            dragTimeout = 0;
            confirmation = false;
        }

        public override void LoadContent()
        {
            // Clears any press left over, so HandleInput begins with no button held.
            pressedButton = null;

            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            // Used for the last two texture arguments of every button.
            Texture2D transparent = Load<Texture2D>("Textures/Menu/transparente");

            SpriteFont menuFont = Load<SpriteFont>("Fonts/MenuFont");

            textList = new List<MenuText>();

            //Title
            yPos = 50;
            // Title is drawn at y 80 (50 + 30), leaving yPos at 150.
            AddTitle("Options");

            //Sound Options
            yPos = 120;
            // Drawn at y 140 (120 + 20); the buttons below have fixed positions, so yPos only
            // affects later texts.
            AddSubtitle("    Sound:");
            
            //Createing buttons
            buttonList = new List<Button>();
            Button b1;
            SoundEffect buttonSound = Load<SoundEffect>("Sounds/Menu1");
            // A single sound instance is created and passed to all eight buttons.
            SoundEffectInstance t = buttonSound.CreateInstance();

            // The int argument (0 here, up to 7 below) equals the button's position in buttonList.
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_on_back"), Load<Texture2D>("Textures/Menu/button_on_border"), transparent, transparent, font, t, 0, Utils.Config.HudColor, new Vector2(72, 170));
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            //Button 2
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_on_back"), Load<Texture2D>("Textures/Menu/button_off_border"), transparent, transparent, font, t, 1, Utils.Config.HudColor, new Vector2(312, 170));
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            // Yellow marks the active choice; the other sound button keeps the colour it was
            // constructed with.
            if (Utils.Config.Sound)
            {
                buttonList[0].color = Color.Yellow;
            }
            else
            {
                buttonList[1].color = Color.Yellow;
            }

            //Button 3
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_credits_border"), transparent, transparent, font, t, 2, Utils.Config.HudColor, new Vector2(64, 300));
            b1.IsLocked = false;
            b1.ShowNumber = false;
            // Hidden in both the normal and confirmation layouts, and the switch in Update has no
            // case for it.
            b1.Visible = false;
            buttonList.Add(b1);

            //Button 4
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_reset_border"), transparent, transparent, font, t, 3, Utils.Config.HudColor, new Vector2(64, 600));
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            //Button 5
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_on_back"), Load<Texture2D>("Textures/Menu/button_yes_border"), transparent, transparent, font, t, 4, Utils.Config.HudColor, new Vector2(72, 500));
            // Yes and No (indexes 4 and 5) start hidden and are shown only in the confirmation
            // layout.
            b1.Visible = false;
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            //Button 6
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_on_back"), Load<Texture2D>("Textures/Menu/button_no_border"), transparent, transparent, font, t, 5, Utils.Config.HudColor, new Vector2(312, 500));
            b1.Visible = false;
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            //Controls options
            yPos = 280;
            // yPos was set to 280, so this heading is drawn at y 300, just above the control
            // buttons at y 330.
            AddSubtitle("    Control scheme:");

            //Button control 1
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_vpad"), Load<Texture2D>("Textures/Menu/button_vpad_border"), transparent, transparent, font, t, 6, Utils.Config.HudColor, new Vector2(32, 330));
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            //Button control 2
            b1 = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_gestures"), Load<Texture2D>("Textures/Menu/button_gestures_border"), transparent, transparent, font, t, 7, Utils.Config.HudColor, new Vector2(256, 330));
            b1.IsLocked = false;
            b1.ShowNumber = false;
            buttonList.Add(b1);

            // Any scheme other than VIRTUAL_PAD highlights the gestures button, which case 7 saves
            // as MIXED.
            if(Utils.Config.Control == Utils.ControlScheme.VIRTUAL_PAD)
            {
                buttonList[6].color = Color.Yellow;
            }
            else
            {
                buttonList[7].color = Color.Yellow;
            }
            

            // Resets the shared static Offset of both classes to zero once every item has been
            // created.
            Button.Offset = 0;
            MenuText.Offset = 0;
        }

        /// <summary>
        /// Añade un texto a la cola con los parámetros indicados
        /// </summary>
        /// <param name="text">Texto a mostrar</param>
        private void AddText(string text)
        {
            MenuText m = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Utils.Config.HudColor, 1f, new Vector2(30, yPos), false);
            textList.Add(m);
            yPos += 50;
        }

        private void AddSubtitle(string text)
        {
            yPos += 20;
            // With yPos 120 the subtitle lands at y 140, and the next item starts at 200.
            MenuText m = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Color.Yellow, 1f, new Vector2(30, yPos), false);
            textList.Add(m);
            yPos += 60;
        }

        private void AddTitle(string text)
        {
            yPos += 30;
            // Drawn with the larger font at x 240; the last argument is true here and false for
            // the other helpers.
            MenuText m = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font15, Color.Yellow, 1f, new Vector2(240, yPos), true);
            textList.Add(m);
            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Polled every frame rather than edge-triggered, so it acts each frame the button
            // reads as pressed.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                if(confirmation)
                {
                    // Restores the normal layout: everything visible except the hidden button 2
                    // and Yes/No.
                    confirmation = false;
                    buttonList[0].Visible = true;
                    buttonList[1].Visible = true;
                    buttonList[2].Visible = false;
                    buttonList[3].Visible = true;
                    buttonList[4].Visible = false;
                    buttonList[5].Visible = false;
                    buttonList[6].Visible = true;
                    buttonList[7].Visible = true;
                }
                else
                {
                    // Leaving adds the main menu first and saves the configuration before this
                    // screen exits.
                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    Utils.Config.GuardarConfig();
                    ExitScreen();
                }
            }

            // Runs the action of a completed press. loadTimeout is reset to 0 when a press
            // completes, so this normally fires on the next frame.
            if (loadNext == true && loadTimeout <= 0 && pressedButton != null)
            {
                // The case numbers are button indexes. For example, lifting a finger inside button
                // 6 runs case 6, which stores VIRTUAL_PAD, saves, and swaps the yellow highlight
                // from 7 to 6.
                switch (pressedButton.LevelNumber)
                {
                    case 0:
                        Utils.Config.Sound = true;
                        Utils.Config.GuardarConfig();
                        buttonList[0].color = Color.Yellow;
                        buttonList[1].color = Color.White;
                        loadNext = false;
                        break;
                    case 1:
                        Utils.Config.Sound = false;
                        Utils.Config.GuardarConfig();
                        buttonList[1].color = Color.Yellow;
                        buttonList[0].color = Color.White;
                        loadNext = false;
                        break;
                    // Does not touch the configuration; it only hides everything except Yes and
                    // No.
                    case 3:
                        loadNext = false;
                        confirmation = true;
                        buttonList[0].Visible = false;
                        buttonList[1].Visible = false;
                        buttonList[2].Visible = false;
                        buttonList[3].Visible = false;
                        buttonList[4].Visible = true;
                        buttonList[5].Visible = true;
                        buttonList[6].Visible = false;
                        buttonList[7].Visible = false;
                        break;
                    case 4:
                        loadNext = false;
                        // Resets the stored configuration, then marks sound-on as the active
                        // choice and returns to the normal layout. Buttons 6 and 7 keep their
                        // colours.
                        Utils.Config.RestablecerConfig();
                        buttonList[0].color = Color.Yellow;
                        buttonList[1].color = Color.White;
                        confirmation = false;
                        buttonList[0].Visible = true;
                        buttonList[1].Visible = true;
                        buttonList[2].Visible = false;
                        buttonList[3].Visible = true;
                        buttonList[4].Visible = false;
                        buttonList[5].Visible = false;
                        buttonList[6].Visible = true;
                        buttonList[7].Visible = true;
                        break;
                    // Cancelling only restores the normal layout; the configuration is not
                    // touched.
                    case 5:
                        loadNext = false;
                        buttonList[0].Visible = true;
                        buttonList[1].Visible = true;
                        buttonList[2].Visible = false;
                        buttonList[3].Visible = true;
                        buttonList[4].Visible = false;
                        buttonList[5].Visible = false;
                        buttonList[6].Visible = true;
                        buttonList[7].Visible = true;
                        confirmation = false;
                        break;
                    case 6:
                        Utils.Config.Control = Utils.ControlScheme.VIRTUAL_PAD;
                        Utils.Config.GuardarConfig();
                        buttonList[6].color = Color.Yellow;
                        buttonList[7].color = Color.White;
                        loadNext = false;
                        break;
                    case 7:
                        Utils.Config.Control = Utils.ControlScheme.MIXED;
                        Utils.Config.GuardarConfig();
                        buttonList[6].color = Color.White;
                        buttonList[7].color = Color.Yellow;
                        loadNext = false;
                        break;
                    default:
                        break;
                }
            }


            if (dragTimeout > 0)
            {
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Passes false for coveredByOtherScreen, whatever value the screen manager supplied.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // Any touch in the frame counts as a finger down, and only the last touch point is
            // used.
            if (input.TouchState.LongCount() > 0)
            {
                lastTouchPosition = input.TouchState.Last().Position;

                // A new button is picked only when none is held, so sliding onto another button
                // does not change the press.
                if (pressedButton == null)
                {
                    foreach (Button b in buttonList)
                    {
                        // Visibility is not part of this test, so bounds, pressed state and lock
                        // decide which button reacts.
                        if (b.CheckBounds(lastTouchPosition) && !b.IsPressed && !b.IsLocked)
                        {
                            b.FingerDown();
                            // If several buttons contain the point, the later one in the list
                            // wins, and the earlier one is released.
                            if (pressedButton != null)
                            {
                                pressedButton.FingerUp();
                            }
                            pressedButton = b;
                        }
                    }
                }
            }
            else if (input.TouchState.LongCount() == 0)
            {
                // A press counts only if the button is still pressed and the last touch point lies
                // inside it. Lifting the finger outside cancels the press.
                if (pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition))
                {
                    pressedButton.FingerUp();
                    if (!pressedButton.IsLocked)
                    {
                        // The press is committed here, but the action waits for Update.
                        loadTimeout = 0;
                        loadNext = true;
                    }

                }
                else if (pressedButton != null)
                {
                    // Cancelled press: releases the button and forgets it, so Update has nothing
                    // to run.
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();
            
            // The full-screen background is drawn first, so texts and buttons appear on top of it.
            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
            if (!confirmation)
            {
                // Heading texts are hidden during confirmation, so they do not overlap the warning
                // lines.
                foreach(MenuText t in textList)
                {
                    t.Draw(gameTime);
                }
            }
            else
            {
                // Each line is centred on x 240 at full opacity, with the four lines placed 50 to
                // 70 pixels apart.
                DrawString(font, "Are you sure you want", new Vector2(240, 250), Color.Yellow, true, 1f);
                DrawString(font, "to reset the game data?", new Vector2(240, 300), Color.Yellow, true, 1f);

                DrawString(font, "All your progress in the", new Vector2(240, 370), Color.Yellow, true, 1f);
                DrawString(font, "game will be lost", new Vector2(240, 420), Color.Yellow, true, 1f);
            }

            // All buttons are passed to Draw in both layouts.
            foreach (Button button in buttonList)
            {
                button.Draw(gameTime);
            }

            ScreenManager.SpriteBatch.End();
        }


        /// <summary>
        /// Helper draws text with shadows at the given position.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            // Black shadow offset by 3 pixels down and right, drawn first so the coloured text
            // covers it.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text,
                                                    new Vector2(position.X + 3, position.Y + 3),
                                                    Color.Black, 
                                                    0, 
                                                    new Vector2(0, font.LineSpacing / 2), 
                                                    fontScale, 
                                                    SpriteEffects.None, 
                                                    5f);

            ScreenManager.SpriteBatch.DrawString(font, text,
                                                 position,
                                                 color,
                                                 0,
                                                 new Vector2(0, font.LineSpacing / 2),
                                                 fontScale,
                                                 SpriteEffects.None,
                                                 5);
        }


        /// <summary>
        /// Helper draws text with shadows, optionally centered on the given position.
        /// Modified version that supports transparency.
        /// </summary>

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if(center)
            {
                // Shifts left by half the measured width. For example, text 300 pixels wide
                // centred at x 240 starts at x 90.
                int strOffset = (int)(font.MeasureString(text).X / 2);
                position.X -= strOffset;
            }
            ScreenManager.SpriteBatch.DrawString(font, text,
                                    new Vector2(position.X + 2, position.Y + 2),
                                    Color.Black * transparency
                                    );
            ScreenManager.SpriteBatch.DrawString(font, text,
                                    position,
                                    color * transparency
                                    );

        }
        #endregion
    }
}
