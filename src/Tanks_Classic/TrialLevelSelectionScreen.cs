/*
 * Lets the player pick a trial level from a vertically scrolling two-column grid of buttons, and
 * optionally enter a four-digit code first. HandleInput turns raw touches into button presses and
 * releases, FreeDrag samples into scroll offset, and Hold gestures into code digits; a completed
 * tap sets loadNext. Update then either scrolls the list with inertia and clamping, sharing the
 * offset through the static Button.Offset, or, once loadNext is set, waits out loadTimeout and
 * pushes the next screen. Draw renders the buttons, dimming them and showing a loading message and
 * code label while a level is pending. dragTimeout links both paths by pausing touch handling for
 * 600 ms after a drag or hold ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Phone.Tasks;

namespace Tanks_Classic
{
    class TrialLevelSelectionScreen : GameScreen
    {
        #region Fields

        Texture2D titleTexture;
        Texture2D backgroundTexture;

        SpriteFont font;

        /// <summary>
        /// Set when a tap completes on an unlocked button; from then on scrolling stops, touches no
        /// longer select buttons, and Update counts down to loading pressedButton's level.
        /// </summary>
        bool loadNext;
        /// <summary>
        /// Entered code digits, one per slot, with -1 marking an empty slot; a code counts as
        /// complete only when all four slots are non-negative.
        /// </summary>
        int[] code;
        /// <summary>
        /// Index of the slot the next Hold gesture writes, cycling 0 to 3.
        /// </summary>
        int codeDigit;
        /// <summary>
        /// Decimal value of the four digits, -1 unless a complete code was entered; passed to the
        /// next screen in either case.
        /// </summary>
        int finalCode;

        bool cheatEnabled;
        /// <summary>
        /// Milliseconds left before loading: 2000 with a code so its label can be read, 0
        /// otherwise.
        /// </summary>
        int loadTimeout;
        /// <summary>
        /// Milliseconds during which HandleInput skips touch handling after a drag or hold ends, so
        /// the lift that follows is not read as a tap.
        /// </summary>
        int dragTimeout;

        /// <summary>
        /// Vertical scroll of the button list in pixels, kept between maxOffset and 0; more
        /// negative values scroll further down.
        /// </summary>
        float offset;
        /// <summary>
        /// Offset at the previous frame, used by Update to estimate drag speed.
        /// </summary>
        float offsetAnterior;
        int maxOffset;

        /// <summary>
        /// Scroll velocity in pixels per millisecond, clamped to plus or minus 3; measured while
        /// dragging and applied as inertia afterwards.
        /// </summary>
        float speed;
        bool dragging;
        /// <summary>
        /// Set by a Hold gesture so touches that continue after the hold do not press another
        /// button.
        /// </summary>
        bool holding;
        /// <summary>
        /// Y of the previous FreeDrag sample; each new sample moves offset by the difference.
        /// </summary>
        float lastPosition;

        Color textColor;
        Color backGroundColor;

        /// <summary>
        /// Last touch point seen while idle, used when the finger lifts to check the tap still lies
        /// on the pressed button.
        /// </summary>
        Vector2 lastTouchPosition;

        /// <summary>
        /// Button currently held down, or null; pressing a new one releases the old, so at most one
        /// is pressed.
        /// </summary>
        Button pressedButton;
        List<Button> buttonList;

        #endregion

        /// <summary>
        /// Enables only drag and hold gestures; taps are detected from raw touch state in
        /// HandleInput instead.
        /// </summary>
        public TrialLevelSelectionScreen()
        {
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete | GestureType.Hold;

            textColor = Utils.Config.HudColor;
            backGroundColor = Color.DimGray;

            loadNext = false;
            offset = 0;
            dragging = false;

            code = new int[4];
            for (int i = 0; i < 4; i++)
                code[i] = -1;
            codeDigit = 0;
            cheatEnabled = false;
            finalCode = -1;
            loadTimeout = 0;
            dragTimeout = 0;

            holding = false;

            if (Utils.Config.UltimoNivelJugado == 0)
                Utils.Config.UltimoNivelJugado = Utils.Config.UnlockedLevels;

            // Scrolls so the last played level's row sits near screen y 700, using LoadContent's
            // row spacing: for level 5, 5/2 = 2, 2*256+150 = 662, offset = 700-662 = 38, which
            // Update clamps to 0; for level 9 it is 700-1174 = -474.
            offset = -((Utils.Config.UltimoNivelJugado / 2)*256+150) + 700;

        }

        public override void LoadContent()
        {
            // Textures are chosen by level number minus one, so at most ten trial levels can be
            // built; some levels share a texture.
            string[] nameList = new string[]
            {
                "Textures/Menu/button_1",
                "Textures/Menu/button_1",
                "Textures/Menu/button_3",
                "Textures/Menu/button_3",
                "Textures/Menu/button_5",
                "Textures/Menu/button_7",
                "Textures/Menu/button_9",
                "Textures/Menu/button_9",
                "Textures/Menu/button_13",
                "Textures/Menu/button_13"
            };

            buttonList = new List<Button>(30);

            pressedButton = null;
            font = Load<SpriteFont>("Fonts/HUDFont");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            titleTexture = Load<Texture2D>("Textures/logojuego");

            SpriteFont buttonFont = Load<SpriteFont>("Fonts/MenuFont");
            Texture2D buttonLocked = Load<Texture2D>("Textures/Menu/button_locked");
            Texture2D buttonBorder = Load<Texture2D>("Textures/Menu/button_border");
            Texture2D medals = Load<Texture2D>("Textures/Menu/medals");

            maxOffset = -612;

            SoundEffectInstance pushSound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            // Buttons go two per row: odd levels at x 32, even at x 256, rows 256 pixels apart
            // from y 150. Level 4, for example, gets (256, 406).
            for (int i = 1; i <= Utils.GameConstants.TRIAL_LEVEL_NUMBER; i++)
            {
                Vector2 position = Vector2.Zero;

                if (i % 2 == 0)
                    position.X = 256;
                else
                    position.X = 32;

                position.Y = ((i - 1)/2)*256 + 150;

                Button button = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                    Load<Texture2D>(nameList[i-1]), buttonBorder, buttonLocked, medals,
                    buttonFont, pushSound, i, Color.White, position);

                // Only levels up to the trial unlock count are opened; the rest keep the Button's
                // own locked state.
                if(i <= Utils.Config.TrialUnlockedLevels)
                    button.IsLocked = false;

                button.Medal1 = false;
                button.Medal2 = false;
                button.Medal3 = false;

                buttonList.Add(button);
            }

            // Button.Offset is static and shared by every button, so it is reset here and
            // refreshed from offset each frame in Update.
            Button.Offset = 0;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
            GameMode mode;

            // Back returns to mode selection at once, even while a level is pending.
            if (gamePadState.Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new ModeSelectionScreen(), null);
                ExitScreen();
            }
            else
            {
                // loadTimeout only counts down when a code was entered; without one it is already
                // 0 and the level starts this frame.
                if (loadNext)
                {
                    if (cheatEnabled)
                        loadTimeout -= gameTime.ElapsedGameTime.Milliseconds;

                    if (loadTimeout <= 0 && pressedButton != null)
                    {
                        if (pressedButton.LevelNumber == 9)
                            mode = GameMode.MODE1985;
                        else if (pressedButton.LevelNumber == 10)
                            mode = GameMode.MODE1991;
                        else
                            mode = GameMode.NORMAL;

                        // Modes needing a tank choice go through TankSelectionScreen first; others
                        // start gameplay directly, and finalCode travels with either.
                        if (mode == GameMode.MODE1991 || mode == GameMode.NIGHTMARE)
                            ScreenManager.AddScreen(new TankSelectionScreen(pressedButton.LevelNumber, finalCode, mode), null);
                        else
                            ScreenManager.AddScreen(new GameplayScreen(pressedButton.LevelNumber, finalCode, mode), null);

                        // Recorded so the list reopens scrolled to this level next time.
                        Utils.Config.UltimoNivelJugado = pressedButton.LevelNumber;
                        ExitScreen();
                    }
                }
                else
                {
                    // While dragging, HandleInput moves offset and only speed is measured here: 30
                    // pixels over 16 ms gives 1.875 px/ms, while faster flicks are capped at 3.
                    if (dragging)
                    {
                        speed = (offset - offsetAnterior) / gameTime.ElapsedGameTime.Milliseconds;
                        offsetAnterior = offset;

                        if (speed > 3)
                            speed = 3;
                        else if (speed < -3)
                            speed = -3;
                    }
                    else
                    {
                        // After a drag, the last speed keeps scrolling and decays by 0.02 per
                        // frame, stopping exactly at zero rather than reversing; a speed of 1
                        // stops after 50 frames.
                        offset += speed * gameTime.ElapsedGameTime.Milliseconds;

                        if (speed > 0)
                        {
                            speed -= 0.02f;
                            if (speed <= 0)
                                speed = 0;
                        }

                        else if (speed < 0)
                        {
                            speed += 0.02f;
                            if (speed >= 0)
                                speed = 0;
                        }
                    }

                    // Clamp so the list never scrolls above its top or past maxOffset, then share
                    // the result with the buttons.
                    if (offset < maxOffset)
                        offset = maxOffset;
                    else if (offset > 0)
                        offset = 0;

                    Button.Offset = offset;
                }
            }

            if (dragTimeout > 0)
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;

            // Passes false for coveredByOtherScreen, so the base class treats this screen as
            // uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // Touch input

            if (input.TouchState.LongCount() > 0 && dragTimeout <= 0)
            {
                // Press the pressed button.
                if (!dragging && !holding && !loadNext)
                {
                    // Only the most recent touch point is used when several fingers are down.
                    lastTouchPosition = input.TouchState.Last().Position;

                    foreach (Button button in buttonList)
                    {
                        if (button.CheckBounds(lastTouchPosition) && !button.IsPressed && !button.IsLocked)
                        {
                            button.FingerDown();

                            if (pressedButton != null)
                                pressedButton.FingerUp();

                            pressedButton = button;
                        }
                    }
                }

                // Unpress pressed button (out offset and dragging)
                else if (pressedButton != null && !loadNext)
                {
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }
            else if (input.TouchState.LongCount() == 0 && dragTimeout <= 0)
            {
                // Lifting every finger ends any drag or hold.
                dragging = false;
                holding = false;

                // Stoped dragging...
                if (!dragging && pressedButton != null && pressedButton.IsPressed &&
                    pressedButton.CheckBounds(lastTouchPosition) && Math.Abs(speed) < 0.001f)
                {
                    // Reached only when the lift is over the pressed button and speed is below
                    // 0.001 px/ms, so releasing while the list still glides does not start a
                    // level.
                    pressedButton.FingerUp();

                    if (!pressedButton.IsLocked)
                    {
                        // With all four slots filled the digits combine in decimal, e.g. {2,0,5,7}
                        // gives 2057, and loading waits 2000 ms so Draw can show the code;
                        // otherwise finalCode stays -1 and loading is immediate.
                        if (code[0] != -1 && code[1] != -1 && code[2] != -1 && code[3] != -1)
                        {
                            finalCode = code[0] * 1000 + code[1] * 100 + code[2] * 10 + code[3];
                            cheatEnabled = true;
                            loadTimeout = 2000;
                        }
                        else
                        {
                            cheatEnabled = false;
                            loadTimeout = 0;
                        }
                        loadNext = true;
                    }
                }
            }

            // But also the gesture input is done
            foreach(GestureSample gesture in input.Gestures){
                // The first FreeDrag sample only starts the drag and records its Y; later samples
                // move offset by the finger's vertical movement, clamped as in Update.
                if (gesture.GestureType == GestureType.FreeDrag)
                {
                    if (!dragging)
                    {
                        dragging = true;
                        holding = false;
                        lastPosition = gesture.Position.Y;
                    }
                    else
                    {
                        offsetAnterior = offset;
                        offset -= lastPosition - gesture.Position.Y;
                        lastPosition = gesture.Position.Y;

                        if (offset < maxOffset)
                            offset = maxOffset;
                        else if (offset > 0)
                            offset = 0;
                    }
                }

                // Ending a drag releases any pressed button and pauses touch handling for 600 ms,
                // so the finger lifting after a scroll is not taken as a tap.
                if (gesture.GestureType == GestureType.DragComplete && !loadNext)
                {
                    dragging = false;
                    holding = false;
                    dragTimeout = 600;

                    if (pressedButton != null)
                    {
                        pressedButton.FingerUp();
                        pressedButton = null;
                    }
                }

                // Holding a pressed button enters its level number as the next code digit, with
                // level 10 giving 0, then releases the button instead of starting a level.
                if (gesture.GestureType == GestureType.Hold && !loadNext && pressedButton != null && pressedButton.LevelNumber <= 10)
                {
                    // Press combination button
                    dragging = false;
                    holding = true;
                    dragTimeout = 600;

                    if(pressedButton.LevelNumber != 10)
                        code[codeDigit] = pressedButton.LevelNumber;
                    else
                        code[codeDigit] = 0;
                    // The slot index wraps after four digits; when it becomes 1 the digit just
                    // written starts a new code, so slots 1 to 3 are cleared. Holding 2, 0, 5, 7
                    // and then 3 leaves {3,-1,-1,-1}.
                    codeDigit++;
                    if (codeDigit >= 4)
                        codeDigit = 0;
                    if (codeDigit == 1)
                        code[1] = code[2] = code[3] = -1;

                    pressedButton.Glow();
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            // Begin() with no arguments uses deferred sorting, so items appear in call order and
            // the layer depths some DrawString overloads pass do not reorder them.
            ScreenManager.SpriteBatch.Begin();

            //Fondo
            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            float transparency = 1f;

            if (loadNext)
            {
                transparency = 0.3f;

                // pressedButton is non-null here because loadNext is only set while a button is
                // pressed and no input path clears it once loadNext is true.
                DrawString(font, "LOADING LEVEL " + pressedButton.LevelNumber.ToString() + "...", new Vector2(240, 400), textColor, true, 1f);
                if (cheatEnabled)
                {
                    string codeText = "";
                    // Listed codes map to a label; any other four-digit value shows WRONG CODE but
                    // is still passed on as finalCode.
                    switch (finalCode)
                    {
                        case 1234:
                        case 1111:
                            codeText = "BASIC HACKING";
                            break;
                        case 1618:
                            codeText = "GOD MODE";
                            break;
                        case 6666:
                            codeText = "AS WARM AS HELL";
                            break;
                        case 3141:
                            codeText = "RAINY AFTERNOON";
                            break;
                        case 2414:
                            codeText = "LET IT SNOW";
                            break;
                        case 2718:
                            codeText = "SPEEDY GONZALES";
                            break;
                        case 4325:
                            codeText = "TOUGH MAN";
                            break;
                        default:
                            codeText = "WRONG CODE";
                            break;
                    } 
                    DrawString(font, "CODE " + finalCode.ToString() + ":", new Vector2(240, 450), textColor, true, 1f);
                    DrawString(font, codeText, new Vector2(240, 490), textColor, true, 1f);
                }
            }

            foreach (Button button in buttonList)
            {
                button.transparency = transparency;
                button.Draw(gameTime);
            }

            // Placed at offset+100 so the title scrolls with the buttons.
            DrawString(font, "Trial Mode:", new Vector2(240, offset+100), Color.White * transparency, 1.5f, true, 1);

            // Entered digits appear at the top left, 20 pixels apart in slot order; empty slots
            // leave gaps.
            for(int i = 0; i < 4; i++)
            {
                if(code[i] != -1)
                    DrawString(font, code[i].ToString(), new Vector2(i * 20, 0), textColor * transparency, false, 1);
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws a black shadow 3 pixels down and right, then the text over it.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, position + new Vector2(3, 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// Scaled shadowed text with the origin at half the line height, so position marks the
        /// vertical middle of the line.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, position + new Vector2(3, 3), Color.Black, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        /// <summary>
        /// When centring, half the measured width is subtracted from position.X; transparency
        /// scales both the shadow and the text colour.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                int medio;
                medio = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - medio;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, position + new Vector2(2, 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale, bool center, float transparency)
        {
            if (center)
            {
                int medio;
                // The half-width is taken at the drawn scale: a 200-pixel-wide string at scale 1.5
                // shifts left by 150.
                medio = (int)(font.MeasureString(text).X * fontScale / 2);
                position.X = position.X - medio;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, position + new Vector2(2, 2), Color.Black * transparency, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);
        }

        /// <summary>
        /// Maps the configured mode to a GameMode; in mode 1 the result depends on the level in
        /// bands of eight, e.g. level 20 gives MODE1985, level 12 MODE1991 and level 41 MONO.
        /// Values other than 0 to 3 fall back to NORMAL.
        /// </summary>
        private GameMode getMode(int level)
        {
            GameMode mode;

            switch (Utils.Config.Mode)
            {
                case 0:
                default:
                    mode = GameMode.NORMAL;
                    break;
                case 1:
                    if (level < 9 || (level > 16 && level < 25) || (level > 32 && level < 41))
                        mode = GameMode.MODE1985;
                    else if (level > 40)
                        mode = GameMode.MONO;
                    else
                        mode = GameMode.MODE1991;
                    break;
                case 2:
                    mode = GameMode.NIGHTMARE;
                    break;
                case 3:
                    mode = GameMode.PACMAN;
                    break;
            }
            return mode;
        }
    }
}
