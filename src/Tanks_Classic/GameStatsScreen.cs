/*
 * Builds a scrollable end-of-game results screen and turns the player's choice into the next
 * screen. LoadContent reads Utils.Config.Stats and related config and stacks titles, text, sprites
 * and buttons down one column by moving the shared yPos cursor, then derives the scroll limit
 * maxOffset from the final height. HandleInput tracks one pressed button and vertical drag
 * gestures; lifting a finger inside the pressed button sets loadNext. Update then acts on that
 * button's LevelNumber (continue, restart or back) to add a new screen and exit; otherwise it
 * turns drag motion into a clamped, decaying scroll. The scroll is pushed into the static Offset
 * fields of MenuText, Graphic and Button, which are zeroed on construction and on leaving, and
 * Draw paints background, texts, graphics and buttons in that order.
 */
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;


using GameStateManagement;

namespace Tanks_Classic
{
    /// <summary>
    /// Results screen whose content lists are filled by LoadContent and its Add helpers, then only
    /// updated, scrolled and drawn.
    /// </summary>
    class GameStatsScreen : GameScreen
    {
        Texture2D titleTexture;
        Texture2D backgroundTexture;

        /// <summary>
        /// font is used for body text and rows, font15 only for titles.
        /// </summary>
        SpriteFont font, font15;
        
        /// <summary>
        /// Set by HandleInput when a touch is released inside the held button; on the next Update
        /// it makes the screen act on pressedButton.LevelNumber instead of scrolling.
        /// </summary>
        bool loadNext;
        /// <summary>
        /// Set to 600 on DragComplete and reduced by the elapsed milliseconds in each Update while
        /// it is positive, so it can end slightly below zero.
        /// </summary>
        int dragTimeout;

        /// <summary>
        /// offset is the scroll in pixels, kept within [maxOffset, 0]; a negative value moves
        /// content up. offsetAnterior holds the previous offset so Update can derive a drag speed.
        /// </summary>
        float offset, offsetAnterior;
        /// <summary>
        /// Most negative allowed scroll, found at the end of LoadContent; 0 when everything fits
        /// within 800 pixels.
        /// </summary>
        int maxOffset;
        /// <summary>
        /// Scroll speed in pixels per millisecond, capped at ±3 while dragging and decayed toward 0
        /// after release.
        /// </summary>
        float speed;
        bool dragging;
        /// <summary>
        /// Y of the previous VerticalDrag sample, used to compute the finger movement of the next
        /// sample.
        /// </summary>
        float lastPosition;
        /// <summary>
        /// 0 or 1, choosing the left or right slot for the next icon in the two-column grids;
        /// AddTankStat and AddItemStat share it, and LoadContent resets it before each grid.
        /// </summary>
        int columna;

        Color textColor, backGroundColor;

        // Used to get position of touch
        Vector2 lastTouchPosition;
        // Used to change color of button if touched
        Button pressedButton;

        // List of MenuTexts
        List<MenuText> textList;

        //List of graphics
        List<Graphic> graphicList;

        // List of Buttons
        List<Button> buttonList;


        /// <summary>
        /// Picked in LoadContent from victory or new-record state and started once the header is
        /// laid out.
        /// </summary>
        Song music;

        /// <summary>
        /// Layout cursor: the Y where the next element goes. Each Add helper places its element at
        /// the current value and then advances it by that element's height.
        /// </summary>
        int yPos;

        public GameStatsScreen()
        {
            // Only these two gesture types reach the gesture loop in HandleInput, which builds the
            // scroll from them.
            base.EnabledGestures = GestureType.VerticalDrag | GestureType.DragComplete;
            //Sets menu text color
            this.textColor = Color.White;
            this.backGroundColor = Color.DimGray;
            loadNext = false;
            offset = 0;
            dragging = false;
            dragTimeout = 0;
            // These offsets are static and shared by every instance of those classes, so they are
            // zeroed here to keep a previous screen's scroll from shifting this layout.
            Button.Offset = 0;
            Graphic.Offset = 0;
            MenuText.Offset = 0;
        }

