using System;

namespace Tanks_Classic
{
    /// <summary>
    /// Enumerado para gestionar los posibles estados de los tanques
    /// </summary>
    /// <remarks>
    /// Se ha implementado como un enumerado de tipo Flags (el gestor
    /// de estados) para permitir que varios estados puedan estar 
    /// activos de forma simultnea. Por ejemplo, las animaciones
    /// se dan con con los tanques con una peticin de un movimiento y le seguira
    /// uno de rotacin. Este enumerado tipo flags permite tener activos
    /// estos dos estados.
    /// </remarks>
    [FlagsAttribute]
    public enum TankState
    {
        /// <summary>
        /// Idle is 0, so test it by equality, not by a bit test. The other states are separate
        /// bits, so Moving | Rotating is 5. The values jump from 4 to 128, so new flags can use 8
        /// to 64 without overlapping.
        /// </summary>
        Idle = 0,
        Moving = 1,
        Firing = 2,
        Rotating = 4,
        Stopping = 128,
        Dead = 256,
        Stuck = 512
    }
}
