using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    /// <summary>
    /// Power-up left on a logic tile by a destroyed item-carrying tank. Its type is picked at
    /// random and drawn as its own 48 px cell of the item texture; taking it ends it.
    /// </summary>
    class Item : DrawableGameComponent
    {
        private static Random random = new Random();

        private SpriteBatch spriteBatch;
        private Texture2D texture;
        private ItemType type;

        public Point Position;

        public bool IsDead { get; private set; }

        public BoundingBox BoundingBox
        {
            // Like a tank's: 0.8 logic units square around the tile centre, flat in Z.
            get { return new BoundingBox(new Vector3(Position.X + .1f, Position.Y + .1f, 0), new Vector3(Position.X + .9f, Position.Y + .9f, 0)); }
        }

        public Item(Game game, SpriteBatch screenSpriteBatch, Level gameLevel, Texture2D itemTexture)
            : base(game)
        {
            spriteBatch = screenSpriteBatch;
            texture = itemTexture;
            type = (ItemType)random.Next((int)ItemType.MAXTYPES);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Draw(texture, Functions.Logic2Screen(Functions.point2Vector(Position)), Functions.GetSourceRectFromIndex((int)type, null), Color.White);
            base.Draw(gameTime);
        }

        public ItemType Take()
        {
            IsDead = true;
            return type;
        }
    }
}