        public override void LoadContent()
        {
            // No button is held when the screen opens.
            pressedButton = null;
            //Loads Player Statistics

            //Textures
            Texture2D transparentArea = base.Load<Texture2D>("Textures/Menu/transparente");
            this.font = base.Load<SpriteFont>("Fonts/HUDFont");
            this.font15 = base.Load<SpriteFont>("Fonts/HUDFont15");

            this.backgroundTexture = base.Load<Texture2D>("Textures/Menu/background");
            this.titleTexture = base.Load<Texture2D>("Textures/logojuego");
            SpriteFont buttonFont = base.Load<SpriteFont>("Fonts/MenuFont");
            
            //Menu text
            textList = new List<MenuText>();
            graphicList = new List<Graphic>();
            buttonList = new List<Button>();

            // Content starts 100 pixels down; every later position is relative to this cursor.
            yPos = 100;
          
            // Mode 4 gets the arcade layout with score table; all other modes show the level
            // number and its outcome.
            if (Utils.Config.Mode != 4)
            {
                AddTitle("Level " + Utils.Config.Stats.Level.ToString());  

                if (Utils.Config.Stats.Victory)
                {
                    AddTitle("Victory");
                    music = base.Load<Song>("Music/victory");                        
                }
                else
                {
                    AddTitle("Game Over");
                    music = base.Load<Song>("Music/game_over");
                }
                
            }
            
            else
            {
                AddTitle("Arcade Mode");

                if (Utils.Config.Stats.Victory)
                {
                    // AddSubtitle only advances yPos by 80 (20 before, 60 after), so this
                    // five-line message needs the extra 110 below it to avoid overlapping the next
                    // line.
                    AddSubtitle("Congratulations!\n\nYou have been able to\ncomplete the 20 arcade\nmode levels!");

                    yPos += 110;

                    AddSubtitle("You have earned the Crown\nof Champions!");

                    yPos += 75;
                }

                // A new record is shown when this run's score beats the stored LastScore; that
                // also picks the victory music.
                if (Utils.Config.Stats.LastScore < Utils.Config.Stats.Score)
                {
                    AddTitle("New Record!");

                    music = base.Load<Song>("Music/victory");
                }
                else
                {
                    AddTitle("Your score:");

                    music = base.Load<Song>("Music/game_over");
                }

                // Pulls the score up toward its heading: AddTitle adds 100 in total, so the net
                // gap becomes 60.
                yPos -= 40;

                AddTitle(Utils.Config.Stats.Score.ToString());

                AddSubtitle("Top 5 scores");

                AddText("Pos. Tank Score");
                
                // A row is drawn in yellow when both its score and tank match this run; more than
                // one row can match if equal entries exist.
                for (int i = 0; i < 5; i++)
                {
                    if (Utils.Config.Stats.Score == Utils.Config.SurvivalScores[i]
                        && Utils.Config.PlayerTankID == Utils.Config.SurvivalScoreTanks[i])
                    {
                        AddSurvivalScore(i, true);
                    }
                    else
                    {
                        AddSurvivalScore(i, false);
                    }
                    
                }
            }

            // Each branch above assigns music before this call.
            MotorSonido.Instance.PlayMusic(music);
            
            AddSubtitle("Stats");

            AddText("Time spent: " + Utils.Config.Stats.TimeSpent.Hours.ToString() + "h " + Utils.Config.Stats.TimeSpent.Minutes.ToString() + "m " + Utils.Config.Stats.TimeSpent.Seconds.ToString() + "s");

            AddText("Tanks Destroyed: ");

            // Reset to the left column before the tanks grid; totalTanks sums the counts shown.
            columna = 0;
            int totalTanks = 0;

            // Only enemy types with at least one kill get an icon, so the grid has no gaps.
            for(int i=0; i<Utils.GameConstants.ENEMY_TANKS; i++)
            {
                if (Utils.Config.Stats.EnemyTanksDestroyed[i] != 0)
                {
                    AddTankStat(i, Utils.Config.Stats.EnemyTanksDestroyed[i]);
                    totalTanks += Utils.Config.Stats.EnemyTanksDestroyed[i];
                }
                    
            }   
                
            // With an odd number of kinds the last row has only its left slot filled and
            // AddTankStat has not advanced yPos, so 75 is added here; e.g. three kinds advance 75
            // inside AddTankStat and 75 here.
            if(columna != 0)
                yPos += 75;

            AddText("   Total: " + totalTanks.ToString());

            yPos += 30;

            AddText("Items: ");

            columna = 0;
            // All four item slots are shown, including zero counts. Four entries fill two full
            // rows and bring columna back to 0, so the 50 branch below applies.
            for (int i = 0; i < 4; i++)
            {
                AddItemStat(i, Utils.Config.Stats.Items[i]);
            }
            if (columna != 0)
                yPos += 125;
            else
                yPos += 50;

            AddText("Projectiles fired: " + Utils.Config.Stats.Projectiles.ToString());

            AddText("Hits on target: " + Utils.Config.Stats.Hits.ToString());

            // Guards the division when nothing was fired; e.g. 45 hits from 60 projectiles gives
            // 45 * 100 / 60 = 75.0%.
            if(Utils.Config.Stats.Projectiles != 0)
                AddText("Accuracy: " + ((float)Utils.Config.Stats.Hits * 100.0f / Utils.Config.Stats.Projectiles).ToString("F1") + "%");
            else
                AddText("Accuracy: 0.0%");

            AddText("Hits received: " + Utils.Config.Stats.TimesHit.ToString());

            if (Utils.Config.Stats.Victory)
            {
                AddSubtitle("Congratulations!");

              

                // Medal rules by mode: mode 0 needs no hits received and a non-trial game, modes 1
                // and 2 award one on any victory, and other modes get none.
                switch (Utils.Config.Mode)
                {
                    case 0:
                        if (Utils.Config.Stats.TimesHit == 0 && !Utils.Config.IsTrial)
                        {
                            AddText("\nYou've earned a medal!");
                            // Adds 15, the same as the line after the medal.
                            yPos += +15;
                            AddMedalStat(0);
                            yPos += 15;
                        }
                        break;
                    case 1:
                        AddText("\nYou've earned a medal!");
                        yPos += +15;
                        AddMedalStat(1);
                        yPos += 15;
                        break;
                    case 2:
                        AddText("\nYou've earned a medal!");
                        yPos += +15;
                        AddMedalStat(2);
                        yPos += 15;
                        break;
                }

                // Verificacion de los desbloqueos de tanques y mundos

                List<int> desbloqueos;
                // Each returned code is shown by its range: 10 or below is a player tank id, 20–25
                // and 30–35 announce level groups, 40 announces the Pac-Wars mode, and any other
                // value shows nothing.
                desbloqueos = Utils.Config.ChequearDesbloqueos();

                foreach (int x in desbloqueos)
                {
                    if (x <= 10)
                    {
                        AddPlayerTankStat(x);
                    }
                    else
                        if(x>=20 && x<=25)
                        {
                            AddText("You've unlocked new \nOld-School Mode Levels!",true);
                            yPos += 20;
                        }
                        else
                            if(x>=30 && x<=35)
                            {
                                AddText("You've unlocked new \nNightmare Mode Levels!",true);
                                yPos += 20;
                            }
                            else
                                if (x == 40)
                                {
                                    AddText("You've unlocked the \nPac-Wars Mode!", true);
                                    yPos += 20;
                                }
                }
            }

            yPos += 50;

            // Continue Button
            bool cont = false;

            // Level groups of eight. For example, level 17 gives 17 / 8 = 2. The check against
            // WORLD_NUMBER keeps the index inside the first six entries of the unlocked-world arrays.
            int world = (Utils.Config.Stats.Level ) / 8;

            // Decides whether a Continue button appears: any trial victory, any mode 0 victory, a
            // mode 1 or 2 victory whose next world entry is unlocked, or a mode 3 victory before
            // the last Pac level.
            if (Utils.Config.IsTrial && Utils.Config.Stats.Victory)
            {
                cont = true;
            }
            else
            {
                if (Utils.Config.Mode == 0 && Utils.Config.Stats.Victory)
                {
                    cont = true;
                }
                else
                    if (Utils.Config.Mode == 1 && Utils.Config.Stats.Victory && world < Utils.GameConstants.WORLD_NUMBER
                        && Utils.Config.RetroUnlockedWorlds[world])
                    {
                        cont = true;
                    }
                    else
                        if (Utils.Config.Mode == 2 && Utils.Config.Stats.Victory && world < Utils.GameConstants.WORLD_NUMBER
                            && Utils.Config.NightmareUnlockedWorlds[world])
                        {
                            cont = true;
                        }
                        else
                            if (Utils.Config.Mode == 3 && Utils.Config.Stats.Victory && Utils.Config.Stats.Level < Utils.GameConstants.PAC_LEVEL_NUMBER)
                            {
                                cont = true;
                            }
            }

            // One sound instance is shared by all the buttons built below.
            SoundEffectInstance sound = base.Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            if (cont)
            {
                Button boton;
                // Update's switch on LevelNumber uses 0 to continue, 1 to restart and 2 to go
                // back; these three buttons are built with 0, 1 and 2 in the same argument
                // position.
                boton = new Button(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>("Textures/Menu/button_credits_back"),
                base.Load<Texture2D>("Textures/Menu/button_continue_border"),
                transparentArea, transparentArea, buttonFont, sound, 0, textColor,
                    new Vector2(64, yPos));
                boton.IsLocked = false;
                boton.ShowNumber = false;
                // Each button takes 100 pixels, so later buttons move up when Continue is absent.
                yPos += 100;
                buttonList.Add(boton);

                        
            }

            Button restartButton;
            restartButton = new Button(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
            base.Load<Texture2D>("Textures/Menu/button_credits_back"),
            base.Load<Texture2D>("Textures/Menu/button_restart_border"),
            transparentArea, transparentArea, buttonFont, sound, 1, textColor,
                new Vector2(64, yPos));
            restartButton.IsLocked = false;
            restartButton.ShowNumber = false;
            yPos += 100;
            buttonList.Add(restartButton);

            Button backButton;
            backButton = new Button(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>("Textures/Menu/button_credits_back"),
                base.Load<Texture2D>("Textures/Menu/button_back_border"),
                transparentArea, transparentArea, buttonFont, sound, 2, textColor,
                new Vector2(64, yPos));
            backButton.IsLocked = false;
            backButton.ShowNumber = false;
            yPos += 100;
            buttonList.Add(backButton);

            // 150 pixels of bottom padding so the last button can scroll fully into view.
            yPos += 150;

            // The visible height is taken as 800; e.g. a final yPos of 1250 gives maxOffset =
            // -450, so content can scroll up by 450 pixels.
            if (yPos > 800)
            {
                maxOffset = 0 - (yPos - 800);
            }
            else
            {
                maxOffset = 0;
            }


        }

