using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace Tanks_Classic.Animaciones
{
    /// <summary>
    /// Sprite-sheet player. Columns are frames and each row is a separate animation chosen with
    /// SetAnimacion. It starts paused on frame 0 of row 0.
    /// </summary>
    class Animacion
    {
        private Texture2D _textura;
        private float _tiempoAnimacion;
        private float _tiempoFrame;
        private String _nombre;
        private bool _isLooping;
        private int _numFrames;
        private int _frameActual;
        private int _altoFrame;
        private int _anchoFrame;
        private bool _pausado;
        private int _numAnimacion;

        public Animacion(Texture2D textura, String nombre, float frameTime, bool isLooping, int altoFrame, int anchoFrame)
        {
            _textura = textura;
            _nombre = nombre;
            _tiempoFrame = frameTime;
            _isLooping = isLooping;

            // The frame count comes from the width alone, so every row has the same number of
            // frames. For example, a 192 px sheet with 48 px frames has 4.
            _numFrames = textura.Width / anchoFrame;
            _tiempoAnimacion = 0.0f;
            _frameActual = 0;
            _pausado = true;
            _altoFrame = altoFrame;
            _anchoFrame = anchoFrame;
            _numAnimacion = 0;
        }

        /// <summary>
        /// Resumes a paused animation only if time has already built up. At exactly 0 it restarts
        /// from frame 0. A finished one-shot still holds leftover time, so replaying it from the
        /// start needs Reset or SetAnimacion first.
        /// </summary>
        public void Play()
        {
            if (_tiempoAnimacion > 0)
            {
                if (_pausado == true)
                {
                    _pausado = false;
                    return;
                }
            }
            else
            {
                _frameActual = 0;
                _tiempoAnimacion = 0.0f;
                _pausado = false;
            }
        }

        public Vector2 Origen
        {
            get { return new Vector2(_anchoFrame / 2f, _altoFrame / 2f); }
        }

        public int getAncho()
        {
            return _anchoFrame;
        }

        public int getAlto()
        {
            return _altoFrame;
        }

        public Vector2 getOrigen()
        {
            return Origen;
        }

        public void Pause()
        {
            if (_pausado == false)
            {
                _pausado = true;
            }
        }

        /// <summary>
        /// Switches row and resets, which leaves the animation paused until Play is called.
        /// </summary>
        public void SetAnimacion(int animacion, bool loop)
        {
            _numAnimacion = animacion;
            _isLooping = loop;
            Reset();
        }

        public void SetTiempoFrame(float tiempoFrame)
        {
            _tiempoFrame = tiempoFrame;
        }

        public void Reset()
        {
            _tiempoAnimacion = 0.0f;
            _frameActual = 0;
            _pausado = true;
        }

        public bool EstaIniciada()
        {
            if (_pausado == false)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Procesa el tiempo de animacion y pinta el sprite en pantalla con SpriteBatch
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 posicion, SpriteEffects efectoSprite)
        {
            // Solo si la animacion esta corriendo procesamos el tiempo
            if (_pausado == false)
            {
                procesarTiempo(gameTime);
            }

            // The origin is the frame centre, so posicion marks the centre of the sprite.
            spriteBatch.Draw(_textura, posicion, getRectangulo(), Color.White, 0.0f, Origen, 1.0f, efectoSprite, 0.0f);
        }

        /// <summary>
        /// Overload de Draw para dotarlo de mas control. Se puede escalar, rotar y seleccionar el orden de pintado.
        /// Tambien se puede escoger el origen de la animacion en la textura y el color.
        /// <para>
        /// Procesa el tiempo de animacion y pinta el sprite en pantalla con SpriteBatch.
        /// Aqui tenemos mas control sobre la animacion y el pintado del sprite en pantalla.
        /// </para>
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 posicion, Color color, float rotacion, Vector2 origen, float escala, SpriteEffects efectoSprite, float capa)
        {
            // Solo si la animacion esta corriendo procesamos el tiempo
            if (_pausado == false)
            {
                procesarTiempo(gameTime);
            }

            spriteBatch.Draw(_textura, posicion, getRectangulo(), color, rotacion, origen, escala, efectoSprite, capa);
        }

        /// <summary>
        /// En base al tiempo acumulado del motor pasa a la siguiente animacion usando el valor del tiempo por frame como limite a superar
        /// </summary>
        private void procesarTiempo(GameTime time)
        {
            // Both times are in seconds. At most one frame advances per call, and the leftover
            // time carries into the next call.
            _tiempoAnimacion += (float)time.ElapsedGameTime.TotalSeconds;
            if (_tiempoAnimacion > _tiempoFrame)
            {
                _tiempoAnimacion -= _tiempoFrame;
                if (_isLooping == true)
                {
                    _frameActual = (_frameActual + 1) % _numFrames;
                }
                else
                {
                // Pasamos al siguiente frame teniendo en cuenta que no podemos pasarnos del numero de animaciones
                    _frameActual = Math.Min(_frameActual + 1, _numFrames - 1);
                    // A one-shot pauses itself on its last frame and keeps drawing that frame.
                    if (_frameActual == _numFrames - 1)
                    {
                    // Podemos pasar al estado de parado automaticamente
                        _pausado = true;
                    }
                }
            }
        }

        /// <summary>
        /// Devuelve un rectangulo con la textura de la animacion que queremos en cada momento
        /// </summary>
        private Rectangle getRectangulo()
        {
            // For example, frame 2 of row 1 with 48×48 frames starts at (96, 48).
            return new Rectangle(_frameActual * _anchoFrame, _altoFrame * _numAnimacion, _anchoFrame, _altoFrame);
        }

    }
}
