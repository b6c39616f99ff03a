/*
 * Draws one texture region as a drawable game component, shifted vertically by a static Offset
 * shared by all Graphic instances. The source rectangle starts as the whole texture and the tint
 * is colour times transparency.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Tanks_Classic
{
    class Graphic : DrawableGameComponent
    {
        public Vector2 Position;
        private SpriteBatch spritebatch;

        private Texture2D backgroundTexture;

        public static float Offset;

        public Color color;
        public float transparency;
        public Rectangle rectangle;


        public Graphic(Game game, SpriteBatch Spritebatch, Texture2D BackgroundTexture, Color Color, Vector2 pos)
            : base(game)

        {
            Position = pos;
            Visible = true;
            color = Color;
            spritebatch = Spritebatch;
            backgroundTexture = BackgroundTexture;
            transparency = 1.0f;
            rectangle = new Rectangle(0, 0, BackgroundTexture.Width, backgroundTexture.Height);
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 drawPos = Position;
            drawPos.Y += Graphic.Offset;
            // Drawn only while the shifted top lies strictly between -height and 800, e.g. a
            // 64-pixel texture needs -64 < Y < 800.
            if (drawPos.Y < 800 && drawPos.Y > -backgroundTexture.Height && Visible)
            {

                spritebatch.Draw(backgroundTexture, drawPos, rectangle , color * transparency);

            }

            base.Draw(gameTime);
        }
    }

}
