using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace GameStateManagement
{
    /// <summary>
    /// A layer of the game (menu, level, results) that the ScreenManager loads, updates, hands
    /// input to and draws. Screens have no transitions: ExitScreen removes the screen at once.
    /// </summary>
    public abstract class GameScreen
    {
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// Gestures the touch panel reports while this screen is on top.
        /// </summary>
        public GestureType EnabledGestures { get; protected set; }

        public ScreenState ScreenState { get; protected set; }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// A screen covered by another is hidden and not drawn; otherwise it is active.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            ScreenState = coveredByOtherScreen ? ScreenState.Hidden : ScreenState.Active;
        }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        public void ExitScreen()
        {
            ScreenManager.RemoveScreen(this);
        }

        public T Load<T>(string assetName)
        {
            return ScreenManager.Game.Content.Load<T>(assetName);
        }
    }
}
