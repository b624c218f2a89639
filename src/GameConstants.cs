using UnityEngine;

public static class GameConstants
{
	/// <summary>
	/// Counts one more completed contract (a won Support mission).
	/// </summary>
	public static void setGameContracts ()
	{
		PlayerPrefs.SetInt ("Contracts", PlayerPrefs.GetInt ("Contracts") + 1);
	}
}
