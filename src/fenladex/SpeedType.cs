/*
 * The unit a CarController measures its speed in.
 */
namespace fenladex
{
    public enum SpeedType
    {
        MPH,
        KPH
    }
}
