using UnityEngine;
using System;

/// <summary>
/// The speed-mode button of the main menu.
/// </summary>
public class TempToSpeed : MonoBehaviour
{
	public void OverSpeedGame()
	{
		throw new NotImplementedException("The main menu scene: speed mode is not written yet.");
	}
}
