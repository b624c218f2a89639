/*
 * Sets the popup's three texts and an action; the button destroys it, first asking AdsManager for
 * a rewarded video when the action is RewardedVideo. That reward goes into cash.
 */
using UnityEngine;
using UnityEngine.UI;

public class IM_GenericPopUp : MonoBehaviour
{
	public Text Title, Message, ButtonText;
	string action;

	public void setPopUp (string title, string message, string buttonText, string action)
	{
		Title.text = title;
		Message.text = message;
		ButtonText.text = buttonText;
		this.action = action;
	}

	public void ButtonPressed ()
	{
		if (action == "RewardedVideo")
		{
			AdsManager.Instance.OnRewardedVideoCallBack += Rewarded;
			AdsManager.Instance.ShowRewardedVideo (100, "Cash");
		}
		Destroy (gameObject);
	}

	void Rewarded (int amount, string type)
	{
		// Unsubscribing first pays each request once.
		AdsManager.Instance.OnRewardedVideoCallBack -= Rewarded;
		FindObjectOfType<GameController> ().UpdateCash (amount);
	}
}
