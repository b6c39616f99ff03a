/*
 * One tile's graphic record; the XML loader fills one per cell.
 */
using System;
using Microsoft.Xna.Framework;

namespace Tanks_Classic
{
    public struct TileDefinition
    {
        public bool animated;
        public int numFrames;
        public Microsoft.Xna.Framework.Point initPosition;
        public TileType Type;
    }
}
