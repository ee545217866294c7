/*
 * Callback with no arguments, raised when an animated video screen has finished.
 */
namespace StarbeamCore.AnimatedVideoScreens
{
    public delegate void VideoScreenCompletedDelegate();
}
