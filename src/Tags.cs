/// <summary>
/// Compile-time constant tag strings, so every lookup for the player, engines or cameras uses one
/// shared spelling.
/// </summary>
public class Tags
{
	public const string player = "Player";

	public const string persistentEngine = "PersistentEngine";

	public const string gameEngine = "GameEngine";

	public const string mainCamera = "MainCamera";

	public const string firstPersonCamera = "FirstPersonCamera";

	public const string backgroundCamera = "BackgroundCamera";
}
