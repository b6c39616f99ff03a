/*
 * Keeps a name-keyed set of Animacion objects and one current animation that Draw renders.
 * Animations are added with CargarAnimacion, and SetAnimacionActual must select one before Draw is
 * first called, because Draw uses the current animation without a null check.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tanks_Classic.Animaciones
{
    class AnimacionHandler
    {
        Dictionary<string, Animacion> _animaciones;
        Animacion _animacionActual;

        public AnimacionHandler()
        {
            _animaciones = new Dictionary<string, Animacion>();
            _animacionActual = null;
        }

        public void CargarAnimacion(string nombre, Texture2D textura, float frameTime, bool isLooping, int altoFrame, int anchoFrame)
        {
            var animacion = new Animacion(textura, nombre, frameTime, isLooping, altoFrame, anchoFrame);
            // Dictionary.Add throws ArgumentException on a duplicate key, so each name can be
            // loaded only once.
            _animaciones.Add(nombre, animacion);
        }

        public Animacion GetAnimacion(string nombre)
        {
            // Returns null only while nothing is loaded; once any animation exists, an unknown
            // name makes the indexer throw KeyNotFoundException.
            if (_animaciones.Count > 0)
            return _animaciones[nombre];
            return null;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 posicion, SpriteEffects efectoSprite)
        {
            _animacionActual.Draw(gameTime, spriteBatch, posicion, efectoSprite);
        }

        public void SetAnimacionActual(string nombre)
        {
            if (!_animaciones.ContainsKey(nombre) || _animaciones[nombre] == null)
                throw new NotSupportedException("No existe esa animación");

            // Reset runs on the outgoing animation before the new one plays; on the first call
            // there is none to reset.
            if (_animacionActual != null)
            {
                _animacionActual.Reset();
            }
            
            _animacionActual = _animaciones[nombre];
            _animacionActual.Play();
        }

    }
}
