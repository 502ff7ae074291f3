/// <summary>
/// Describes one game event by its type and can also carry the level result from before the event
/// and after it.
/// </summary>
public class Mevent : MeventBase
{
    public MeventType Type;
    /// <summary>
    /// The constructor sets only Type, so both results stay at their defaults until a caller
    /// assigns them.
    /// </summary>
    public LevelResult PriorLevelResult;
    public LevelResult NewLevelResult;

    public enum MeventType
    {
        AllPickupsCollected,
        LevelComplete,
        PlayerDelivered,
        PickupZoneActivated,
        PlayerKilled,
        PreLevelLoad,
        PlayerRevived
    }

    public Mevent(MeventType type)
    {
        Type = type;
    }
}
