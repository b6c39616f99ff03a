#region File Description
//-----------------------------------------------------------------------------
// EndScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
using Tanks_Classic.Particles;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Tanks_Classic
{
    /// <summary>
    /// Credits screen that scrolls the ending story and credits upward while the player's tank
    /// drives up through six backgrounds in turn, then fades out and returns to the main menu.
    /// </summary>
    class EndScreen : GameScreen
    {
        Texture2D titleTexture;
        Texture2D tankTexture;
        /// <summary>
        /// One background per tank pass, indexed by State; State never goes past 5, so indices 0 to
        /// 5 stay in range.
        /// </summary>
        Texture2D[] backgroundTexture;

        SpriteFont font;
        SpriteFont font15;

        Texture2D squareTexture;

        Song endTheme;       

        int[] code;

        int dragTimeout;

        /// <summary>
        /// Vertical scroll of the text and logo in pixels: starts at 0 and only moves down toward
        /// maxOffset, which is negative.
        /// </summary>
        float offset;
        /// <summary>
        /// Y of the tank sprite's top edge; starts below the 800-pixel-high screen and decreases as
        /// the tank climbs.
        /// </summary>
        float tankPosY;
        /// <summary>
        /// Replaced with -yPos once every line is laid out, so scrolling stops when the layout's
        /// end reaches the top of the screen.
        /// </summary>
        int maxOffset;
        /// <summary>
        /// Scroll rate in pixels per millisecond; negative values move the content upward.
        /// </summary>
        float speed;

        Color textColor, tankColor, backGroundColor;

        Animaciones.Animacion playerTank;

        /// <summary>
        /// Number of completed tank passes, which also picks the background; at 5 the tank stops
        /// partway up and confetti is drawn.
        /// </summary>
        int State;
        /// <summary>
        /// Milliseconds left in the closing fade; counts down only once fadeOut is set.
        /// </summary>
        int FadeTimeout;
        bool fadeOut;

        List<MenuText> textList;
        ParticleSystem confeti;
        Random rand;
        /// <summary>
        /// Layout cursor: each Add helper places its line at the current value and then advances it
        /// by that line's spacing.
        /// </summary>
        int yPos;        

        public EndScreen()
        {
            textColor = Color.White;
            backGroundColor = Color.DimGray;
            offset = 0;
            code = new int[4];
            for (int i = 0; i < 4; i++) { code[i] = -1; }
            dragTimeout = 0;

            State = 0;
            fadeOut = false;
            FadeTimeout = Utils.GameConstants.MAX_FADE_TIMEOUT;

            rand = new Random();
        }

        public override void LoadContent()
        {
            squareTexture = Load<Texture2D>("Particles/pixel");
            confeti = new ParticleSystem(ScreenManager.Game, ScreenManager.SpriteBatch, Load<Texture2D>("Particles/pixel"));
            confeti.LoadXML("Content/Particles/nieve.xml");
            // Emits from (240, 400), the middle of the 480x800 area that the fade rectangle in
            // Draw covers.
            confeti.EmissionPosition = new Vector2(240.0f, 400.0f);
            confeti.maxParticles = 400;
            confeti.scale1 = 2.2f;
            confeti.scale2 = 1.5f;
            // Each channel comes from Next(0, 255), so it ranges from 0 to 254.
            confeti.particleColor1 = confeti.particleColor2 = new Color(rand.Next(0,255),rand.Next(0,255),rand.Next(0,255));
            confeti.emissionFrequency = 100.0f;
            confeti.Initialize();
            confeti.StartEmission();
            //Media
            endTheme = Load<Song>("Music/end_theme");
            MotorSonido.Instance.PlayMusic(endTheme);
            //Fuentes
            font = Load<SpriteFont>("Fonts/HUDFont");
            font15 = Load<SpriteFont>("Fonts/HUDFont15");
            //Texturas            
            backgroundTexture = new Texture2D[6];
            backgroundTexture[0] = Load<Texture2D>("Textures/Backgrounds/hell");
            backgroundTexture[1] = Load<Texture2D>("Textures/Backgrounds/jungle");
            backgroundTexture[2] = Load<Texture2D>("Textures/Backgrounds/town2");
            backgroundTexture[3] = Load<Texture2D>("Textures/Backgrounds/snow");
            backgroundTexture[4] = Load<Texture2D>("Textures/Backgrounds/beach");            
            backgroundTexture[5] = Load<Texture2D>("Textures/Backgrounds/town");
            // User player
            TankProperties playerProperties = TankProperties.getPlayerProperties(Utils.Config.PlayerTankID);
            tankTexture = Load<Texture2D>(playerProperties.TankTexture);
            tankColor = playerProperties.Color;
            playerTank = new Animaciones.Animacion(tankTexture, "tanque", 0.03f, true, Utils.GameConstants.TILE_SIZE, Utils.GameConstants.TILE_SIZE);
            float animSpeed = 0.08f;
            // Tanks flagged SlowAnimation pass 0.12 instead of 0.08 as the animation's third
            // argument.
            if (playerProperties.SlowAnimation) animSpeed = 0.12f;
            playerTank = new Animaciones.Animacion(tankTexture, "tank", animSpeed, false, Utils.GameConstants.TILE_SIZE, Utils.GameConstants.TILE_SIZE);
            playerTank.SetAnimacion(0, true);
            playerTank.Play();
            //Títulos            
            titleTexture = Load<Texture2D>("Textures/logojuego");
            Load<SpriteFont>("Fonts/MenuFont");

            textList = new List<MenuText>();

            // Starts at 800, the screen's bottom edge, so the first pass begins out of view.
            tankPosY = 800.0f;

            maxOffset = -800;
            speed = -0.2f;         

            // Trace: the title adds 30 and is placed at 530, leaving yPos at 600; the first
            // AddText is then placed at 600, leaving 650.
            yPos = 500;
            AddTitle("THE END");
            AddText("You have defeated the\nevil army.");
            yPos += 30;
            AddText("You even have gone all\nthe way to the hell itself.");
            yPos += 30;
            AddText("But now, the people is\nwaiting for you at home and\nthey will receive you as\na hero!");
            yPos += 90;
            AddText("However, your journey\ndoesn't end here.");
            yPos += 30;
            AddText("There are still many\nthings to do!");
            yPos += 30;
            AddText("Try to finish Old-School\nand Nightmare modes!");
            AddSubtitle("Congratulations!");

            // After "Congratulations!" yPos is 1190; this gap moves it to 1590, past the logo
            // drawn at offset + 1400 and the line drawn at offset + 1530 in Draw.
            yPos += 400;

            AddTitle("Design");
            AddText("Lukas Brenner",true);

            AddTitle("Programming");
            AddText("Lukas Brenner", true);
            AddText("Tomas Varga", true);
            AddText("Oskar Lind", true);

            AddTitle("2D Art");
            AddText("Lukas Brenner", true);

            AddTitle("Music & Sound");
            AddText("Lukas Brenner", true);

            AddTitle("Special 'Tanks'");
            AddText("To Henrik for giving me\nthe idea");
            // Empty AddText calls work as 50-pixel spacers between entries.
            AddText("");
            AddText("To Paolo for the Battle\nCity games on the 'ninpongo'");
            AddText("");
            AddText("To all the people that\nplayed Sky Diver Classic");
            AddText("");
            AddText("You're making this dream\npossible!");
            AddText("");
            AddText("");
            AddText("");
            AddText("");
            AddText("");

            AddTitle("Thanks for playing!");
            AddText("");
            AddText("");
            AddText("");
            AddText("");
            AddText("");
            AddText("");

            // The screen scrolls exactly as far as the content reaches: with offset at -yPos, the
            // bottom of the layout sits at the top edge.
            maxOffset = -yPos;
        }

        /// <summary>
        /// Left-aligned body line at x = 30 in the HUD color; each line takes 50 pixels of height,
        /// even if it contains line breaks.
        /// </summary>
        private void AddText(string text)
        {
            MenuText aux = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text,
                font, Utils.Config.HudColor, 1.0f, new Vector2(30, yPos), false);
            textList.Add(aux);
            yPos += 50;
        }
   
        /// <summary>
        /// With center set, a 200-pixel-wide text gets posX = 240 - 100 = 140, centering it on the
        /// 480-wide screen.
        /// </summary>
        private void AddText(string text, bool center)
        {
            float posX = 30.0f;
            if (center) { posX = 240.0f - (font.MeasureString(text).X / 2.0f); }
            MenuText aux = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text,
                font, Utils.Config.HudColor, 1.0f, new Vector2(posX, yPos), false);
            textList.Add(aux);
            yPos += 50;
        }

        /// <summary>
        /// Yellow subtitle with 20 pixels of space above and a 60-pixel step after it.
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
        /// Same as AddSubtitle(string), but can center the text by its measured width, as
        /// AddText(string, bool) does.
        /// </summary>
        private void AddSubtitle(string text, bool center)
        {
            yPos += 20;
            float posX = 30.0f;
            if (center) { posX = 240.0f - (font.MeasureString(text).X / 2.0f); }
            MenuText aux = new MenuText(ScreenManager.Game, ScreenManager.SpriteBatch, text,
                font, Color.Yellow, 1.0f, new Vector2(posX, yPos), false);
            textList.Add(aux);
            yPos += 60;
        }



        /// <summary>
        /// Yellow heading in the larger font at x = 240; unlike the body text it passes true as its
        /// last argument, and it takes 30 pixels above and 70 after.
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
            // Back leaves at once for the main menu and stops the end theme.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
            {
                ScreenManager.AddScreen(new MainMenuScreen(), null);                
                MotorSonido.Instance.StopMusic();
                ExitScreen();
            }
            else
            {
                // At the steady speed of -0.04, a 16 ms frame moves the content up by 0.64 pixels.
                offset += (speed * gameTime.ElapsedGameTime.Milliseconds);
                // Eases speed toward a magnitude of 0.04 in steps of 0.04 per frame while keeping
                // its sign: -0.2 becomes -0.16, -0.12, -0.08, -0.04 and then stays there.
                if (speed > 0.04f) {speed -= 0.04f;
                if (speed <= 0.04f) { speed = 0.04f; }}
                else if (speed < -0.04f) {speed += 0.04f;
                if (speed >= -0.04f) { speed = -0.04f; }}
                else if (speed > 0.0f) { speed = 0.04f; }
                else { speed = -0.04f; }
                // Clamps the scroll between maxOffset and 0 so the content never runs past either
                // end.
                if (offset < maxOffset) offset = maxOffset;
                else if (offset > 0.0f) offset = 0.0f;
                // Writes the scroll to MenuText's shared static Offset every frame, so all text
                // entries use the same value that the logo adds directly in Draw.
                MenuText.Offset = offset;
            }
            if (dragTimeout > 0) { dragTimeout -= gameTime.ElapsedGameTime.Milliseconds; }
            // The tank keeps climbing in passes 0 to 4; in pass 5 it climbs only while its top is
            // below y = 210 and then halts.
            if (State != 5 || tankPosY > 210.0f)
            {
                // At 0.07 pixels per millisecond, a pass from 800 to -48 takes about 12 seconds;
                // leaving the top starts the next background and restarts the tank at 820.
                tankPosY -= (0.07f * gameTime.ElapsedGameTime.Milliseconds); if (tankPosY < -48.0f)
                { State++; tankPosY = 800.0f + 20.0f; }
            }
            else
            {
                // Once the tank has stopped in the last pass, its track animation is paused.
                if (playerTank.EstaIniciada()) playerTank.Pause();
            }
            //Particles
            confeti.particleColor1 = confeti.particleColor2 = new Color(rand.Next(0, 255), rand.Next(0, 255), rand.Next(0, 255));
            // The confetti color is replaced with a new random one every frame before updating, so
            // it keeps changing.
            confeti.Update(gameTime);
            // Once the fade has started, it counts down and then switches to the main menu; the
            // fade starts only when the scroll is within 200 pixels of its end.
            if (fadeOut)
            {
                FadeTimeout -= gameTime.ElapsedGameTime.Milliseconds;               
                if (FadeTimeout < 0)
                {
                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    MotorSonido.Instance.StopMusic();
                    ExitScreen();
                }
            }
            else if (offset < maxOffset + 200)
            {
                fadeOut = true;
            }
            // Always passes false for coveredByOtherScreen, whatever the caller passed in.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(backGroundColor);

            ScreenManager.SpriteBatch.Begin();
            // Background for the current pass, drawn first so the tank, confetti and text sit on
            // top.
            ScreenManager.SpriteBatch.Draw(backgroundTexture[State], Vector2.Zero, Color.White);

            //Player
            playerTank.Draw(gameTime, ScreenManager.SpriteBatch, new Vector2(219, tankPosY + 3), Color.Black * 0.5f, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.5f);
            // Drawn after a half-transparent black copy placed 3 pixels right and 3 pixels down,
            // which reads as a shadow.
            playerTank.Draw(gameTime, ScreenManager.SpriteBatch, new Vector2(216, tankPosY), tankColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.5f);
            if (State == 5) confeti.Draw(gameTime);

            // The logo and the line below it move with the same scroll offset as the text list,
            // 1400 pixels into the layout.
            ScreenManager.SpriteBatch.Draw(titleTexture, new Vector2(0, offset + 1400), Color.Yellow);

            DrawString(font, "by PIXELWERK", new Vector2(240, offset + 1400 + 130), textColor, true, 1.0f);

            foreach (MenuText mt in textList)
            {
                mt.Draw(gameTime);
            }

            if (fadeOut)
            {
                // Opacity rises from 0 to 1 as FadeTimeout runs down; at half the maximum it is
                // 0.5, so the overlay slowly covers the whole screen in the background color.
                float opacity = 1.0f - ((float)FadeTimeout / Utils.GameConstants.MAX_FADE_TIMEOUT);
                ScreenManager.SpriteBatch.Draw(squareTexture, new Rectangle(0, 0, 480, 800), Utils.Config.BackgroundColor * opacity);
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