        /// <summary>
        /// Adds one "new tank" row: the player tank's icon at x 50 with flashing text beside it,
        /// then advances 80.
        /// </summary>
        private void AddPlayerTankStat(int tank)
        {            
            int xPos = 0; 

            Graphic tankTank = new Graphic(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>(TankProperties.getPlayerProperties(tank).TankTexture),
                TankProperties.getPlayerProperties(tank).Color, new Vector2(xPos + 50, yPos));

            // Draws only the top-left 48x48 frame of the tank texture.
            tankTank.rectangle = new Rectangle(0, 0, 48, 48);

            graphicList.Add(tankTank);

            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                "You've unlocked a\nnew tank!", font, Utils.Config.HudColor, 1, new Vector2(xPos + 110, yPos + 20));

            texto.Parpadear = true;
            textList.Add(texto);

            yPos += 80;
        }

        /// <summary>
        /// Adds one row of the top-five table from the stored scores at pos: rank, tank icon and
        /// score, yellow when it is this run's entry, then advances 75.
        /// </summary>
        private void AddSurvivalScore(int pos, bool record)
        {
            int score = Utils.Config.SurvivalScores[pos];
            int tank = Utils.Config.SurvivalScoreTanks[pos];

            Color color;

            if (!record)
                color = Utils.Config.HudColor;
            else
                color = Color.Yellow;

            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                (pos + 1).ToString() + ".", font, color, 1, new Vector2(50, yPos + 30));
            textList.Add(texto);

