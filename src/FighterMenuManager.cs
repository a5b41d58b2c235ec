/*
 * Drives the pre-fight menu: fighter and location shops, stat upgrades, cosmetic customization,
 * enemy generation and the hand-off to the fight scene. Awake builds one select button, one player
 * model and one enemy model for each character in Ufe_Config, then Load restores progress from
 * PlayerPrefs. UI buttons call the public methods, which change money and ownership and then call
 * Save. Save writes PlayerPrefs and pushes the previewed fighter's damage and health into the
 * shared CharacterInfo. UpdateUI redraws every label, bar and button from this state each frame,
 * so handlers only change fields and never touch the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FighterMenuManager : MonoBehaviour
{

    /// <summary>
    /// Cached by the Instance getter on first access.
    /// </summary>
    private static FighterMenuManager _instance;
    public GlobalInfo Ufe_Config;
    /// <summary>
    /// Current currency; spent by every purchase and persisted under the "money" key.
    /// </summary>
    public int money;
    public Text moneyText;

    public bool haveCustomize;

    public Transform cam;
    public Transform[] camPos;
    /// <summary>
    /// Index into camPos that Update eases the camera toward; set only through ChangeCamPos.
    /// </summary>
    int camPosId;

    [Header("==== ForTest")]
    public GameObject cheatPanel;


    [Header("==== Player")]
    public int idModel;
    public int idModelSelected;
    public Text namePlayerSelect;
    public Text namePlayerFight;
    /// <summary>
    /// Filled in Awake with one player model per character, in the same order as
    /// Ufe_Config.characters, so an index here is also a character index.
    /// </summary>
    public List<GameObject> persons = new List<GameObject>();
    public Transform personPose;
    /// <summary>
    /// Filled in Awake from the persons instances, so each entry is the FighterManager of the model
    /// shown on personPose.
    /// </summary>
    FighterManager[] fightersManager;
    /// <summary>
    /// Parallel to persons; sized in Awake before Load fills it.
    /// </summary>
    public bool[] personsBought;

    [Header("==== Enemy")]
    public Text nameEnemy;
    public List<GameObject> personsEnemy = new List<GameObject>();
    public Transform personPoseEnemy;
    /// <summary>
    /// Difficulty from 0 to 9, kept in that range by ChangeEnemyLevel; it indexes enemyBaseDamages
    /// and enemyBaseHealths and picks the enemy's belt.
    /// </summary>
    public int enemyLevel;
    public Text enemyLevelText;

    [Header("==== UI")]
    public Text modelPrice;
    public Image healthBar;
    public Image healthMaxBar;
    public Image damageBar;
    public Image damageMaxBar;
    public Button buttonHealthUpgrade;
    public Button buttonDamageUpgrade;
    public Button buttonFighter;

    [Header("==== Windows")]
    public GameObject statsPanel;
    public GameObject customizePanel;
    public GameObject fighterSettingWindow;
    public GameObject locationSelectWindow;
    public Transform content;
    public GameObject buttonSelectFighter;

    [Header("==== Customize")]
    public GameObject[] customizeModules;
    public GameObject lockedInfo;
    public Button[] buttonsCustomObject;
    public Text[] priceCustomObjectText;
    public GameObject buttonCastomize;

    [Header("==== Location")]
    public int idLocation;
    public int idLocationSelected;
    public GameObject buttonNextLocation;
    public GameObject buttonPreviousLocation;
    public Button buttonLocation;
    public Text priceLocation;
    public Text locationsNameText;
    public string[] locationNames;
    /// <summary>
    /// After Start these entries are scene instances; the prefabs they were created from are kept
    /// in locPrefab at the same index.
    /// </summary>
    public GameObject[] locationModels;
    public int[] locationPrice;
    public bool[] locationBought;

    /// <summary>
    /// Indexed by idLocationSelected, so it needs at least as many entries as locationModels.
    /// </summary>
    public Color[] fogColor;

    Image iconMoneyHealth;
    Image iconMoneyDamage;

    public AudioClip[] sounds;
    AudioSource soundsManager;

    /// <summary>
    /// Prefab for each location, kept so StartFight can give the fight scene the prefab rather than
    /// this scene's instance.
    /// </summary>
    GameObject[] locPrefab;

    LANRIDORFlurry gFlurry;

    /// <summary>
    /// Seconds left before AdForPurchase may fire again; counts down in Update and survives scene
    /// changes through the "AdTimer" key.
    /// </summary>
    float verySpecialAdTimer;

    public Sprite buttonGood;
    public Sprite buttonBad;

    public Text colorfulBeltText;
    /// <summary>
    /// Indexed by the belt slot's idObjectSelected in UpdateUI, so a belt slot with more than these
    /// eight objects would overrun it.
    /// </summary>
    Color32[] beltColors = { new Color32(255, 255, 255, 255), //white
                new Color32(255,255,0,255), //yellow
                new Color32(255,128,0,255),  // orange
                new Color32(0,255,0,255),  /// green
                new Color32(0,176,255,255),  //blue
                new Color32(192,81,0,255),  // brown
                new Color32(0,0,0,255),  // black
                new Color32(255,60,0,255)}; //red

    /// <summary>
    /// Damage multiplier for each player damageLvl from 0 to 8; SetUfeUpgrades multiplies a hit's
    /// base strength by it.
    /// </summary>
    Dictionary<int, float> playerDamages = new Dictionary<int, float>()
    {
        {0, 8},
        {1, 9},
        {2, 10},
        {3, 12},
        {4, 14},
        {5, 16},
        {6, 18},
        {7, 21},
        {8, 24}
    };
    /// <summary>
    /// Life points for each player healthLvl from 0 to 8.
    /// </summary>
    Dictionary<int, int> playerHealths = new Dictionary<int, int>()
    {
        {0, 100},
        {1, 115},
        {2, 130},
        {3, 150},
        {4, 175},
        {5, 200},
        {6, 230},
        {7, 265},
        {8, 305}
    };

    /// <summary>
    /// Enemy damage multiplier for each enemyLevel from 0 to 9, before the random spread of plus or
    /// minus 15% in SetUfeUpgrades.
    /// </summary>
    Dictionary<int, float> enemyBaseDamages = new Dictionary<int, float>()
    {
        {0, 8},
        {1, 10},
        {2, 12},
        {3, 14},
        {4, 16},
        {5, 18},
        {6, 21},
        {7, 25},
        {8, 29},
        {9, 34}
    };

    /// <summary>
    /// Enemy life points for each enemyLevel from 0 to 9, before the same plus or minus 15% spread.
    /// </summary>
    Dictionary<int, int> enemyBaseHealths = new Dictionary<int, int>()
    {
        {0, 70},
        {1, 85},
        {2, 100},
        {3, 115},
        {4, 130},
        {5, 150},
        {6, 175},
        {7, 200},
        {8, 265},
        {9, 305}
    };






    /// <summary>
    /// Lazy singleton: the first access searches the scene for a FighterMenuManager and caches it
    /// for later calls.
    /// </summary>
    public static FighterMenuManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<FighterMenuManager>();
            }
            return _instance;
        }
    }

    //------------------------------

    void Awake()
    {

        // For each character, creates a select button plus two hidden model copies, one on the
        // player pose and one on the enemy pose, all sharing index i.
        for (int i = 0; i < Ufe_Config.characters.Length; i++)
        {
            GameObject tempButtonSelectFighter = Instantiate(buttonSelectFighter);
            tempButtonSelectFighter.GetComponent<SelectFighterButton>().idFighter = i;
            Texture2D texTemp = Ufe_Config.characters[i].profilePictureSmall;
            // Builds a sprite that covers the whole small profile texture, pivoted at its centre.
            tempButtonSelectFighter.GetComponent<SelectFighterButton>().iconFighter.sprite = Sprite.Create(texTemp, new Rect(0, 0, texTemp.width, texTemp.height), new Vector2(0.5f, 0.5f));
            tempButtonSelectFighter.transform.SetParent(content);
            tempButtonSelectFighter.transform.localScale = Vector3.one;
            tempButtonSelectFighter.name = tempButtonSelectFighter.name + "Fighter_" + i + "_" + Ufe_Config.characters[i].characterName;

            GameObject temp = Instantiate(Ufe_Config.characters[i].characterPrefab, personPose.position, personPose.rotation);
            persons.Add(temp);
            temp.transform.SetParent(personPose);
            temp.SetActive(false);

            GameObject temp2 = Instantiate(Ufe_Config.characters[i].characterPrefab, personPoseEnemy.position, personPoseEnemy.rotation);
            personsEnemy.Add(temp2);
            temp2.transform.SetParent(personPoseEnemy);
            temp2.SetActive(false);
        }

        // Mirrors the enemy pose on X so the enemy faces the player.
        personPoseEnemy.localScale = new Vector3(-1, 1, 1);

        // These arrays must be sized after the loop, because their lengths come from the models
        // just created, and before Load, which writes into them.
        personsBought = new bool[persons.Count];
        fightersManager = new FighterManager[persons.Count];
        locationBought = new bool[locationModels.Length];
        for (int i = 0; i < persons.Count; i++)
        {
            fightersManager[i] = persons[i].GetComponent<FighterManager>();
            // Marks each player-side copy as a player fighter and tells it its index.
            fightersManager[i].idFighterModel = i;
            fightersManager[i].isPlayer = true;
        }

        // Runs after the arrays exist, so idModel, idLocation and the ownership flags are ready
        // before Start shows the models.
        Load();


        cheatPanel.SetActive(false);
    }




    void Start()
    {

        verySpecialAdTimer = PlayerPrefs.GetFloat("AdTimer", 0);

        gFlurry = FindObjectOfType<LANRIDORFlurry>();

        // Stores the prefab references before the loop overwrites each locationModels entry with
        // its scene instance.
        locPrefab = new GameObject[locationModels.Length];
        for (int i = 0; i < locationModels.Length; i++)
        {
            locPrefab[i] = locationModels[i];
            locationModels[i] = Instantiate(locationModels[i]);
        }

        // Resets the time scale, in case an earlier scene left it changed.
        Time.timeScale = 1;

        soundsManager = GetComponent<AudioSource>();
        // Shows the committed fighter and location loaded in Awake; the location loop hides every
        // instance first so only one is visible.
        persons[idModel].SetActive(true);
        for (int i = 0; i < locationModels.Length; i++)
        {
            locationModels[i].SetActive(false);
        }
        locationModels[idLocation].SetActive(true);

        // The coin icon is the Image found under the button's Text child; UpdateUI hides it when a
        // stat shows MAX.
        iconMoneyHealth = buttonHealthUpgrade.GetComponentInChildren<Text>().GetComponentInChildren<Image>();
        iconMoneyDamage = buttonDamageUpgrade.GetComponentInChildren<Text>().GetComponentInChildren<Image>();
    }


    void Update()
    {
        verySpecialAdTimer -= Time.deltaTime;

        // Moves a fraction deltaTime*4 of the remaining distance each frame; at 60 fps that is
        // about 6.7%, so the camera eases in and slows near the target.
        cam.position = Vector3.Lerp(cam.position, camPos[camPosId].position, Time.deltaTime * 4);
        cam.rotation = Quaternion.Lerp(cam.rotation, camPos[camPosId].rotation, Time.deltaTime * 4);

        UpdateDebug();

        UpdateUI();
    }
    #region Debug
    void UpdateDebug()
    {

    }
    #endregion
    #region UI
    /// <summary>
    /// Redraws everything from current state each frame, based on the previewed fighter
    /// (idModelSelected) and the previewed location.
    /// </summary>
    void UpdateUI()
    {
        FighterManager fighterManag = fightersManager[idModelSelected];

        moneyText.text = money.ToString();
        namePlayerFight.text = namePlayerSelect.text = fighterManag.nameModel;
        // Levels run from 0 to 8, so dividing by 8 fills the bar at level 8; for example, level 4
        // gives a fill of 0.5.
        healthBar.fillAmount = fighterManag.healthLvl / 8f;
        damageBar.fillAmount = fighterManag.damageLvl / 8f;
        healthMaxBar.fillAmount = fighterManag.healthLvlMax / 8f;
        damageMaxBar.fillAmount = fighterManag.damageLvlMax / 8f;

        enemyLevelText.text = "difficulty\n" + (enemyLevel + 1);
        locationsNameText.text = locationNames[idLocationSelected];

        #region buttons
        if (fighterManag.healthLvl < fighterManag.healthLvlMax)
        {
            // statPrice is indexed by the current level, so it gives the cost of the next upgrade.
            // An unaffordable upgrade keeps its button interactable and only switches to the
            // buttonBad sprite.
            int tempPrice = fighterManag.statPrice[fighterManag.healthLvl];
            buttonHealthUpgrade.interactable = true;
            buttonHealthUpgrade.GetComponent<Image>().sprite = money < tempPrice ? buttonBad : buttonGood;
            buttonHealthUpgrade.GetComponentInChildren<Text>().text = tempPrice.ToString();
            iconMoneyHealth.enabled = true;
        }
        else
        {
            buttonHealthUpgrade.interactable = false;
            buttonHealthUpgrade.GetComponent<Image>().sprite = buttonBad;
            buttonHealthUpgrade.GetComponentInChildren<Text>().text = "MAX";
            iconMoneyHealth.enabled = false;
        }

        if (fighterManag.damageLvl < fighterManag.damageLvlMax)
        {
            int tempPrice = fighterManag.statPrice[fighterManag.damageLvl];
            buttonDamageUpgrade.interactable = true;
            buttonDamageUpgrade.GetComponent<Image>().sprite = money < tempPrice ? buttonBad : buttonGood;
            buttonDamageUpgrade.GetComponentInChildren<Text>().text = tempPrice.ToString();
            iconMoneyDamage.enabled = true;
        }
        else
        {
            buttonDamageUpgrade.interactable = false;
            buttonDamageUpgrade.GetComponent<Image>().sprite = buttonBad;
            buttonDamageUpgrade.GetComponentInChildren<Text>().text = "MAX";
            iconMoneyDamage.enabled = false;
        }



        // Arrow visibility by position: both arrows in the middle, none when there is a single
        // location, and only the inward arrow at either end.
        if (idLocationSelected != locationModels.Length - 1 && idLocationSelected != 0)
        {
            buttonNextLocation.SetActive(true);
            buttonPreviousLocation.SetActive(true);
        }
        else if (idLocationSelected == locationModels.Length - 1 && idLocationSelected == 0)
        {
            buttonNextLocation.SetActive(false);
            buttonPreviousLocation.SetActive(false);
        }
        else if (idLocationSelected == locationModels.Length - 1 && idLocationSelected != 0)
        {
            buttonNextLocation.SetActive(false);
            buttonPreviousLocation.SetActive(true);
        }
        else if (idLocationSelected == 0 && idLocationSelected != locationModels.Length - 1)
        {
            buttonNextLocation.SetActive(true);
            buttonPreviousLocation.SetActive(false);
        }

        // While the stats panel is open, the locked notice stays hidden; otherwise the customize
        // panel shows for owned fighters and the locked notice for unowned ones.
        if (!statsPanel.activeInHierarchy)
        {
            if (personsBought[idModelSelected])
            {
                customizePanel.SetActive(true);
                lockedInfo.SetActive(false);
            }
            else
            {
                customizePanel.SetActive(false);
                lockedInfo.SetActive(true);
            }
        }
        else
        {
            lockedInfo.SetActive(false);
        }

        if (locationBought[idLocationSelected])
        {
            buttonLocation.GetComponentInChildren<Text>().text = "FIGHT";
            priceLocation.transform.parent.gameObject.SetActive(false);
            buttonLocation.GetComponent<Image>().sprite = buttonGood;
        }
        else
        {
            buttonLocation.GetComponentInChildren<Text>().text = "BUY";
            priceLocation.transform.parent.gameObject.SetActive(true);
            priceLocation.text = locationPrice[idLocationSelected].ToString();
            buttonLocation.GetComponent<Image>().sprite = money < locationPrice[idLocationSelected] ? buttonBad : buttonGood;
        }

        if (personsBought[idModelSelected])
        {
            buttonFighter.GetComponentInChildren<Text>().text = "FIGHT";
            modelPrice.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            buttonFighter.GetComponentInChildren<Text>().text = "BUY";
            modelPrice.text = fighterManag.priceModel.ToString();
            modelPrice.transform.parent.gameObject.SetActive(true);
        }
        #endregion

        RenderSettings.fogColor = fogColor[idLocationSelected];
        #region Coustomize
        if (haveCustomize)
        {
            for (int i = 0; i < customizeModules.Length; i++)
            {
                // A customize module is shown only when the fighter's matching slot has objects;
                // customize needs at least as many slots as customizeModules and
                // priceCustomObjectText.
                if (fighterManag.customize[i].customObjects.Length > 0)
                {
                    customizeModules[i].SetActive(true);
                }
                else
                {
                    customizeModules[i].SetActive(false);
                }
            }

            // Slot 1 is the belt slot; the belt label takes the colour of the belt being
            // previewed.
            colorfulBeltText.color = beltColors[fighterManag.customize[1].idObjectSelected];

            for (int i = 0; i < priceCustomObjectText.Length; i++)
            {
                if (fighterManag.customize[i].isExist)
                {
                    // There are three button states: owned and equipped shows SELECTED and is
                    // disabled, owned but not equipped shows SELECT, and unowned shows BUY with
                    // its price.
                    if (fighterManag.customize[i].customObjectsBought[fighterManag.customize[i].idObjectSelected])
                    {
                        if (fighterManag.customize[i].idObjectSelected == fighterManag.customize[i].idObject)
                        {

                            priceCustomObjectText[i].gameObject.SetActive(false);
                            buttonsCustomObject[i].interactable = false;
                            buttonsCustomObject[i].GetComponent<Image>().sprite = buttonGood;
                            buttonsCustomObject[i].GetComponentInChildren<Text>().text = "SELECTED";

                        }
                        else
                        {

                            priceCustomObjectText[i].gameObject.SetActive(false);
                            buttonsCustomObject[i].interactable = true;
                            buttonsCustomObject[i].GetComponent<Image>().sprite = buttonGood;
                            buttonsCustomObject[i].GetComponentInChildren<Text>().text = "SELECT";
                        }
                    }
                    else
                    {
                        int tempPrice = fighterManag.customize[i].customObjectsPrice[fighterManag.customize[i].idObjectSelected];

                        priceCustomObjectText[i].gameObject.SetActive(true);
                        buttonsCustomObject[i].interactable = true;
                        buttonsCustomObject[i].GetComponent<Image>().sprite = money < tempPrice ? buttonBad : buttonGood;
                        buttonsCustomObject[i].GetComponentInChildren<Text>().text = "BUY";
                        priceCustomObjectText[i].text = tempPrice.ToString();
                    }
                }
            }
        }
        #endregion
    }
    #endregion




    /// <summary>
    /// Calls GBNHZshow.Instance.ShowNow() at most once every 120 seconds of menu time; a successful
    /// purchase calls it afterwards.
    /// </summary>
    void AdForPurchase()
    {
        if (verySpecialAdTimer < 0) {
            verySpecialAdTimer = 120f;
            GBNHZshow.Instance.ShowNow();
        }
    }

    void OnDestroy()
    {
        // Saves the remaining countdown so that Start restores it the next time this scene loads.
        PlayerPrefs.SetFloat("AdTimer", verySpecialAdTimer);
    }


    public void ChangeCamPos(int id)
    {
        camPosId = id;
    }

    /// <summary>
    /// Preview only: side is added and the result wraps at both ends (with three locations, +1 from
    /// 2 gives 0). The committed idLocation does not change until BuyOrSelectLocation.
    /// </summary>
    public void ChangeLocation(int side)
    {

        idLocationSelected += side;

        if (idLocationSelected >= locationModels.Length)
        {
            idLocationSelected = 0;
        }

        if (idLocationSelected < 0)
        {
            idLocationSelected = locationModels.Length - 1;
        }

        foreach (GameObject loc in locationModels)
        {
            loc.SetActive(false);
        }

        locationModels[idLocationSelected].SetActive(true);
    }

    public void BuyOrSelectLocation()
    {
        // An owned location commits, saves and goes straight to the fight. Buying only commits and
        // saves, so a second press is needed to fight. Not enough money does nothing.
        if (locationBought[idLocationSelected])
        {
            idLocation = idLocationSelected;
            locationSelectWindow.SetActive(false);
            
            Save();
            StartFight();
        }
        else
        {
            if (money >= locationPrice[idLocationSelected])
            {
                gFlurry.pSetEventKeyVal("Buy Location N", idLocationSelected.ToString());
                money -= locationPrice[idLocationSelected];
                locationBought[idLocationSelected] = true;
                idLocation = idLocationSelected;
                Save();
                AdForPurchase();
            }
        }
    }

    /// <summary>
    /// Preview only: shows the chosen model without committing it or checking ownership.
    /// </summary>
    public void ChangeFighter(int id)
    {
        idModelSelected = id;



        foreach (GameObject fight in persons)
        {
            fight.SetActive(false);
        }



        persons[idModelSelected].SetActive(true);
    }

    /// <summary>
    /// An owned fighter is committed and the menu moves to location choice. Buying commits and
    /// marks ownership but stays in the fighter window. Not enough money does nothing.
    /// </summary>
    public void BuyOrSelectModel()
    {
        if (personsBought[idModelSelected])
        {
            idModel = idModelSelected;

            fighterSettingWindow.SetActive(false);
            locationSelectWindow.SetActive(true);
            
            // RefreshModel restores the saved customization, and GenerateEnemy excludes idModel,
            // so idModel must be set before both. Save then applies the player's stats to the
            // character config.
            RefreshModel();
            GenerateEnemy();
            Save();

            ChangeCamPos(2);
            Ufe_Config.p1CharStorage = Ufe_Config.characters[idModelSelected];
        }
        else
        {
            if (money >= fightersManager[idModelSelected].priceModel)
            {
                money -= fightersManager[idModelSelected].priceModel;
                idModel = idModelSelected;
                personsBought[idModelSelected] = true;

                RefreshModel();
                Save();
            }
        }
    }

    /// <summary>
    /// Drops any unsaved preview: the selection goes back to the committed fighter, and each
    /// existing slot shows its equipped object (idObject) again.
    /// </summary>
    public void RefreshModel()
    {
        idModelSelected = idModel;


        foreach (GameObject fight in persons)
        {
            fight.SetActive(false);
        }


        persons[idModel].SetActive(true);

        for (int i = 0; i < persons[idModel].GetComponent<FighterManager>().customize.Length; i++)
        {
            FighterManager.CustomizeObject tempCustomObject = persons[idModel].GetComponent<FighterManager>().customize[i];
            if (tempCustomObject.isExist)
            {
                foreach (GameObject obj in tempCustomObject.customObjects)
                {
                    obj.SetActive(false);
                }
                tempCustomObject.idObjectSelected = tempCustomObject.idObject;
                tempCustomObject.customObjects[tempCustomObject.idObject].SetActive(true);
            }
        }
    }

    public void PrevCustomizeObject(int idCustomize)
    {
        FighterManager.CustomizeObject tempCustomObject = persons[idModelSelected].GetComponent<FighterManager>().customize[idCustomize];


        // The belt slot uses the same stepping as in NextCustomizeObject.
        if (idCustomize == 1)
        {
            if (tempCustomObject.customObjectsBought[tempCustomObject.idObjectSelected])
            {
                if (tempCustomObject.idObjectSelected + 1 == tempCustomObject.customObjects.Length)
                {
                    return;
                }
                tempCustomObject.idObjectSelected++;
            }
            else
            {
                tempCustomObject.idObjectSelected--;
            }
        }
        else
        {
            tempCustomObject.idObjectSelected--;
            if (tempCustomObject.idObjectSelected < 0)
            {
                tempCustomObject.idObjectSelected = tempCustomObject.customObjects.Length - 1;
            }
        }



        foreach (GameObject custObj in tempCustomObject.customObjects)
        {
            custObj.SetActive(false);
        }

        tempCustomObject.customObjects[tempCustomObject.idObjectSelected].SetActive(true);
    }

    /// <summary>
    /// Other slots step forward and wrap to 0. The belt slot steps forward only while the shown
    /// belt is owned and is not the last one, and steps back when it is unowned. For example, with
    /// belts 0 to 2 owned and 2 shown, one press shows belt 3 and the next press returns to 2.
    /// </summary>
    public void NextCustomizeObject(int idCustomize)
    {
        FighterManager.CustomizeObject tempCustomObject = persons[idModelSelected].GetComponent<FighterManager>().customize[idCustomize];

        if (idCustomize == 1)
        {
            if (tempCustomObject.customObjectsBought[tempCustomObject.idObjectSelected])
            {
                if (tempCustomObject.idObjectSelected + 1 == tempCustomObject.customObjects.Length)
                {
                    return;
                }
                tempCustomObject.idObjectSelected++;
            }
            else
            {
                tempCustomObject.idObjectSelected--;
            }
        }
        else
        {
            tempCustomObject.idObjectSelected++;
            if (tempCustomObject.idObjectSelected >= tempCustomObject.customObjects.Length)
            {
                tempCustomObject.idObjectSelected = 0;
            }
        }



        // Hides every object in the slot, then shows only the previewed one.
        foreach (GameObject custObj in tempCustomObject.customObjects)
        {
            custObj.SetActive(false);
        }

        tempCustomObject.customObjects[tempCustomObject.idObjectSelected].SetActive(true);
    }

    public void BuyOrSelectCustomizeObject(int idCustomize)
    {
        // fightersManager holds the same FighterManager components as persons, so changes here
        // affect the displayed model.
        FighterManager.CustomizeObject tempCustomObject = fightersManager[idModelSelected].customize[idCustomize];
        if (tempCustomObject.customObjectsBought[tempCustomObject.idObjectSelected])
        {
            // Equips an owned object; Save persists it through SaveCustomize.
            tempCustomObject.idObject = tempCustomObject.idObjectSelected;

            Save();
        }
        else
        {
            if (money >= tempCustomObject.customObjectsPrice[tempCustomObject.idObjectSelected])
            {
                money -= tempCustomObject.customObjectsPrice[tempCustomObject.idObjectSelected];
                tempCustomObject.idObject = tempCustomObject.idObjectSelected;
                tempCustomObject.customObjectsBought[tempCustomObject.idObjectSelected] = true;


                if (idCustomize == 0)
                {

                    gFlurry.pSetEventKeyVal("Buy Jacket N", tempCustomObject.idObject.ToString());
                }
                if (idCustomize == 1)
                {

                    gFlurry.pSetEventKeyVal("Buy Belt N", tempCustomObject.idObject.ToString());
                    // A bought belt is also passed to SetMasterBelt on the fighter.
                    fightersManager[idModelSelected].SetMasterBelt(tempCustomObject.idObject);
                }




                Save();
            }
        }
    }

    /// <summary>
    /// idStat 0 upgrades health and 1 upgrades damage; other values and unowned fighters change
    /// nothing. The event is sent before the level and money check, so it is logged even when
    /// nothing is bought.
    /// </summary>
    public void UpgradeStat(int idStat)
    {
        if (personsBought[idModelSelected])
        {
            switch (idStat)
            {
                case 0:
                    int healthLvl = fightersManager[idModelSelected].healthLvl;
                    int healthLvlMax = fightersManager[idModelSelected].healthLvlMax;
                    int costUpgrHealth = fightersManager[idModelSelected].statPrice[healthLvl];

                    gFlurry.pSetEventStr("Upgrade Health");

                    if (healthLvl < healthLvlMax && money >= costUpgrHealth)
                    {
                        money -= costUpgrHealth;
                        fightersManager[idModelSelected].healthLvl++;

                        Save();
                        AdForPurchase();
                    }

                    break;
                case 1:

                    gFlurry.pSetEventStr("Upgrade Damage");

                    int damageLvl = fightersManager[idModelSelected].damageLvl;
                    int damageLvlMax = fightersManager[idModelSelected].damageLvlMax;
                    int costUpgrDamage = fightersManager[idModelSelected].statPrice[damageLvl];

                    if (damageLvl < damageLvlMax && money >= costUpgrDamage)
                    {
                        money -= costUpgrDamage;
                        fightersManager[idModelSelected].damageLvl++;

                        Save();
                        AdForPurchase();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public void DisableAllEnemyes()
    {
        foreach (GameObject pers in personsEnemy)
        {
            pers.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses a random enemy that differs from the committed fighter, dresses it and gives it
    /// stats for the current enemyLevel; it needs at least two characters for the loop to finish.
    /// </summary>
    public void GenerateEnemy()
    {
        for (int i = 0; i < personsEnemy.Count; i++)
        {
            personsEnemy[i].SetActive(false);
        }
        int rndID;

        do
        {
            // The int overload of Random.Range excludes its maximum, so rndID is a valid index
            // into personsEnemy.
            rndID = Random.Range(0, personsEnemy.Count);
        } while (rndID == idModel);

        Ufe_Config.p2CharStorage = Ufe_Config.characters[rndID];

        personsEnemy[rndID].SetActive(true);

        persons[idModel].SetActive(true);

        nameEnemy.text = personsEnemy[rndID].GetComponent<FighterManager>().nameModel;
        PlayerPrefs.SetString("EnemyName", nameEnemy.text);

        FighterManager fighterManag = personsEnemy[rndID].GetComponent<FighterManager>();

        FighterManager.CustomizeObject tempCustomObject = fighterManag.customize[0];
        if (tempCustomObject.isExist)
        {
            foreach (GameObject obj in tempCustomObject.customObjects)
            {
                obj.SetActive(false);
            }
            // The enemy's jacket is random among all objects in slot 0.
            tempCustomObject.idObjectSelected = tempCustomObject.idObject = Random.Range(0, tempCustomObject.customObjects.Length);
            tempCustomObject.customObjects[tempCustomObject.idObjectSelected].SetActive(true);
        }

        tempCustomObject = fighterManag.customize[1];
        if (tempCustomObject.isExist)
        {
            foreach (GameObject obj in tempCustomObject.customObjects)
            {
                obj.SetActive(false);
            }
            // The enemy's belt follows difficulty: levels 0 and 1 give belt 0, and higher levels
            // give enemyLevel minus 2 (level 5 gives belt 3).
            tempCustomObject.idObjectSelected = tempCustomObject.idObject = enemyLevel <= 1 ? 0 : enemyLevel - 2;
            tempCustomObject.customObjects[tempCustomObject.idObjectSelected].SetActive(true);
        }
        fighterManag.SaveCustomize();


        personsEnemy[rndID].transform.parent.gameObject.SetActive(true);

        // Writes enemy damage and life into the chosen character's config without touching
        // fightersManager.
        SetUfeUpgrades(rndID, false);
    }

    public void StartFight()
    {
        if (idModelSelected == 0)
        {
            gFlurry.pSetEventStr("Start Fight As Male Character");
        }
        if (idModelSelected == 1)
        {
            gFlurry.pSetEventStr("Start Fight As Female Character");
        }

        PlayerPrefs.SetInt("enemyLvl", enemyLevel);


        // Stage 0 is the slot handed to the fight: it copies the boundaries of stage
        // idLocationSelected+1 (stage entries are offset by one from location indices) and takes
        // the location prefab.
        Ufe_Config.stages[0].leftBoundary = Ufe_Config.stages[idLocationSelected + 1].leftBoundary;
        Ufe_Config.stages[0].rightBoundary = Ufe_Config.stages[idLocationSelected + 1].rightBoundary;
        Ufe_Config.selectedStage = Ufe_Config.stages[0];
        Ufe_Config.stages[0].prefab = locPrefab[idLocationSelected];
        // Loads the scene with build index 1; the modified Ufe_Config and the PlayerPrefs written
        // above carry the setup across.
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Overwrites fields on the shared CharacterInfo. Each hit's damage is the base strength
    /// divided by 10 times a table value; for example, MEDIUM (10) at player damageLvl 3 gives 1 ×
    /// 12 = 12, and LIGHT at enemy level 2 gives 0.5 × 12, scaled to between 5.1 and 6.9.
    /// </summary>
    void SetUfeUpgrades(int idFighter, bool isPlayer = true)
    {
        CharacterInfo tempPlayer = Ufe_Config.characters[idFighter];

        for (int i = 0; i < tempPlayer.moves[0].attackMoves.Length; i++)
        {
            if (tempPlayer.moves[0].attackMoves[i].hits.Length > 0)
            {
                for (int j = 0; j < tempPlayer.moves[0].attackMoves[i].hits.Length; j++)
                {
                    // The base strength always comes from hits[0] of the move and is applied to
                    // every hit j of that move.
                    float damage = DamageForStrength(tempPlayer.moves[0].attackMoves[i].hits[0].hitStrength) / 10f;
                    if (isPlayer)
                    {
                        tempPlayer.moves[0].attackMoves[i].hits[j].damageOnHit = damage * playerDamages[fightersManager[idFighter].damageLvl];
                    }
                    else
                    {
                        tempPlayer.moves[0].attackMoves[i].hits[j].damageOnHit = damage * enemyBaseDamages[enemyLevel] * Random.Range(0.85f, 1.15f);
                    }
                    // Turns off damage scaling so each hit deals exactly the computed value.
                    tempPlayer.moves[0].attackMoves[i].hits[j].damageScaling = false;
                }
            }
        }

        if (isPlayer)
        {
            tempPlayer.lifePoints = playerHealths[fightersManager[idFighter].healthLvl];
        }
        else
        {
            // Random spread of plus or minus 15%, truncated to int; at level 0 the life points
            // fall between 59 and 80.
            tempPlayer.lifePoints = (int)(enemyBaseHealths[enemyLevel] * Random.Range(0.85f, 1.15f));
        }
    }

    int DamageForStrength(HitStrengh hitStrength)
    {
        int actualDamage;
        // Maps hit strength to base damage; any strength not listed gets 5, the same as LIGHT.
        switch (hitStrength)
        {
            case HitStrengh.LIGHT:
                actualDamage = 5;
                break;
            case HitStrengh.MEDIUM:
                actualDamage = 10;
                break;
            case HitStrengh.HARD:
                actualDamage = 15;
                break;
            case HitStrengh.EXTRA:
                actualDamage = 16;
                break;
            default:
                actualDamage = 5;
                break;
        }
        return actualDamage;
    }

    /// <summary>
    /// Missing keys read as 0, so a fresh install starts with 0 money, fighter 0 and location 0.
    /// Fighters flagged freeAtStart and location 0 are always owned, whatever is stored.
    /// </summary>
    public void Load()
    {
        money = PlayerPrefs.GetInt("money");
        idModel = idModelSelected = PlayerPrefs.GetInt("idModel");
        idLocation = idLocationSelected = PlayerPrefs.GetInt("idLocation");

        for (int i = 0; i < persons.Count; i++)
        {
            personsBought[i] = (PlayerPrefs.GetInt("personsBought" + i) == 0 ? false : true);
            if (persons[i].GetComponent<FighterManager>().freeAtStart)
            {
                personsBought[i] = true;
            }
        }
        for (int i = 0; i < locationBought.Length; i++)
        {
            locationBought[i] = (PlayerPrefs.GetInt("locationBought" + i) == 0 ? false : true);
        }
        locationBought[0] = true;
    }

    public void Save()
    {

        // Only the previewed fighter's stat levels are written, under keys suffixed with its
        // index.
        PlayerPrefs.SetInt("healthLvl" + idModelSelected, fightersManager[idModelSelected].healthLvl);
        PlayerPrefs.SetInt("damageLvl" + idModelSelected, fightersManager[idModelSelected].damageLvl);

        PlayerPrefs.SetInt("money", money);
        PlayerPrefs.SetInt("idModel", idModel);
        PlayerPrefs.SetInt("idLocation", idLocation);

        for (int i = 0; i < persons.Count; i++)
        {
            PlayerPrefs.SetInt("personsBought" + i, (personsBought[i] ? 1 : 0));
        }
        for (int i = 0; i < locationBought.Length; i++)
        {
            PlayerPrefs.SetInt("locationBought" + i, (locationBought[i] ? 1 : 0));
        }

        // The previewed fighter's customization is persisted through SaveCustomize before the
        // flush to disk.
        fightersManager[idModelSelected].SaveCustomize();

        PlayerPrefs.Save();
        // Save is also how stats reach the fight, since every purchase path calls it and this line
        // re-applies the previewed fighter's levels to its character config.
        SetUfeUpgrades(idModelSelected, true);
    }

    /// <summary>
    /// side is added and the result wraps within 0 to 9, the range of the enemy tables; a new enemy
    /// is generated at the new level.
    /// </summary>
    public void ChangeEnemyLevel(int side)
    {
        enemyLevel += side;

        if (enemyLevel > 9)
        {
            enemyLevel = 0;
        }

        if (enemyLevel < 0)
        {
            enemyLevel = 9;
        }

        GenerateEnemy();
    }
    public void PlayerSound(int id)
    {
        soundsManager.PlayOneShot(sounds[id]);
    }

    /// <summary>
    /// Test actions: id 0 erases all PlayerPrefs and reloads scene 0, and id 1 adds 1000 to the
    /// stored money and reloads it into money.
    /// </summary>
    public void CheatAction(int id)
    {
        if (id == 0)
        {
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene(0);
        }

        if (id == 1)
        {
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 1000);
            money = PlayerPrefs.GetInt("money");
        }
    }
}
