/*
 * Handles the pause menu's buttons: Resume restores time, unpauses the gameplay controller and
 * removes the menu, while Replay and MainMenu pass their choice to that controller.
 */
using UnityEngine;

/// <summary>
/// The pause menu prefab that GamePlayController.Hud("pause") opens.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	public void Resume ()
	{
		Time.timeScale = 1f;
		FindObjectOfType<GamePlayController> ().setPauseStatus (false);
		// Destroys the whole menu object, not just this component.
		Destroy (gameObject);
	}

	public void Replay ()
	{
		FindObjectOfType<GamePlayController> ().pauseButtonsAction ("replay");
	}

	public void MainMenu ()
	{
		FindObjectOfType<GamePlayController> ().pauseButtonsAction ("main");
	}
}
