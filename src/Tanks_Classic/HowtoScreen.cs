/*
 * Builds a scrollable how-to-play page: LoadContent stacks titles, text lines, images, item
 * explanations and a back button top to bottom by advancing the running yPos cursor, then derives
 * maxOffset from the final height. HandleInput moves offset directly while a finger drags and
 * tracks which button is held. Update turns drag movement into a capped speed, lets the page coast
 * with friction after release, and clamps offset to the range maxOffset to 0. It then copies
 * offset into the static Offset fields shared by MenuText, Graphic and Button. Those statics are
 * zeroed on construction and before each exit, and releasing a finger over the back button sets
 * loadNext so the next Update closes the screen.
 */
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Linq;
using Microsoft.Xna.Framework.Media;

namespace Tanks_Classic
{
    class HowtoScreen : GameScreen
    {
        private Texture2D titleTexture, backgroundTexture;

        private SpriteFont font, font15;

        /// <summary>
        /// Set by HandleInput when an unlocked pressed button is released inside its bounds; Update
        /// then reads pressedButton's LevelNumber.
        /// </summary>
        private bool loadNext;
        /// <summary>
        /// Set to 600 on DragComplete and counted down by elapsed milliseconds in Update.
        /// </summary>
        private int dragTimeout;
        /// <summary>
        /// Vertical scroll in pixels, kept between maxOffset and 0 by the clamps; more negative
        /// means the content has moved further up. offsetAnterior holds the previous value so
        /// Update can measure drag speed.
        /// </summary>
        private float offset, offsetAnterior;
        /// <summary>
        /// Most negative offset allowed, or 0 when the content fits in 800 pixels.
        /// </summary>
        private int maxOffset;
        /// <summary>
        /// Scroll velocity in pixels per millisecond, held between -3 and 3 while dragging.
        /// </summary>
        private float speed;
        private bool dragging;
        /// <summary>
        /// Y of the previous FreeDrag sample, used to turn each new sample into a movement delta.
        /// </summary>
        private float lastPosition;
        /// <summary>
        /// Column toggle, 0 or 1, for the two-column grid used by AddTankStat and AddItemStat.
        /// </summary>
        private int columna;

        private Color textColor, backGroundColor;

        private Vector2 lastTouchPosition;
        private Button pressedButton;

        private List<MenuText> textList;
        private List<Graphic> graphicList;
        private List<Button> buttonList;

        /// <summary>
        /// Layout cursor: every Add method places its element at this Y and then moves it down.
        /// </summary>
        private int yPos;

        public HowtoScreen()
        {
            // HandleInput only reacts to these two gesture types.
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;

            textColor = Color.White;
            backGroundColor = Color.DimGray;
            loadNext = false;
            offset = 0f;
            dragging = false;
            dragTimeout = 0;

            // Clears any scroll left in the shared statics so this page starts at the top.
            Button.Offset = 0f;
            Graphic.Offset = 0f;
            MenuText.Offset = 0f;
        }

