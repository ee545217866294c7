/*
 * Defines AI difficulty levels; MEDIUM, with value 1, is the only member.
 */
namespace StarbeamCore.Level.AI
{
    public enum AIDifficulty
    {
        MEDIUM = 1,
    }
}
