namespace Tanks_Classic
{
    /// <summary>
    /// Enumerado que define los tipos de baldosas existentes en el escenario.
    /// Adems posibilita gestionar los diferentes tipos de colisiones.
    /// </summary>
    public enum TileType
    {
        //tipos de baldosas
        Empty,
        /// <summary>
        /// WallState0 through WallState3 must stay adjacent for any code that steps between them.
        /// </summary>
        WallState0,
        WallState1,
        WallState2,
        WallState3,
        MetalWall, // No comp
        Water,     // No comp
        StartPointIA,
        StartPointHuman,
        Tree,      // No comp
        Mud,         // No comp
        /// <summary>
        /// Must stay last, since its value is the count of the types above it, 11.
        /// </summary>
        TileTypesNumber
    }
}
