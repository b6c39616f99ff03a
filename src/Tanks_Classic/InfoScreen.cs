#region File Description
//-----------------------------------------------------------------------------
// InfoScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
#endregion

namespace Tanks_Classic
{
    /// <summary>
    /// Help and info menu: a column of large buttons plus three small contact buttons, each tapped
    /// button opening a screen or a phone launcher.
    /// </summary>
    class InfoScreen : GameScreen
    {        
        Texture2D backgroundTexture;
        SpriteFont font;
        SpriteFont font15;
        /// <summary>
        /// Set when a finger lifts over a pressed button; Update then acts on pressedButton.
        /// </summary>
        bool loadNext;
        int[] code;
        int loadTimeout, dragTimeout;
        Color textColor, backGroundColor;

        Vector2 lastTouchPosition;
        /// <summary>
        /// The button currently held down, or null; it stays set after a completed tap so Update
        /// can read its LevelNumber.
        /// </summary>
        Button pressedButton;
        List<MenuText> textList;
        List<Button> buttonList;
        int yPos;

        /// <summary>
        /// Button, Graphic and MenuText offsets are shared statics that other screens may have
        /// changed, so they are reset here and again at the end of LoadContent to draw everything
        /// unscrolled.
        /// </summary>
        public InfoScreen()
        {        
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;
            textColor = Color.White;
            backGroundColor = Color.DimGray;
            loadNext = false;
            code = new int[4];
            for (int i = 0; i < 4; i++) { code[i]=-1; }
            loadTimeout = 0;
            dragTimeout = 0;

            Button.Offset = 0.0f;
            Graphic.Offset = 0.0f;
            MenuText.Offset = 0.0f;
        }

