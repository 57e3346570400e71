using UnityEngine;

/// <summary>
/// Counts the frames of each second and writes the rate to the log.
/// </summary>
public class SpFps : MonoBehaviour
{
	public int Fps;

	private int frames;
	private float elapsed;

	void Update()
	{
		frames++;
		elapsed += Time.deltaTime;
		if (elapsed >= 1f)
		{
			Fps = frames;
			Debug.Log("FPS: " + Fps);
			frames = 0;
			elapsed -= 1f;
		}
	}
}
