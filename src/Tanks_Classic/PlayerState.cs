/*
 * Names the states a player can be in during play.
 */
namespace Tanks_Classic
{
    public enum PlayerState
    {
        Playing,
        Menu,
        WaitingToStart,
        Dead,
        GameOver,
        Victorious
    }
}
