/*
 * Finds the scene's GunStoreController on first use and caches it; reports the grenade count from
 * PlayerPrefs.
 */
using UnityEngine;

public class GunStoreController : MonoBehaviour
{
	static GunStoreController _instance;

	public static GunStoreController Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<GunStoreController> ();
			return _instance;
		}
	}

	public int GetGrenadeCount ()
	{
		return PlayerPrefs.GetInt ("Grenades");
	}
}
