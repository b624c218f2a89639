/*
 * On Awake, deserializes the GameData text resource into AllSeason: under a GameData root, Season
 * elements hold Series elements, which hold Level elements, each value an attribute.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads the seasons, their series and levels from Resources/GameData.xml.
/// </summary>
public class GameDataReader : MonoBehaviour
{
	public List<Season> AllSeason;

	public class Season
	{
		[XmlAttribute] public string Name;
		[XmlElement ("Series")] public List<Series> listOfSeries;
	}

	public class Series
	{
		[XmlAttribute] public string Name;
		[XmlElement ("Level")] public List<Level> listOfLevels;
	}

	public class Level
	{
		[XmlAttribute] public int levelNo, CashReward, GoldReward, Xp, Chiefs, Commandors, Rangers, Soldiers;
		[XmlAttribute] public float LevelTime;
		[XmlAttribute] public string Objective, Gun, GunType, MainTarget;
	}

	void Awake ()
	{
		XmlSerializer serializer = new XmlSerializer (typeof (List<Season>), new XmlRootAttribute ("GameData"));
		// A missing resource makes Load return null, so reading text throws and AllSeason stays
		// unset.
		AllSeason = (List<Season>)serializer.Deserialize (new StringReader (Resources.Load<TextAsset> ("GameData").text));
	}
}
