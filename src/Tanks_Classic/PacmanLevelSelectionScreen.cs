/*
 * A touch-driven, scrolling level picker for Pac-Wars that lays out one button per level in two
 * columns. HandleInput turns touches and gestures into state flags, a scroll offset and a pressed
 * button. Update applies drag velocity, inertia and clamping to that offset, publishes it through
 * the static Button.Offset, and starts a GameplayScreen in PACMAN mode once a selection is
 * confirmed. Holding one of levels 1–10 enters a digit of a four-digit code instead of selecting.
 * A complete code is passed to the gameplay screen after a two-second message that Draw shows.
 */
namespace Tanks_Classic {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;
    using GameStateManagement;

    /// <summary>
    /// Level selection screen for the Pac-Wars levels.
    /// </summary>
    class PacmanLevelSelectionScreen : GameScreen {
        #region Fields

        Texture2D titleTexture;
        Texture2D backgroundTexture;
        SpriteFont font;

        bool loadNext;

        /// <summary>
        /// Four entered digits, in order; -1 marks a slot not yet entered.
        /// </summary>
        int[] code;
        int codeDigit;
        /// <summary>
        /// Combined four-digit code handed to GameplayScreen, or -1 when no full code was entered.
        /// </summary>
        int finalCode;
        bool cheatEnabled;
        /// <summary>
        /// Milliseconds left before the level loads; it only counts down while a code message is
        /// shown.
        /// </summary>
        int loadTimeout;

        /// <summary>
        /// While positive, HandleInput ignores plain touch presses and releases, so lifting a
        /// finger after a drag or hold does not also select a level.
        /// </summary>
        int dragTimeout;

        float offset;
        /// <summary>
        /// Offset at the previous sample, used by Update to derive scroll speed.
        /// </summary>
        float offsetAnterior;

        /// <summary>
        /// Most negative scroll offset allowed; the offset is always clamped to [maxOffset, 0].
        /// </summary>
        int maxOffset;

        /// <summary>
        /// Scroll speed in pixels per millisecond, clamped to ±3; it keeps gliding after a drag
        /// ends.
        /// </summary>
        float speed;

        bool dragging;
        bool holding;

        float lastPosition;

        Color textColor;
        Color backGroundColor;

        #endregion

        #region Initialization

        Vector2 lastTouchPosition;

        Button pressedButton;

