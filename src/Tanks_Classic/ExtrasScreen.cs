/*
 * Builds and runs a scrollable statistics screen that reads saved totals from Utils.Config and
 * lays them out once in LoadContent as lists of MenuText and Graphic items. The Add helpers share
 * the yPos cursor: each places its items at the current height and moves yPos down, and the tank
 * and item helpers also share columna to fill two columns. After the layout is built, the final
 * yPos sets maxOffset, the lowest scroll offset allowed. HandleInput and Update then turn touch
 * drags into a scroll offset with momentum, clamp it to the range maxOffset to 0, and copy it into
 * the static Offset of MenuText and Graphic. Draw paints the background and then every item.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace Tanks_Classic
{
    /// <summary>
    /// A Back button press replaces this screen with an InfoScreen.
    /// </summary>
    class ExtrasScreen : GameStateManagement.GameScreen
    {
        Texture2D titleTexture;
        Texture2D backgroundTexture;
        SpriteFont font;
        SpriteFont font15;
        /// <summary>
        /// Sized to 4 and filled with -1 in the constructor.
        /// </summary>
        int[] code;
        int dragTimeout;
        /// <summary>
        /// Current scroll offset: 0 is the top of the page, and it grows more negative as the
        /// content moves up. It is clamped to the range maxOffset to 0.
        /// </summary>
        float offset;
        /// <summary>
        /// Offset at the previous sample, used to measure scroll speed while dragging.
        /// </summary>
        float offsetAnterior;
        int maxOffset;
        /// <summary>
        /// Scroll speed in pixels per millisecond, kept between -3 and 3. It keeps the page moving
        /// after a drag ends.
        /// </summary>
        float speed;
        bool dragging;
        float lastPosition;
        Color textColor;
        Color backGroundColor;
        Button pressedButton;
        List<MenuText> textList;
        List<Graphic> graphicList;
        /// <summary>
        /// Two-column cursor: 0 means the next icon goes in the left column, 1 means the right
        /// column, 240 px further along.
        /// </summary>
        int columna;
        /// <summary>
        /// Layout cursor: the y position where the next Add helper places its items.
        /// </summary>
        int yPos;

        public ExtrasScreen()
        {
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;
            textColor = Color.White;
            backGroundColor = Color.DimGray;
            offset = 0;
            dragging = false;
            code = new int[4];
            for (int i = 0; i < 4; i++)
            {
                code[i] = -1;
            }
            dragTimeout = 0;

            columna = 0;
            offset = 0;
            // The static offsets are reset so the page starts unscrolled even if another screen
            // left a value in them.
            Button.Offset = 0;
            Graphic.Offset = 0;
            MenuText.Offset = 0;
        }

        public override void LoadContent()
        {            
            pressedButton = null;
            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            titleTexture = Load<Texture2D>("Textures/logojuego");
            Load<SpriteFont>("Fonts/MenuFont");

            // Cargar texto
            textList = new List<MenuText>();
            graphicList = new List<Graphic>();

            // Provisional value only. It is replaced at the end of LoadContent once the height of
            // the content is known.
            maxOffset = -800;

            yPos = 100;
            AddTitle("Gameplay stats");
            AddText("Total time: " + Utils.Config.TotalSpentTime.Hours + "h " + Utils.Config.TotalSpentTime.Minutes + "m " + Utils.Config.TotalSpentTime.Seconds + "s");
            yPos += 15;
            AddText("Projectiles fired: " + Utils.Config.Projectiles);
            AddText("Hits on target: " + Utils.Config.Hits);
            if (Utils.Config.Projectiles != 0)
            {
                // Hits is cast to float before multiplying so the division is not done in
                // integers. For example, 3 hits from 8 shots gives 300/8 = 37.5, shown as "37.5%".
                // The else branch avoids dividing by zero when no shots have been fired.
                AddText("Accuracy: " + ((float)(Utils.Config.Hits) * 100 / Utils.Config.Projectiles).ToString("F1") + "%");
            }
            else
            {
                AddText("Accuracy: 0.0%");
            }
            yPos += 15;
            AddSubtitle("Tanks Destroyed: ");
            columna = 0;
            // Only enemy types with at least one kill get an icon, so the two columns fill without
            // gaps.
            for (int i = 0; i < Utils.GameConstants.ENEMY_TANKS; i++)
            {
                if (Utils.Config.TanksDestroyed[i] != 0)
                {
                    AddTankStat(i, Utils.Config.TanksDestroyed[i]);
                }
            }
            // With an odd number of entries the last row stays in the left column and yPos has not
            // moved. This extra 75 stops the Total line from overlapping that row. For example,
            // three entries give two rows: the helper adds 75 after the first row and this line
            // adds 75 after the second.
            if (columna != 0) yPos += 75;
            AddText("   Total: " + Utils.Config.TotalTanksDestroyed);
            yPos += 30;
            AddSubtitle("Tanks used: ");
            AddText("Hits received: " + Utils.Config.TimesHit);
            yPos += 15;
            AddText("Surviving/Total");
            columna = 0;
            // The check that UsedTanks is nonzero also keeps AddPlayerTankStat from dividing by
            // zero when it works out the survival percentage.
            for (int i = 0; i < Utils.GameConstants.PLAYER_TANKS; i++)
            {
                if (Utils.Config.UsedTanks[i] != 0)
                {
                    AddPlayerTankStat(i, Utils.Config.LostTanks[i], Utils.Config.UsedTanks[i]);
                }
            }
            if (columna != 0) yPos += 75;
            AddText("   Total: " + (Utils.Config.TotalUsedTanks - Utils.Config.TotalLostTanks) + "/" + Utils.Config.TotalUsedTanks);
            yPos += 30;
            AddSubtitle("Items: ");
            columna = 0;
            // Unlike the tank lists, every item type is shown here, including those with a count
            // of zero.
            for (int i = 0; i < Utils.GameConstants.ITEM_TYPES; i++)
            {
                AddItemStat(i, Utils.Config.ItemsPickedUp[i]);
            }
            if (columna != 0) yPos += 75;
            AddText("   Total: " + Utils.Config.TotalItemsPickedUp);

            yPos += 30;
            AddTitle("Progress");            
            AddSubtitle("Completed Levels");
            // UnlockedLevels counts the next level that is open but not yet played, so one is
            // subtracted to get the number of completed levels.
            AddText("Campaign: " + (Utils.Config.UnlockedLevels - 1) + "/" + Utils.GameConstants.LEVEL_NUMBER);
            if (Utils.Config.ModePacWarsUnlocked)
            {
                AddText("Pac-Wars Mode: " + Utils.Config.PacWarsUnlockedLevels + "/" + Utils.GameConstants.PAC_LEVEL_NUMBER);
            }
            AddSubtitle("Medals");
            if (Utils.Config.BronzeMedalNumber == 0 && Utils.Config.SilverMedalNumber == 0 && Utils.Config.GoldMedalNumber == 0)
            {
                AddText("No medals yet");
            }
            if (Utils.Config.BronzeMedalNumber != 0)
            {
                AddMedalStat(0);
            }
            if (Utils.Config.SilverMedalNumber != 0)
            {
                AddMedalStat(1);
            }
            if (Utils.Config.GoldMedalNumber != 0)
            {
                AddMedalStat(2);
            }
            AddSubtitle("Unlockable stuff");
            AddText("Unlocked Tanks: " + Utils.Config.UnlockedTanks + "/" + 10);
            // Each unlocked mode flag counts as 1, giving a total out of 3.
            AddText("Unlocked Modes: " + (((Utils.Config.ModeNightmareUnlocked) ? 1 : 0) + ((Utils.Config.ModePacWarsUnlocked) ? 1 : 0) + ((Utils.Config.ModeRetroUnlocked) ? 1 : 0)) + "/3");

            yPos += 15;

            // A weighted completion percentage. The weights 0.25, 0.12, 0.25, 0.25 and 0.13 add up
            // to 1, so the result reaches 100 with 50 completed levels, 50 of each medal and
            // PacWarsUnlockedLevels at 11. For example, 11 unlocked levels and 10 bronze medals
            // with nothing else give 100*(0.2*0.25 + 0.2*0.12) = 7.40.
            float progress = 100f * (((Utils.Config.UnlockedLevels - 1) / 50f) * 0.25f + (Utils.Config.BronzeMedalNumber / 50f) * 0.12f + (Utils.Config.SilverMedalNumber / 50f) * 0.25f + (Utils.Config.GoldMedalNumber / 50f) * 0.25f + ((Utils.Config.PacWarsUnlockedLevels - 1) / 10f) * 0.13f);

            yPos += 20;
            AddSubtitle("Total: " + (progress).ToString("F2") + "% completed");

            yPos += 30;
            AddTitle("Arcade Mode");
            AddSubtitle("Top 5 scores");
            AddText("Pos. Tank Score");
            for (int i = 0; i < 5; i++)
            {
                AddSurvivalScore(i);
            }
            yPos += 30;
            AddSubtitle("Best Level: " + Utils.Config.SurvivalMaxLevel);

            // Sets how far the page can scroll: the content height minus 800. For example, a final
            // yPos of 2300 gives -1500, so the offset can move between -1500 and 0.
            maxOffset = -yPos + 800;
        }

        /// <summary>
        /// medal selects the frame in the sheet of 48x48 frames laid out side by side: 0 is bronze,
        /// 1 silver, 2 gold. The label is placed 20 px below the top of the icon, and the row takes
        /// 95 px in total.
        /// </summary>
        private void AddMedalStat(int medal)
        {
            Graphic g = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/medals"), Color.White, new Vector2(50, yPos));
            g.rectangle = new Rectangle(48 * medal, 0, 48, 48);
            graphicList.Add(g);
            yPos += 20;
            string message;
            switch (medal)
            {
                case 0: message = "Bronze Medals: " + Utils.Config.BronzeMedalNumber + "/" + Utils.GameConstants.LEVEL_NUMBER; break;
                case 1: message = "Silver Medals: " + Utils.Config.SilverMedalNumber + "/" + Utils.GameConstants.LEVEL_NUMBER; break;
                case 2: message = "Gold Medals: " + Utils.Config.GoldMedalNumber + "/" + Utils.GameConstants.LEVEL_NUMBER; break;
                default: message = ""; break;
            }
            MenuText t = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, message, font, Utils.Config.HudColor, 1f, new Vector2(110, yPos), false);
            textList.Add(t);
            yPos += 75;
        }

        /// <summary>
        /// Shows surviving/used and the survival percentage for one player tank. For example, 4
        /// used and 1 lost gives "3/4" and "75.0%". It uses the same two-column rule as
        /// AddTankStat.
        /// </summary>
        private void AddPlayerTankStat(int tank, int numberwasted, int numberused)
        {
            int pos;
            if (columna == 0) pos = 0; else pos = 240;
            Graphic g = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>(TankProperties.getPlayerProperties(tank).TankTexture), TankProperties.getPlayerProperties(tank).Color, new Vector2(50 + pos, yPos));
            g.rectangle = new Rectangle(0, 0, 48, 48);
            graphicList.Add(g);
            MenuText s = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, (numberused - numberwasted) + "/" + numberused + "\n" + ((numberused - numberwasted) * 100f / numberused).ToString("F1") + "%", font, Utils.Config.HudColor, 1f, new Vector2(120 + pos, yPos + 20), false);
            textList.Add(s);
            if (columna != 0)
            {
                columna = 0;
                yPos += 75;
            }
            else
            {
                columna = 1;
            }
        }

        /// <summary>
        /// pos is the zero-based rank into the SurvivalScores arrays, shown as pos+1. A crown icon
        /// is added when the level recorded for that score is 21.
        /// </summary>
        private void AddSurvivalScore(int pos)
        {
            int Score = Utils.Config.SurvivalScores[pos];
            int Tank = Utils.Config.SurvivalScoreTanks[pos];

            MenuText t = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, (pos + 1) + ".", font, Utils.Config.HudColor, 1f, new Vector2(50, yPos + 30), false);
            textList.Add(t);
            Graphic g = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>(TankProperties.getPlayerProperties(Tank).TankTexture), TankProperties.getPlayerProperties(Tank).Color, new Vector2(140, yPos));
            g.rectangle = new Rectangle(0, 0, 48, 48);
            graphicList.Add(g);
            t = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, "  " + Score.ToString(), font, Utils.Config.HudColor, 1f, new Vector2(190, yPos + 30), false);
            textList.Add(t);
            if (Utils.Config.SurvivalScoreLevel[pos] == 21)
            {
                g = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Menu/crown"), Color.White, new Vector2(380, yPos));
                g.rectangle = new Rectangle(0, 0, 48, 48);
                graphicList.Add(g);
            }
            yPos += 75;
        }

        /// <summary>
        /// Places the icon in the left or right column according to columna, then toggles columna.
        /// yPos only advances by 75 after the right column has been filled, so two entries share
        /// each row.
        /// </summary>
        private void AddTankStat(int tank, int number)
        {
            int pos;
            if (columna == 0) pos = 0; else pos = 240;
            Graphic g = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>(TankProperties.getProperties(tank).TankTexture),TankProperties.getProperties(tank).Color, new Vector2(50 + pos, yPos));
            g.rectangle = new Rectangle(0, 0, 48, 48);
            graphicList.Add(g);
            MenuText s = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, "x " + number, font, Utils.Config.HudColor, 1f, new Vector2(110 + pos, yPos + 20), false);
            textList.Add(s);
            if (columna != 0)
            {
                columna = 0;
                yPos += 75;
            }
            else
            {
                columna = 1;
            }
        }

        /// <summary>
        /// The icon comes from the Items sheet, using frame item*48.
        /// </summary>
        private void AddItemStat(int item, int number)
        {
            int pos;
            if (columna == 0) pos = 0; else pos = 240;
            Graphic g = new Graphic(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Textures/Level/Items"), Color.White, new Vector2(50 + pos, yPos));
            g.rectangle = new Rectangle(item * 48, 0, 48, 48);
            graphicList.Add(g);
            MenuText s = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, "x " + number, font, Utils.Config.HudColor, 1f, new Vector2(110 + pos, yPos + 20), false);
            textList.Add(s);
            if (columna != 0)
            {
                columna = 0;
                yPos += 75;
            }
            else
            {
                columna = 1;
            }
        }
       
        private void AddText(string text)
        {
            MenuText t = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Utils.Config.HudColor, 1f, new Vector2(50, yPos), false);
            textList.Add(t);
            yPos += 50;
        }

        /// <summary>
        /// Each title takes 100 px: 30 above it and 70 below. The true flag passed to MenuText is
        /// the only difference from the other text helpers apart from font and color.
        /// </summary>
        private void AddTitle(string text)
        {
            yPos += 30;
            MenuText t = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font15, Color.Yellow, 1f, new Vector2(240, yPos), true);
            textList.Add(t);
            yPos += 70;
        }

        /// <summary>
        /// Each subtitle takes 80 px: 20 above it and 60 below.
        /// </summary>
        private void AddSubtitle(string text)
        {
            yPos += 20;
            MenuText t = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Color.Yellow, 1f, new Vector2(30, yPos), false);
            textList.Add(t);
            yPos += 60;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new InfoScreen(), null);
                ExitScreen();
            }
            else
            {
                // While the finger is down, speed is measured from the change in offset over this
                // frame and capped at ±3 px/ms. This capped value is what the page keeps after
                // release.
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
                    // After release the page keeps moving at the last speed, which falls by 0.04
                    // every update, not per millisecond, and stops at exactly 0. For example, a
                    // speed of 3 on 16 ms frames moves the page 48 px in the first frame and stops
                    // after 75 updates.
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
                // The scroll range is clamped here as well as in HandleInput, because the momentum
                // scrolling above can push the offset past either end.
                if (offset < maxOffset)
                {
                    offset = maxOffset;
                }
                else if (offset > 0)
                {
                    offset = 0;
                }
                MenuText.Offset = offset;
                Graphic.Offset = offset;
            }
            if (dragTimeout > 0)
            {
                // dragTimeout counts down the 600 ms set when a drag ends.
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // coveredByOtherScreen is always passed as false, whatever value this method received.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(GameStateManagement.InputState input)
        {
            foreach (GestureSample sample in input.Gestures)
            {
                if (sample.GestureType == GestureType.FreeDrag)
                {
                    // The first FreeDrag sample only records where the finger is. Later samples
                    // move the offset by how far the finger moved, so moving the finger up by 10
                    // px lowers the offset by 10 and the content follows the finger.
                    if (!dragging)
                    {
                        dragging = true;
                        lastPosition = sample.Position.Y;
                    }
                    else
                    {
                        offsetAnterior = offset;
                        offset -= lastPosition - sample.Position.Y;
                        lastPosition = sample.Position.Y;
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
                if (sample.GestureType == GestureType.DragComplete)
                {
                    // Ending a drag hands control to the momentum code in Update. Any pressed
                    // button also gets its FingerUp call here.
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

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);
            ScreenManager.SpriteBatch.Begin();
            
             ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            // Text is drawn first and graphics second, so icons appear on top of any text they
            // overlap.
            foreach (MenuText t in textList)
            {
                t.Draw(gameTime);
            }
            foreach (Graphic g in graphicList)
            {
                g.Draw(gameTime);
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws a black copy 3 px down and to the right to act as a drop shadow, then draws the
        /// colored text on top.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            // The origin of LineSpacing/2 centers the text vertically on position.Y, and fontScale
            // scales both the shadow and the text.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black, 0f, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5f);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0f, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5f);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            // When center is set, position.X is treated as the horizontal middle of the text.
            // transparency scales both the 2 px shadow and the text color.
            if (center)
            {
                int stringWidth = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - stringWidth;
            }
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }
    }
}
