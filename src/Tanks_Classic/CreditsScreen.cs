/*
 * Shows a scrolling credits screen with music. LoadContent builds a column of MenuText lines,
 * advancing a running yPos for each title and line, and derives the scroll limit from the final
 * height. Update moves the shared MenuText.Offset by an inertial speed when not dragging, or
 * measures drag speed while FreeDrag gestures from HandleInput move the offset directly; both
 * paths clamp the offset between maxOffset and 0. Draw paints the background, the logo and two
 * header strings at the current offset, then every MenuText, which applies the same offset itself.
 * Pressing Back on the gamepad opens InfoScreen and stops the music.
 */
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Tanks_Classic
{
    class CreditsScreen : GameScreen
    {
        private Texture2D titleTexture;
        private Texture2D backgroundTexture;

        private SpriteFont font;
        private SpriteFont font15;
        private Song endTheme;

        private int[] code;

        private int dragTimeout;
        /// <summary>
        /// Vertical scroll in pixels: 0 at the top and negative as the credits move up.
        /// </summary>
        private float offset;
        /// <summary>
        /// Offset at the previous sample, used to turn drag motion into a speed.
        /// </summary>
        private float offsetAnterior;

        private int maxOffset;
        /// <summary>
        /// Scroll speed in pixels per millisecond; negative values move the content upward.
        /// </summary>
        private float speed;

        private bool dragging;
        private float lastPosition;

        private Color textColor;
        private Color backGroundColor;

        private Button pressedButton;

        private List<MenuText> textList;

        private int yPos;

        public CreditsScreen ()
            : base()
        {
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;
            textColor = Color.White;
            backGroundColor = Color.DimGray;
            offset = 0f;
            dragging = false;
            
            code = new int[4];

            for (int i = 0; i < 4; i++)
            {
                code[i] = -1;
            }

            dragTimeout = 0;
            offset = 0;
            // These statics are shared by every instance of those classes, so zeroing them makes
            // the credits start unscrolled.
            Button.Offset = 0;
            Graphic.Offset = 0;
            MenuText.Offset = 0;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            pressedButton = null;

            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            titleTexture = Load<Texture2D>("Textures/logojuego");
            Load<SpriteFont>("Fonts/MenuFont");

            endTheme = Load<Song>("Music/end_theme");
            // Music starts while content loads; the Back path in Update stops it.
            MotorSonido.Instance.PlayMusic(endTheme);

            textList = new List<MenuText>();

            // maxOffset is overwritten at the end once yPos is known; speed starts at -0.2 pixels
            // per ms so the list begins drifting up, and the first entry sits 300 pixels down.
            maxOffset = -800;
            speed = -0.2f;
            yPos = 300;

            // Diseño
            AddTitle("Design");
            AddText("Sam Carter", true);

            // Programación
            AddTitle("Programming");
            AddText("Sam Carter", true);
            AddText("Jordan Blake", true);
            AddText("Casey Reed", true);

            // Arte 2D
            AddTitle("2D Art");
            AddText("Sam Carter", true);

            // Musica y efectos de sonido
            AddTitle("Music & Sound");
            AddText("Sam Carter", true);
            AddText("");

            // Algunas personas que dieron ideas importantes
            AddTitle("Special 'Tanks'");
            AddText("To Robin for giving me\nthe idea");
            AddText("");
            AddText("To Taylor for the Battle\nCity games on the 'ninpongo'");
            AddText("");
            AddText("To all the people that\nplayed Sky Diver Classic");
            AddText("");
            AddText("You're making this dream\npossible!");
            AddText("");
            AddText("");
            AddText("");
            AddText("");

            AddText("www.galtevan.example", true);
            AddText("contact@galtevan.example", true);
            AddText("");
            AddText("");

            // Lets the last line scroll up to about 700 pixels from the top: if the final yPos
            // were 2000, maxOffset is -1300, and the last line, placed at 1950, stops at 650.
            maxOffset = -yPos + 700;
        }

        /// <summary>
        /// Every added line takes 50 pixels of height, including the empty strings used as spacers.
        /// </summary>
        private void AddText(string text)
        {
            MenuText textoMenu = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Utils.Config.HudColor, 1.0f, new Vector2(30, yPos), false);
            textList.Add(textoMenu);
            yPos += 50;
        }

        private void AddText(string text, bool center)
        {
            float posicionX = 30f;

            if (center)
            {
                // Centres the text on x = 240: a 200-pixel-wide string starts at 140.
                posicionX = 240 - font.MeasureString(text).X / 2;
            }

            MenuText textoMenu = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Utils.Config.HudColor, 1.0f, new Vector2(posicionX, yPos), false);
            textList.Add(textoMenu);
            yPos += 50;
        }

        private void AddSubtitle(string text)
        {
            // Subtitles take 80 pixels: 20 above and 60 below.
            yPos += 20;
            MenuText textoMenu = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Color.Yellow, 1.0f, new Vector2(30, yPos), false);
            textList.Add(textoMenu);
            yPos += 60;
        }

        private void AddSubtitle(string text, bool center)
        {
            yPos += 20;
            float posicionX = 30f;

            if (center)
            {
                posicionX = 240 - font.MeasureString(text).X / 2;
            }

            MenuText textoMenu = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Color.Yellow, 1.0f, new Vector2(posicionX, yPos), false);

            textList.Add(textoMenu);

            yPos += 60;
        }

        private void AddTitle(string text)
        {
            // Titles take 100 pixels, 30 above and 70 below, use the larger font and pass x = 240
            // with the final flag true, where centred lines compute their own X and pass false.
            yPos += 30;
            MenuText textoMenu = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font15, Color.Yellow, 1.0f, new Vector2(240, yPos), true);

            textList.Add(textoMenu);

            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)

        {
            // Back is read straight from the gamepad state rather than through InputState; the
            // screen exits after adding InfoScreen.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new InfoScreen(), null);
                MotorSonido.Instance.StopMusic();
                ExitScreen();
            }
            else
            {
                if (dragging)
                {
                    // While dragging, speed is the offset change since the previous sample divided
                    // by the frame time, e.g. a 30-pixel move over 16 ms gives 1.875 pixels per
                    // ms; it is then clamped to ±3.
                    speed = (offset - offsetAnterior) / (float)gameTime.ElapsedGameTime.Milliseconds;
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
                    // When released, the offset keeps moving by speed and speed decays by 0.04 per
                    // frame toward a floor of ±0.04, so the list never stops by itself: a fling at
                    // -3 reaches -0.04 after 74 frames and keeps drifting, and a speed of exactly
                    // 0 becomes -0.04.
                    offset += speed * (float)gameTime.ElapsedGameTime.Milliseconds;
                    if (speed > 0.04f)
                    {
                        speed -= 0.04f;
                        if (speed <= 0.04f)
                        {
                            speed = 0.04f;
                        }
                    }
                    else if (speed < -0.04f)
                    {
                        speed += 0.04f;
                        if (speed >= -0.04f)
                        {
                            speed = -0.04f;
                        }
                    }
                    else if (speed > 0)
                    {
                        speed = 0.04f;
                    }
                    else
                    {
                        speed = -0.04f;
                    }
                }

                // The clamp holds the content between fully scrolled (maxOffset) and the top (0);
                // drift ends only against these limits.
                if (offset < maxOffset)
                {
                    offset = maxOffset;

                }
                else if (offset > 0)
                {
                    offset = 0;
                }

                // Publishing to the static makes every MenuText draw at the new scroll.
                MenuText.Offset = offset;
            }

            if (dragTimeout > 0)
            {
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Passing false for coveredByOtherScreen keeps this screen updating as though it were
            // uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.FreeDrag)
                {
                    // The first FreeDrag sample only records the finger's Y; later samples move
                    // offset by the finger's travel, so a finger going from 400 to 380 subtracts
                    // 20 and scrolls the list up.
                    if (!dragging)
                    {
                        dragging = true;
                        lastPosition = gesture.Position.Y;
                    }
                    else
                    {
                        offsetAnterior = offset;
                        offset = offset - (lastPosition - gesture.Position.Y);
                        lastPosition = gesture.Position.Y;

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
                    // dragTimeout restarts at 600 ms here and Update counts it down.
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

        /// <summary>
        /// This is called when the screen should draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
            // The logo and header strings use the raw offset so they scroll with the list, while
            // the background stays fixed.
            ScreenManager.SpriteBatch.Draw(titleTexture, new Vector2(0, offset + 50), Color.Yellow);
            DrawString(font, "V1.2", new Vector2(400f, offset), textColor, false, 1.0f);
            DrawString(font, "by GALTEVAN", new Vector2(240f, offset + 180f), textColor, true, 1.0f);

            foreach (MenuText tempText in textList)
            {
                tempText.Draw(gameTime);
            }

            ScreenManager.SpriteBatch.End();

        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3.0f, position.Y + 3.0f), Color.Black);

            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            // The origin of half the line spacing places the text's vertical middle on position.Y,
            // for both the shadow and the coloured copy.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3.0f, position.Y + 3.0f), Color.Black, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);

            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center == true)
            {
                // Centring shifts X left by half the measured width, truncated to int; the black
                // copy 2 pixels down-right is the shadow, and both are scaled by transparency.
                int textX = (int)font.MeasureString(text).X / 2;
                position.X = position.X - textX;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2.0f, position.Y + 2.0f), Color.Black * transparency);

            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }

    }
}
