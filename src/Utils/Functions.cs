using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tanks_Classic.Utils
{
    /// <summary>
    /// Grid helpers for 48 px tiles whose first row starts 80 px below the top of the screen.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Conversor desde coordenadas logicas a coordenadas de pixel de pantalla
        /// </summary>
        /// <param name="position">Posicion en cordenadas logicas</param>
        public static Vector2 Logic2Screen(Vector2 position)
        {
            Vector2 temp = Vector2.Zero;
            temp.X = position.X * GameConstants.TILE_SIZE;
            temp.Y = position.Y * GameConstants.TILE_SIZE + 80f; // 80
            return temp;
        }

        /// <summary>
        /// A Point maps to the tile centre. For example, (2, 3) gives (120, 248).
        /// </summary>
        public static Vector2 Logic2Screen(Point point)
        {
            Vector2 temp = Vector2.Zero;
            temp.X = (point.X * GameConstants.TILE_SIZE) + 24f;
            temp.Y = (point.Y * GameConstants.TILE_SIZE) + 24f + 80f;
            return temp;
        }

        /// <summary>
        /// Conversor desde coordenadas de pixel de pantalla a coordenadas logicas
        /// </summary>
        /// <param name="coordenadas">Pixeles de pantalla</param>
        public static Vector2 Screen2Logic(Vector2 coordenadas)
        {
            Vector2 temp = Vector2.Zero;
            temp.X = (coordenadas.X )/GameConstants.TILE_SIZE;
            temp.Y = (coordenadas.Y - 80f) / GameConstants.TILE_SIZE; // 80
            return temp;
        }

        public static Point Screen2Point(Vector2 coordinates)
        {
            Vector2 logic = Screen2Logic(coordinates);
            Point temp = Point.Zero;
            // The int cast truncates toward zero, so Y from 33 to 79 gives row 0 rather than -1.
            // For example, Y = 50 gives a logic value of -0.625, which becomes 0.
            temp.X = (int)logic.X;
            temp.Y = (int)logic.Y;
            return temp;
        }
        
        /// <summary>
        /// Devuelve el vector destino que es la direccion entre 2 puntos logicos
        /// </summary>
        public static Vector2 getDirectionBetweenPoints(Point Node1, Point Node2)
        {
            Vector2 vector1 = new Vector2(Node1.X, Node1.Y);
            Vector2 vector2 = new Vector2(Node2.X, Node2.Y);
            Vector2 direction = vector2 - vector1;

            direction.Normalize();

            return direction;
        }

        /// <summary>
        /// Devuelve el angulo formado entre 2 coordenadas logicas en coma flotante
        /// </summary>
        public static float getAngleBetweenPoints(Point Node1, Point Node2)
        {
            Vector2 vector1 = new Vector2(Node1.X, Node1.Y);
            Vector2 vector2 = new Vector2(Node2.X, Node2.Y);

            return getAngleFromVector(vector2 - vector1);
        }

        public static Vector2 point2Vector(Point point)
        {
            return new Vector2(point.X, point.Y);
        }

        public static Point vector2Point(Vector2 vector)
        {
            return new Point((int)vector.X, (int)vector.Y);
        }

        public static Vector2 getVectorFromAngle(double angle)
        {
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        /// <summary>
        /// Acos only returns 0 to π, so directions with negative Y take its negative, the inverse
        /// of getVectorFromAngle.
        /// </summary>
        public static float getAngleFromVector(Vector2 vector)
        {
            vector.Normalize();

            if (vector.X != 0)
            {
                return (float)(vector.Y < 0 ? -Math.Acos(vector.X) : Math.Acos(vector.X));
            }
            else // X = 0
            {
                return (float)Math.Asin(vector.Y);
            }
        }

        /// <summary>
        /// Tiles are numbered row by row across the texture. A null texture means a single row
        /// starting at X = 0.
        /// </summary>
        public static Rectangle GetSourceRectFromIndex(int index, Texture2D texture)
        {
            Rectangle source = new Rectangle();
            int tileWidth = GameConstants.TILE_SIZE;
            int tileHeight = GameConstants.TILE_SIZE;
            source.Width = tileWidth;
            source.Height = tileHeight;

            if (texture == null)
            {
                // Hardcoded case
                source.X = index * tileWidth;
                source.Y = 0;
            }
            else
            {
                // The texture must be at least 48 px wide, because tileCountX 0 would throw
                // DivideByZeroException in the next line. For example, a 240 px texture has 5
                // tiles per row, so index 7 gives (96, 48).
                int tileCountX = texture.Bounds.Width / tileWidth;
                int indexX = index % tileCountX;
                int indexY = index / tileCountX;
                source.X = indexX * tileWidth;
                source.Y = indexY * tileHeight;
            }

            return source;
        }
    }

}
