/*
 * Shows the game-mode menu: a title, five mode buttons and the best survival score. A completed
 * tap on an unlocked button switches to the screen for that mode. LoadContent builds the texts and
 * buttons, choosing each border and lock state from the Utils.Config unlock and trial flags.
 * HandleInput tracks which button a finger went down on and sets loadNext when the touch ends
 * inside it. The next Update reads that button's LevelNumber, stores the mode in
 * Utils.Config.Mode, adds the follow-up screen and exits this one.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using GameStateManagement;

namespace Tanks_Classic
{
    class ModeSelectionScreen : GameScreen
    {
        Texture2D backgroundTexture;
        SpriteFont font,
                   font15;
        /// <summary>
        /// Set by HandleInput when a touch is released over the held unlocked button; Update acts
        /// on it only once loadTimeout is zero or below, and nothing in this class raises
        /// loadTimeout above zero.
        /// </summary>
        bool loadNext = false;
        int[] code = new int[4];
        /// <summary>
        /// dragTimeout is counted down by elapsed milliseconds in Update while it is positive.
        /// </summary>
        int loadTimeout = 0,
            dragTimeout = 0;

        Color textColor = Color.White,
              backGroundColor = Color.DimGray;

        /// <summary>
        /// Last position reported while a finger was down; it is kept after release so HandleInput
        /// can tell whether the touch ended inside the held button.
        /// </summary>
        Vector2 lastTouchPosition;

        /// <summary>
        /// The button the current touch went down on, or null; Update reads its LevelNumber to
        /// choose the next screen.
        /// </summary>
        Button pressedButton = null;

        List<MenuText> textList;
        List<Button> buttonList;

        /// <summary>
        /// Vertical cursor for AddText, AddSubtitle and AddTitle, which each place text at it and
        /// then move it down.
        /// </summary>
        int yPos;

        public ModeSelectionScreen()
            : base()
        {
            EnabledGestures = GestureType.FreeDrag | GestureType.DragComplete;

            for (int i = 0; i < 4; i++)
            {
                code[i] = -1;
            }
        }

        public override void LoadContent()
        {
            pressedButton = null;


            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");

            backgroundTexture = Load<Texture2D>("Textures/Menu/background");
            Texture2D transparente = Load<Texture2D>("Textures/Menu/transparente");
            SpriteFont menuFont = Load<SpriteFont>("Fonts/MenuFont");


            textList = new List<MenuText>();

            // Trace: AddTitle moves yPos from 50 to 80, so the title sits at y 80 and yPos ends at
            // 150 before being reset to 220.
            yPos = 50;
            AddTitle("Select Mode");
            yPos = 220;

            buttonList = new List<Button>();

            Texture2D txrBorder;
            // The trial and full versions show a different border on the first button, which is
            // never locked.
            if (!Utils.Config.IsTrial)
                txrBorder = Load<Texture2D>("Textures/Menu/button_normal_mode_border");
            else
                txrBorder = Load<Texture2D>("Textures/Menu/button_trial_border");
            
            SoundEffectInstance selectionSound = Load<SoundEffect>("Sounds/Menu1").CreateInstance();

            // Each mode button sits at x 64, with y stepping by 100 from 150 to 550; the integer
            // argument 0 to 4 given to each one lines up with a case of the switch in Update.
            Button b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), txrBorder, transparente, transparente,
                font, selectionSound, 0, Utils.Config.HudColor, new Vector2(64f, 150f));
            b.IsLocked = false;
            b.ShowNumber = false;
            buttonList.Add(b);

            // Locked modes get the shared locked border and IsLocked true, which makes HandleInput
            // ignore touches on them.
            if (!Utils.Config.ModeRetroUnlocked)
                txrBorder = Load<Texture2D>("Textures/Menu/button_locked_mode_border");
            else
                txrBorder = Load<Texture2D>("Textures/Menu/button_old_school_border");

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), txrBorder, transparente, transparente,
                font, selectionSound, 1, Utils.Config.HudColor, new Vector2(64f, 250f));
            b.IsLocked = !Utils.Config.ModeRetroUnlocked;
            b.ShowNumber = false;
            buttonList.Add(b);

            if (!Utils.Config.ModeNightmareUnlocked)
                txrBorder = Load<Texture2D>("Textures/Menu/button_locked_mode_border");
            else
                txrBorder = Load<Texture2D>("Textures/Menu/button_nightmare_border");

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), txrBorder, transparente, transparente,
                font, selectionSound, 2, Utils.Config.HudColor, new Vector2(64f, 350f));
            b.IsLocked = !Utils.Config.ModeNightmareUnlocked;
            b.ShowNumber = false;
            buttonList.Add(b);

            if (!Utils.Config.ModePacWarsUnlocked)
                txrBorder = Load<Texture2D>("Textures/Menu/button_locked_mode_border");
            else
                txrBorder = Load<Texture2D>("Textures/Menu/button_pac_wars_border");

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), txrBorder, transparente, transparente,
                font, selectionSound, 3, Utils.Config.HudColor, new Vector2(64f, 450f));
            b.IsLocked = !Utils.Config.ModePacWarsUnlocked;
            b.ShowNumber = false;
            buttonList.Add(b);

            // The survival button always uses the same border and is never locked.
            txrBorder = Load<Texture2D>("Textures/Menu/button_survival_mode_border");

            b = new Button(ScreenManager.Game, ScreenManager.SpriteBatch,
                Load<Texture2D>("Textures/Menu/button_credits_back"), txrBorder, transparente, transparente,
                font, selectionSound, 4, Utils.Config.HudColor, new Vector2(64f, 550f));
            b.IsLocked = false;
            b.ShowNumber = false;
            buttonList.Add(b);

            // Places the best score below the last button at y 650; AddText then moves yPos to
            // 700.
            yPos = 650;
            AddText("  Best Score: " + Utils.Config.SurvivalScores[0]);
            

            // Resets the shared static scroll offsets so the new texts and buttons draw at their
            // set positions.
            MenuText.Offset = 0f;
            Button.Offset = 0f;
        }

        private void AddText(string text)
        {
            MenuText mtext = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Utils.Config.HudColor, 1f, new Vector2(30, yPos), false);
            textList.Add(mtext);
            yPos += 50;
        }

        private void AddSubtitle(string text)
        {
            yPos += 20;
            MenuText mtext = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font, Color.Yellow, 1f, new Vector2(30, yPos), false);
            textList.Add(mtext);
            yPos += 60;
        }

        private void AddTitle(string text)
        {
            // The title uses the larger font in yellow at x 240 with the final flag true, and
            // reserves 30 pixels above it and 70 below.
            yPos += 30;
            MenuText mtext = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text, font15, Color.Yellow, 1f, new Vector2(240, yPos), true);
            textList.Add(mtext);
            yPos += 70;
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // The hardware Back button returns to the main menu, saving Utils.Config before this
            // screen exits.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new MainMenuScreen(), null);
                Utils.Config.GuardarConfig();
                ExitScreen();
            }

            // pressedButton is not null here, because HandleInput only sets loadNext while it
            // holds a button and clears loadNext whenever it drops one.
            if (loadNext && loadTimeout <= 0)
            {
                //Load level depending on what button is pressed (Mode)
                switch (pressedButton.LevelNumber)
                {
                    case 0:
                        Utils.Config.Mode = 0;
                        if (!Utils.Config.IsTrial)
                            ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                        else
                            ScreenManager.AddScreen(new TrialLevelSelectionScreen(), null);
                        this.ExitScreen();
                        loadNext = true;
                        break;
                    // In trial, modes 1 to 3 lead to PurchaseScreen instead of a level list.
                    case 1:
                        Utils.Config.Mode = 1;
                        if (!Utils.Config.IsTrial)
                            ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                        else
                            ScreenManager.AddScreen(new PurchaseScreen(), null);
                        this.ExitScreen();
                        loadNext = true;
                        break;
                    case 2:
                        Utils.Config.Mode = 2;
                        if (!Utils.Config.IsTrial)
                            ScreenManager.AddScreen(new LevelSelectionScreen(), null);
                        else
                            ScreenManager.AddScreen(new PurchaseScreen(), null);
                        this.ExitScreen();
                        loadNext = true;
                        break;
                    case 3:
                        Utils.Config.Mode = 3;
                        if (!Utils.Config.IsTrial)
                            ScreenManager.AddScreen(new PacmanLevelSelectionScreen(), null);
                        else
                            ScreenManager.AddScreen(new PurchaseScreen(), null);
                        this.ExitScreen();
                        loadNext = true;
                        break;
                    // Survival mode skips level selection in both trial and full versions and
                    // opens tank selection directly.
                    case 4:
                        Utils.Config.Mode = 4;
                        ScreenManager.AddScreen(new TankSelectionScreen(1,0, GameMode.NORMAL), null);
                        this.ExitScreen();
                        loadNext = true;    
                        break;
                }
            }

            // Offsets are zeroed every frame, which keeps this screen's texts, buttons and
            // graphics fixed in place.
            Button.Offset = 0f;
            Graphic.Offset = 0f;
            MenuText.Offset = 0f;

            if (dragTimeout > 0)
                dragTimeout -= gameTime.ElapsedGameTime.Milliseconds;

            // Passes false for coveredByOtherScreen, so the base update treats this screen as
            // uncovered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // While any finger is down, only the last touch location counts.
            if (input.TouchState.LongCount() > 0)
            {
                lastTouchPosition = input.TouchState.Last().Position;


                // Only the first press is tracked: once a button is held, further touches do not
                // switch to another button until release.
                if (pressedButton == null)
                {
                    foreach (Button b in buttonList)
                    {
                        // If several unlocked buttons contain the point, each later one in the
                        // list takes over and the earlier one is released, so the last match is
                        // the one held.
                        if (b.CheckBounds(lastTouchPosition) && !b.IsPressed && !b.IsLocked)
                        {
                            b.FingerDown();
                            if (pressedButton != null)
                                pressedButton.FingerUp();
                            pressedButton = b;
                        }
                    }
                }
            }
            else if (input.TouchState.LongCount() == 0)
            {
                // A release counts as a tap only if the held button is still pressed and the last
                // touch position lies inside it; sliding off before lifting falls to the else
                // branch and cancels the press.
                if (pressedButton != null && pressedButton.IsPressed && pressedButton.CheckBounds(lastTouchPosition))
                {
                    pressedButton.FingerUp();
                    if (!pressedButton.IsLocked)
                    {
                        loadTimeout = 0;
                        loadNext = true;
                    }
                        
                }else if(pressedButton != null)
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
            // Clears to DimGray, then draws the background, texts and buttons in that order, so
            // buttons appear on top.
            ScreenManager.GraphicsDevice.Clear(backGroundColor);
            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            foreach (MenuText mt in textList)
                mt.Draw(gameTime);
            foreach (Button b in buttonList)
                b.Draw(gameTime);
            
            ScreenManager.SpriteBatch.End();
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {

            // Draws a black copy 3 pixels right and down first, giving the text a drop shadow.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color);
        }
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            // An origin at half the line spacing makes position the vertical middle of the text;
            // both passes use the same scale and layer depth 5.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black, 0f, new Vector2(0.0f, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0f, new Vector2(0.0f, font.LineSpacing / 2), fontScale, SpriteEffects.None, 5);

        }
        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                // Centering shifts the text left by half its measured width, truncated to an
                // integer; e.g. a 101-pixel-wide string moves 50 pixels.
                int wt = (int)(font.MeasureString(text).X / 2.0f);
                position.X -= wt;
            }

            // Transparency scales all colour components of both shadow and text, so 0.5 draws both
            // at half alpha.
            ScreenManager.SpriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            ScreenManager.SpriteBatch.DrawString(font, text, position, color * transparency);    
        }

    }
}
