// Stand-in for the phone itself (its 480x800 touch screen and hardware Back key) on a desktop
// under MonoGame DesktopGL, which feeds neither TouchPanel nor the Back button. The screen is a
// 480x800 window; the mouse's left button is the finger, handed to TouchPanel so that touch
// points and MonoGame's own gestures reach the game; Escape is the Back key, reported through a
// virtual SDL game controller as GamePad Back for one update per press, applied at once so that a
// frame running two updates does not lose it.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tanks_Classic
{
    class PhoneStandIn : GameComponent
    {
        const string SDL = "libSDL2-2.0.so.0";

        [DllImport(SDL)] static extern uint SDL_GetMouseState(out int x, out int y);
        [DllImport(SDL)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)] static extern Guid SDL_JoystickGetDeviceGUID(int deviceIndex);
        [DllImport(SDL)] static extern void SDL_JoystickGetGUIDString(Guid guid, byte[] text, int size);
        [DllImport(SDL)] static extern int SDL_GameControllerAddMapping(string mapping);
        [DllImport(SDL)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(SDL)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] static extern void SDL_JoystickUpdate();

        static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) });

        IntPtr backKey;
        bool fingerDown;
        bool escapeDown;

        public PhoneStandIn(Game game)
            : base(game)
        {
            UpdateOrder = -1;
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager));
            graphics.IsFullScreen = false;
            TouchPanel.EnableMouseTouchPoint = true;
            TouchPanel.EnableMouseGestures = true;
        }

        public override void Initialize()
        {
            int index = SDL_JoystickAttachVirtual(2, 0, 1, 0);
            byte[] guid = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(index), guid, guid.Length);
            SDL_GameControllerAddMapping(System.Text.Encoding.ASCII.GetString(guid, 0, 32) + ",Back key,back:b0,");
            backKey = SDL_JoystickOpen(index);
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            int x, y;
            bool down = (SDL_GetMouseState(out x, out y) & 1) != 0;
            if (down || fingerDown)
            {
                TouchLocationState state = !down ? TouchLocationState.Released : fingerDown ? TouchLocationState.Moved : TouchLocationState.Pressed;
                addEvent.Invoke(null, new object[] { 1, state, new Vector2(x, y), true });
            }
            fingerDown = down;

            bool escape = Keyboard.GetState().IsKeyDown(Keys.Escape);
            SDL_JoystickSetVirtualButton(backKey, 0, (byte)(escape && !escapeDown ? 1 : 0));
            SDL_JoystickUpdate();
            escapeDown = escape;
            base.Update(gameTime);
        }
    }
}