        public override void LoadContent()
        {
            pressedButton = null;

            // Used for two of the back button's image slots.
            Texture2D transparent = Load<Texture2D>("Textures/Menu/transparente");

            font = Load<SpriteFont>("Fonts/HUDFont");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            titleTexture = Load<Texture2D>("Textures/logojuego");
            SpriteFont buttonfont = Load<SpriteFont>("Fonts/MenuFont");

            font15 = Load<SpriteFont>("Fonts/HUDFont15");

            textList = new List<MenuText>();
            graphicList = new List<Graphic>();
            buttonList = new List<Button>();

            yPos = 70;

            AddTitle("How to play");

            AddSubtitle("Control modes");
            AddText("- You can choose between");
            AddText("virtual pad based controls");
            AddText("and gesture interface in");
            AddText("the options menu.");
            AddGraphic("Textures/HUD/modosControl");

            AddSubtitle("Gesture interface");
            AddText("- Tap on the screen to ");
            AddText("move your tank there. ");
            AddGraphic("Textures/HUD/tutorial1");
            AddText("The tank will reach that ");
            AddText("position automatically.");

            // Extra 65 pixels separate paragraphs within a section.
            yPos += 65;

            AddText("- Tap on your tank to");
            AddText("stop it and cancel its");
            AddText("route.");

            yPos += 65;

            AddText("- Drag the finger over");
            AddText("the screen to turn the");
            AddText("tank.");
            AddGraphic("Textures/HUD/tutorial2");
            AddText("This way you can make");
            AddText("the tank face the desired");
            AddText("direction.");

            yPos += 65;

            AddText("- Touch the red button");
            AddText("to fire.");
            AddGraphic("Textures/HUD/tutorial3");
            AddText("- On the left and right");
            AddText("sides of the red button");
            AddText("you can see your tank's");
            AddText("shield, and the enemies");
            AddText("that you'll have to");
            AddText("destroy on each level.");
            AddGraphic("Textures/HUD/tutorial6");

            AddSubtitle("Virtual pad");
            AddText("- If you activated the");
            AddText("virtual pad in the options");
            AddText("menu, you will see a cross");
            AddText("shaped D-Pad on the");
            AddText("bottom-left of the screen.");

            // 7 pixels of padding above and below the D-pad image.
            yPos += 7;
            AddGraphic("Textures/HUD/tutorial7");
            yPos += 7;

            AddText("- Use it to move the tank.");

            yPos += 65;

            AddText("- Touch the red button");
            AddText("to fire.");

            yPos += 65;

            AddText("- Between the D-Pad and");
            AddText("the fire button, you can");
            AddText("see your tank's shield");
            AddText("and the enemies number.");

            AddSubtitle("Enemies");
            AddText("- Your goal is to destroy");
            AddText("all the enemy tanks on");
            AddText("each level.");

            yPos += 65;

            AddText("- There are several kinds");
            AddText("of enemy tanks. Each one");
            AddText("of them has different ");
            AddText("attributes and behavior.");
            AddGraphic("Textures/HUD/tutorial4");
            AddText("The yellow bulldozer");
            AddText("cannot be destroyed and");
            AddText("it will kill you if it");
            AddText("it touches your tank.");

            yPos += 65;

            AddText("- All of them will appear");
            AddText("once in a while on these");
            AddText("entrances.");
            AddGraphic("Textures/HUD/tutorial5");

            AddSubtitle("Items");
            AddText("- Some sort of enemies");
            AddText("will leave items when ");
            AddText("they are destroyed:");

            yPos += 15;

            // Each call adds 140 pixels, so these four item rows take 560 pixels in total.
            AddItemExplanation(0);
            AddItemExplanation(1);
            AddItemExplanation(2);
            AddItemExplanation(3);

            yPos += 55;

            AddSubtitle("Arcade Mode");
            AddText("- The arcade mode is");
            AddText("slightly different.");

            yPos += 65;

            AddText("- The goal is to kill as");
            AddText("enemies as you can and");
            AddText("achieve the best score.");

            yPos += 65;

            AddText("- Kill 3 enemy tanks in a");
            AddText("row, without being hit and");
            AddText("the multiplier will rise.");
            AddText("The score you get every ");
            AddText("tank you destroy, will be");
            AddText("increased by the multiplier");
            AddText("factor.");

            AddGraphic("Textures/HUD/tutorial8");

            AddText("- You will loose the");
            AddText("multiplier if you get hit ");
            AddText("by an enemy.");

            yPos += 65;

            AddText("- The HUD will show you ");
            AddText("new info about the game");
            AddText("such as the score and the");
            AddText("multiplier.");
            AddGraphic("Textures/HUD/tutorial9");

            yPos += 65;

            SoundEffectInstance buttonSound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            // Update exits when the pressed button's LevelNumber is 0.
            Button backButton = new Button(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_continue_border"), transparent, transparent,
                buttonfont, buttonSound, 0, textColor, new Vector2(64, yPos));

            backButton.IsLocked = false;
            backButton.ShowNumber = false;

            // Leaves room below the button so it can be scrolled fully into view.
            yPos += 100;

            buttonList.Add(backButton);

            // Example: if yPos ends at 3000, maxOffset is -2200, and scrolling by that amount
            // brings content at y 3000 up to y 800.
            if (yPos > 800)
            {
                maxOffset = -yPos + 800;
            }
            else
            {
                maxOffset = 0;
            }

           }

