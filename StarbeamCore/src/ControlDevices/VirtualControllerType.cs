/*
 * Enumerates the two virtual controller kinds: single touch or a gamepad.
 */
namespace StarbeamCore.ControlDevices
{
    public enum VirtualControllerType
    {
        SINGLETOUCH = 0,
        GAMEPAD = 1
    }
}