        public override void LoadContent()
        {
            pressedButton = null;
            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");
            backgroundTexture = Load<Texture2D>("Textures/Menu/background");

            Texture2D t = Load<Texture2D>("Textures/Menu/transparente");
            Load<SpriteFont>("Fonts/MenuFont");
            textList = new List<MenuText>();
            // The title adds 30 before placing itself, so it sits at y = 80.
            yPos = 50;
            AddTitle("Help & Info");
            yPos = 220;
            

            
            buttonList = new List<Button>();
            SoundEffectInstance sound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            // The number passed after the sound is read back as LevelNumber and chosen in Update's
            // switch; the large buttons use 0 to 4 and stand 100 pixels apart from y = 150.
            Button b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_howto_border"),
                t, t, font, sound, 0, Utils.Config.HudColor, new Vector2(64, 150));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);            

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_gamestats_border"),
                t, t, font, sound, 1, Utils.Config.HudColor, new Vector2(64, 250));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);     
             
            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_credits_border"),
                t, t, font, sound, 2, Utils.Config.HudColor, new Vector2(64, 350));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);
            
            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_rate_border"),
                t, t, font, sound, 3, Utils.Config.HudColor, new Vector2(64, 450));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), Load<Texture2D>("Textures/Menu/button_more_border"),
                t, t, font, sound, 4, Utils.Config.HudColor, new Vector2(64, 550));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);

            // The subtitle adds 20, so "Contact us:" sits at y = 655, just above the row of small
            // buttons at y = 700.
            yPos = 635;
            AddSubtitle("Contact us:");

            // Small buttons 5, 6 and 7 share one row at x = 64, 211.5 and 359.
            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/mini_button_back"), Load<Texture2D>("Textures/Menu/ie_button_border"),
                t, t, font, sound, 5, Utils.Config.HudColor, new Vector2(64, 700));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/mini_button_back"), Load<Texture2D>("Textures/Menu/mail_button_border"),
                t, t, font, sound, 6, Utils.Config.HudColor, new Vector2(211.5f, 700));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/mini_button_back"), Load<Texture2D>("Textures/Menu/facebook_button_border"),
                t, t, font, sound, 7, Utils.Config.HudColor, new Vector2(359, 700));
            b.IsLocked = false; b.ShowNumber = false;
            buttonList.Add(b);

            MenuText.Offset = 0.0f; Button.Offset = 0.0f;
        }

        private void AddText(string text)
        {
            MenuText aux = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text,
                font, Utils.Config.HudColor, 1.0f, new Vector2(30, yPos), false);
            textList.Add(aux);
            yPos += 50;
        }

        /// <summary>
        /// Yellow left-aligned subtitle with 20 pixels above and a 60-pixel step after it.
        /// </summary>
        private void AddSubtitle(string text)
        {
            yPos += 20;
            MenuText aux = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text,
                font, Color.Yellow, 1.0f, new Vector2(30, yPos), false);
            textList.Add(aux);
            yPos += 60;
        }

        /// <summary>
        /// Yellow heading in the larger font at x = 240, with true passed as its last argument.
        /// </summary>
        private void AddTitle(string text)
        {
            yPos += 30;
            MenuText aux = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text,
                font15, Color.Yellow, 1.0f, new Vector2(240, yPos), true);
            textList.Add(aux);
            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
            bool coveredByOtherScreen)
        {
            // Back and button actions are handled only while no other screen covers this one.
            if (!coveredByOtherScreen)
            {
                // Detectar botón atrás             
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
                {

                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    // Saves the configuration before going back to the main menu.
                    Utils.Config.GuardarConfig();
                    ExitScreen();
                }
                // Cargar siguiente pantalla
                if (loadNext && loadTimeout <= 0 && pressedButton != null)
                {
                    // Runs once loadNext is set and a button is held; loadTimeout is set to 0 in
                    // HandleInput, so this happens on the next Update.
                    switch (pressedButton.LevelNumber) {
                        case 0:
                            // This screen is not exited here, unlike cases 1 and 2.
                            ScreenManager.AddScreen(new HowtoScreen(), null);
                            break;
                        case 1:
                            // Trial users are sent to the purchase screen instead of the extras
                            // screen.
                            if (!Utils.Config.IsTrial) { ScreenManager.AddScreen(new ExtrasScreen(), null); }
                            else { ScreenManager.AddScreen(new PurchaseScreen(), null); }
                            ExitScreen();
                            break;
                        case 2:
                            ScreenManager.AddScreen(new CreditsScreen(), null);
                            ExitScreen();
                            break;
                        case 3:
                            // Cases 3 to 7 open phone launchers (store review, store search,
                            // browser, email) and keep this screen open.
                            MarketplaceReviewTask t = new MarketplaceReviewTask(); t.Show();                            
                            break;
                        case 4:
                            MarketplaceSearchTask task = new MarketplaceSearchTask(); task.SearchTerms = "Pixelwerk"; task.Show();                            
                            break;
                        case 5:
                            WebBrowserTask mywebbrowsertask = new WebBrowserTask();
                            mywebbrowsertask.URL = "http://www.pixelwerk.example";
                            mywebbrowsertask.Show();
                            break;
                        case 6:
                            EmailComposeTask emailTask = new EmailComposeTask();
                            emailTask.To = "contact@pixelwerk.example";
                            emailTask.Subject = "Related to Tanks Classic";
                            emailTask.Show();
                            break;
                        case 7:
                            WebBrowserTask mywebbrowsertask2 = new WebBrowserTask();
                            mywebbrowsertask2.URL = "http://social.pixelwerk.example/page";
                            mywebbrowsertask2.Show();
                            break;
                    }
                }
                // Counted down each update; nothing on this screen sets it above 0.
                if (dragTimeout > 0) { dragTimeout -= gameTime.ElapsedGameTime.Milliseconds; }
            }
            // Always passes false for coveredByOtherScreen.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // While touches exist, the last one is tracked; once all are lifted, the release is
            // judged against that last saved position.
            if (input.TouchState.Count() > 0)
            {
                lastTouchPosition = input.TouchState.Last().Position;
                // A new button can be taken only when none is held, so sliding onto another button
                // does not switch.
                if (pressedButton == null)
                {
                    foreach (Button b in buttonList)
                    {
                        // If the touch falls inside two buttons, the later one in the list wins
                        // and the earlier one is released.
                        if (b.CheckBounds(lastTouchPosition) && !b.IsPressed && !b.IsLocked)
                        { // Activar Botón
                            b.FingerDown();
                            if (pressedButton != null) pressedButton.FingerUp();
                            pressedButton = b;
                        }
                    }
                }
            }
            else if (input.TouchState.Count() == 0)
            {
                // A tap counts only if the finger lifts while still inside the same pressed
                // button.
                if (pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition))
                { // Desactivar y cargar siguiente pantalla
                    pressedButton.FingerUp();
                    // A locked button is released but leaves loadNext unset; pressedButton stays
                    // assigned.
                    if (!pressedButton.IsLocked)
                    {
                        loadTimeout = 0;
                        loadNext = true;
                    }
                }
                else if (pressedButton != null)
                { // Desactivar sin cargar nada
                    // Lifting outside the button cancels it and clears both the selection and any
                    // pending load.
                    pressedButton.FingerUp();
                    pressedButton = null;
                    loadNext = false;
                }
            }
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();
            // The background texture is drawn over the clear color, and the text and buttons are
            // drawn on top of it.
            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            foreach(MenuText m in textList)
            {
                m.Draw(gameTime);
            }

            // Buttons are drawn after the text, so they cover any text they overlap.
            foreach (Button b in buttonList)
            {
                b.Draw(gameTime);
            }

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Draws text over a black copy shifted 3 pixels right and down, for a drop shadow.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// Scaled variant with a drop shadow; the origin at half the line spacing positions the
        /// text by its vertical middle.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black,
                0.0f, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5.0f);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color,
                0.0f, new Vector2(0, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5.0f);
        }

        /// <summary>
        /// Optionally centers the text on position.X by half its measured width, then draws it with
        /// a 2-pixel shadow; both shadow and text are multiplied by transparency.
        /// </summary>
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                int px = (int)(font.MeasureString(text).X / 2);
                position.X = position.X - px;
            }
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);
        }
    }
}
