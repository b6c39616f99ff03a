/*
 * Lists the selectable game modes as a plain enum.
 */
namespace Tanks_Classic
{
    enum GameMode
    {
        NORMAL,
        MODE1991,
        MODE1985,
        NIGHTMARE,
        MONO,
        PACMAN
    }
}
