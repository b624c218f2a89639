using UnityEngine;

public class GunSelectionScript : MonoBehaviour
{
	public delegate void GunSelection ();
	public event GunSelection GunSelectionClicked;

	/// <summary>
	/// The gun-choice button calls this; the mission timer starts on it.
	/// </summary>
	public void GunSelected ()
	{
		if (GunSelectionClicked != null)
			GunSelectionClicked ();
	}
}
