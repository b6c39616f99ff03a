/*
 * Sets up the game window and hands all screens to a ScreenManager component, starting with a
 * splash screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

namespace Tanks_Classic
{
    public class TanksGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;


        public TanksGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Create the screen manager component.
            screenManager = new ScreenManager(this);

            // Registered as a component, the screen manager receives the Update and Draw calls
            // that the base Game methods pass on to components.
            Components.Add(screenManager);
            graphics.IsFullScreen = true;
            // Portrait back buffer, 480 wide by 800 high, shown full screen.
            graphics.PreferredBackBufferWidth = 480;
            graphics.PreferredBackBufferHeight = 800;
            // Activate the first screens.
            screenManager.AddScreen(new SplashScreen(),null);
        }

        protected override void Initialize()
        {
            base.Initialize();
        }
        protected override void LoadContent()
        {
        }
        protected override void UnloadContent()
        {
           
        }


        protected override void Update(GameTime gameTime)
        {
            
            base.Update(gameTime);
        }


        protected override void Draw(GameTime gameTime)
        {
            // Clearing to white comes before base.Draw so the screens draw on top of it.
            graphics.GraphicsDevice.Clear(Color.White);
            base.Draw(gameTime);
        }
    }
}
