/*
 * Play-once animation: it runs from construction, then stops and leaves the index at _max after
 * the last frame's time.
 */
namespace StarbeamCore.Animations
{
    public class SingleTimedFrameAnimation: BaseTimedFrameAnimation
    {
        public SingleTimedFrameAnimation(int max, int frametime, int min = 0) : base(max, frametime, min)
        {
            IsRunning = true;
        }

        protected override void OnFinish()
        {
            base.OnFinish();
            IsRunning = false;
        }
    }
}
