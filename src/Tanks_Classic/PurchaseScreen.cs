/*
 * Shows a purchase screen that lays out title and feature text and a buy and a continue button,
 * then handles touch, back and resume events. HandleInput records which button a finger pressed,
 * and when the finger lifts over it sets loadNext. Update then acts on that button's LevelNumber:
 * 0 opens the marketplace, and 1 refreshes the trial flag and returns to the main menu. The back
 * button, and a resume while Guide no longer reports trial mode, also swap this screen for
 * MainMenuScreen. The buy button is hidden whenever Utils.Config says the game is not a trial.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;

namespace Tanks_Classic
{
    class PurchaseScreen : GameScreen
    {
        private SpriteFont font;
        private SpriteFont font15;
        private Texture2D backgroundTexture;

        private bool loadNext;
        private int[] code;
        /// <summary>
        /// Update acts on a pressed button only once this is 0 or less, and HandleInput sets it to
        /// 0 on release, so the action runs on the next Update.
        /// </summary>
        private int loadTimeout;

        private int dragTimeout;
        private Color textColor;
        private Color backGroundColor;

        /// <summary>
        /// Set to true when the marketplace is opened from the buy button.
        /// </summary>
        private bool startChecking;
        
        /// <summary>
        /// Kept after the finger lifts, so the release test can check where the touch last was.
        /// </summary>
        Vector2 lastTouchPosition;
        /// <summary>
        /// The button a finger went down on, or null; Update reads its LevelNumber to choose the
        /// action.
        /// </summary>
        Button pressedButton;
        List<MenuText> textList;
        List<Button> buttonList;
        /// <summary>
        /// Layout cursor: each Add method places its text at the current value, then moves it down.
        /// </summary>
        int yPos;
        
        
        public PurchaseScreen()
        {
            this.EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;
            
            this.textColor = Color.White;
            this.backGroundColor = Color.DimGray;

            loadNext = false;

            code = new int[4];
            for (int i = 0; i < 4; i++)
                code[i] = -1;

            
            loadTimeout = 0;

            dragTimeout = 0;

            //used to pan the menu vertically
            Button.Offset = 0f;
            Graphic.Offset = 0f;
            MenuText.Offset = 0f;

            startChecking = false;
        }

        public override void LoadContent()
        {
            pressedButton = null;

            //Load fonts
            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");

            //Textures
            this.backgroundTexture = Load<Texture2D>("Textures/Menu/background");

            Texture2D transparentButton = Load<Texture2D>("Textures/Menu/transparente");


            SpriteFont menuFont = Load<SpriteFont>("Fonts/MenuFont");
                      
            textList = new List<MenuText>();

            // Resuming the game after the marketplace raises Activated, which runs
            // Application_Activated.
            ScreenManager.Game.Activated += new EventHandler<EventArgs>(Application_Activated);

            // Traced layout: the titles land at 80 and 180, the first subtitle at 270, the feature
            // lines at 330, 380 and 430, and the last subtitle at 500.
            yPos = 50;
            AddTitle("Purchase NOW");
            AddTitle("ONLY 0.99$!!");

            AddSubtitle("Full version includes:");
            AddText(" - Up to 50 levels");
            AddText(" - Three bonus game modes");
            AddText(" - 14 different tanks");

            AddSubtitle("Lots of hours of fun and\nchallenging battles!!");
            
            yPos = 220;
            
            buttonList = new List<Button>();
            // The buy and continue buttons share this one sound instance.
            SoundEffectInstance soundEffectInstance = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            //Purchase button
            Button button = new Button(
                ScreenManager.Game,
                ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_purchase_border"),
                transparentButton,
                transparentButton,
                font,
                soundEffectInstance,
                0,
                Utils.Config.HudColor,
                new Vector2(64, 600));
            button.IsLocked = false;
            button.ShowNumber = false;
            // Index 0 in buttonList, which Update hides once the game is no longer a trial.
            buttonList.Add(button);

            //Continue button
            button = new Button(
                ScreenManager.Game,
                ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"),
                Load<Texture2D>("Textures/Menu/button_continue_border"),
                transparentButton,
                transparentButton,
                font,
                soundEffectInstance,
                1,
                Utils.Config.HudColor,
                new Vector2(64, 700));
            button.IsLocked = false;
            button.ShowNumber = false;
            // Index 1, the continue button, placed 100 pixels below the buy button.
            buttonList.Add(button);


            //used to pan the menu vertically
            MenuText.Offset = 0f;
            Button.Offset = 0f;
        }

        /// <summary>
        /// Places plain text at x 30 in the HUD colour and moves the cursor down 50.
        /// </summary>
        private void AddText(string text)
        {
            MenuText txt = new MenuText(
              ScreenManager.Game,
              ScreenManager.SpriteBatch,
              text,
              font,
              Utils.Config.HudColor,
              1f,
              new Vector2(30, yPos),
              false);
            textList.Add(txt);

            yPos += 50;
        }

        /// <summary>
        /// Adds 20 of space above a yellow line and moves the cursor 60 past it.
        /// </summary>
        private void AddSubtitle(string text)
        {
            yPos += 20;            

            MenuText txt = new MenuText(
              ScreenManager.Game,
              ScreenManager.SpriteBatch,
              text,
              font,
              Color.Yellow,
              1f,
              new Vector2(30, yPos),
              false);
            textList.Add(txt);

            yPos += 60;
        }

        /// <summary>
        /// Uses the larger font at x 240 with the final flag set true, unlike the other two, and
        /// keeps 30 above and 70 below.
        /// </summary>
        private void AddTitle(string text)
        {
            yPos += 30;            

            MenuText txt = new MenuText(
              ScreenManager.Game,
              ScreenManager.SpriteBatch,
              text,
              font15,
              Color.Yellow,
              1f,
              new Vector2(240, yPos),
              true);
            textList.Add(txt);

            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The purchase button stays hidden once the full version is registered.
            if (!Utils.Config.IsTrial && buttonList[0].Visible)
            {
                buttonList[0].Visible = false;
            }


            // Back always returns to a new main menu, whatever button is pressed.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new MainMenuScreen(), null);
                ExitScreen();
            }


            // All three are needed: a release over a button, an elapsed timeout and a remembered
            // button.
            if ( loadNext && loadTimeout <= 0 && pressedButton != null)
            {
                switch ( pressedButton.LevelNumber )
                {
                    case 0:    //Buy
                        // present the user with the marketplace
                        Guide.ShowMarketplace(PlayerIndex.One);
                        
                        // begin checking the license status on a regular basis
                        startChecking = true;
                        break;
                    case 1:    //Continue
                        // resetting the registered property
                        Utils.Config.IsTrial = Guide.IsTrialMode;
                        ScreenManager.AddScreen(new MainMenuScreen(), null);
                        ExitScreen();
                        break;

                }
            }

            
            if(dragTimeout > 0)
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;

            // Passes false for coveredByOtherScreen, so this screen updates as if uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
           
        }

        public override void HandleInput(InputState input)
        {

            // Any touch at all counts; only the last one's position is used.
            if (input.TouchState.LongCount() > 0)
            {
                lastTouchPosition = input.TouchState.Last().Position;
               
                // A new button can only be picked when none is held, so a second finger can't
                // switch buttons.
                if (pressedButton == null)
                {
                    foreach (Button b in this.buttonList)
                    {
                        if (b.CheckBounds(this.lastTouchPosition))
                        {
                            // If the touch falls inside two buttons, the later one wins and the
                            // earlier gets FingerUp.
                            if (!b.IsPressed && !b.IsLocked)   //while one level is being selected we can't select another one
                            {
                                b.FingerDown();
                                if (pressedButton != null)
                                    pressedButton.FingerUp();
                                pressedButton = b;
                            }
                        }
                    }
                }
                
            }
            else if (input.TouchState.LongCount() == 0)
            {
                // A tap counts only if the finger lifts where the same button still contains the
                // last touch point; pressedButton is kept so Update can act on it.
                if (pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(this.lastTouchPosition))
                {
                    pressedButton.FingerUp();
                    if (!pressedButton.IsLocked)
                    {
                        this.loadTimeout = 0;
                        loadNext = true;
                    }
                }
                else if (pressedButton != null)
                {
                    pressedButton.FingerUp();
                    pressedButton = null;
                    loadNext = false;
                }
            }

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {

            //clear the background
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            //Start the sprite batch
            ScreenManager.SpriteBatch.Begin();
            
            //Background
            ScreenManager.SpriteBatch.Draw(this.backgroundTexture, Vector2.Zero, Color.White);

            // Text is drawn before buttons, so buttons appear on top where they overlap.
            foreach (MenuText t in textList)
                t.Draw(gameTime);

            foreach (Button b in buttonList)
                b.Draw(gameTime);

            //End the Sprite batch
            ScreenManager.SpriteBatch.End();

        }

        /// <summary>
        /// Draws a string with a black shadow.
        /// </summary>
        /// <param name="font">the font used to write the string</param>
        /// <param name="text">text</param>
        /// <param name="position">text position</param>
        /// <param name="color">text color</param>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            // The black copy, 3 pixels right and down, is drawn first so the coloured text sits
            // over its shadow.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            // An origin of half the line spacing centres the text vertically on position.Y, and
            // fontScale scales both the shadow and the text.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
        }

        private void DrawString(
            SpriteFont font, string text, Vector2 position, Color color,
            bool center, float transparency)
        {
            if (center)
            {
                // Shifts left by half the measured width; for example, text 200 wide at X 240
                // starts at 140.
                int textWidth = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - textWidth;
            }

            // The shadow here is offset by 2, and both copies are multiplied by transparency to
            // fade them together.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }

        /// <summary>
        /// Called when the game resumes after it was dormant.  During this
        /// time, the user may have purchased the full version from
        /// the marketplace.
        /// </summary>
        void Application_Activated(object sender, EventArgs e)
        {
            // check to see if the game has been purchased yet
            if (!Guide.IsTrialMode)
            {
                // Records the purchase and leaves for the main menu without waiting for the
                // continue button.
                Utils.Config.IsTrial = false;
                ScreenManager.AddScreen(new MainMenuScreen(), null);
                ExitScreen();
            }
        }
    }
}
