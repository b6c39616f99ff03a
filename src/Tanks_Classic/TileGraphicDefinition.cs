using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using System.Xml.Linq;
using Tanks_Classic.Utils;

namespace Tanks_Classic
{
    /// <summary>
    /// Maps each cell of the XML tile-sheet layout to its sheet pixel position and terrain type,
    /// indexed by load order.
    /// </summary>
    class TileGraphicDefinition
    {
        List<TileDefinition> Definitions = new List<TileDefinition>();
        /// <summary>
        /// Returns false on the first row, column or cell whose text is not an integer, keeping any
        /// definitions added before it. A missing Position attribute throws instead.
        /// </summary>
        public bool LoadDefinitionFile(string file)
        {
            XDocument doc = XDocument.Load(file);

            // Each row of the file page layout.
            foreach (XElement row in doc.Document.Descendants(XName.Get("Row")))
            {
                int rowPos;
                if (int.TryParse(row.Attribute("Position").Value, out rowPos))
                {
                    // Each column of each row
                    IEnumerable<XElement> columns = row.Descendants(XName.Get("Column"));
                    foreach (XElement column in columns)
                    {
                        int columnPos;
                        if (int.TryParse(column.Attribute("Position").Value, out columnPos))
                        {
                            int indexTile;
                            // Content of each column. The Tile ID.
                            if (int.TryParse(column.Value, out indexTile))
                            {
                                // Set up the definition
                                TileDefinition tileDef;
                                tileDef.animated = false;
                                // Cells are 48 px squares, so column 2 of row 3 starts at pixel
                                // (96, 144).
                                tileDef.initPosition = new Point(columnPos * GameConstants.TILE_SIZE, rowPos * GameConstants.TILE_SIZE);
                                tileDef.Type = getTypeFromID(indexTile);
                                tileDef.numFrames = 0;

                                // The list index becomes the tile ID used by GetTileType, so file
                                // order, rows then columns, fixes the IDs.
                                Definitions.Add(tileDef);
                            }
                            else
                                return false;

                        }
                        else
                            return false;
                    }
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// tileID is a position in load order, not the number written in the cell. An ID past the
        /// loaded count throws.
        /// </summary>
        public TileType GetTileType(int tileID)
        {
            return Definitions[tileID].Type;
        }

        public Point GetTileGraphicStartPosition(int tileID)
        {
            return Definitions[tileID].initPosition;
        }

        /// <summary>
        /// Any ID outside 0 to 20 falls through to Empty rather than failing.
        /// </summary>
        private TileType getTypeFromID(int id)
        {
            // Asignamos el tipo de tile correspondiente segn el id
            switch (id)
            {
                case 0:  // terreno vaco/ou de agua 01
                case 1:  // terreno vaco liso 01
                case 2: // terreno vaco div 01
                    return TileType.Empty;
                case 3:  // muro de metal con bordes
                case 4:  // muro de metal liso
                case 5:  // muro de metal liso 02
                    return TileType.MetalWall;
                // Brick-and-grass walls are listed in reverse, so sheet ID 6 is WallState3 and ID
                // 9 is WallState0.
                case 6:  // muro de ladrillos y hierba estado 3
                    return TileType.WallState3;
                case 7:  // muro de ladrillos y hierba estado 2
                    return TileType.WallState2;
                case 8: // muro de ladrillos y hierba estado 1
                    return TileType.WallState1;
                case 9: // muro de ladrillos y hierba estado 0
                    return TileType.WallState0;
                case 10: // agua tranquila
                case 11: // agua revuelta 01
                case 12: // agua revuelta 02
                    return TileType.Water;
                case 13: // arboles 01
                case 14: // arboles 02
                case 15: // arboles 03
                    return TileType.Tree;
                case 16: // barro 01
                case 17: // barro 02
                case 18: // barro 03
                    return TileType.Mud;
                case 19: // punto de salida de los tanques enemigos
                    return TileType.StartPointIA;
                case 20: // punto de salida del usuario
                    return TileType.StartPointHuman;
            }
            return TileType.Empty;
        }
    }
}
