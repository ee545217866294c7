/*
 * Turns whole-screen taps and flicks into button presses. Each Update first clears A, Start and
 * Menu. It then either reads one queued gesture and reports Menu for a flick or, when no gesture
 * is queued, reports A and Start if any touch was released. The constructor enables only flick
 * gestures, and it sets this on the shared touch panel.
 */
using Microsoft.Xna.Framework.Input.Touch;

namespace StarbeamCore.ControlDevices
{
    public class TouchScreenTapController: ControllerBase
    {
        
        public static string PromptString = "TapScreen";
        public static string MenuPromptString = "FlickLeft";
        public override string InputPromptString { get { return PromptString; } }
        public override string ExitPromptString { get { return MenuPromptString; } }
        public TouchScreenTapController()
        {
            TouchPanel.EnabledGestures = GestureType.Flick;
        }
        public override bool IsVirtualController
        {
            get
            {
                return true;
            }
        }

        public void Reset()
        {
            // Drains queued gestures so that an earlier flick does not trigger Menu once this
            // controller becomes active.
            while(TouchPanel.IsGestureAvailable)
            {
                TouchPanel.ReadGesture();
            }
        }
            public override void Update(double timems)
        {
            base.Update(timems);
            TouchCollection touches = TouchPanel.GetState();
            // Cleared every frame, so each reported press lasts one update.
            SetChangingButtonState(ButtonEnum.BUTTON_A, false);
            SetChangingButtonState(ButtonEnum.BUTTON_START, false);
            SetChangingButtonState(ButtonEnum.BUTTON_MENU, false);
            // Only one gesture is read per update, and a frame that reads a gesture skips the
            // release check, so it never also reports a tap.
            if (TouchPanel.IsGestureAvailable)
            {
                var gesture = TouchPanel.ReadGesture();

                if(gesture.GestureType==GestureType.Flick)
                {
                    SetChangingButtonState(ButtonEnum.BUTTON_MENU, true);
                }
               
            }
            else
            {
                foreach (TouchLocation tl in touches)
                {
                    if (tl.State == TouchLocationState.Released)
                    {
                        SetChangingButtonState(ButtonEnum.BUTTON_A, true);
                        SetChangingButtonState(ButtonEnum.BUTTON_START, true);
                    }
               }
            }
        }

       
    }
}
