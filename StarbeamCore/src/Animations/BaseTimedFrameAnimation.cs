/*
 * Frame counter driven by elapsed milliseconds: while IsRunning is set, Update steps the index
 * each time the countdown drops below zero and calls OnFinish once the index passes the last
 * frame. Derived classes decide in OnFinish whether to wrap or stop. Reset starts the countdown at
 * one frame time; before any Reset the countdown is 0, so the first Update with positive time
 * steps at once.
 */
namespace StarbeamCore.Animations
{
    public class BaseTimedFrameAnimation: ITimedFrameAnimation
    {
        protected int _min;
        protected int _timeperframe;
        protected double _countdown;

        protected int _currentindex;

        public bool IsRunning { get; set; }

        /// <summary>
        /// The frame count; indexes run 0 to _max - 1 before OnFinish is called.
        /// </summary>
        protected int _max = 1;

        public BaseTimedFrameAnimation(int max, int frametime, int min = 0)
        {
            _max = max;
            _timeperframe = frametime;
            _min = min;
        }

        public int CurrentFrame
        {
            get
            {
                return _currentindex;
            }
        }

        public int UpdateFrameTime
        {
            set
            {
                _timeperframe = value;
            }
        }


        public void Update(double timems)
        {
            if(IsRunning)
            {
                // At most one frame per call, with the surplus carried over: with 100 ms frames, a
                // 350 ms step leaves 100 - 350 + 100 = -150, so the next calls catch up one frame
                // each.
                _countdown -= timems;
                if(_countdown<0)
                {
                    _countdown += _timeperframe;
                    _currentindex++;
                    // OnFinish sees _currentindex equal to _max; the base leaves it there.
                    if(_currentindex>_max-1)
                    {
                        OnFinish();
                    }
                }
            }
        }
        protected virtual void OnFinish() { }

        public void Reset()
        {
            _countdown = _timeperframe;
            _currentindex = 0;
        }
    }
}
