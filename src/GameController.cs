/*
 * Shows one menu panel at a time by object name and keeps cash, gold and XP in PlayerPrefs,
 * showing each total in its text. Start first pays a won mission's stored rewards, once, then
 * refreshes all three texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public GameObject[] Menus;
	public GameObject[] Tasks;
	public GameObject popup;
	public GameObject UnlockMission;
	public Text CashText, GoldText, XPText;
	/// <summary>
	/// Only one step is kept, so repeated Back toggles between two menus: from Store, Back shows
	/// MainMenu and Back again shows Store.
	/// </summary>
	string current = "MainMenu", previous = "MainMenu";

	void Start ()
	{
		int cash = 0, gold = 0, xp = 0;
		// The rewards that PlayGame stored are paid once, when a won mission comes back to the menu.
		if (PlayerPrefs.GetString ("GameStatus") == "GameUp")
		{
			PlayerPrefs.SetString ("GameStatus", "NONE");
			cash = PlayerPrefs.GetInt ("CashReward");
			gold = PlayerPrefs.GetInt ("GoldReward");
			xp = PlayerPrefs.GetInt ("XpReward");
		}
		UpdateCash (cash);
		UpdateGold (gold);
		UpdateXP (xp);
	}

	public void OpenMenu (string name)
	{
		previous = current;
		current = name;
		foreach (GameObject menu in Menus)
		{
			// A name with no matching object hides every menu.
			menu.SetActive (menu.name == name);
		}
	}

	public void OpenTask (string name)
	{
		foreach (GameObject task in Tasks)
		{
			task.SetActive (task.name == name);
		}
	}

	public void Back ()
	{
		OpenMenu (previous);
	}

	public void UpdateCash (int value)
	{
		PlayerPrefs.SetInt ("Cash", PlayerPrefs.GetInt ("Cash") + value);
		CashText.text = PlayerPrefs.GetInt ("Cash").ToString ();
	}

	public void UpdateGold (int value)
	{
		PlayerPrefs.SetInt ("Gold", PlayerPrefs.GetInt ("Gold") + value);
		GoldText.text = PlayerPrefs.GetInt ("Gold").ToString ();
	}

	public void UpdateXP (int value)
	{
		PlayerPrefs.SetInt ("XP", PlayerPrefs.GetInt ("XP") + value);
		XPText.text = PlayerPrefs.GetInt ("XP").ToString ();
	}
}
