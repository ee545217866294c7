/*
 * Declares menu callbacks: a parameterless action and one taking a gamepad index.
 */
namespace StarbeamCore.Menus
{
    public delegate void MenuActionDelegate();
    public delegate void GamePadSelectedDelegate(int padindex);
}
