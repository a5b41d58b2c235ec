/*
 * Restores a fighter's stat levels and appearance from PlayerPrefs, shows the chosen object in
 * each customizable slot, and writes slot choices back. Start calls Load, which reads the player
 * or the enemy key set depending on isPlayer. For the player, Load also derives a belt from slot
 * 1's bought flags, and that belt caps the health and damage levels. SaveCustomize must build keys
 * exactly as Load reads them, or saved choices will not be found.
 */
using UnityEngine;
using System.Collections.Generic;

public class FighterManager : MonoBehaviour {

    public string nameModel;
    public int idFighterModel;
    public bool freeAtStart;
    public bool isPlayer = false;
    public int priceModel = 0;

    public int healthLvl = 1;
    public int healthLvlMax = 8;
    public int damageLvl = 1;
    public int damageLvlMax = 8;
    public bool haveColorCustomize = false;
    public int idColor = 0;

	public CustomizeObject[] customize;

    public Belt masterBelt = Belt.White;

    /// <summary>
    /// Maps each belt to a maximum stat level. For most fighters this caps damage, but for "Cindy"
    /// it caps health. For example, Blue gives 6.
    /// </summary>
    private Dictionary<Belt, int> attackForBelt = new Dictionary<Belt, int>{
        {Belt.White, 3}, {Belt.Yellow, 4}, {Belt.Orange, 4}, {Belt.Green, 5},
        {Belt.Blue, 6}, {Belt.Brown, 6}, {Belt.Black, 7}, {Belt.Red, 8}
    };

    /// <summary>
    /// The counterpart table to attackForBelt. For most fighters it caps health, and for "Cindy" it
    /// caps damage. For example, Orange gives 4.
    /// </summary>
    private Dictionary<Belt, int> sustainForBelt = new Dictionary<Belt, int>{
        {Belt.White, 2}, {Belt.Yellow, 2}, {Belt.Orange, 4}, {Belt.Green, 4},
        {Belt.Blue, 4}, {Belt.Brown, 6}, {Belt.Black, 6}, {Belt.Red, 8}
    };

    [System.NonSerialized]
    public int[] statPrice = new int[] { 0, 100, 110, 120, 140, 160, 180, 200 };

    public enum Belt
    {
        White,
        Yellow,
        Orange,
        Green,
        Blue,
        Brown,
        Black,
        Red
    }

    [System.Serializable]
	public class CustomizeObject
	{
		public string customizeOgjectName;
		public bool isExist;
		public int idObject;
		public int idObjectSelected;
		public GameObject[] customObjects;
		public Material[] customObjectColor;
		public bool[] customObjectsBought;
		public int[] customObjectsPrice;
	}

	void Start () {
		Load();
	}