        /// <summary>
        /// Places the image at x 0 and moves the cursor down by its height plus a 20-pixel gap.
        /// </summary>
        private void AddGraphic(string graphic)
        {
            Texture2D texture = Load<Texture2D>(graphic);

            Graphic sprite = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, texture, Color.White, new Vector2(0, yPos));

            graphicList.Add(sprite);

            yPos += texture.Height + 20;
        }

        /// <summary>
        /// Shows the top-left 48x48 cell of a player tank texture, tinted with that tank's colour,
        /// at x 50, followed by a fixed two-line message at x 110. It then advances the cursor 80
        /// pixels.
        /// </summary>
        private void AddPlayerTankStat(int tank)
        {
            int xPos = 0;

            // TankProperties.getPlayerProperties supplies both the texture path and the tint.
            Graphic sprite = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>(TankProperties.getPlayerProperties(tank).TankTexture), TankProperties.getPlayerProperties(tank).Color, new Vector2(xPos + 50, yPos));

            sprite.rectangle = new Rectangle(0, 0, 48, 48);

            graphicList.Add(sprite);

            MenuText line1 = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, "You've unlocked a\nnew tank!", font, Utils.Config.HudColor, 1f, new Vector2(xPos + 110, yPos + 20), false);


            textList.Add(line1);

            yPos += 80;
        }

        private void AddItemExplanation(int item)
        {
            // All items share one sheet, and the item index selects the frame.
            Graphic sprite = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Level/Items"), Color.White, new Vector2(50, yPos));

            // Frames are 48 pixels wide and sit side by side; item 2 reads from x 96.
            sprite.rectangle = new Rectangle(48 * item, 0, 48, 48);

            graphicList.Add(sprite);

            string explanation = "";

            // Cases are keyed on ItemType values, so the number also picks the text; any value
            // without a case leaves the description empty.
            switch (item)
            {
                case (int)ItemType.AERIAL_ATTACK:
                    explanation = "Bomb:\nDestroys one random\nenemy";
                    break;
                case (int)ItemType.SHIELD:
                    explanation = "Energy shield:\nMakes your tank\ninvulnerable for a\nshort period";
                    break;
                case (int)ItemType.REPARATION:
                    explanation = "Wrench:\nRestores the armor to\nthe initial level";
                    break;
                case (int)ItemType.HIT:
                    explanation = "Shield:\nAdds one hit point\nto your armor";
                    break;
            }

            // Text starts at x 110, 60 pixels right of the icon at x 50, and is aligned with the
            // icon's top.
            MenuText desc = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, explanation, font, Utils.Config.HudColor, 1f, new Vector2(110, yPos), false);

            textList.Add(desc);

            // 140 pixels leave room for the longest four-line description.
            yPos += 140;
        }

        /// <summary>
        /// Lays out a two-column grid: column 0 draws at x 0 and column 1 at x 240. The cursor only
        /// moves down after the second column is filled, so two consecutive calls share a row.
        /// Example: the first call puts a sprite at x 50, the second at x 290 on the same yPos, and
        /// then yPos grows by 75.
        /// </summary>
        private void AddTankStat(int tank, int number)
        {
            int xPos;
            if (columna == 0)
            {
                xPos = 0;
            }
            else
            {
                xPos = 240;
            }

            // Shows the first 48x48 cell of the enemy tank texture, tinted with that tank's
            // colour.
            Graphic sprite = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>(TankProperties.getProperties(tank).TankTexture), TankProperties.getProperties(tank).Color, new Vector2(xPos + 50, yPos));

            sprite.rectangle = new Rectangle(0, 0, 48, 48);

            graphicList.Add(sprite);

            MenuText line1 = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, "x " + number, font, Utils.Config.HudColor, 1f, new Vector2(xPos + 110, yPos + 20), false);


            textList.Add(line1);

            if (columna == 0)
            {
                columna = 1;
            }
            else
            {
                columna = 0;
                yPos += 75;
            }
        }

        /// <summary>
        /// Uses the same two-column grid as AddTankStat, with icons from the item sheet and an "x
        /// count" label.
        /// </summary>
        private void AddItemStat(int item, int number)
        {
            int xPos;
            if (columna == 0)
            {
                xPos = 0;
            }
            else
            {
                xPos = 240;
            }

            Graphic sprite = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Level/Items"), Color.White, new Vector2(xPos + 50, yPos));

            sprite.rectangle = new Rectangle(item * 48, 0, 48, 48);

            graphicList.Add(sprite);

            MenuText number_text = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, "x " + number, font, Utils.Config.HudColor, 1f, new Vector2(xPos + 110, yPos + 20), false);

            textList.Add(number_text);

            if (columna == 0)
            {
                columna = 1;
            }
            else
            {
                columna = 0;
                yPos += 75;
            }
        }

        /// <summary>
        /// Reserves 20 pixels above and 60 below, so each subtitle uses 80 pixels of height.
        /// </summary>
        private void AddSubtitle(string text)
        {
            yPos += 20;

            MenuText subtitle = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Color.Yellow, 1f,
                new Vector2(30, yPos), false);

            textList.Add(subtitle);

            yPos += 60;
        }

        /// <summary>
        /// Every line moves the cursor down a fixed 35 pixels, whatever the text length.
        /// </summary>
        private void AddText(string text)
        {
            MenuText line = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Utils.Config.HudColor, 1f,
                new Vector2(50, yPos), false);

            textList.Add(line);

            yPos += 35;
        }

        /// <summary>
        /// Uses the larger font at x 240 and passes true as the last flag, unlike the other
        /// entries; it takes 100 pixels in total.
        /// </summary>
        private void AddTitle(string text)
        {
            yPos += 30;

            MenuText title = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font15, Color.Yellow, 1f,
                new Vector2(240, yPos), true);

            textList.Add(title);

            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The hardware Back button exits at once and clears the shared offsets first.
            if(GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Button.Offset = 0f;
                Graphic.Offset = 0f;
                MenuText.Offset = 0f;
                offset = 0f;
                ExitScreen();
                return;
            }
            // Once a release has been registered, scrolling stops: a LevelNumber of 0 exits, and
            // any other value simply returns on every frame.
            if (loadNext && pressedButton != null){

                int pressedLevel = pressedButton.LevelNumber;

                if (pressedLevel == 0) //Back
                {
                    offset = 0f;
                    Button.Offset = 0f;
                    Graphic.Offset = 0f;
                    MenuText.Offset = 0f;
                    ExitScreen();
                    return;
                }
                
                return;
            }

            
            // While dragging, speed is the offset change since the last Update divided by elapsed
            // milliseconds. Example: moving -40 pixels in 16 ms gives -2.5, and -80 pixels gives
            // -5, which is capped to -3.
            if (dragging)
            {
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
                // After release the page coasts, and friction removes 0.04 from speed each frame
                // rather than each millisecond; a speed of 3 stops after 75 frames.
                offset += speed * gameTime.ElapsedGameTime.Milliseconds;

                if (speed > 0)
                {
                    speed -= 0.04f;
                    if (speed <= 0)
                    {
                        speed = 0;
                    }
                }
                else if (speed < 0)
                {
                    speed += 0.04f;
                    if (speed >= 0)
                    {
                        speed = 0;
                    }
                }
            }

            // Coasting can overshoot the ends, so offset is clamped again here.
            if (offset < maxOffset)
            {
                offset = maxOffset;
            }
            else if (offset > 0)
            {
                offset = 0;
            }

            // Publishing offset here lets all three element types scroll together.
            MenuText.Offset = offset;
            Graphic.Offset = offset;
            Button.Offset = offset;

            if (dragTimeout > 0)
            {
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // Passes false for coveredByOtherScreen.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // While any finger is down, the last touch point is remembered, and a button is only
            // picked when none is held yet.
            if (input.TouchState.LongCount() > 0)
            {
                lastTouchPosition = input.TouchState.Last().Position;;

                if (pressedButton == null)
                {
                    foreach (Button button in buttonList)
                    {
                        // If several buttons contain the point, the last one matched becomes
                        // pressedButton and the earlier ones are released.
                        if (button.CheckBounds(lastTouchPosition) && !button.IsPressed && !button.IsLocked)
                        {
                            button.FingerDown();
                            if (pressedButton != null)
                            {
                                pressedButton.FingerUp();
                            }
                            pressedButton = button;
                        }
                    }
                }
            }
            else if (input.TouchState.LongCount() == 0)
            {
                if (pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition))
                {
                    pressedButton.FingerUp();

                    if (!pressedButton.IsLocked)
                    {
                        loadNext = true;
                    }
                }
                else if(pressedButton != null)
                {
                    pressedButton.FingerUp();
                    pressedButton = null;
                }
            }

            // The first FreeDrag sample only records Y; each later one shifts offset by the
            // finger's vertical movement. Example: lastPosition 500 and a new Y of 460 reduce
            // offset by 40.
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.FreeDrag)
                {
                    if (!dragging)
                    {
                        dragging = true;
                        lastPosition = gesture.Position.Y;
                    }
                    else
                    {
                        offsetAnterior = offset;
                        offset -= lastPosition - gesture.Position.Y;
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

                // Ending a drag releases any held button, so a scroll that began on the button
                // does not count as a press.
                if (gesture.GestureType == GestureType.DragComplete)
                {
                    dragging = false;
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
        /// Draws the background first, then text, graphics and buttons, so later groups appear on
        /// top of earlier ones.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            foreach (MenuText text in textList)
            {
                text.Draw(gameTime);
            }

            foreach (Graphic graphic in graphicList)
            {
                graphic.Draw(gameTime);
            }

            foreach (Button button in buttonList)
            {
                button.Draw(gameTime);
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws a black copy 3 pixels down and to the right as a shadow, then the coloured text
        /// over it.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// The origin of half the line spacing centres the text vertically on position.Y; both
        /// draws use layer depth 5.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black, 0f, new Vector2(0f, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0f, new Vector2(0f, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        /// <summary>
        /// When centre is set, half the measured width is subtracted so the text is centred on
        /// position.X; the shadow sits 2 pixels off, and both colours are faded by transparency.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                int strlen = (int)(font.MeasureString(text).X / 2f);
                position.X = position.X - strlen;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }

        /// <summary>
        /// In trial mode, level 9 maps to MODE1985, level 10 to MODE1991, and every other level to
        /// NORMAL. Otherwise Config.Mode decides, and any unmatched value falls back to NORMAL.
        /// </summary>
        private GameMode getMode(int level)
        {
            GameMode mode;

            if (Utils.Config.IsTrial)
            {
                if (level == 9)
                {
                    mode = GameMode.MODE1985;
                }
                else if (level == 10)
                {
                    mode = GameMode.MODE1991;
                }
                else
                {
                    mode = GameMode.NORMAL;
                }
            }
            else
            {
                switch (Utils.Config.Mode)
                {
                    case (int)GameMode.NORMAL:
                        mode = GameMode.NORMAL;
                        break;
                    case 1:
                        // Mode 1 picks by level range: below 9, 17 to 24 and 33 to 40 give
                        // MODE1985, above 40 gives MONO, and 9 to 16 or 25 to 32 give MODE1991.
                        // Example: level 20 gives MODE1985 and level 12 gives MODE1991.
                        if (level < 9 || (level > 16 && level < 25) || (level > 32 && level < 41))
                        {
                            mode = GameMode.MODE1985;
                        }
                        else if (level > 40)
                        {
                            mode = GameMode.MONO;
                        }
                        else
                        {
                            mode = GameMode.MODE1991;
                        }
                        break;
                    case (int)GameMode.NIGHTMARE:
                        mode = GameMode.NIGHTMARE;
                        break;
                    case (int)GameMode.PACMAN:
                        mode = GameMode.PACMAN;
                        break;
                    default:
                        mode = GameMode.NORMAL;
                        break;
                }
            }

            return mode;
        }
    }
}
