/*
 * Declares level event callbacks; the failure one also carries a GameOverReasonEnum.
 */
namespace StarbeamCore.Level
{
    public delegate void LevelEventDelegate(ILevel l);
    public delegate void LevelFailedEventDelegate(ILevel l, GameOverReasonEnum reason);
}
