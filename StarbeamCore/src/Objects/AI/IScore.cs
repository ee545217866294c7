/*
 * Declares an internal contract that exposes a read-only score value.
 */
namespace StarbeamCore.Objects.AI
{
    interface IScore
    {
        int ScoreValue { get; }
    }
}
