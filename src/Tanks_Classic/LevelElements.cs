using System;

namespace Tanks_Classic
{
    /// <summary>
    /// Different flags for determining what type of element is used on collissions.
    /// </summary>
    [FlagsAttribute]
    public enum LevelElements
    {
        /// <summary>
        /// Values are powers of two so elements combine with bitwise OR. NormalFloor is 0, so it
        /// has no bit to test.
        /// </summary>
        NormalFloor = 0,
        BreakableWall = 1,
        UnbreakableWall = 2,
        Water = 4,
        Tree = 8,
        Mud = 16,
        PlayerTank = 32,
        IATank = 64,
        BreakableProjectile = 128,
        UnbreakableProjectile = 256
    }

}