        List<Button> buttonList;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PacmanLevelSelectionScreen() {
            EnabledGestures = GestureType.Hold | GestureType.FreeDrag | GestureType.DragComplete;

            this.textColor = Utils.Config.HudColor;
            this.backGroundColor = Color.DimGray;

            loadNext = false;

            this.offset = 0;
            this.dragging = false;
            this.holding = false;

            code = new int[4];
            for (int i = 0; i < 4; i++) {
                code[i] = -1;
            }
            codeDigit = 0;
            cheatEnabled = false;
            finalCode = -1;
            loadTimeout = 0;
            dragTimeout = 0;

            if (Utils.Config.UltimoNivelJugado == 0) {
                Utils.Config.UltimoNivelJugado = Utils.Config.PacWarsUnlockedLevels;
            }

            // Scrolls so the row of the last played level sits near y=700, with integer division
            // picking the row. Example: level 9 gives 9/2=4, 4*256+150=1174, so the offset is
            // -474. Level 1 gives +550, which Update later clamps to 0.
            offset = -(Utils.Config.UltimoNivelJugado / 2 * 256 + 150) + 700;
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent screen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent() {
            buttonList = new List<Button>(30);
            pressedButton = null;

            font = Load<SpriteFont>("Fonts/HUDFont");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            titleTexture = Load<Texture2D>("Textures/logojuego");

            SpriteFont buttonFont = Load<SpriteFont>("Fonts/MenuFont");
            Texture2D buttonTextureLocked = Load<Texture2D>("Textures/Menu/button_locked");
            Texture2D buttonTextureBorder = Load<Texture2D>("Textures/Menu/button_border");
            Texture2D medalsTexture = Load<Texture2D>("Textures/Menu/medals");

            // Fixed limit, independent of PAC_LEVEL_NUMBER.
            maxOffset = -612;
            
            SoundEffectInstance sound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();
            // Odd levels go in the left column (x=32) and even levels in the right (x=256). Each
            // pair shares a row 256 px apart, so level 3 and level 4 both sit at y=150+1*256=406.
            for (int i = 1; i <= Utils.GameConstants.PAC_LEVEL_NUMBER; i++) {
                Vector2 position = Vector2.Zero;
                if (i % 2 == 0) {
                    position.X = 48 * 4 + 64;
                }
                else {
                    position.X = 16 * 2;
                }
                position.Y = (((i - 1)/2) * 256) + 150;

                string texturePath = "Textures/Menu/button_14";

                Button newButton = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                    Load<Texture2D>(texturePath), buttonTextureBorder, buttonTextureLocked, medalsTexture, buttonFont,
                    sound, i, Color.Blue, position);
                // Only levels up to the unlocked count clear IsLocked; the rest keep the lock
                // state the Button constructor gives them.
                if (i <= Utils.Config.PacWarsUnlockedLevels) {
                    newButton.IsLocked = false;
                }


                newButton.Medal1 = false;
                newButton.Medal2 = false;
                newButton.Medal3 = false;

                buttonList.Add(newButton);
            }

            // Button.Offset is static and shared by every button. Update overwrites it with this
            // screen's offset each frame while not loading.
            Button.Offset = 0;
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent() {
            base.UnloadContent();
        }

        #endregion

        #region See-Doo-Gah

        /// <summary>
        /// Updates the state of the level selection screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // The hardware Back button returns to mode selection.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed) {
                ScreenManager.AddScreen(new ModeSelectionScreen());
                ExitScreen();
            } else if (loadNext) {
                // Without a code, loadTimeout is 0, so the level loads on the first Update after
                // confirmation.
                if (cheatEnabled)
                    loadTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                if (loadTimeout <= 0) {
                    GameMode gameMode = GameMode.PACMAN;

                    // The mode is always PACMAN here, and finalCode is -1 unless a full code was
                    // entered.
                    ScreenManager.AddScreen(new GameplayScreen(pressedButton.LevelNumber, this.finalCode, gameMode));
                    this.ExitScreen();
                }
            } else {
                if (dragging) {
                    // While dragging, speed is the offset change per elapsed millisecond since the
                    // last update, so releasing keeps the finger's momentum.
                    speed = (offset - offsetAnterior) / gameTime.ElapsedGameTime.Milliseconds;
                    offsetAnterior = offset;

                    if (speed > 3) {
                        speed = 3;
                    } else if (speed < -3) {
                        speed = -3;
                    }
                } else {
                    // Glide: the offset keeps moving and speed decays by 0.02 per update, not per
                    // millisecond. A speed of 3 therefore takes 150 updates to stop.
                    offset += speed * gameTime.ElapsedGameTime.Milliseconds;

                    if (speed > 0f) {
                        speed -= 0.02f;
                        if (speed <= 0f) {
                            speed = 0;
                        }
                    } else if (speed < 0f) {
                        speed += 0.02f;
                        if (speed >= 0f) {
                            speed = 0;
                        }
                    }
                }

                // The glide can overshoot, so the offset is clamped again here.
                if (offset < maxOffset) {
                    offset = maxOffset;
                } else if (offset > 0) {
                    offset = 0;
                }

                Button.Offset = offset;
            }

