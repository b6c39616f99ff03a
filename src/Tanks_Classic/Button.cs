/*
 * Draws one level-select tile as a drawable game component and tracks its touch state. Draw shifts
 * the stored Position by the shared static Offset and skips tiles outside a vertical window. It
 * then layers a drop shadow, the background (fading in while a glow runs), the tinted border, the
 * level number, a lock overlay and up to three medal icons. Glow starts a one-second fade that
 * Draw itself counts down. CheckBounds hit-tests a screen point against the same shifted
 * rectangle, and FingerDown/FingerUp toggle the pressed look that Draw reads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Tanks_Classic
{
    class Button : DrawableGameComponent
    {
        public Vector2 Position;
        private SpriteBatch spritebatch;
        public int LevelNumber;
        private Texture2D backgroundTexture;
        private Texture2D lockedTexture;
        private Texture2D borderTexture;
        private Texture2D medalsTexture;

        private SoundEffectInstance sonidoPress;

        private SpriteFont numberFont;

        /// <summary>
        /// Shared by every Button: a vertical scroll amount added to each button's Y in both Draw
        /// and CheckBounds, so one assignment scrolls the whole set.
        /// </summary>
        public static float Offset;

        public bool IsLocked;

        public Color color;
        public bool glowing;
        /// <summary>
        /// Milliseconds left in the current glow; Glow sets it to 1000 and Draw subtracts frame
        /// time until it drops below zero.
        /// </summary>
        public int glowTimeout;
        public float transparency;
        public bool ShowNumber;

        public bool Medal1;
        public bool Medal2;
        public bool Medal3;

        public bool IsPressed;

        public Button(Game game, SpriteBatch Spritebatch, Texture2D BackgroundTexture, Texture2D BorderTexture, Texture2D LockedTexture,
            Texture2D MedalsTexture, SpriteFont NumberFont, SoundEffectInstance sonido, int levelNumber, Color Color, Vector2 position)
            : base(game)

        {
            this.Visible = true;
            LevelNumber = levelNumber;
            // Buttons start locked, unpressed, fully opaque and showing their number; the public
            // fields are changed after construction.
            IsLocked = true;
            IsPressed = false;

            color = Color;
            spritebatch = Spritebatch;
            backgroundTexture = BackgroundTexture;
            lockedTexture = LockedTexture;
            Position = position;
            numberFont = NumberFont;
            borderTexture = BorderTexture;
            medalsTexture = MedalsTexture;

            transparency = 1.0f;
            ShowNumber = true;

            sonidoPress = sonido;
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 drawPos = Position;
            drawPos.Y += Button.Offset;
            // Culls by the shifted top edge: for a 160-pixel-tall texture Y must lie strictly
            // between -160 and 800, and a hidden button is never drawn.
            if (drawPos.Y < 800 && drawPos.Y > -backgroundTexture.Height && Visible)
            {
                if (IsPressed)
                {
                    // A pressed button moves 3 right and 5 down and loses its shadow, so it
                    // appears pushed in.
                    drawPos.Y += 5.0f;
                    drawPos.X += 3.0f;
                }
                else
                {
                    spritebatch.Draw(borderTexture, new Vector2(drawPos.X + 3.0f, drawPos.Y + 3.0f), (Color.Black) * 0.5f * transparency);
                }

                if (!glowing)
                {
                    spritebatch.Draw(backgroundTexture, drawPos, (Color.White) * transparency);
                }
                else
                {
                    Color customizedGlowingColor =  (Color.White);
                    // Alpha rises as the timeout falls: with 1000 ms left it is 0, with 250 ms
                    // left it is 255 - 63.75 = 191.25, stored as 191, and at 0 it is 255;
                    // transparency is not applied here.
                    customizedGlowingColor.A = (byte)(255f - 255f * (glowTimeout/1000f));
                    spritebatch.Draw(backgroundTexture, drawPos, customizedGlowingColor);
                    // The countdown lives in Draw, inside the culling check, so the glow only
                    // advances on frames where this button is drawn.
                    glowTimeout -= gameTime.ElapsedGameTime.Milliseconds;  
                    // Once below zero the timeout is clamped and glowing cleared, so the next
                    // frame draws the normal background.
                    if(glowTimeout < 0)
                    {
                        glowTimeout = 0;
                        glowing = false;
                    }
                }
                if (borderTexture != null)
                {
                    spritebatch.Draw(borderTexture, new Vector2(drawPos.X, drawPos.Y), color * transparency);
                }
                if (ShowNumber)
                {
                    // The number is drawn twice: a half-transparent black copy 3 pixels down-right
                    // as a shadow, then the tinted text at 15,15.
                    spritebatch.DrawString(numberFont, LevelNumber.ToString(), new Vector2(drawPos.X + 18.0f, drawPos.Y + 18.0f), Color.Black * transparency*0.5f);
                    spritebatch.DrawString(numberFont, LevelNumber.ToString(), new Vector2(drawPos.X + 15.0f, drawPos.Y + 15.0f), color * transparency);
                }
                if (IsLocked)
                {
                    spritebatch.Draw(lockedTexture, drawPos, (Color.White) * transparency);
                }

                // Medals come from one strip of 48x48 cells at source X 0, 48 and 96, placed 48
                // pixels apart near the bottom, each with a 3-pixel shadow.
                if (Medal1)
                {
                    spritebatch.Draw(medalsTexture, new Vector2(drawPos.X + 13.0f, drawPos.Y + 133), new Rectangle(0, 0, 48, 48), (Color.Black) * transparency * 0.5f);
                    spritebatch.Draw(medalsTexture, new Vector2(drawPos.X + 10.0f, drawPos.Y + 130), new Rectangle(0, 0, 48, 48), (Color.White) * transparency);
                }
                if (Medal2)
                {
                    spritebatch.Draw(medalsTexture, new Vector2(drawPos.X + 61.0f, drawPos.Y + 133), new Rectangle(48, 0, 48, 48), (Color.Black) * transparency * 0.5f );
                    spritebatch.Draw(medalsTexture, new Vector2(drawPos.X + 58.0f, drawPos.Y + 130), new Rectangle(48, 0, 48, 48), Color.White * transparency);
                }
                if (Medal3)
                {
                    spritebatch.Draw(medalsTexture, new Vector2(drawPos.X + 109.0f, drawPos.Y + 133), new Rectangle(96, 0, 48, 48), (Color.Black)  * transparency * 0.5f);
                    spritebatch.Draw(medalsTexture, new Vector2(drawPos.X + 106.0f, drawPos.Y + 130), new Rectangle(96, 0, 48, 48), (Color.White)  * transparency);
                }


            }

            base.Draw(gameTime);
        }

        public void Glow()
        {
            glowing = true;
            glowTimeout = 1000;
        }

        public bool CheckBounds(Vector2 ScreenPosition)
        {
            // Uses the unpressed Position plus Offset with exclusive edges, and returns false for
            // a hidden button.
            if (ScreenPosition.X > Position.X && ScreenPosition.X < Position.X + backgroundTexture.Width && ScreenPosition.Y > Position.Y + Button.Offset && ScreenPosition.Y < Position.Y + backgroundTexture.Height + Button.Offset && Visible)
            {

                return true;
            }
            return false;

        }

        public void FingerDown()
        {
            // Plays the press sound through the shared sound engine before switching to the
            // pressed look.
            MotorSonido.Instance.PlaySound(sonidoPress);
            IsPressed = true;
        }

        public void FingerUp()
        {
            IsPressed = false;
        }

    }
}
