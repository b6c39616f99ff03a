/*
 * Simulates and draws one 2D sprite particle with a lifetime in milliseconds. Initialize arms it
 * with motion, colour, scale, rotation and wave settings and clears IsDead. Each Update then
 * advances its age, moves it by one of three motion rules chosen by Particle2DType, and blends
 * scale and colour from start to end values. Draw renders it through a SpriteBatch supplied by the
 * caller. Once the lifetime is reached, Update only sets IsDead, so the owner can skip the
 * particle or re-Initialize it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tanks_Classic.Particles
{
    class Particle2D : Microsoft.Xna.Framework.DrawableGameComponent
    {
        
        //Variables de instancia
        private Vector2 position;               //Posición de la partícula
        private Vector2 speed;                  //Velocidad de traslación
        private Vector2 acceleration;           //Aceleración de traslacion
        /// <summary>
        /// Strength of the pull toward objective; only the Atraction motion type reads it.
        /// </summary>
        private float atraction;
        private Vector2 objective;
        private float scale;                    //Escala a la que se dibuja la partícula
        /// <summary>
        /// Start and end scales; scale is blended between them over the lifetime.
        /// </summary>
        private float scale1;
        private float scale2;
        private Color color;                    //Color a la que se dibuja la partícula
        /// <summary>
        /// Start and end colours; color holds the blend of the two, which Update then fades
        /// further.
        /// </summary>
        private Color color1;
        private Color color2;
        private float rotation;                 //Rotación del quad, en radianes
        private float rotationSpeed;            //Velocidad de rotación del quad
        /// <summary>
        /// Lifetime and current age, both in milliseconds; the particle dies when actualTime
        /// reaches timeout.
        /// </summary>
        private int timeout;
        private int actualTime;
        /// <summary>
        /// Sideways wave for Gravity particles: amplitude scales the offset added on each update,
        /// frequency is in radians per second of particle age, and phase is the starting angle in
        /// radians.
        /// </summary>
        private float waveAmplitude;
        private float waveFrequency;
        private float phase;

        private Texture2D texture;              //Imagen de la partícula
        private SpriteBatch spriteBatch;        //SpriteBatch para dibujar la partícula

        public bool IsDead { get; private set; }// Si ya completó su vida

        /// <summary>
        /// Constructor de la partícula
        /// </summary>
        /// <param name="game"></param>
        /// <param name="particleTexture"></param>
        public Particle2D(Game game, SpriteBatch screenSpriteBatch, Texture2D particleTexture)
            :base(game)
        {
            spriteBatch = screenSpriteBatch;
            texture = particleTexture;
            actualTime = 0;
            // A new particle counts as dead until Initialize arms it.
            IsDead = true;
            type = Particle2DType.Gravity;

        }

        private Particle2DType type;

        public void Initialize(Particle2DType particleType,Vector2 initPosition, Vector2 initSpeed, Vector2 screenObjective, float atractionMagnitude, Vector2 initAcceleration,
             float initScale, float endScale, Color initColor, Color endColor, float initRotation, float initRotationSpeed, int lifetime, float amplitude, float frequency,float initialphase)
        {
            type = particleType;
            position = initPosition;
            speed = initSpeed;
            acceleration = initAcceleration;
            objective = screenObjective;
            atraction = atractionMagnitude;
            color1 = color = initColor;
            color2 = endColor;
            scale1 = scale = initScale;
            scale2 = endScale;
            timeout = lifetime;
            actualTime = 0;
            rotation = initRotation;
            rotationSpeed = initRotationSpeed;
            waveFrequency = frequency;
            waveAmplitude = amplitude;
            phase = initialphase;
            IsDead = false;
        }

        public override void Draw(GameTime gameTime)
        {
            // Putting the origin at the texture centre makes rotation and scale act around the
            // particle's middle, so position is the centre rather than the top-left corner.
            Vector2 temp = new Vector2(texture.Bounds.Width / 2, texture.Bounds.Height / 2);
            spriteBatch.Draw(texture, position, null, color, rotation, temp, scale, SpriteEffects.None, 1);
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            // Milliseconds is only the millisecond component of the elapsed TimeSpan; speeds are
            // in pixels per millisecond and accelerations in pixels per millisecond squared.
            actualTime += gameTime.ElapsedGameTime.Milliseconds;
            // Death is checked before any movement, so the frame that reaches the lifetime neither
            // moves nor reblends; a lifetime of zero or less dies on the first Update.
            if (actualTime >= timeout)
            {
                IsDead = true;
                return;
            }
            else
            {
                switch(type)
                {
                    case Particle2DType.Gravity:
                        // Speed is updated before position, so this step's displacement already
                        // uses the new speed.
                        speed = speed + acceleration * gameTime.ElapsedGameTime.Milliseconds;
                        position = position + speed * gameTime.ElapsedGameTime.Milliseconds;

                        if(waveAmplitude!=0)
                        {
                            // A zero speed has no direction (normalizing it would give NaN
                            // components), so the wave is skipped while the particle is at rest.
                            if(speed.X!=0||speed.Y!=0)
                            {
                                Vector2 perp = speed;
                                perp.Normalize();

                                float waveValue = (float)(Math.Cos(actualTime * (waveFrequency / 1000f) + phase));
                                // Turning the unit velocity (x, y) a quarter turn to (-y, x) gives
                                // the sideways direction; for example, moving right (1,0) offsets
                                // along (0,1), straight down the screen, by amplitude times the
                                // cosine.
                                position.X += -perp.Y * waveAmplitude * waveValue;
                                position.Y += perp.X * waveAmplitude * waveValue;
                            }
                        }
                        break;
                    case Particle2DType.Atraction:
                        // Pull toward objective grows with the square of the distance: the unit
                        // vector to the target times atraction/1e9 times distance squared. For
                        // example, atraction 1000 at 100 pixels gives 1000/1e9*10000 = 0.01 pixels
                        // per ms squared.
                        acceleration = objective - position;
                        float normal = acceleration.Length();
                        acceleration.Normalize();

                            acceleration = acceleration * ((atraction/1000000000) * (normal*normal));
                            
                        speed = speed + acceleration * gameTime.ElapsedGameTime.Milliseconds;
                        position = position + speed * gameTime.ElapsedGameTime.Milliseconds;
                        break;
                    default:
                        // Any other type moves under constant acceleration with no wave.
                        speed = speed + acceleration * gameTime.ElapsedGameTime.Milliseconds;
                        position = position + speed * gameTime.ElapsedGameTime.Milliseconds;
                        break;
                }



                // Fraction of the lifetime used; here actualTime < timeout, so it lies in [0, 1).
                float perc = (float)actualTime / timeout;

                //Interpolación de colores y escala temporal


                linearInterpolation(scale1, scale2, perc, out scale);

                byte tmpR;
                byte tmpG;
                byte tmpB;
                byte tmpA;

                // Each channel is blended separately; for example, R from 255 to 0 at perc 0.5
                // gives -127.5 + 255 = 127.5, which is cast to 127.
                linearInterpolation(color1.R, color2.R, perc, out tmpR);
                linearInterpolation(color1.G, color2.G, perc, out tmpG);
                linearInterpolation(color1.B, color2.B, perc, out tmpB);
                linearInterpolation(color1.A, color2.A, perc, out tmpA);

                //Para simular trasparencia
                float multi = (4 * perc * (1 - perc));

                color.R = tmpR;
                color.G = tmpG;
                color.B = tmpB;
                color.A = tmpA;
                // Multiplying a Color by a float scales all four channels, and 4*perc*(1-perc) is
                // 0 at birth, 1 at mid-life and falls back toward 0 at death, so the particle
                // fades in and then out; perc 0.25 gives 0.75.
                color *= multi;

                // rotationSpeed is in radians per millisecond.
                rotation += rotationSpeed * gameTime.ElapsedGameTime.Milliseconds;

            }
            base.Update(gameTime);
        }

        private void linearInterpolation(float init, float end, float percentage, out float result)
        {
            result = (end - init) * percentage + init;
        }
        private void linearInterpolation(int init, int end, float percentage, out int result)
        {
            result = (int)((end - init) * (percentage + init));
        }
        /// <summary>
        /// The difference is computed as int, so an end value below init doesn't wrap; the blended
        /// float is truncated when cast back to byte.
        /// </summary>
        private void linearInterpolation(byte init, byte end, float percentage, out byte result)
        {
            result = (byte)((end-init) * percentage + init);
        }
    }
}
