/*
 * Fills a popup's heading, instruction and button labels and acts on Yes by the name it was given:
 * the rate-us name records the click and opens the store page, the remove-ads name starts a
 * purchase recorded once it succeeds. Either button destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
	public Text Heading, Instruction, PositiveText, NegativeText;
	public GameObject NegativeButton;
	string popUpName;

	public void SetPopUpDetails (string name, string heading, string positive)
	{
		SetPopUpDetails (name, heading, positive, "", "");
	}

	public void SetPopUpDetails (string name, string heading, string positive, string instruction)
	{
		SetPopUpDetails (name, heading, positive, "", instruction);
	}

	public void SetPopUpDetails (string name, string heading, string positive, string negative, string instruction)
	{
		popUpName = name;
		Heading.text = heading;
		PositiveText.text = positive;
		NegativeText.text = negative;
		Instruction.text = instruction;
		// An empty negative label hides that button, so the three- and four-argument forms show
		// one button.
		NegativeButton.SetActive (negative != "");
	}

	public void Yes ()
	{
		if (popUpName == "RateUsPopPop")
		{
			PlayerPrefs.SetString ("RateUsClicked", "true");
			Application.OpenURL ("https://play.google.com/store/apps/details?id=" + Application.identifier);
		}
		else if (popUpName == "RemoveAdsPopPop")
		{
			AdsManager.Instance.OnPurchaseSucceedCallBack += Purchased;
			AdsManager.Instance.PurchaseProduct ("remove_ads");
		}
		Destroy (gameObject);
	}

	public void No ()
	{
		Destroy (gameObject);
	}

	void Purchased (string sku)
	{
		if (sku == "remove_ads")
		{
			PlayerPrefs.SetString ("RemoveAds", "true");
			AdsManager.Instance.SetEvent (sku + "_Purchased");
		}
		// Runs for any sku, so any successful purchase ends the listening.
		AdsManager.Instance.OnPurchaseSucceedCallBack -= Purchased;
	}
}
