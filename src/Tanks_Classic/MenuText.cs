/*
 * Draws one piece of optionally blinking text with a black drop shadow, shifted vertically by a
 * scroll value that all instances share. Update drives the blink by counting timeoutParpadeo down
 * and flipping encendido each period, and Draw skips the text while it is off or outside the
 * visible band. Draw calls the SpriteBatch given to the constructor without Begin or End, so it
 * has to run inside the owner's Begin/End pair.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;


namespace Tanks_Classic
{
    class MenuText : DrawableGameComponent
    {
        public Vector2 Position;
        public string Text;
        /// <summary>
        /// Static, so one assignment scrolls every MenuText at once; Draw adds it to Position.
        /// </summary>
        public static  float Offset;
        public Color color;
        public float transparency;
        public bool ShowNumber;

        public SpriteFont Font;

        public float Size;

        SpriteBatch spriteBatch;

        bool Center;

        public bool Parpadear;

        bool encendido;

        /// <summary>
        /// Blink period in milliseconds, 300 by default; timeoutParpadeo is the running countdown
        /// that is reset to this value.
        /// </summary>
        public int TimeoutParpadeo;
        public int timeoutParpadeo;
        

        public MenuText(Game game, SpriteBatch Spritebatch, string text, SpriteFont font, Color Color, float size, Vector2 position, bool center = false)
            : base(game)
        {
            this.Font = font;
            this.Size = size;
            this.color = Color;
            this.Text = text;
            this.Position = position;
            this.spriteBatch = Spritebatch;
            this.transparency = 1f;
            this.ShowNumber = true;

            this.Parpadear = false;
            this.timeoutParpadeo = TimeoutParpadeo = 300;
            this.encendido = true;

            this.Center = center;
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 position = Position;
            position.Y += Offset;
            // The text shows when it is not blinking, or during the on half of a blink, and only
            // while its scrolled Y lies between -100 and 800.
            if (!Parpadear || encendido)
            {
                if (position.Y < 800 && position.Y > -100)
                    DrawString(Font, Text, position, color, Size, Center, transparency);
            }

            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            if (Parpadear)
            {
                timeoutParpadeo -= gameTime.ElapsedGameTime.Milliseconds;

                // The countdown has to drop below zero rather than just reach it; with the default
                // of 300, the text flips on or off about every 300 ms.
                if (timeoutParpadeo < 0)
                {
                    encendido = !encendido;
                    timeoutParpadeo = TimeoutParpadeo;
                }
            }

            base.Update(gameTime);
        }

        void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            spriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black);
            spriteBatch.DrawString(font, text, position, color);
        }

        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale)
        {
            spriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 1f);
            spriteBatch.DrawString(font, text, position, color, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 1f);
        }

        void DrawString(SpriteFont font, string text, Vector2 position, Color color, bool center, float transparency)
        {
            if (center)
            {
                int widthOfText = (int)(font.MeasureString(text).X / 2);
                position.X -= widthOfText;
            }
            spriteBatch.DrawString(font, text, new Vector2(position.X + 2, position.Y + 2), Color.Black * transparency);
            spriteBatch.DrawString(font, text, position, color * transparency);
        }

        /// <summary>
        /// Draw uses only this overload; it centers by half the scaled width and draws the shadow 3
        /// pixels down and right.
        /// </summary>
        void DrawString(SpriteFont font, string text, Vector2 position, Color color, float fontScale, bool center, float transparency)
        {

            if (center)
            {
                int widthOfText = (int)(font.MeasureString(text).X * fontScale / 2);
                position.X -= widthOfText;
            }
            spriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black * transparency, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 0f);
            spriteBatch.DrawString(font, text, position, color * transparency, 0, new Vector2(0, (font.LineSpacing / 2)), fontScale, SpriteEffects.None, 0f);

        }
    }
}
