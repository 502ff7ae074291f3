/*
 * Which wheels of a CarController get the engine torque.
 */
namespace fenladex
{
    public enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }
}
