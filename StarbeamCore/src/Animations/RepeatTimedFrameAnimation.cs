/*
 * Looping animation: it runs from construction and jumps back to _min whenever the index passes
 * the last frame.
 */
namespace StarbeamCore.Animations
{
    public class RepeatTimedFrameAnimation: BaseTimedFrameAnimation
    {
        public RepeatTimedFrameAnimation(int max, int frametime, int min = 0):base(max, frametime, min)
        {
            IsRunning = true;
        }

        protected override void OnFinish()
        {
            base.OnFinish();
            _currentindex = _min;
        }
    }
}
