/*
 * Lists the reasons a game can end: DIED, DESTROYED or QUIT.
 */
namespace StarbeamCore.Level
{
    public enum GameOverReasonEnum
    {
        DIED,
        DESTROYED,
        QUIT
    }
}