    public void Load()
    {
        nameModel = FindObjectOfType<GlobalAdapter>().Global.characters[idFighterModel].characterName;
		// Outside scene index 0, the parent object's name decides the side. A parent with any
		// other name leaves isPlayer as set in the Inspector.
		if (Application.loadedLevel != 0) {
			if (transform.parent.name == "Player1") {
				isPlayer = true;
			} else if (transform.parent.name == "Player2") {
				isPlayer = false;
			}
		} 
		if (isPlayer) {
			healthLvl = PlayerPrefs.GetInt ("healthLvl" + idFighterModel.ToString (), healthLvl);
            damageLvl = PlayerPrefs.GetInt ("damageLvl" + idFighterModel.ToString (), damageLvl);
            // Starts at 0, so the belt stays White when slot 1 is missing or has no bought flags.
            int beltPrefsId = 0;
            for (int i = 0; i < customize.Length; i++)
            {
				if (customize [i].customObjects.Length > 0) {
					customize[i].isExist = true;
					// The key is the fighter id followed by the slot name. A missing key reads as
					// 0, which selects the first object.
					customize [i].idObject = customize [i].idObjectSelected = PlayerPrefs.GetInt (idFighterModel.ToString () + customize [i].customizeOgjectName);
					for (int icol = 0; icol < customize [i].customObjectsBought.Length; icol++) {
						// Any stored nonzero value counts as bought. Because later indices
						// overwrite beltPrefsId, the highest bought index in slot 1 wins: flags at
						// 0, 2 and 3 give index 3, which is Green.
						customize [i].customObjectsBought [icol] = PlayerPrefs.GetInt (idFighterModel.ToString () + customize [i].customizeOgjectName + icol.ToString ()) == 0 ? false : true;
                        if(i == 1 && customize[i].customObjectsBought[icol])
                        {
                            beltPrefsId = icol;
                        }
                    }
					// Index 0 is forced to bought after reading, so the default object is always
					// owned. This happens after the belt scan, so it does not affect beltPrefsId.
					customize [i].customObjectsBought [0] = true;
					// Every object is hidden first, so only the selected one stays visible.
					// idObject must be a valid index into customObjects.
					foreach (var obj in customize[i].customObjects) {
						obj.SetActive (false);
					}
					customize[i].customObjects [customize[i].idObject].SetActive (true);
				} else {
					customize[i].isExist = false;
				}
            }

            // The index is cast straight to Belt, so the dictionary lookups below need a value
            // from 0 to 7.
            masterBelt = (Belt)beltPrefsId;

            if(nameModel == "Cindy")
            {
                healthLvlMax = attackForBelt[masterBelt];
                damageLvlMax = sustainForBelt[masterBelt];
            }
            else
            {
                healthLvlMax = sustainForBelt[masterBelt];
                damageLvlMax = attackForBelt[masterBelt];
            }
		} else {
			for (int i = 0; i < customize.Length; i++) {
				if (customize [i].customObjects.Length > 0) {
					customize [i].isExist = true;
					// The "enemy" prefix keeps the opponent's saves apart from the player's. This
					// branch derives no belt, so the enemy keeps its Inspector belt and maximum
					// levels.
					customize [i].idObject = customize [i].idObjectSelected = PlayerPrefs.GetInt ("enemy" + idFighterModel.ToString () + customize [i].customizeOgjectName);
					for (int icol = 0; icol < customize [i].customObjectsBought.Length; icol++) {
						customize [i].customObjectsBought [icol] = PlayerPrefs.GetInt ("enemy" + idFighterModel.ToString () + customize [i].customizeOgjectName + icol.ToString ()) == 0 ? false : true;
					}
					customize [i].customObjectsBought [0] = true;
					foreach (var obj in customize[i].customObjects) {
						obj.SetActive (false);
					}
					customize[i].customObjects [customize[i].idObject].SetActive (true);
				} else {
					customize[i].isExist = false;
				}
			}
		}
    }

    /// <summary>
    /// Applies the same belt-to-cap mapping as Load. An id outside 0 to 7 has no table entry, so
    /// the lookup throws KeyNotFoundException.
    /// </summary>
    public void SetMasterBelt(int id)
    {
        masterBelt = (Belt)id;

        if (nameModel == "Cindy")
        {
            healthLvlMax = attackForBelt[masterBelt];
            damageLvlMax = sustainForBelt[masterBelt];
        }
        else
        {
            healthLvlMax = sustainForBelt[masterBelt];
            damageLvlMax = attackForBelt[masterBelt];
        }
    }

	/// <summary>
	/// Stores idObject and each bought flag as 1 or 0 under the same keys Load reads. Slots with
	/// isExist false are skipped, and health and damage levels are not written here.
	/// </summary>
	public void SaveCustomize() {
		if (isPlayer) {
			for (int i = 0; i < customize.Length; i++) {
				if (customize [i].isExist) {
					PlayerPrefs.SetInt (idFighterModel.ToString () + customize [i].customizeOgjectName, customize [i].idObject);
					for (int icol = 0; icol < customize [i].customObjectsBought.Length; icol++) {
						PlayerPrefs.SetInt (idFighterModel.ToString () + customize [i].customizeOgjectName + icol.ToString (), customize [i].customObjectsBought [icol] ? 1 : 0);
					}
				}
			}
		} else {
			for (int i = 0; i < customize.Length; i++) {
				if (customize [i].isExist) {
					PlayerPrefs.SetInt ("enemy" + idFighterModel.ToString () + customize [i].customizeOgjectName, customize [i].idObject);
					for (int icol = 0; icol < customize [i].customObjectsBought.Length; icol++) {
						PlayerPrefs.SetInt ("enemy" + idFighterModel.ToString () + customize [i].customizeOgjectName + icol.ToString (), customize [i].customObjectsBought [icol] ? 1 : 0);
					}
				}
			}
		}
		// Flushes the values set above to disk.
		PlayerPrefs.Save ();
	}
}
