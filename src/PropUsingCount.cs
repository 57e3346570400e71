/// <summary>
/// Carries the speed-mode choice and its selected items from the main menu into the Game scene.
/// </summary>
public static class PropUsingCount
{
	public static bool IsSpeed;
	public static SPEED_PROP_TYPE[] Speed_PropType;
}
