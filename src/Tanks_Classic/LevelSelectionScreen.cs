/*
 * Shows a vertically scrolling two-column grid of level buttons for the current Utils.Config.Mode
 * and starts the level the player picks. HandleInput turns raw touches into button presses, and
 * turns VerticalDrag, DoubleTap and Flick gestures into scrolling, cancelling and code-digit
 * entry. Update turns the resulting offset and speed into inertial scrolling. Once loadNext is
 * set, Update instead opens the next screen and exits. The scroll position reaches the buttons
 * through the static Button.Offset, which LoadContent resets and Update writes each frame. Flicks
 * on levels 1 to 10 build a four-digit code; if the code is complete when a level is tapped, it is
 * passed on as finalCode and shown during a two-second delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Tanks_Classic;
using Microsoft.Xna.Framework.Input;
namespace Tanks_Classic
{
    class LevelSelectionScreen : GameScreen
    {
        //Textures
        Texture2D titleTexture, backgroundTexture;

        //Fonts
        SpriteFont font;

        //Level loading
        bool loadNext = false;
        /// <summary>
        /// Up to four entered code digits, each 0 to 9, with -1 marking an empty slot; a code
        /// counts as complete only when no slot is -1.
        /// </summary>
        int[] code;
        /// <summary>
        /// Slot that the next flicked digit goes into; it wraps from 3 back to 0.
        /// </summary>
        int codeDigit;
        /// <summary>
        /// Number parsed from the four digits when a level is tapped with a complete code, and
        /// handed to the next screen; it stays -1 when no code was complete.
        /// </summary>
        int finalCode;
        bool cheatEnabled;
        /// <summary>
        /// Milliseconds left before loading once loadNext is set; it only counts down while
        /// cheatEnabled, so a level tapped without a code opens on the next Update.
        /// </summary>
        int loadTimeout;

        /// <summary>
        /// Milliseconds during which HandleInput ignores touch state after a double tap or a code
        /// flick, so the lifting finger is not read as a tap.
        /// </summary>
        int dragTimeout;


        /// <summary>
        /// Vertical scroll of the whole list in pixels, kept between maxOffset and 0; more negative
        /// values show later levels.
        /// </summary>
        float offset = 0;
        /// <summary>
        /// Offset on the previous frame, used by Update to derive scroll speed while dragging.
        /// </summary>
        float offsetAnterior;
        int maxOffset;

        /// <summary>
        /// Scroll speed in pixels per millisecond, clamped to ±3 while dragging and decayed toward
        /// 0 afterwards; a tap only selects a level when its size is below 0.001.
        /// </summary>
        float speed;

        bool dragging = false;
        /// <summary>
        /// Set by a code flick; blocks new button presses until every finger has left the screen.
        /// </summary>
        bool holding;
        /// <summary>
        /// Y of the last VerticalDrag sample; each later drag sample moves offset by the
        /// difference.
        /// </summary>
        float lastPosition;

        //Background and text colors
        Color textColor;
        Color backGroundColor;

        //For touch detection
        Vector2 lastTouchPosition;
        /// <summary>
        /// Button currently held down, or the chosen button once loadNext is true; Update and Draw
        /// read its LevelNumber while loading.
        /// </summary>
        Button pressedButton = null;

        List<Button> buttonList;

        public LevelSelectionScreen()
        {
            // Only these gestures reach input.Gestures; taps are read from the raw TouchState
            // instead.
            this.EnabledGestures = GestureType.DoubleTap |
                                                (GestureType.VerticalDrag | GestureType.Flick);

            //pone el color de la pantalla al blanco o al negro dependiendo de si está seleccionado en el menú de configuración
            textColor = Utils.Config.HudColor;


            backGroundColor = Color.DimGray;

            this.offset = 0;
            this.dragging = false;

            // All four digits start empty (-1), so no code is applied until four flicks have been
            // made.
            this.code = new int[4];
            for (int i = 0; i < 4; i++)
            {
                code[i] = -1;
            }

            this.codeDigit = 0;
            this.cheatEnabled = false;
            this.finalCode = -1;
            this.loadTimeout = 0;
            this.dragTimeout = 0;
            this.holding = false;

            switch (Utils.Config.Mode)
            {
                case 1:
                case 2:
                    break;
                // Outside modes 1 and 2, a last-played level of 0 is replaced with UnlockedLevels
                // so the list opens near the player's progress; modes 1 and 2 keep the stored
                // value.
                default:
                    //Para evitar llamarlo cero veces
                    if (Utils.Config.UltimoNivelJugado == 0)
                        Utils.Config.UltimoNivelJugado = Utils.Config.UnlockedLevels;
                    break;
            }

            // Scrolls so the row of the last played level is on screen: for level 5, 5/2 = 2,
            // 2*256+150 = 662 and -662+700 = 38, which Update then clamps to 0; for level 20 the
            // result is -(2560+150)+700 = -2010.
            this.offset = -(Utils.Config.UltimoNivelJugado / 2 * 256 + 150) + 700;
        }
        public override void LoadContent()
        {
            // The list is rebuilt on each load, so buttons from an earlier load are not kept.
            this.buttonList = new List<Button>(30);
            this.pressedButton = null;

            font = Load<SpriteFont>("Fonts/HUDFont");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            titleTexture = Load<Texture2D>("Textures/logojuego");

            SpriteFont buttonFont = Load<SpriteFont>("Fonts/MenuFont");

            Texture2D lockedTexture = Load<Texture2D>("Textures/Menu/button_locked");
            Texture2D buttonTexture = Load<Texture2D>("Textures/Menu/button_border");
            Texture2D medalTexture = Load<Texture2D>("Textures/Menu/medals");

            // Lowest allowed offset; Update and the drag handler both clamp to it.
            this.maxOffset = -5732;

            Color color;

            // Tint passed to every button, one per mode; modes not listed fall back to white.
            switch (Utils.Config.Mode)
            {
                default:
                    color = Color.White;
                    break;
                case 1:
                    color = Color.Yellow;
                    break;
                case 2:
                    color = Color.Red;
                    break;
                case 3:
                    color = Color.Blue;
                    break;
            }

            // A single sound instance is created here, and that same instance is handed to every
            // button.
            SoundEffectInstance selectSound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            for (int i = 1; i <= Utils.GameConstants.LEVEL_NUMBER; i++)
            {
                // Odd levels go in the left column at x 32 and even levels in the right column at
                // x 256; each pair shares a 256-pixel row starting at y 150, so level 5 sits at x
                // 32, y (4/2)*256+150 = 662.
                Vector2 Position = Vector2.Zero;
                string texture;

                //Posicion
                if (i % 2 == 0)
                {
                    Position.X = 256;
                }
                else
                {
                    Position.X = 32;
                }

                Position.Y = ((i - 1) / 2 * 256 + 150);

                //Textura del boton
                if (i <= 40)
                    texture = "Textures/Menu/button_" + (((i - 1) / 8) * 2 + 1);
                else
                    texture = "Textures/Menu/button_11";

                // Among levels 1–40 the face texture changes every eight levels: 1–8 use button_1,
                // 9–16 use button_3 ((8/8)*2+1), and so on up to 33–40 with button_9; every level
                // above 40 uses button_11.
                Button button = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>(texture), buttonTexture, lockedTexture, medalTexture, buttonFont, selectSound, i, color, Position);

                // The default mode unlocks levels up to UnlockedLevels. Modes 1 and 2 unlock by
                // world of eight levels: 1–8 read index 0 and 9–16 read index 1, and every level
                // from 41 on reads index 5, since (41-1)/8 is already 5. Mode 3 has no case and
                // leaves the button's lock state unchanged.
                switch (Utils.Config.Mode)
                {
                    default:
                        if (i <= Utils.Config.UnlockedLevels)
                            button.IsLocked = false;
                        break;

                    case 1:
                        if ((i < 48 && Utils.Config.RetroUnlockedWorlds[(i - 1) / 8]) || (i >= 48 && Utils.Config.RetroUnlockedWorlds[5]))
                            button.IsLocked = false;
                        break;

                    case 2:
                        if ((i < 48 && Utils.Config.NightmareUnlockedWorlds[(i - 1) / 8]) || (i >= 48 && Utils.Config.NightmareUnlockedWorlds[5]))
                            button.IsLocked = false;
                        break;
                }

                // Medal flags are indexed by level number starting at 1, so these arrays need an
                // entry at index LEVEL_NUMBER.
                button.Medal1 = Utils.Config.BronzeMedals[i];
                button.Medal2 = Utils.Config.SilverMedals[i];
                button.Medal3 = Utils.Config.GoldMedals[i];

                this.buttonList.Add(button);
            }

            // Resets the shared static scroll of all buttons; Update overwrites it with offset
            // from the first frame on.
            Button.Offset = 0;
        }



        public override void UnloadContent()
        {
            base.UnloadContent();

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Back returns to mode selection even while a level is waiting to load.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new ModeSelectionScreen(), null);
                ExitScreen();
            }
            else if (loadNext)
            {
                // Without a code, loadTimeout is 0, so the check below passes on the first Update
                // after the tap.
                if (cheatEnabled)
                    loadTimeout -= gameTime.ElapsedGameTime.Milliseconds;

                if (loadTimeout <= 0)
                {
                    //Determina el game mode dependiendo del nivel
                    GameMode mode = getMode(pressedButton.LevelNumber);

                    // NORMAL and NIGHTMARE levels go through tank selection first, while the other
                    // modes start gameplay directly; both screens receive the level number and
                    // finalCode.
                    if (mode == GameMode.NORMAL || mode == GameMode.NIGHTMARE)
                        ScreenManager.AddScreen(new TankSelectionScreen(pressedButton.LevelNumber, finalCode, mode), null);
                    else
                        ScreenManager.AddScreen(new GameplayScreen(pressedButton.LevelNumber, finalCode, mode), null);

                    // Remembered so the constructor scrolls to this level the next time the list
                    // opens.
                    Utils.Config.UltimoNivelJugado = pressedButton.LevelNumber;

                    ExitScreen();
                }
            }
            else
            {
                if (dragging)
                {
                    // While a finger drags, speed is the offset change since the last frame
                    // divided by the elapsed milliseconds; for example, a 30-pixel move over 16 ms
                    // gives 1.875.
                    speed = (offset - offsetAnterior) / gameTime.ElapsedGameTime.Milliseconds;
                    offsetAnterior = offset;
                    if (speed > 3)
                        speed = 3;
                    else if (speed < -3)
                        speed = -3;
                }
                else
                {
                    // After release the list keeps moving at speed and slows by 0.02 per frame,
                    // not per millisecond, so a flick at the maximum of 3 coasts for 150 frames.
                    offset += speed * gameTime.ElapsedGameTime.Milliseconds;

                    //Detiene lentamente el movimiento
                    if (speed > 0)
                    {
                        speed -= .02f;
                        if (speed <= 0)
                            speed = 0;
                    }
                    else if (speed < 0)
                    {
                        speed += .02f;
                        if (speed >= 0)
                            speed = 0;
                    }
                }

                // This clamp covers both dragging and coasting; speed is not reset here, so
                // coasting against a limit only ends when the speed has decayed.
                if (offset < maxOffset)
                    offset = maxOffset;
                else if (offset > 0)
                    offset = 0;

                // Every button reads this static value when drawing, so the whole grid scrolls
                // together.
                Button.Offset = offset;
            }

            // This countdown gates the touch handling in HandleInput.
            if (dragTimeout > 0)
            {
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Passes false for coveredByOtherScreen whatever value was received.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            #region A finger is touching the screen
            // With fingers down and no double-tap or flick timeout running, a fresh touch presses
            // the button under it.
            if (input.TouchState.LongCount() > 0 && dragTimeout <= 0)
            {
                //checks only if theres no other finger pressed
                if (!dragging && !holding && !loadNext)
                {
                    //For getting the last position where a finger was pressed 
                    lastTouchPosition = input.TouchState.Last().Position;
                    // The last touch point is checked against every button; an unlocked, unpressed
                    // hit releases any previously pressed button and becomes pressedButton.
                    foreach (Button button in buttonList)
                    {

                        if (button.CheckBounds(lastTouchPosition)
                            && !button.IsPressed
                            && !button.IsLocked)
                        {
                            button.FingerDown();

                            if (pressedButton != null)
                                pressedButton.FingerUp();
                            
                            pressedButton = button;
                        }
                        
                    }
                }
                else
                {
                    // During a drag or hold, a pending press is released so scrolling never
                    // selects a level; once loading has started it is left alone, because Update
                    // and Draw still read it.
                    if (pressedButton != null && !loadNext)
                    {
                        pressedButton.FingerUp();
                        pressedButton = null;
                    }
                }
            }
            #endregion

            #region Fingers off the screen

            else if (input.TouchState.LongCount() == 0 && dragTimeout <= 0)
            {
                // Lifting every finger ends any drag or hold.
                dragging = false;
                holding = false;

                #region if there was a simple tap, and not a drag or a hold
                if (!dragging)
                {
                    // A release selects a level only when the same button is still pressed, the
                    // last touch lay inside it and the list has stopped moving, so letting go
                    // after a drag or while coasting opens nothing.
                    if (pressedButton != null
                        && pressedButton.IsPressed
                        && pressedButton.CheckBounds(lastTouchPosition)
                        && Math.Abs(speed) < 0.001f)
                    {
                        pressedButton.FingerUp();

                        if (!pressedButton.IsLocked)
                        {
                            // A complete code is joined into a number: digits 1, 6, 1, 8 give
                            // 1618, and 0, 1, 2, 3 give 123 because parsing drops the leading
                            // zero. The 2000 ms timeout keeps the code message on screen before
                            // loading.
                            if (code[0] != -1 && code[1] != -1 && code[2] != -1 && code[3] != -1)
                            {
                                Int32.TryParse(code[0].ToString() + code[1].ToString() + code[2].ToString() + code[3].ToString(), out finalCode);
                                cheatEnabled = true;
                                this.loadTimeout = 2000;
                            }
                            else
                            {
                                cheatEnabled = false;
                                this.loadTimeout = 0;
                            }
                            // From here on, Update takes the loading branch instead of scrolling,
                            // and touch presses are ignored.
                            loadNext = true;
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region Looks for gestures
            foreach (GestureSample gest in input.Gestures)
            {
                #region Si hay dragging
                // The first drag sample only records the Y position, and later samples move offset
                // by the change; a finger moving from y 400 to 380 lowers offset by 20, and the
                // list follows it upward.
                if (gest.GestureType == GestureType.VerticalDrag)
                {
                    //Aprieta el primer dedo sobre la pantalla de selección
                    if (!dragging)
                    {
                        dragging = true;
                        holding = false;
                        lastPosition = gest.Position.Y;
                    }
                    else //no es el primer dedo
                    {
                        offsetAnterior = offset;
                        offset -= lastPosition - gest.Position.Y;

                        lastPosition = gest.Position.Y;

                        if (offset < maxOffset)
                            offset = maxOffset;
                        else if (offset > 0)
                            offset = 0;
                    }

                }
                #endregion

                #region Si hay doble toque
                // A double tap cancels any drag, hold or press and blocks touch handling for 600
                // ms.
                if (gest.GestureType == GestureType.DoubleTap && !loadNext)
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
                #endregion

                #region Si hay flick sobre un boton de la pantalla de seleccion
                // A flick that starts on one of levels 1–10 enters a digit instead of scrolling:
                // level 10 gives 0, and the others give their own number.
                if (gest.GestureType == GestureType.Flick && !loadNext && pressedButton != null
                    && pressedButton.LevelNumber <= 10)
                {
                    dragging = false;
                    holding = true;
                    dragTimeout = 600;

                    if (pressedButton.LevelNumber != 10)
                        code[codeDigit] = pressedButton.LevelNumber;
                    else
                        code[codeDigit] = 0;

                    // After the fourth digit the index wraps to 0; when the next digit lands in
                    // slot 0 the other slots are cleared, so a fifth flick starts a new code
                    // rather than editing the old one.
                    codeDigit++;
                    if (codeDigit >= 4)
                        codeDigit = 0;

                    if (codeDigit == 1)
                        code[1] = code[2] = code[3] = -1;

                    // Glow shows that the digit was taken, and releasing the button keeps the
                    // flick from also being read as a tap.
                    pressedButton.Glow();
                    pressedButton.FingerUp();
                    pressedButton = null;

                }
                #endregion
            }
            #endregion


            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);


            // While loading, the grid, heading and digits fade to 30% behind the loading text.
            float transparency = 1f;
            if (loadNext)
            {
                transparency = 0.3f;
                DrawString(font, "LOADING LEVEL " + pressedButton.LevelNumber.ToString() + "...",
                                                                new Vector2(240,400),
                                                                textColor,
                                                                true, 1f);
                if (cheatEnabled)
                {
                    string codeMessage = "CODE " + finalCode.ToString() + ":";
                    string finalMessage;
                    // A few known codes map to a label, and any other four-digit value shows WRONG
                    // CODE; finalCode is passed on as parsed either way.
                    switch (finalCode)
                    {
                        case 1234:
                        case 1111:
                            finalMessage = "BASIC HACKING";
                            break;

                        case 1618:
                            finalMessage = "GOD MODE";
                            break;

                        case 6666:
                            finalMessage = "AS WARM AS HELL";
                            break;

                        case 3141:
                            finalMessage = "RAINY AFTERNOON";
                            break;

                        case 2414:
                            finalMessage = "LET IT SNOW";
                            break;

                        case 2718:
                            finalMessage = "SPEEDY GONZALES";
                            break;

                        case 4325:
                            finalMessage = "TOUGH MAN";
                            break;

                        default:
                            finalMessage = "WRONG CODE";
                            break;
                    }

                    DrawString(font, codeMessage,
                                                                new Vector2(240, 450),
                                                                textColor,
                                                                true, 1f);
                    DrawString(font, finalMessage,
                                                                new Vector2(240, 490),
                                                                textColor,
                                                                true, 1f);
                }
            }

            // Every button gets the same transparency before drawing; its position already
            // includes the shared Button.Offset.
            foreach (Button button in buttonList)
            {
                button.transparency = transparency;
                button.Draw(gameTime);
            }

            // The heading is drawn at offset+100, so it scrolls away together with the first row.
            switch (Utils.Config.Mode)
            {
                default:
                    DrawString(font, "Select level:",
                                                            new Vector2(240, offset + 100),
                                                            Color.White * transparency,
                                                            1.5f,
                                                            true, 1f);
                
                    break;
                case 1:
                    DrawString(font, "Old School levels:",
                                                            new Vector2(240, offset + 100),
                                                            Color.Yellow * transparency,
                                                            1.5f,
                                                            true, 1f);
                    
                    break;
                case 2:
                    DrawString(font, "Nightmare levels:",
                                                    new Vector2(240, offset + 100),
                                                    Color.Red * transparency,
                                                    1.5f,
                                                    true, 1f);
                    break;
                case 3:
                    DrawString(font, "Pac-Wars levels:",
                                                    new Vector2(240, offset + 100),
                                                    Color.Blue * transparency,
                                                    1.5f,
                                                    true, 1f);
                    break;
            }
            // Entered digits are drawn in the top-left corner, 20 pixels apart, and empty slots
            // are skipped.
            for (int i = 0; i < 4; i++)
            {
                if (this.code[i] != -1)
                    DrawString(font, this.code[i].ToString(), new Vector2((i * 20), 0), textColor * transparency, false, 1.0f);

            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws a black copy 3 pixels down and right first, which gives the text a drop shadow.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// The origin at half the line spacing makes position the vertical middle of the line
        /// rather than its top.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 5f);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 5f);
        }

        /// <summary>
        /// With center set, position becomes the horizontal middle of the text; the shadow is
        /// offset by 2 pixels, and both copies are scaled by transparency.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                int widthOfText = (int)(font.MeasureString(text).X / 2);
                position.X -= widthOfText;
            }
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }

        /// <summary>
        /// Same as the overload above but with a font scale; the centering width is scaled too, so
        /// scaled text stays centered.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale, bool center, float transparency)
        {

            if (center)
            {
                int widthOfText = (int)(font.MeasureString(text).X * fontScale / 2);
                position.X -= widthOfText;
            }
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 1f);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 1f);

        }

        /// <summary>
        /// In mode 1, levels 1–8, 17–24 and 33–40 map to MODE1985, levels 9–16 and 25–32 map to
        /// MODE1991, and every level above 40 maps to MONO. Modes 2 and 3 each use one mode for all
        /// levels, and any other mode value gives NORMAL.
        /// </summary>
        private GameMode getMode(int level)
        {
            switch (Utils.Config.Mode)
            {
                default:
                    return GameMode.NORMAL;   

                case 1: //Retro mode
                    if (level < 9 || (level > 16 && level < 25) || (level > 32 && level < 41))
                        return GameMode.MODE1985;

                    else if (level > 40)
                        return GameMode.MONO;
                    else
                        return GameMode.MODE1991;

                case 2:
                    return GameMode.NIGHTMARE;

                case 3:
                    return GameMode.PACMAN;
            }
        }

    }
}
