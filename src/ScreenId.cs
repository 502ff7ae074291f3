/*
 * The screens logged to analytics.
 */
public enum ScreenId
{
    AppStart,
    Menu,
    Level
}
