/*
 * Writes a gun's type and name into the store's two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunStore : MonoBehaviour
{
	public Text GunName, GunType;

	public void getDataForGun (string gunType, string gunName)
	{
		GunType.text = gunType;
		GunName.text = gunName;
	}
}
