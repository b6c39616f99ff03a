/*
 * Runs one particle emitter as a game component, driven by the game's Update and Draw calls.
 * Initialize builds a fixed pool of maxParticles particles and puts every one on a free list.
 * While IsEmitting is set, Update counts down a jittered emission period in milliseconds and
 * revives free particles with randomized position, direction, lifetime and wave phase; particles
 * that die during their own update go back on the free list. LoadXML fills the public settings
 * from an XML file and must run before Initialize, because the pool size is read once when the
 * pool is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Threading;

namespace Tanks_Classic.Particles
{
    public class ParticleSystem : DrawableGameComponent
    {
        private Game curGame;
        private SpriteBatch spriteBatch;
        private Random random;
        /// <summary>
        /// Holds every pooled particle for the life of the component; particles are never added or
        /// removed after Initialize, so its order is fixed and Draw relies on it.
        /// </summary>
        private List<Particle2D> particleList;
        /// <summary>
        /// Free list drawn from the pool: emission always takes its last entry and removes it, so
        /// the list is used like a stack.
        /// </summary>
        private List<Particle2D> unusedParticles;
        /// <summary>
        /// Milliseconds since the current emission run started, compared against emissionDuration
        /// to end or restart the run.
        /// </summary>
        private int emissionTime;

        /// <summary>
        /// Centre of the emission area; each new particle's X and Y are drawn independently within
        /// emissionPositionJitter of it.
        /// </summary>
        public Vector2 EmissionPosition;
        public float emissionPositionJitter;

        /// <summary>
        /// Length of an emission run in milliseconds; the run ends on the first update where
        /// emissionTime exceeds it.
        /// </summary>
        public int emissionDuration;
        /// <summary>
        /// Milliseconds between emissions, kept at 1 or more so the overdue count in Update never
        /// divides by zero.
        /// </summary>
        private int emissionPeriod;
        /// <summary>
        /// Emissions per second, stored as a whole-millisecond period: setting 20 gives a period of
        /// 1000 / 20 = 50, and the getter then returns 1000 / 50 = 20.
        /// </summary>
        public float emissionFrequency
        {
            
            get
            {
                return 1000.0f/emissionPeriod;
            }

            set
            {
                this.emissionPeriod = (int) (1000.0f / value);
                // Frequencies above 1000 truncate to a period of 0, so it is raised to 1 ms.
                if (this.emissionPeriod <= 0)
                {
                    this.emissionPeriod = 1;
                }
                // Restarts the countdown from the new period so the change applies to the next
                // emission rather than only after the old countdown runs out.
                this.getRandomValueJitter(this.emissionFrequencyJitter, this.emissionPeriod, out this.timeout);
            }
        }
        public float emissionFrequencyJitter;
        /// <summary>
        /// Countdown in milliseconds to the next emission; it goes negative when emissions are due.
        /// </summary>
        private int timeout;

        public int maxParticles;
        /// <summary>
        /// Counts the whole pool, live and free particles alike, so it equals maxParticles as set
        /// when Initialize ran.
        /// </summary>
        public int ParticleCount
        {
            get
            {
                return this.particleList.Count;
            }

            private set
            {
            }
        }

        public float emissionRange;
        public float emissionDirection;

        public bool loop;
        public bool IsEmitting { get; private set; }
        public bool IsOver { get; private set; }
        
        public bool renderOldFirst;
        public Texture2D particleTexture;
        public Color particleColor1;
        public Color particleColor2;
        public float particleRotationSpeed;
        public float scale1;
        public float scale2;

        public Particle2DType particleType;
        public Vector2 particleGravity;
        public Vector2 particleObjective;
        public float particleAtraction;
        public int particleLifeTime;
        public float particleLifeTimeJitter;
        public float particleInitSpeed;
        public float particleWaveAmplitude;
        public float particleWaveFrequency;
        public bool particleRandomWavePhase;
        
        /// <summary>
        /// Sets neutral defaults; with maxParticles at 0 the pool would be empty, so maxParticles
        /// or LoadXML has to be set before Initialize.
        /// </summary>
        public ParticleSystem(Game game, SpriteBatch screenSpriteBatch, Texture2D texture)
            : base(game)
        {
            this.random = new Random();

            this.curGame = game;
            this.spriteBatch = screenSpriteBatch;
            this.particleTexture = texture;

            this.EmissionPosition = Vector2.Zero;
            this.emissionPositionJitter = 0;
            this.emissionDuration = this.emissionTime;
            this.emissionTime = 0;
            this.emissionPeriod = 1000;
            this.emissionFrequencyJitter = 0;
            this.getRandomValueJitter(this.emissionFrequencyJitter, this.emissionPeriod, out this.timeout);
            this.maxParticles = 0;
            this.emissionDirection = 0;
            this.emissionRange = 0;
            this.particleInitSpeed = 0;
            this.loop = false;
            this.scale1 = 0;
            this.scale2 = 0;
            this.particleColor1 = Color.White;
            this.particleColor2 = Color.White;
            this.particleRotationSpeed = 0;
            this.particleGravity = Vector2.Zero;
            this.particleObjective = Vector2.Zero;
            this.particleAtraction = 0;
            this.particleLifeTime = 0;
            this.particleLifeTimeJitter = 0;
            this.particleWaveAmplitude = 0;
            this.particleWaveFrequency = 0;
            this.particleRandomWavePhase = true;
            this.IsEmitting = false;
            this.IsOver = false;
            this.renderOldFirst = true;
            this.particleType = Particle2DType.Gravity;
        }

        /// <summary>
        /// Allocates every particle up front so that emitting never creates objects; a later change
        /// to maxParticles does not resize the pool.
        /// </summary>
        public override void Initialize()
        {
            this.particleList = new List<Particle2D>(this.maxParticles);
            this.unusedParticles = new List<Particle2D>();
            Particle2D particle;

            for (int i = 0; i < this.maxParticles; ++i)
            {
                particle = new Particle2D(this.curGame, this.spriteBatch, this.particleTexture);

                this.particleList.Add(particle);
                this.unusedParticles.Add(particle);
            }

            base.Initialize();
        }
        
        public override void Draw(GameTime gameTime)
        {
            int i;

            // Draws in pool order or in reverse; with SpriteBatch's deferred sorting, particles
            // drawn later appear on top of earlier ones.
            if (renderOldFirst == true)
            {
                foreach (Particle2D particle in this.particleList)
                {
                    if (particle.IsDead == false)
                    {
                        particle.Draw(gameTime);
                    }
                }
            }
            else
            {
                for (i = this.particleList.Count - 1; i >= 0; --i)
                {
                    if (this.particleList[i].IsDead == false)
                    {
                        this.particleList[i].Draw(gameTime);
                    }
                }
            }

            base.Draw(gameTime);
        }
        
        public override void Update(GameTime gameTime)
        {
            // Dead particles are skipped, so only live ones advance.
            foreach (var particle in this.particleList)
            {
                if (!particle.IsDead)
                {
                    particle.Update(gameTime);
                    // A particle is added to the free list only on the update where it changes
                    // from alive to dead, so it cannot be added twice.
                    if (particle.IsDead)
                    {
                        this.unusedParticles.Add(particle);    
                    }
                }
            }

            if (this.IsEmitting)
            {
                // The countdown and the emission clock both advance by the whole frame time.
                this.timeout -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;

                // Milliseconds are truncated to whole numbers each frame, so a 16.67 ms frame
                // advances both clocks by 16.
                this.emissionTime += (int)gameTime.ElapsedGameTime.TotalMilliseconds;

                if (this.timeout < 0)
                {
                    int n, i;
                    // n is the number of emissions due: the one at zero plus each whole period
                    // the countdown is overdue. With a 50 ms period, a timeout of -120 gives n = 3.
                    n = -this.timeout / this.emissionPeriod + 1;

                    // Emission also stops when the free list is empty, so at most the free
                    // particles are emitted and any due emissions beyond them are dropped.
                    for (i = 0; i < n && this.unusedParticles.Count > 0; ++i)
                    {
                        int lifetime;
                        // Lifetime is jittered as a fraction of particleLifeTime: a jitter of 0.2
                        // on 100 gives a value from 80 to 99.
                        this.getRandomValueJitter(this.particleLifeTimeJitter, this.particleLifeTime, out lifetime);

                        float angle;
                        // The angle is drawn within emissionRange centred on emissionDirection,
                        // and is used in radians when turned into the velocity below.
                        this.getRandomValueRange(this.emissionDirection, this.emissionRange, out angle);
                        
                        Vector2 pos;
                        this.getRandomValueRange(this.EmissionPosition.X, this.emissionPositionJitter, out pos.X);
                        this.getRandomValueRange(this.EmissionPosition.Y, this.emissionPositionJitter, out pos.Y);

                        float randomPhase = 0.0f;
                        if (this.particleRandomWavePhase == true)
                        {
                            randomPhase = this.random.Next(0, 6284);
                        }

                        // The velocity is a unit vector at the drawn angle scaled by
                        // particleInitSpeed, so a speed of 0 leaves new particles at rest apart
                        // from gravity or attraction.
                        this.unusedParticles.Last().Initialize(this.particleType,
                            pos,
                            this.getVectorFromAngle(angle) * this.particleInitSpeed,
                            this.particleObjective,
                            this.particleAtraction,
                            this.particleGravity,
                            this.scale1,
                            this.scale2,
                            this.particleColor1,
                            this.particleColor2,
                            this.emissionDirection,
                            this.particleRotationSpeed,
                            lifetime,
                            this.particleWaveAmplitude,
                            this.particleWaveFrequency,
                            randomPhase);
                        // Removing from the end keeps the free list compact without shifting the
                        // other entries.
                        this.unusedParticles.RemoveAt(this.unusedParticles.Count-1);

                        // Get the new period
                        this.getRandomValueJitter(this.emissionFrequencyJitter, this.emissionPeriod , out this.timeout);
                    }
                }

                // In loop mode the run clock restarts and emission never stops by itself;
                // otherwise IsEmitting turns off until StartEmission is called again.
                if (this.emissionTime > this.emissionDuration)
                {
                    if (this.loop)
                    {
                        this.emissionTime = 0;
                    }
                    else
                    {
                        this.IsEmitting = false;
                    }
                }
            }
            else if(this.loop == false)
            {
                // The system is over once every particle of the pool is back on the free list.
                if(this.unusedParticles.Count == this.particleList.Count)
                {
                    // With an empty pool this holds as soon as emission stops, since both counts
                    // are zero.
                    this.IsOver = true;
                }
            }

            base.Update(gameTime);
        }

        public void StopEmission()
        {
            this.IsEmitting = false;
        }

        public void StartEmission()
        {
            this.IsEmitting = true;
            this.emissionTime = 0;
        }
        
        /// <summary>
        /// Fills every setting from the first element with each tag name anywhere in the document;
        /// an absent or unparsable value takes the default given at the call, and the method
        /// returns false if any single value failed, while still keeping all the others.
        /// </summary>
        public bool LoadXML(string file)
        {
            // The file is loaded before the culture changes, so a missing or malformed file
            // leaves the thread's culture as it was.
            XDocument xDoc = XDocument.Load(file);

            // Force EN culture
            CultureInfo actual = Thread.CurrentThread.CurrentCulture;
            // The parse helpers call TryParse without a culture, so the thread's culture decides
            // the decimal separator; forcing English makes "0.5" parse as one half whatever the
            // machine's settings.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us"); 
            
            bool allAttributesOk = true;

            allAttributesOk &= parseTagValue(xDoc, "maxParticles", out this.maxParticles,0); // Valid range 0+
            allAttributesOk &= parseTagValue(xDoc, "emissionDuration", out this.emissionDuration,0); // Valid range 0+
            allAttributesOk &= parseTagValue(xDoc, "loopMode", out this.loop,true);
            
            float temp;
            allAttributesOk &= parseTagValue(xDoc, "emissionFrequency", out temp,10); // Valid range 0,01+, value is int in milliseconds...
            // The period is derived here with the emissionFrequencyJitter value already held by
            // the object, since that setting is read only on the following lines.
            this.emissionPeriod = (int)(1000 / temp);
            if (this.emissionPeriod <= 0)
            {
                this.emissionPeriod = 1;
            }
            this.getRandomValueJitter(this.emissionFrequencyJitter, this.emissionPeriod, out this.timeout);

            allAttributesOk &= parseTagValue(xDoc, "emissionFrequencyJitter", out this.emissionFrequencyJitter,0); // Valid range 0,0+
            allAttributesOk &= parseTagValue(xDoc, "emissionPositionJitter", out this.emissionPositionJitter,20); // Valid range 0+
            allAttributesOk &= parseTagValue(xDoc, "emissionDirection", out this.emissionDirection,0); // Valid range 0,0-360,0
            allAttributesOk &= parseTagValue(xDoc, "emissionRange", out this.emissionRange,0); // Valid range 0,0-360,0

            allAttributesOk &= parseTagValue(xDoc, "renderOldFirst", out this.renderOldFirst, false);

            byte R;
            byte G;
            byte B;
            byte A;
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor1","R", out R,0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor1", "G", out G, 0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor1", "B", out B, 0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor1", "A", out A, 0);
            // The XML gives each colour channel as a separate attribute; a missing channel leaves
            // that channel at 0.
            this.particleColor1.R = R;
            this.particleColor1.B = B;
            this.particleColor1.G = G;
            this.particleColor1.A = A;
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor2","R", out R,0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor2", "G", out G,0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor2", "B", out B,0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleColor2", "A", out A,0);
            this.particleColor2.R = R;
            this.particleColor2.B = B;
            this.particleColor2.G = G;
            this.particleColor2.A = A;

            allAttributesOk &= parseTagValue(xDoc, "particleRotationSpeed", out this.particleRotationSpeed, 0); // Valid range 0,0+
            allAttributesOk &= parseTagValue(xDoc, "scale1", out this.scale1, 1); // Valid range 0,0+
            allAttributesOk &= parseTagValue(xDoc, "scale2", out this.scale2, 1); // Valid range 0,0+

            float x, y;
            allAttributesOk &= parseTagAttribute(xDoc, "particleGravity", "X", out x, 0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleGravity", "Y", out y, 0);
            this.particleGravity.X = x;
            this.particleGravity.Y = y;

            allAttributesOk &= parseTagAttribute(xDoc, "particleObjective", "X", out x, 0);
            allAttributesOk &= parseTagAttribute(xDoc, "particleObjective", "Y", out y, 0);
            this.particleObjective.X = x;
            this.particleObjective.Y = y;

            allAttributesOk &= parseTagValue(xDoc, "particleLifeTime", out this.particleLifeTime, 100);
            allAttributesOk &= parseTagValue(xDoc, "particleLifeTimeJitter", out this.particleLifeTimeJitter, 0);
            allAttributesOk &= parseTagValue(xDoc, "particleInitSpeed", out this.particleInitSpeed, 0);
            allAttributesOk &= parseTagValue(xDoc, "particleWaveAmplitude", out this.particleWaveAmplitude, 0);
            allAttributesOk &= parseTagValue(xDoc, "particleWaveFrequency", out this.particleWaveFrequency, 0);
            allAttributesOk &= parseTagValue(xDoc, "particleRandomWavePhase", out this.particleRandomWavePhase, true);
            
            // The saved culture is restored only here at the end of the method.
            Thread.CurrentThread.CurrentCulture = actual;
            return allAttributesOk;
        }

        #region Private Methods
        /// <summary>
        /// Takes the angle in radians and returns a unit vector, with 0 pointing along positive X.
        /// </summary>
        private Vector2 getVectorFromAngle(double angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        private float getAngleFromVector(Vector2 vector)
        {
            vector.Normalize();

            if (vector.X != 0)
            {
                return (float)Math.Acos(vector.X);
            }
            else // X = 0
            {
                return (float)Math.Asin(vector.Y);
            }
        }

        /// <summary>
        /// Picks a random fraction in thousandths within plus or minus jitter and applies it to
        /// nominalValue: a jitter of 0.1 on 50 gives a value from 45 up to just under 55.
        /// </summary>
        private void getRandomValueJitter(float jitter, float nominalValue, out float result)
        {
            float rjitter = this.random.Next((int)(-(jitter * 1000)), (int)(jitter * 1000)) / 1000.0f;
            result = nominalValue + (nominalValue * rjitter);
        }

        /// <summary>
        /// Integer version: the offset is truncated toward zero, so a jitter of 0.2 on a period of
        /// 50 yields 40 to 59, and a jitter of 0 returns nominalValue unchanged.
        /// </summary>
        private void getRandomValueJitter(float jitter,int nominalValue, out int result)
        {
            float rjitter = this.random.Next((int)(-(jitter * 1000)), (int)(jitter * 1000)) / 1000.0f;
            result = nominalValue + (int)(nominalValue * rjitter);
        }
        
        /// <summary>
        /// Draws in hundredths from nominal minus half the range up to just below nominal plus
        /// half: nominal 1.5 with range 1 gives Next(100, 200) / 100, so 1.00 to 1.99; with range 0
        /// the nominal is returned truncated to hundredths.
        /// </summary>
        private void getRandomValueRange(float nominalValue, float range, out float result)
        {
            result = this.random.Next((int)((nominalValue - (range / 2)) * 100), (int)((nominalValue + (range / 2)) * 100)) / 100.0f;
        }

        private bool parseTagValue(XDocument xDoc, string tag, out float value, float defaultValue)
        {
            try
            {
                // First throws when no element has the tag, which the catch below turns into the
                // default value and a false result.
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Value).First();

                // Text that is present but not a valid number is reported the same way as a
                // missing tag.
                if (float.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        private bool parseTagValue(XDocument xDoc, string tag, out int value, int defaultValue)
        {
            try
            {
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Value).First();

                if (int.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        private bool parseTagValue(XDocument xDoc, string tag, out bool value, bool defaultValue)
        {
            try
            {
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Value).First();

                if (bool.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        private bool parseTagValue(XDocument xDoc, string tag, out byte value, byte defaultValue)
        {
            try
            {
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Value).First();

                if (byte.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        private bool parseTagAttribute(XDocument xDoc, string tag, string attribute, out byte value,byte defaultValue)
        {
            try
            {
                // When the element lacks the attribute, Attribute returns null and reading Value
                // throws, which the catch turns into the default value.
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Attribute(attribute).Value).First();

                if (byte.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used for the X and Y of gravity and of the attraction objective; each component falls
        /// back to its default on its own.
        /// </summary>
        private bool parseTagAttribute(XDocument xDoc, string tag, string attribute, out float value,float defaultValue)
        {
            try
            {
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Attribute(attribute).Value).First();

                if (float.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        private bool parseTagAttribute(XDocument xDoc, string tag, string attribute, out int value, int defaultValue)
        {
            try
            {
                string valueStr = (from el in xDoc.Document.Descendants(XName.Get(tag))
                                   select el.Attribute(attribute).Value).First();
                
                if (int.TryParse(valueStr, out value) == false)
                {
                    value = defaultValue;
                    return false;
                }
            }
            catch (SystemException)
            {
                value = defaultValue;
                return false;
            }

            return true;
        }
        #endregion
    }
}
