/*
 * The achievements; the names double as text keys and social platform ids.
 */
public enum AchievementType
{
    FirstSteps,
    GoingPlaces,
    MissionAccomplished,
    WormFood,
    Forkalicious,
    AirTime,
    CloseCall,
    Completionist
}
