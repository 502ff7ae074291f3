/// <summary>
/// Unity tag names as constants; each string must match a tag defined in the project's tag list.
/// </summary>
public class Tags
{
	public const string Canvas = "Canvas";
	public const string GlobalGameObject = "GlobalGameObject";
	public const string Skidmarks = "Skidmarks";
	public const string NoSkidmarks = "NoSkidmarks";
	public const string Player = "Player";
	public const string MiniMapCamera = "MiniMapCamera";
	public const string Ground = "Ground";
}