            if (dragTimeout > 0) {
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            base.Update(gameTime, otherScreenHasFocus, false);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input) {
            // A finger is down and no drag or hold cool-down is running.
            if (input.TouchState.LongCount() > 0 && dragTimeout <= 0) {
                if (!dragging && !holding && !loadNext) {
                    lastTouchPosition = input.TouchState.Last().Position;

                    // Each touched, unpressed, unlocked button takes the press and releases the
                    // previous one, so only one button stays pressed.
                    foreach (Button b in buttonList) {
                        if (b.CheckBounds(lastTouchPosition) && !b.IsPressed && !b.IsLocked) {
                            b.FingerDown();

                            if (pressedButton != null)
                                pressedButton.FingerUp();
                            pressedButton = b;
                        }
                    }
                } else {
                    // Once a drag or hold is under way, the pressed button is released so the
                    // gesture cannot also select a level.
                    if (pressedButton != null && !loadNext) {
                        pressedButton.FingerUp();
                        pressedButton = null;
                    }
                }
            } else if (input.TouchState.LongCount() == 0 && dragTimeout <= 0) {
                dragging = false;
                holding = false;

                // A release counts as a selection only if the finger was last over the pressed
                // button and the list is not still gliding, with |speed| below 0.001.
                if (!dragging && pressedButton != null && pressedButton.IsPressed
                    && pressedButton.CheckBounds(lastTouchPosition)
                    && Math.Abs(speed) < 0.001f) {
                    pressedButton.FingerUp();
                    if (!pressedButton.IsLocked) {
                        // Example: holding levels 1, 6, 1 and 8 fills code with 1,6,1,8, giving
                        // finalCode = 1000+600+10+8 = 1618. The 2000 ms timeout leaves the code
                        // message on screen before loading.
                        if (code[0] != -1 && code[1] != -1 && code[2] != -1 && code[3] != -1) {
                            finalCode = 1000 * code[0] + 100 * code[1] + 10 * code[2] + code[3];
                            cheatEnabled = true;
                            loadTimeout = 2000;
                        } else {
                            cheatEnabled = false;
                            loadTimeout = 0;
                        }
                        loadNext = true;
                    }
                }
            }

            foreach (GestureSample gesture in input.Gestures) {
                    // The first FreeDrag sample only records the finger's y. Each later sample
                    // moves the offset by the finger's movement, so going from y=400 to y=380
                    // lowers the offset by 20.
                    if (gesture.GestureType == GestureType.FreeDrag) {
                        if (!dragging) {
                            dragging = true;
                            holding = false;
                            lastPosition = gesture.Position.Y;
                        } else {
                            // Storing the pre-move offset lets Update's speed calculation reflect
                            // this drag step.
                            offsetAnterior = offset;

                            offset -= lastPosition - gesture.Position.Y;
                            lastPosition = gesture.Position.Y;

                            if (offset < maxOffset) {
                                offset = maxOffset;
                            } else if (offset > 0) {
                                offset = 0;
                            }
                        }
                    }
                    // After a drag ends, a 600 ms cool-down stops the finger's release from being
                    // read as a tap.
                    if (gesture.GestureType == GestureType.DragComplete && !loadNext) {
                        dragging = false;
                        holding = false;
                        dragTimeout = 600;

                        if (pressedButton != null) {
                            pressedButton.FingerUp();
                            pressedButton = null;
                        }
                    }
                    // Only levels 1–10 act as digit keys: level n gives digit n, and level 10
                    // gives 0.
                    if (gesture.GestureType == GestureType.Hold && !loadNext && pressedButton != null && pressedButton.LevelNumber <= 10) {
                        dragging = false;
                        holding = true;
                        dragTimeout = 600;

                        if (pressedButton.LevelNumber != 10)
                            code[codeDigit] = pressedButton.LevelNumber;
                        else
                            code[codeDigit] = 0;

                        // codeDigit wraps from 3 back to 0, so a fifth hold starts a new code in
                        // slot 0.
                        codeDigit++;
                        if (codeDigit >= 4) {
                            codeDigit = 0;
                        }
                        // Right after the first digit of a new code is stored, the other three
                        // slots are cleared. This stops digits from an older code from completing
                        // the new one.
                        if (codeDigit == 1) {
                            code[1] = code[2] = code[3] = -1;
                        }

                        // A hold only records a digit; the button glows and is released without
                        // loading a level.
                        pressedButton.Glow();
                        pressedButton.FingerUp();
                        pressedButton = null;
                    }
            }

            base.HandleInput(input);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            float transparency = 1;
            // While loading, buttons and the title are drawn at 30% opacity behind the loading
            // text.
            if (loadNext) {
                transparency = 0.3f;
                // The x value 320-80 = 240 is the anchor that the centering overload shifts left
                // by half the text width.
                this.DrawString(font, "LOADING LEVEL " + pressedButton.LevelNumber.ToString() + "...", new Vector2((320 - 160 / 2), 400), this.textColor, true, 1);
                if (cheatEnabled) {
                    string firstLine;
                    string secondLine;
                    firstLine = "CODE " + finalCode + ":";

                    // Known codes map to a label, and any other complete code shows "WRONG CODE".
                    // The code itself still goes to GameplayScreen unchanged.
                    switch (finalCode) {
                        case 1234:
                        case 1111:
                            secondLine = "BASIC HACKING";
                            break;
                        case 1618:
                            secondLine = "GOD MODE";
                            break;
                        case 6666:
                            secondLine = "AS WARM AS HELL";
                            break;
                        case 3141:
                            secondLine = "RAINY AFTERNOON";
                            break;
                        case 2414:
                            secondLine = "LET IT SNOW";
                            break;
                        case 2718:
                            secondLine = "SPEEDY GONZALES";
                            break;
                        case 4325:
                            secondLine = "TOUGH MAN";
                            break;
                        default:
                            secondLine = "WRONG CODE";
                            break;
                    }
                    this.DrawString(font, firstLine, new Vector2((320 - 160 / 2), 450), this.textColor, true, 1);
                    this.DrawString(font, secondLine, new Vector2((320 - 160 / 2), 490), this.textColor, true, 1);
                }
            }

            foreach (Button b in buttonList) {
                b.transparency = transparency;
                b.Draw(gameTime);
            }

            // The title moves with the scroll offset, 100 px above the first row of buttons.
            this.DrawString(font, "Pac-Wars levels:", new Vector2((320 - 160 / 2), offset + 100), Color.Blue * transparency, 1.5f, true, 1);

            // Digits entered so far show in the top-left corner, 20 px apart.
            for (int i = 0; i < 4; i++) {
                if (code[i] != -1) {
                    this.DrawString(font, code[i].ToString(), new Vector2(i * 20, 0), this.textColor * transparency, false, 1);
                }
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Black shadow offset by 3 px, drawn first so the coloured text lands on top.
        /// </summary>
        void DrawString(SpriteFont font, String text, Vector2 position, Color color) {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// The origin at half the line spacing centres the text vertically on position.Y and scales
        /// it by fontScale.
        /// </summary>
        void DrawString(SpriteFont font, String text, Vector2 position, Color color, float fontScale) {

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3),
                Color.Black, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
            
            ScreenManager.SpriteBatch.DrawString(font, text, position,
                color, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        /// <summary>
        /// When centering, half the measured width is taken off a local copy of position, so the
        /// caller's vector is unchanged. Shadow and text are both faded by transparency.
        /// </summary>
        void DrawString(SpriteFont font, String text, Vector2 position, Color color, bool center, float transparency) {
            if (center) {
                int textWidth = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - textWidth;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2),
                Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position,
                color * transparency);
        }

        void DrawString(SpriteFont font, String text, Vector2 position, Color color, float fontScale, bool center, float transparency) {
            if (center) {
                // The measured width is multiplied by fontScale, so centering stays correct for
                // scaled text, such as the 1.5× title.
                int textWidth = (int)(font.MeasureString(text).X * fontScale / 2);
                position.X = position.X - textWidth;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2),
                Color.Black * transparency,
                0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);

            ScreenManager.SpriteBatch.DrawString(font, text, position,
                color * transparency,
                0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);
        }
        #endregion

        /// <summary>
        /// Reads the configured mode. Config mode 1 cycles modes by level range, and NIGHTMARE and
        /// PACMAN pass through unchanged. Any other value gives NORMAL.
        /// </summary>
        private GameMode getMode(int level) { // Dependiendo del nivel, devuelve el modo en que se juega. Es útil para jugar con un orden aleatorio de modos
            int mode = Utils.Config.Mode;

            GameMode gameMode;
            switch (mode) {
                case 1:
                    // Because && binds tighter than ||, levels below 9, 17–24 and 33–40 give
                    // MODE1985, levels above 40 give MONO, and 9–16 and 25–32 give MODE1991. Level
                    // 20, for example, gives MODE1985.
                    if (level < 9 || level > 16 && level < 25
                        || level > 32 && level < 41)
                        gameMode = GameMode.MODE1985;
                    else if (level > 40)
                        gameMode = GameMode.MONO;
                    else
                        gameMode = GameMode.MODE1991;
                    break;
                case (int)GameMode.NIGHTMARE:
                    gameMode = GameMode.NIGHTMARE;
                    break;
                case (int)GameMode.PACMAN:
                    gameMode = GameMode.PACMAN;
                    break;
                default:
                    gameMode = GameMode.NORMAL;
                    break;
            }
            return gameMode;
        }
    }
}
