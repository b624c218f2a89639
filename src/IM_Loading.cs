using UnityEngine;
using UnityEngine.SceneManagement;

public class IM_Loading : MonoBehaviour
{
	/// <summary>
	/// Loads at once, without waiting on scaled time, so it also works from the pause menu, and the
	/// next scene starts unpaused.
	/// </summary>
	public void levelName (string scene)
	{
		Time.timeScale = 1f;
		SceneManager.LoadScene (scene);
	}
}
