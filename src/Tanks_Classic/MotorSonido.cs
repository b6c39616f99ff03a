/*
 * Global sound helper reached through the lazily created Instance. PlaySound and PlayMusic run
 * only while Config.Sound is on, while StopSound and StopMusic ignore that setting, so playback
 * can still be halted after sound is turned off. Music goes through MediaPlayer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Microsoft.Xna.Framework.Media;

namespace Tanks_Classic
{
    class MotorSonido
    {
        private static MotorSonido _instance;
        private int _sonido;
        private ScreenManager _screenManager;

        public MotorSonido()
        {
        }

        public static MotorSonido Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (_instance == null)
                {
                    _instance = new MotorSonido();
                }
                return _instance;
            }
        }

        public void Initialize(ScreenManager screenManager, int sonido)
        {
            this._sonido = sonido;
            this._screenManager = screenManager;
        }

        public void StopSound(SoundEffectInstance recurso)
        {
            recurso.Stop();
        }

        public void PlaySound(SoundEffectInstance recurso)
        {
            // A null instance is skipped instead of played.
            if (Tanks_Classic.Utils.Config.Sound && recurso != null)
            {
                recurso.Play();
            }
        }

        public void PlayMusic(Song song)
        {
            if (Tanks_Classic.Utils.Config.Sound)
            {
                // GameHasControl is false while the user's own music is playing, and then nothing
                // is started. An InvalidOperationException from playback is swallowed so the game
                // carries on.
                if (MediaPlayer.GameHasControl)
                {
                    // Play the music.
                    try
                    {
                        MediaPlayer.Play(song);

                        // Each song plays once, because repeat is switched off on every call.
                        MediaPlayer.IsRepeating = false;
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }

        public void StopMusic()
        {
            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Stop();
            }
        }
    }
}
