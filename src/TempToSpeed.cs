using UnityEngine;

/// <summary>
/// The speed-mode button of the main menu ("Model_btn"; its button calls OverSpeedGame).
/// </summary>
public class TempToSpeed : MonoBehaviour
{
	/// <summary>
	/// Starts speed mode: the choice and its items (the menu picks none) reach the Game scene
	/// through PropUsingCount, a level below 1 makes the Game scene take level 1, and the Loading
	/// scene loads "Game".
	/// </summary>
	public void OverSpeedGame()
	{
		PropUsingCount.IsSpeed = true;
		PropUsingCount.Speed_PropType = new SPEED_PROP_TYPE[0];
		GameData.Level = 0;
		GameData.SenceName = "Game";
		Application.LoadLevel("Loading");
	}
}
