/*
 * Lists the two horizontal facing directions, LEFT as 0 and RIGHT as 1.
 */
namespace StarbeamCore.Enums
{
    public enum FacingEnum
    {
        LEFT = 0,
        RIGHT = 1,
    }
}
