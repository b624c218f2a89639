/// <summary>
/// The game events at which an ad may be placed.
/// </summary>
public interface AdsPlacement
{
	void OnGamePause ();
	void OnGameComplete ();
	void OnGameFail ();
	void OnMoreGames ();
	void OnSettings ();
	void OnReplayButton ();
	void OnMainMenuButton ();
	void OnNextButton ();
	void OnLoadingGameplay ();
	void OnExit ();
}
