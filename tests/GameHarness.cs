using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tanks_Classic.Tests
{
    /// <summary>
    /// The real TanksGame joined with the phone stand-in as Program joins them, stepped frame by
    /// frame with a fixed frame time. Touches go to TouchPanel and the Back key is the keyboard's
    /// Escape, as on the desktop.
    /// </summary>
    sealed class GameHarness : IDisposable
    {
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        static readonly MethodInfo addEvent = typeof(TouchPanel).GetMethod("AddEvent", Any, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) });
        static readonly MethodInfo doUpdate = typeof(Game).GetMethod("DoUpdate", Any);
        static readonly MethodInfo doDraw = typeof(Game).GetMethod("DoDraw", Any);

        public readonly TanksGame Game;
        public readonly ScreenManager Manager;
        readonly object platform;
        readonly MethodInfo pump;
        readonly List<Keys> keys;
        TimeSpan time;

        // One game for the whole run: MonoGame's audio does not start again in a second game.
        static TanksGame game;

        /// <summary>
        /// The game as just started, showing its splash screen, with a fresh saved game.
        /// </summary>
        public GameHarness()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Utils.Config.CargarConfig();
            Utils.Config.RestablecerConfig();
            Utils.Config.Mode = 0;
            bool starting = game == null;
            if (starting)
            {
                game = new TanksGame();
                game.Components.Add(new PhoneStandIn(game));
            }
            Game = game;
            Manager = Game.Components.OfType<ScreenManager>().Single();
            platform = typeof(Game).GetField("Platform", Any).GetValue(Game);
            pump = platform.GetType().GetMethod("SdlRunLoop", Any);
            keys = (List<Keys>)platform.GetType().GetField("_keys", Any).GetValue(platform);
            if (starting)
                Game.RunOneFrame();
            else
            {
                foreach (GameScreen screen in Screens.ToArray()) Manager.RemoveScreen(screen);
                Manager.AddScreen(new SplashScreen());
            }
        }

        public List<GameScreen> Screens
        {
            get { return (List<GameScreen>)typeof(ScreenManager).GetField("screens", Any).GetValue(Manager); }
        }

        public GameScreen Top { get { return Screens.Last(); } }

        /// <summary>The keys held down on the desktop's keyboard.</summary>
        public List<Keys> HeldKeys { get { return keys; } }

        static FieldInfo FindField(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f;
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)FindField(owner, name).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            FindField(owner, name).SetValue(owner, value);
        }

        /// <summary>Calls a method that the program keeps to itself.</summary>
        public static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, Any).Invoke(owner, args);
        }

        public void Frames(int count, int ms = 16)
        {
            for (int i = 0; i < count; i++)
            {
                pump.Invoke(platform, null);
                time += TimeSpan.FromMilliseconds(ms);
                GameTime gameTime = new GameTime(time, TimeSpan.FromMilliseconds(ms));
                doUpdate.Invoke(Game, new object[] { gameTime });
                doDraw.Invoke(Game, new object[] { gameTime });
            }
        }

        /// <summary>Runs frames until the condition holds, failing after the given count.</summary>
        public void Until(Func<bool> condition, int maxFrames = 600, int ms = 16, bool realTime = false)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frames(1, ms);
                // Gestures such as Hold are timed by the touch panel's own clock.
                if (realTime) System.Threading.Thread.Sleep(ms);
            }
            if (!condition()) throw new TimeoutException("condition not reached on " + Top.GetType().Name);
        }

        public T WaitFor<T>(int maxFrames = 600) where T : GameScreen
        {
            Until(() => Top is T, maxFrames);
            return (T)Top;
        }

        public void Touch(TouchLocationState state, float x, float y)
        {
            addEvent.Invoke(null, new object[] { 1, state, new Vector2(x, y), true });
        }

        /// <summary>A finger put down, held a few frames and lifted at the same place.</summary>
        public void Tap(float x, float y, int heldFrames = 3)
        {
            Touch(TouchLocationState.Pressed, x, y);
            Frames(heldFrames);
            Touch(TouchLocationState.Released, x, y);
            Frames(4);
        }

        /// <summary>A finger put down and moved in ten steps to another height.</summary>
        public static void Drag(GameHarness h, float x, float fromY, float toY)
        {
            h.Touch(TouchLocationState.Pressed, x, fromY);
            h.Frames(2);
            for (float y = fromY; y != toY; y += (toY - fromY) / 10)
            {
                h.Touch(TouchLocationState.Moved, x, y);
                h.Frames(1);
            }
            h.Touch(TouchLocationState.Released, x, toY);
            h.Frames(4);
        }

        /// <summary>A tap, or a hold until the screen takes it, on the screen's button of that number.</summary>
        public void TapButton(GameScreen screen, int number, bool hold = false)
        {
            Button button = Field<List<Button>>(screen, "buttonList").Single(b => b.LevelNumber == number);
            float x = button.Position.X + 30, y = button.Position.Y + Button.Offset + 30;
            if (!hold) { Tap(x, y); return; }
            Touch(TouchLocationState.Pressed, x, y);
            Frames(2);
            Until(() => !button.IsPressed, 200, 16, realTime: true);
            Touch(TouchLocationState.Released, x, y);
            Frames(40);
        }

        public void Back()
        {
            keys.Add(Keys.Escape);
            Frames(3);
            keys.Remove(Keys.Escape);
            Frames(2);
        }

        public void Dispose()
        {
            keys.Clear();
        }
    }
}
