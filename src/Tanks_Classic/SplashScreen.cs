/*
 * Shows a logo and a series image on a splash screen, then hands over to the main menu. Update
 * counts down a two-second timeout, and HandleInput watches for any enabled gesture; either one
 * sets loadNext. Draw then adds a centred LOADING... caption. The next Update adds MainMenuScreen
 * and exits this screen, so the switch comes one update after the flag is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Microsoft.Xna.Framework.Content;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    class SplashScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        Texture2D backgroundTexture;
        Texture2D seriesTexture;
        SpriteFont font;
        /// <summary>
        /// Milliseconds left before the splash moves on; Update subtracts each frame's elapsed
        /// time.
        /// </summary>
        int timeout;
        bool loadNext;
        #endregion

        public SplashScreen()
        {
            EnabledGestures = GestureType.Tap | GestureType.Hold | GestureType.HorizontalDrag |
                              GestureType.VerticalDrag | GestureType.DragComplete;
            timeout = 2000;  // 2 seg
            loadNext = false;
        }

        public override void LoadContent()
        {
            // Created only once, so a second LoadContent reuses the same manager, and
            // UnloadContent releases everything loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            font = Load<SpriteFont>("Fonts/HUDFont");


            //Mostramos el logo durante unos segundos y a cargar
            backgroundTexture = content.Load<Texture2D>("Textures/LogoJoin2");

            seriesTexture = content.Load<Texture2D>("Textures/pixelSeries");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime,
                                    bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            //Chequeo de carga
            if (loadNext)
            {
                ScreenManager.AddScreen(new MainMenuScreen(), null);
                ExitScreen();
            }
            else
            {
                // Once this drops below zero, loadNext is set and the countdown stops, since this
                // branch no longer runs.
                timeout -= gameTime.ElapsedGameTime.Milliseconds;
                if (timeout < 0)
                {
                    loadNext = true;
                }
            }

            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void HandleInput(InputState input)
        {
            // A gesture of any enabled type counts; the loop body ignores which one arrived.
            foreach (GestureSample gesture in input.Gestures)
            {
                //en cuanto toquemos, cargamos el resto
                loadNext = true;
            }
            base.HandleInput(input);
        }

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(backgroundTexture, new Vector2(50, 200), Color.White);
            ScreenManager.SpriteBatch.Draw(seriesTexture, new Vector2(50, 400), Color.White);
            
            if (loadNext)
            {
                // Half the text width, so subtracting it from X centres the caption on x=240; for
                // example, a 120-pixel caption starts at X 180.
                int width = (int)(font.MeasureString("LOADING...").X / 2);
                Vector2 position = new Vector2(240, 500);
                position.X -= width;

                ScreenManager.SpriteBatch.DrawString(font, "LOADING...", position, Color.Black);
            }
            ScreenManager.SpriteBatch.End();
        }

        #endregion
    }
}
