/*
 * Shows the player tanks as a vertical, scrollable column of buttons and, once an unlocked one is
 * picked, starts GameplayScreen with the level, code and mode this screen was built with.
 * Scrolling is kinetic. FreeDrag gestures move offset directly while dragging, and Update samples
 * the speed from each change. After release, the offset keeps moving at that speed while the speed
 * decays toward zero, always clamped to the range maxOffset to 0. Update publishes the result
 * through the static Button.Offset. Selection uses the same press-and-release tracking as the main
 * menu, but it is refused while the list is moving and for 600 ms after a drag ends. Back saves
 * the configuration and returns to the mode or level selection screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class TankSelectionScreen : GameScreen
    {
        #region Declaraciones

        Texture2D titleTexture;
        Texture2D backgroundTexture;

        SpriteFont font;

        //Indica si hay que cargar el siguiente screen
        bool loadNext;
        /// <summary>
        /// Milliseconds after a drag ends during which HandleInput ignores touches; Update counts
        /// it down.
        /// </summary>
        int dragTimeout;
        /// <summary>
        /// Vertical scroll position in pixels, kept between maxOffset and 0, where 0 shows the top
        /// of the list.
        /// </summary>
        float offset;
        /// <summary>
        /// Offset at the previous speed sample; Update divides the difference by the frame time.
        /// </summary>
        float offsetAnterior;
        /// <summary>
        /// Lowest allowed offset, set to -2000 in LoadContent, so the list scrolls at most 2000
        /// pixels up.
        /// </summary>
        int maxOffset;
        /// <summary>
        /// Scroll speed in pixels per millisecond. It is capped to ±3 while dragging and decays
        /// toward 0 after release.
        /// </summary>
        float speed;
        /// <summary>
        /// True from the first FreeDrag gesture until DragComplete or a frame with no touches.
        /// </summary>
        bool dragging;
        /// <summary>
        /// Touch Y of the previous FreeDrag sample, used to turn each gesture into a pixel delta.
        /// </summary>
        float lastPosition;
        Color textColor;
        //Color
        Color backGroundColor;

        //Last touch position
        Vector2 lastTouchPosition;

        //Elemento Presionado
        Button pressedButton;

        //Lista de botones
        List<Button> buttonList;
        /// <summary>
        /// Level, code and mode are passed on unchanged to GameplayScreen once a tank is chosen.
        /// </summary>
        int levelNumber;
        int code;
        GameMode mode;
        #endregion

        #region Inicialización

        /// <summary>
        /// Constructor por defecto.
        /// </summary>
        public TankSelectionScreen(int Level, int Code,GameMode Mode)
        {
            levelNumber = Level;
            code = Code;
            mode = Mode;
            // FreeDrag and DragComplete must be enabled for input.Gestures to report the gestures
            // that HandleInput scrolls with.
            EnabledGestures = GestureType.Hold | GestureType.FreeDrag | GestureType.DragComplete;
            textColor = Config.HudColor;
            backGroundColor = Color.DimGray;
            loadNext = false;
            offset = 0;
            dragging = false;
            dragTimeout = 0;
        }

        public override void LoadContent()
        {
            buttonList = new List<Button>(30);
            pressedButton = null;

            font = Load<SpriteFont>("Fonts/HUDFont");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");

            titleTexture = Load<Texture2D>("Textures/logojuego");
            SpriteFont menuFont = Load<SpriteFont>("Fonts/MenuFont");
            Texture2D lockedTexture = Load<Texture2D>("Textures/Menu/locked_tank_button");
            Texture2D transparente = Load<Texture2D>("Textures/Menu/transparente");
            Texture2D buttonBorder = Load<Texture2D>("Textures/Menu/tank_button_border");
            maxOffset = -2000;

            SoundEffectInstance pressSound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            // One button per player tank index. The index serves as both the texture suffix and
            // the button id that becomes Config.PlayerTankID.
            for (int i = 0; i < GameConstants.PLAYER_TANKS;i++ )
            {
                // When Config.Mode is 4, index 13 gets no button. Later buttons keep their
                // index-based positions, which leaves an empty slot.
                if (!(Config.Mode == 4&&i==13))
                {
                    Vector2 pos = Vector2.Zero;
                    pos.X = 0;
                    // Buttons are 190 pixels apart starting at 150: index 0 sits at Y 150 and
                    // index 2 at 530.
                    pos.Y = i * 190 + 150;
                    string fileName = "Textures/Menu/tank_button_" + i;
                    Button button = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                        Load<Texture2D>(fileName),
                        buttonBorder,
                        lockedTexture, transparente,
                        menuFont, pressSound, i, textColor, pos);
                    button.ShowNumber = false;
                    // Tanks not yet unlocked in Config.Tanks still get a button, but HandleInput
                    // will not press it.
                    button.IsLocked = !Config.Tanks[i];
                    button.color = Color.White;
                    buttonList.Add(button);
                }
            }

            // Resets the shared static offset so the buttons start unscrolled, matching offset =
            // 0.
            Button.Offset = 0;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }


        #endregion

        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                // The configuration is saved before leaving. Back then returns to the mode
                // selection screen in mode 4, the trial level list in trial mode, or the full
                // level list otherwise.
                Config.GuardarConfig();
                if (Config.Mode == 4)
                {
                    ScreenManager.AddScreen(new ModeSelectionScreen(), null);
                }
                else if (Config.IsTrial)
                {
                    ScreenManager.AddScreen(new TrialLevelSelectionScreen(), null);
                }
                else
                {
                    ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                }
                ExitScreen();
            }
            else if (loadNext)
            {
                // Once a tank is chosen, the next Update starts the game with the level, code and
                // mode this screen received.
                ScreenManager.AddScreen(new GameplayScreen(levelNumber, code,mode), null);
                ExitScreen();
            }
            else
            {
                if (dragging)
                {
                    // While dragging, speed is the offset change per millisecond since
                    // offsetAnterior was last written. A 30-pixel move over a 16 ms frame gives
                    // 1.875, and anything beyond 3 is cut to 3.
                    speed = (offset - offsetAnterior) / gameTime.ElapsedGameTime.Milliseconds;
                    offsetAnterior = offset;
                    if (speed > 3)
                    {
                        speed = 3;
                    }
                    else if (speed < -3)
                    {
                        speed = -3;
                    }
                }
                else
                {
                    // After release the list coasts, and the cast truncates toward zero. At speed
                    // 1.875 over 16 ms the list moves 30 pixels, but once speed times frame time
                    // falls under 1 pixel it stops moving while speed is still decaying.
                    offset += (int)(speed * gameTime.ElapsedGameTime.Milliseconds);
                    if (speed > 0)
                    {
                        // Decay is 0.04 per Update, not per millisecond, so a speed of 1.875 takes
                        // 47 frames to reach 0 whatever the frame length.
                        speed -= 0.04F;
                        if (speed <= 0)
                        {
                            speed = 0;
                        }
                    }
                    else if (speed < 0)
                    {
                        speed += 0.04F;
                        if (speed >= 0)
                        {
                            speed = 0;
                        }
                    }
                    
                }

                // Clamped after both dragging and coasting, so the list never scrolls past the top
                // (0) or the bottom (maxOffset).
                if (offset < maxOffset)
                {
                    offset = maxOffset;
                }
                else if (offset > 0)
                {
                    offset = 0;
                }
                // Publishes the scroll to every Button through the static Button.Offset.
                Button.Offset = offset;
                
            }
            // Runs in every branch so the post-drag lock always expires.
            if (dragTimeout > 0)
            {
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }
            //Llamado del update de la base
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        #endregion

        #region Input Handling

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Touches are ignored entirely for 600 ms after a DragComplete, so the finger lift
            // that ends a flick cannot also press a button.
            if (input.TouchState.LongCount() > 0 && dragTimeout<= 0)
            {
                // Presses start only when no drag is in progress.
                if (!dragging)
                {
                    lastTouchPosition = input.TouchState.Last().Position;

                    foreach (Button button in buttonList)
                    {
                        if (button.CheckBounds(lastTouchPosition))
                        {
                            {
                                if (button.IsPressed == false && button.IsLocked == false)
                                {
                                    button.FingerDown();
                                    if(pressedButton != null)
                                    {
                                        pressedButton.FingerUp();
                                    }
                                    pressedButton = button;
                                }
                            }
                        }
                    }
                }
                else if (pressedButton != null)
                {
                    // Once a drag begins, any button under the finger is released so scrolling
                    // never selects it.
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }

            else if (input.TouchState.LongCount() == 0 && dragTimeout <= 0)
            {
                // A frame with no touches also clears dragging, so the selection check below runs
                // on the release.
                dragging = false;
                // Selection needs the finger's last point inside the pressed button and the list
                // at rest, with speed under 0.001 in size, so lifting the finger after a flick
                // does not pick a tank.
                if (!dragging && pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition)
                    && Math.Abs(speed)<0.001F)
                {
                    pressedButton.FingerUp();
                    if (!pressedButton.IsLocked)
                    {
                        // The button id is the tank index from LoadContent, so it names the chosen
                        // tank directly.
                        Config.PlayerTankID = pressedButton.LevelNumber;
                        foreach (Button button in buttonList)
                        {
                            button.color = Color.White;
                        }
                        // loadNext makes the next Update open GameplayScreen, and Glow is called
                        // on the chosen button before that switch.
                        loadNext = true;
                        pressedButton.Glow();
                    }
                }
            }
            foreach (var gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.FreeDrag)
                {
                    // The first FreeDrag sample only records the finger's Y; movement starts with
                    // the second sample.
                    if (!dragging)
                    {
                        dragging = true;
                        lastPosition = gesture.Position.Y;
                    }
                    else
                    {
                        offsetAnterior = offset;
                        // The list follows the finger: moving from Y 300 to 280 gives offset -=
                        // 20, shifting the content 20 pixels up.
                        offset -= (lastPosition - gesture.Position.Y);
                        lastPosition = gesture.Position.Y;
                        
                        // Clamped here too, so the list never passes its ends mid-drag.
                        if (offset < maxOffset)
                        {
                            offset = maxOffset;
                        }
                        else if (offset > 0)
                        {
                            offset = 0;
                        }
                    }
                }
                if (gesture.GestureType == GestureType.DragComplete)
                {
                    dragging = false;
                    // Starts the 600 ms lock during which HandleInput ignores touches and drops
                    // any pending press. Update then lets the list coast at the last measured
                    // speed.
                    dragTimeout = 600;
                    if (pressedButton != null)
                    {
                        pressedButton.FingerUp();
                        pressedButton = null;
                    }
                }
            }

            base.HandleInput(input);
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
            // All buttons are drawn at full opacity.
            float alpha = 1;
            foreach (Button button in buttonList)
            {
                button.transparency = alpha;
                button.Draw(gameTime);
            }
            // The heading is placed at offset + 100, so it scrolls together with the buttons.
            DrawString(font, "Select tank:", new Vector2(240, offset+100 ), Color.Yellow*alpha,1.5f, true,1f);

            ScreenManager.SpriteBatch.End();
        }

        #region Low Level

        /// <summary>
        /// Drop-shadow text: a black copy 3 pixels down and right, then the coloured text on top.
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
        /// Scaled variant whose origin at half the line spacing makes position.Y the vertical
        /// middle of the line.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font,
                                                 text,
                                                 new Vector2(position.X + 3,
                                                             position.Y + 3),
                                                 Color.Black, 0, new Vector2(0,font.LineSpacing/2), fontScale, SpriteEffects.None, 5);


            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                // The width is truncated before halving: a 101-pixel string shifts 50 pixels left.
                int length = (int)font.MeasureString(text).X / 2;
                position.X -= length;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2),
                                                 Color.Black*transparency);


            ScreenManager.SpriteBatch.DrawString(font, text, position, color*transparency);
        }


        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale,bool center, float transparency)
        {
            if (center)
            {
                // Width is scaled before halving so the centring matches the drawn size: 120
                // pixels at scale 1.5 becomes 180 and shifts 90 left.
                int length = (int)(font.MeasureString(text).X*fontScale/ 2);
                position.X -= length;
            }

            // The shadow is offset 2 pixels, and both colours are multiplied by transparency.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2),
                                                 Color.Black * transparency, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 1);


            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency, 0, new Vector2(0,font.LineSpacing/2), fontScale,SpriteEffects.None,1);
        }
        #endregion
        #endregion
    }
}
