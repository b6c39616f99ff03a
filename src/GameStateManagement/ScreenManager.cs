/*
 * Keeps an ordered list of screens, bottom first, and drives them as DrawableGameComponent calls
 * it. Each Update reads touch input once, then walks a copy of the list from the top down: the
 * first screen left Active or TransitionOn takes the input and sets the touch panel's gestures,
 * and every screen under a visible one is told it is covered. Draw walks the list bottom up and
 * skips Hidden screens. Screens added before Initialize are loaded together by LoadContent;
 * screens added or removed after it load or unload their own content at once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace GameStateManagement
{
    /// <summary>
    /// Keeps the stack of screens: updates them from the top down, gives input to the top
    /// active screen only, and draws them from the bottom up.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();
        InputState input = new InputState();
        /// <summary>
        /// Set only after base.Initialize, which in the framework's DrawableGameComponent calls
        /// LoadContent, so screens added before that point are loaded once by that pass and not a
        /// second time by AddScreen.
        /// </summary>
        bool isInitialized;

        public SpriteBatch SpriteBatch { get; private set; }

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToUpdate.Clear();
            // A copy is walked because a screen's Update or HandleInput may add or remove screens,
            // which would change the list under a loop.
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // With the base GameScreen.Update, a stack of level then pause menu goes: the menu
                // gets (false, false) and is Active, takes the input and sets both flags; the
                // level then gets (true, true) and turns Hidden, so it is not drawn.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        // The gestures are set before HandleInput, so the panel reports the top
                        // screen's gestures from the next read on.
                        TouchPanel.EnabledGestures = screen.EnabledGestures;
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }
                    coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Walks a snapshot, so a screen's Draw can change the list without breaking the loop.
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer = null)
        {
            screen.ScreenManager = this;
            if (isInitialized)
            {
                screen.LoadContent();
            }
            screens.Add(screen);
        }

        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
            {
                screen.UnloadContent();
            }
            screens.Remove(screen);
            // Also dropped from this frame's pending list, so a screen removed during Update is
            // not updated after its removal.
            screensToUpdate.Remove(screen);
        }
    }
}
