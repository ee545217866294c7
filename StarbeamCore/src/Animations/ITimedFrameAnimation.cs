/*
 * Contract for timed frame animations: a current frame index, a run flag, a frame time setter, a
 * per-tick Update and a Reset.
 */
namespace StarbeamCore.Animations
{
    public interface ITimedFrameAnimation
    {
        int CurrentFrame {get;}
        bool IsRunning { get; set; }
        int UpdateFrameTime { set; }
        void Update(double timems);
        void Reset();
    }
}
