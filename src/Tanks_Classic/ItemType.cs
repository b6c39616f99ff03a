/*
 * Enumerates item kinds; the trailing MAXTYPES equals their count, four.
 */
namespace Tanks_Classic
{
    enum ItemType
    {
        AERIAL_ATTACK,
        SHIELD,
        REPARATION,
        HIT,
        MAXTYPES
    }
}