            Graphic tankTank = new Graphic(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>(TankProperties.getPlayerProperties(tank).TankTexture),
                TankProperties.getPlayerProperties(tank).Color, new Vector2(140, yPos));

            tankTank.rectangle = new Rectangle(0, 0, 48, 48);

            graphicList.Add(tankTank);

            texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                "  " + score.ToString(), font, color, 1, new Vector2(190, yPos + 30));

            textList.Add(texto);

            // A stored level of 21 adds a crown icon at the right end of the row.
            if (Utils.Config.SurvivalScoreLevel[pos] == 21)
            {
                //Dibujar cetro de campeon
                tankTank = new Graphic(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                    base.Load<Texture2D>("Textures/Menu/crown"), Color.White, new Vector2(380, yPos));

                tankTank.rectangle = new Rectangle(0, 0, 48, 48);

                graphicList.Add(tankTank);
            }

            yPos += 75;
        }

        /// <summary>
        /// Adds a medal icon and its description; the medal sheet holds 48-pixel frames side by
        /// side, so medal 2 uses the frame at x 96.
        /// </summary>
        private void AddMedalStat(int medal)
        {
            Graphic tankTank = new Graphic(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>("Textures/Menu/medals"),
                Color.White, new Vector2(50, yPos));

            tankTank.rectangle = new Rectangle(48 * medal, 0, 48, 48);

            graphicList.Add(tankTank);

            MenuText texto;
            string s;

            // Any value outside 0–2 gets an empty description but still draws its frame.
            switch (medal)
            {
                default:
                    s = "";
                    break;
                case 0:
                    s = "Bronze Medal:\nCompleting the level\nwith no hits received";
                    break;
                case 1:
                    s = "Silver Medal:\nCompleting the level\nin old-school mode";
                    break;
                case 2:
                    s = "Gold Medal:\nCompleting the level\nin nightmare mode";
                    break;
            }

            texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch, s,
                font, Utils.Config.HudColor, 1, new Vector2(110, yPos));

            textList.Add(texto);

            yPos += 75;
        }


        /// <summary>
        /// Places one enemy icon and its count in the current column: x 0 for the left slot, 240
        /// for the right. yPos advances 75 only after the right slot is filled, so two entries
        /// share a row.
        /// </summary>
        private void AddTankStat(int tank, int number)
        {
            int xPos;

            if (columna == 0)
                xPos = 0;
            else
                xPos = 240;

            Graphic tankTank = new Graphic(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>(TankProperties.getProperties(tank).TankTexture),
                TankProperties.getProperties(tank).Color, new Vector2(xPos + 50, yPos));

            tankTank.rectangle = new Rectangle(0, 0, 48, 48);

            graphicList.Add(tankTank);

            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                "x " + number.ToString(), font, Utils.Config.HudColor, 1, new Vector2(xPos + 110, yPos + 20));

            textList.Add(texto);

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
        /// Same two-column layout as AddTankStat, but the icon is frame item from the shared item
        /// sheet; e.g. item 3 uses the 48x48 frame at x 144.
        /// </summary>
        private void AddItemStat(int item, int number)
        {
            int xPos;

            if (columna == 0)
                xPos = 0;
            else
                xPos = 240;

            Graphic itemGraphic = new Graphic(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                base.Load<Texture2D>("Textures/Level/Items"), Color.White, new Vector2(xPos + 50, yPos));

            itemGraphic.rectangle = new Rectangle(item * 48, 0, 48, 48);

            graphicList.Add(itemGraphic);

            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                "x " + number.ToString(), font, Utils.Config.HudColor, 1, new Vector2(xPos + 110, yPos + 20));

            textList.Add(texto);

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
        /// Subtitles are yellow at x 30, with 20 pixels above and 60 below.
        /// </summary>
        private void AddSubtitle(string text)
        {
            yPos += 20;

            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                text, font, Color.Yellow, 1, new Vector2(30, yPos));

            textList.Add(texto);

            yPos += 60;
        }

        /// <summary>
        /// Advances a fixed 50 whatever the line count, so callers add space after multi-line text.
        /// </summary>
        private void AddText(string text)
        {
            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                text, font, Utils.Config.HudColor, 1, new Vector2(50, yPos));

            textList.Add(texto);

            yPos += 50;
        }

        /// <summary>
        /// Same layout as AddText, also setting the Parpadear flag, as the unlock messages do.
        /// </summary>
        private void AddText(string text, bool Parpadeo)
        {
            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                text, font, Utils.Config.HudColor, 1, new Vector2(50, yPos));

            texto.Parpadear = Parpadeo;

            textList.Add(texto);

            yPos += 50;
        }

        /// <summary>
        /// Titles use font15 in yellow at x 240 with the extra true flag, taking 30 pixels above
        /// and 70 below.
        /// </summary>
        private void AddTitle(string text)
        {
            yPos += 30;

            MenuText texto = new MenuText(base.ScreenManager.Game, base.ScreenManager.SpriteBatch,
                text, font15, Color.Yellow, 1, new Vector2(240, yPos), true);

            textList.Add(texto);

            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// The Back button leaves at once, picking the destination the same way as button 2: mode
        /// selection for mode 4, the trial list in a trial, else the Pac or normal level list by
        /// mode.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                if (Utils.Config.Mode == 4)
                {
                    ScreenManager.AddScreen(new ModeSelectionScreen(), null);//SELECCION DE MODO
                }
                else
                {
                    if (Utils.Config.IsTrial){
                        ScreenManager.AddScreen(new TrialLevelSelectionScreen(), null);
                    }
                    else
                    {
                        if (Utils.Config.Mode != 3)
                            ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                        else
                            ScreenManager.AddScreen(new PacmanLevelSelectionScreen(), null);
                    } 
                }
                    
                
                // Zeroes the shared static offsets so the next screen is not drawn scrolled.
                this.offset = 0;
                Button.Offset = 0;
                Graphic.Offset = 0;
                MenuText.Offset = 0;
                MotorSonido.Instance.StopMusic();
                ExitScreen();
            }

            else
            {
                GameMode modenext;
                GameMode mode;

                // A button was released inside its bounds during HandleInput, so act on it instead
                // of scrolling.
                if (loadNext)
                {
                    switch (pressedButton.LevelNumber)
                    {
                        case 0:

                            // The next level's mode comes from getMode, so the mode can change at
                            // level boundaries.
                            modenext = getMode(Utils.Config.Stats.Level + 1);

                            // Finishing the last trial level goes to the purchase screen instead
                            // of another level.
                            if (Utils.Config.IsTrial && Utils.Config.Stats.Level == Utils.GameConstants.TRIAL_LEVEL_NUMBER)
                            {
                                ScreenManager.AddScreen(new PurchaseScreen(), null);
                                MotorSonido.Instance.StopMusic();
                            }
                            else
                            {
                                // After the last normal-mode level the end screen follows; the
                                // music is not stopped on that path.
                                if (modenext == GameMode.NORMAL && Utils.Config.Stats.Level == Utils.GameConstants.LEVEL_NUMBER)
                                    ScreenManager.AddScreen(new EndScreen(), null);
                                else
                                {
                                    ScreenManager.AddScreen(new GameplayScreen(Utils.Config.Stats.Level + 1, 0, modenext), null);
                                    MotorSonido.Instance.StopMusic();
                                }
                            }

                            this.offset = 0;
                            Button.Offset = 0;
                            Graphic.Offset = 0;
                            MenuText.Offset = 0;
                            ExitScreen();
                            break;

                        case 1:

                            // Restart replays the current level in the mode getMode gives for it.
                            mode = getMode(Utils.Config.Stats.Level);

                            if (mode == GameMode.NORMAL || mode == GameMode.NIGHTMARE)
                                ScreenManager.AddScreen(new GameplayScreen(Utils.Config.Stats.Level, 0, mode), null);
                            else
                                ScreenManager.AddScreen(new GameplayScreen(Utils.Config.Stats.Level, 0, mode), null);
                            ExitScreen();
                            MotorSonido.Instance.StopMusic();
                            break;

                        case 2:

                            // Back chooses its destination exactly as the hardware Back button
                            // does.
                            if (Utils.Config.Mode == 4)
                            {
                                ScreenManager.AddScreen(new ModeSelectionScreen(), null);//SELECCION DE MODO
                                Button.Offset = 0;
                                MenuText.Offset = 0;
                                Graphic.Offset = 0;
                            }
                            else
                            {
                                if (Utils.Config.IsTrial)
                                    ScreenManager.AddScreen(new TrialLevelSelectionScreen(), null);
                                else
                                {
                                    if (Utils.Config.Mode != 3)
                                        ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                                    else
                                        ScreenManager.AddScreen(new PacmanLevelSelectionScreen(), null);
                                }
                                    
                            }
                            MotorSonido.Instance.StopMusic();

                            break;
                    }

                    ExitScreen();
                }
                else
                {
                    // While dragging, speed is the offset change since the previous frame over the
                    // elapsed time; e.g. -30 pixels in 16 ms gives -1.875, within the ±3 cap.
                    if (dragging)
                    {
                        speed = (offset - offsetAnterior) / gameTime.ElapsedGameTime.Milliseconds;
                        offsetAnterior = offset;

                        if (speed > 3)
                            speed = 3;
                        else
                            if (speed < -3)
                                speed = -3;
                    }
                    else
                    {
                        // After release the content coasts: offset moves by speed times elapsed
                        // milliseconds and speed shrinks by 0.04 per frame, so a speed of 3 stops
                        // after 75 frames.
                        offset += speed * gameTime.ElapsedGameTime.Milliseconds;

                        if (speed > 0)
                        {
                            speed -= 0.04f;
                            if (speed <= 0)
                                speed = 0;
                        }
                        else
                            if (speed < 0)
                            {
                                speed += 0.04f;
                                if (speed >= 0)
                                    speed = 0;
                            }
                    }
                }

                // The clamp runs for both dragging and coasting, so the content never scrolls past
                // its top or bottom.
                if (offset < maxOffset)
                    offset = maxOffset;
                else
                    if (offset > 0)
                        offset = 0;

                // Every MenuText, Graphic and Button draws shifted by this shared value.
                MenuText.Offset = offset;
                Graphic.Offset = offset;
                Button.Offset = offset;
            }

            if (dragTimeout > 0)
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;

            // Only texts get per-frame updates, which drive effects such as the Parpadear
            // flashing.
            foreach (MenuText texto in textList)
            {
                texto.Update(gameTime);
            }

            // Passes false for coveredByOtherScreen whatever value was received.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Touch down over an unlocked button selects it; release inside it sets loadNext, release
        /// elsewhere cancels it, and a completed drag cancels it too.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.TouchState.LongCount() > 0)
            {
                // Kept for the release check, because the release frame has no touches to read a
                // position from.
                lastTouchPosition = input.TouchState.Last().Position;

                // A new button can only be picked while none is held.
                if (pressedButton == null)
                {
                    foreach (Button boton in buttonList)
                    {

                        if (boton.CheckBounds(lastTouchPosition) && !boton.IsPressed && !boton.IsLocked)
                        {
                            boton.FingerDown();
                            if (pressedButton != null)
                            {
                                pressedButton.FingerUp();
                            }
                            pressedButton = boton;
                        }
                    }
                }
            }
            else
            {
                if (input.TouchState.LongCount() == 0)
                {
                    // The press counts only if the last touch position is still inside the held
                    // button.
                    if (pressedButton != null && pressedButton.IsPressed
                        && pressedButton.CheckBounds(lastTouchPosition))
                    {
                        pressedButton.FingerUp();
                        if (!pressedButton.IsLocked)
                        {
                            loadNext = true;
                        }
                    }
                    else
                    {
                        if (pressedButton != null)
                        {
                            pressedButton.FingerUp();
                            pressedButton = null;
                        }
                    }
                }
            }

            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType == GestureType.VerticalDrag)
                {
                    if (dragging == false)
                    {
                        dragging = true;
                        // The first drag sample only records the position, so scrolling starts
                        // with the second.
                        lastPosition = gesture.Position.Y;
                    }
                    else
                    {
                        offsetAnterior = offset;

                        // Moves the content with the finger: a finger moving up lowers Y and makes
                        // offset more negative, scrolling content up.
                        offset -= lastPosition - gesture.Position.Y;
                        lastPosition = gesture.Position.Y;

                        if (offset < maxOffset)
                            offset = maxOffset;
                        else
                            if (offset > 0)
                                offset = 0;
                        }
                }

                // Runs after the touch checks, so a drag that ends in the same frame as a release
                // resets loadNext and the button does not fire.
                if (gesture.GestureType == GestureType.DragComplete)
                {
                    dragging = false;
                    dragTimeout = 600;
                    if (pressedButton != null)
                    {
                        pressedButton.FingerUp();
                        pressedButton = null;
                        loadNext = false;
                    }
                }
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Later items draw over earlier ones: background, then texts, graphics and buttons on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            foreach (MenuText texto in textList)
            {
                texto.Draw(gameTime);
            }

            foreach (Graphic graphic in graphicList)
            {
                graphic.Draw(gameTime);
            }

            foreach (Button boton in buttonList)
            {
                boton.Draw(gameTime);
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Shadowed text: a black copy 3 pixels down and right, then the colored text over it.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// Like the plain version, but scaled, with the origin at half the line spacing so position
        /// marks the vertical middle of the line.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black,
                0f, new Vector2(0, font.LineSpacing / 2), fontScale, new SpriteEffects(), 5);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, font.LineSpacing / 2),
                fontScale, new SpriteEffects(), 5);
        }

        /// <summary>
        /// Centering subtracts half the measured width, e.g. a 200-pixel string shifts 100 left;
        /// transparency scales both the shadow and text colors.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                int length = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - length;
            }

            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }

        /// <summary>
        /// Maps a level number to its game mode. In a trial, level 9 is MODE1985, 10 is MODE1991
        /// and others NORMAL.
        /// </summary>
        private GameMode getMode(int level)
        {
            GameMode mode;
            
            if (Utils.Config.IsTrial)
            {
                if (level == 9)
                    mode = GameMode.MODE1985;
                else
                    if (level == 10)
                        mode = GameMode.MODE1991;
                    else
                        mode = GameMode.NORMAL;
            }
            else
            {
                switch (Utils.Config.Mode)
                {
                    case 0:
                        mode = GameMode.NORMAL;
                        break;
                    case 1:
                        // Mode 1 alternates in blocks of eight: levels 1–8, 17–24 and 33–40 are
                        // MODE1985, 9–16 and 25–32 are MODE1991, above 40 is MONO.
                        if (level < 9 || level > 16 && level < 25 || level > 32 && level < 41)
                            mode = GameMode.MODE1985;
                        else
                            if (level > 40)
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
                    // Mode 4 and any unlisted mode fall back to NORMAL.
                    default:
                        mode = GameMode.NORMAL;
                        break;
                }   
            }

            return mode;
        }
    }
}
