// The start: does the host's part that Unity does for the game. It makes the assets, builds the
// menu (scene 0) and the fight (scene 1) in code as the scenes would hold them, plays the button
// presses typed one a line and prints the screen after each.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host driver that keeps all its state in static fields, so a second Start replaces the previous
/// run's assets and scene rather than adding to them.
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds of game time per simulated frame. Host.Frame sets Time.deltaTime from it, and "wait
	/// S" turns S into round(S / 0.05) frames, so "wait 1" runs 20 frames.
	/// </summary>
	public const float frameTime = 0.05f;

	/// <summary>
	/// The one GlobalInfo handed to both scenes. It is not a GameObject, so Host never adopts or
	/// destroys it, and what one scene stores in it is still there when the next scene reads it.
	/// </summary>
	public static GlobalInfo config;
	static GameObject buttonSelectFighterPrefab;
	static readonly string[] arenaNames = { "Dojo", "Temple", "Harbor" };
	static GameObject[] arenaModels;
	static Sprite buttonGood, buttonBad;
	static AudioClip[] sounds;
	/// <summary>
	/// Set by BuildMenu. Once the menu is unloaded, its Transform is marked destroyed and compares
	/// equal to null, which is how Screen drops the camera line in the fight.
	/// </summary>
	static Transform cam;

	/// <summary>
	/// Prints the first screen, then plays each typed line and prints the screen again. Input ends
	/// at end of stream or at a line that trims to "quit", and both paths still go through Quit, so
	/// preferences are written.
	/// </summary>
	public static void Main()
	{
		Start("playerprefs.txt");
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Press(line);
			Console.Write(Screen());
		}
		Quit();
	}

	public static void Start(string prefsPath)
	{
		// Clears any loaded scene and the loaded flag, so the GameObjects MakeAssets creates next
		// are not adopted by a scene and act as assets.
		Host.Unload();
		// Setting the path drops the values held in memory and reads the file if it exists. It
		// must come before Load, so components that read PlayerPrefs in Awake see the saved
		// values.
		PlayerPrefs.path = prefsPath;
		MakeAssets();
		Host.scenes[0] = BuildMenu;
		Host.scenes[1] = BuildFight;
		// Load builds the menu and sends Awake and OnEnable. The frame after it runs Start and the
		// first Update, so the first screen shows a started menu. The frame's return value is
		// ignored here, so a load asked for in that frame gets no frame of its own until the first
		// press.
		Host.Load(0);
		Host.Frame(frameTime);
	}

	// As Unity does on quit: the scene is torn down, then PlayerPrefs is written.
	public static void Quit()
	{
		// OnDestroy runs on awoken MonoBehaviours before the save, so values they set in
		// PlayerPrefs while being torn down are kept.
		Host.Unload();
		PlayerPrefs.Save();
	}

	#region Assets
	/// <summary>
	/// Runs while no scene is loaded, because Start unloads first. Every GameObject made here is
	/// therefore an asset outside Host.Hierarchy: it is not printed, not clickable and not
	/// destroyed by scene loads, and it is used through references or Instantiate.
	/// </summary>
	static void MakeAssets()
	{
		buttonGood = Blank("buttonGood");
		buttonBad = Blank("buttonBad");
		sounds = new AudioClip[] { new AudioClip { name = "click" }, new AudioClip { name = "buy" }, new AudioClip { name = "fight" } };

		buttonSelectFighterPrefab = new GameObject("ButtonSelectFighter");
		buttonSelectFighterPrefab.AddComponent<Button>();
		var selectFighter = buttonSelectFighterPrefab.AddComponent<SelectFighterButton>();
		// Icon is a child of the prefab, so Instantiate points the copy's iconFighter at the
		// copy's own Icon rather than at the prefab's.
		selectFighter.iconFighter = Node("Icon", buttonSelectFighterPrefab.transform).AddComponent<Image>();

		config = new GlobalInfo { name = "GlobalInfo" };
		// Kenji is free with three jackets, Cindy costs 800, and Bruno costs 1500 with zero
		// jackets, which leaves his Jacket slot empty with isExist false.
		config.characters = new CharacterInfo[] { Fighter(0, "Kenji", 0, true, 3), Fighter(1, "Cindy", 800, false, 3), Fighter(2, "Bruno", 1500, false, 0) };

		arenaModels = new GameObject[arenaNames.Length];
		// There is one stage more than there are arenas. Index 0 is a -10..10 stage, and arena i
		// is stage i + 1, widened by 5 a side per step: Dojo -10..10, Temple -15..15, Harbor
		// -20..20. No stage gets a prefab here.
		config.stages = new StageOptions[arenaNames.Length + 1];
		config.stages[0] = new StageOptions { leftBoundary = -10, rightBoundary = 10 };
		for (int i = 0; i < arenaNames.Length; i++)
		{
			arenaModels[i] = new GameObject("Arena_" + arenaNames[i]);
			config.stages[i + 1] = new StageOptions { leftBoundary = -10 - 5 * i, rightBoundary = 10 + 5 * i };
		}
	}

	/// <summary>
	/// A 1x1 sprite that this Sprite.Create names after its texture. That name is what Screen
	/// prints for an Image showing it.
	/// </summary>
	static Sprite Blank(string name)
	{
		return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// Builds a fighter prefab asset (a FighterManager plus Jacket and Belt items as child objects)
	/// and the CharacterInfo that points at it, with 100 life and one move set.
	/// </summary>
	static CharacterInfo Fighter(int id, string name, int price, bool free, int jackets)
	{
		var prefab = new GameObject(name);
		var fighter = prefab.AddComponent<FighterManager>();
		fighter.nameModel = name;
		fighter.idFighterModel = id;
		fighter.priceModel = price;
		fighter.freeAtStart = free;
		fighter.customize = new FighterManager.CustomizeObject[] {
			Slot(prefab, "Jacket", new int[] { 0, 150, 300 }, jackets),
			Slot(prefab, "Belt", new int[] { 0, 100, 200, 300, 400, 500, 700, 900 }, 8)
		};

		// FightEngine.Hit uses only the first attack move, here MEDIUM then LIGHT at 5 damage
		// each. One hit therefore takes 10 life, and ten hits end a fight from 100.
		HitStrengh[] strengths = { HitStrengh.MEDIUM, HitStrengh.LIGHT, HitStrengh.HARD, HitStrengh.EXTRA };
		var attackMoves = new AttackMove[strengths.Length];
		for (int i = 0; i < strengths.Length; i++)
		{
			attackMoves[i] = new AttackMove { hits = new Hit[] { new Hit { hitStrength = strengths[i], damageOnHit = 5 }, new Hit { hitStrength = HitStrengh.LIGHT, damageOnHit = 5 } } };
		}
		return new CharacterInfo {
			name = name, characterName = name, characterPrefab = prefab, lifePoints = 100,
			profilePictureSmall = new Texture2D(64, 64) { name = name + "_icon" },
			moves = new MoveSet[] { new MoveSet { attackMoves = attackMoves } }
		};
	}

	/// <summary>
	/// count must not exceed prices.Length, or prices[i] throws; the Jacket prices allow up to 3
	/// items. Only item 0 starts active, and the bought flags start false. A count of 0 gives empty
	/// arrays and isExist false.
	/// </summary>
	static FighterManager.CustomizeObject Slot(GameObject prefab, string slotName, int[] prices, int count)
	{
		var slot = new FighterManager.CustomizeObject {
			customizeOgjectName = slotName, isExist = count > 0, customObjects = new GameObject[count],
			customObjectColor = new Material[count], customObjectsBought = new bool[count], customObjectsPrice = new int[count]
		};
		for (int i = 0; i < count; i++)
		{
			slot.customObjects[i] = Node(slotName + i, prefab.transform, i == 0);
			slot.customObjectColor[i] = new Material { name = slotName + i };
			slot.customObjectsPrice[i] = prices[i];
		}
		return slot;
	}
	#endregion

	#region Scenes
	/// <summary>
	/// Parents first, then sets the active flag; a null parent makes a root. An object built
	/// inactive gets its Awake only when something later activates it through SetActive.
	/// </summary>
	static GameObject Node(string name, Transform parent, bool active = true)
	{
		var node = new GameObject(name);
		node.transform.SetParent(parent);
		node.SetActive(active);
		return node;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Node(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The child label is named "Text" and the Button is added last.
	/// GetComponentInChildren&lt;Text&gt; on the button finds this label.
	/// </summary>
	static Button UiButton(string name, Transform parent, string text)
	{
		GameObject node = Node(name, parent);
		node.AddComponent<Image>();
		Label("Text", node.transform, text);
		return node.AddComponent<Button>();
	}

	/// <summary>
	/// A root transform at a world position, used as a camera or pose marker.
	/// </summary>
	static Transform Place(string name, float x, float y, float z)
	{
		Transform place = new GameObject(name).transform;
		place.position = new Vector3(x, y, z);
		return place;
	}

	/// <summary>
	/// Runs inside Host.Load while building is set, so no Awake fires as fields are assigned. Load
	/// wakes the roots only after this returns, so FighterMenuManager sees every field filled,
	/// whatever the order below.
	/// </summary>
	static void BuildMenu()
	{
		cam = Place("Camera", 0, 1, -10);
		var menuObject = new GameObject("Menu");
		menuObject.AddComponent<AudioSource>();
		menuObject.AddComponent<GlobalAdapter>().Global = config;
		menuObject.AddComponent<LANRIDORFlurry>();
		var menu = menuObject.AddComponent<FighterMenuManager>();
		menu.Ufe_Config = config;
		menu.haveCustomize = true;
		menu.cam = cam;
		// Camera markers in the order fighter, customize, arena.
		menu.camPos = new Transform[] { Place("CamPosFighter", 0, 1, -10), Place("CamPosCustomize", 1, 1.5f, -5), Place("CamPosArena", 0, 3, -15) };
		menu.personPose = Place("PersonPose", -2, 0, 0);
		menu.personPoseEnemy = Place("PersonPoseEnemy", 2, 0, 0);
		menu.sounds = sounds;
		menu.buttonGood = buttonGood;
		menu.buttonBad = buttonBad;
		// The clones give the menu its own arrays, so anything it writes into them does not reach
		// the static arrays that the next BuildMenu copies. The arena GameObjects themselves are
		// shared.
		menu.locationNames = (string[])arenaNames.Clone();
		menu.locationModels = (GameObject[])arenaModels.Clone();
		// locationPrice and fogColor run parallel to arenaNames, one entry per arena, so all three
		// must keep the same length.
		menu.locationPrice = new int[] { 0, 600, 1200 };
		menu.fogColor = new Color[] { new Color(0.8f, 0.8f, 0.7f), new Color(0.9f, 0.6f, 0.3f), new Color(0.3f, 0.4f, 0.6f) };
		menu.buttonSelectFighter = buttonSelectFighterPrefab;

		Transform canvas = new GameObject("Canvas").transform;
		menu.moneyText = Label("Money", canvas);
		menu.cheatPanel = Node("CheatPanel", canvas);
		menu.content = Node("FighterList", canvas).transform;

		Transform fighterWindow = Node("FighterSettingWindow", canvas).transform;
		menu.fighterSettingWindow = fighterWindow.gameObject;
		menu.namePlayerSelect = Label("NamePlayerSelect", fighterWindow);
		Transform stats = Node("StatsPanel", fighterWindow).transform;
		menu.statsPanel = stats.gameObject;
		menu.healthBar = Node("HealthBar", stats).AddComponent<Image>();
		menu.healthMaxBar = Node("HealthMaxBar", stats).AddComponent<Image>();
		menu.damageBar = Node("DamageBar", stats).AddComponent<Image>();
		menu.damageMaxBar = Node("DamageMaxBar", stats).AddComponent<Image>();
		menu.buttonHealthUpgrade = UiButton("ButtonHealthUpgrade", stats, "");
		menu.buttonDamageUpgrade = UiButton("ButtonDamageUpgrade", stats, "");
		// Each Coin image sits under the upgrade button's Text child, which GetComponentInChildren
		// finds.
		Node("Coin", menu.buttonHealthUpgrade.GetComponentInChildren<Text>().transform).AddComponent<Image>();
		Node("Coin", menu.buttonDamageUpgrade.GetComponentInChildren<Text>().transform).AddComponent<Image>();

		Transform customize = Node("CustomizePanel", fighterWindow).transform;
		menu.customizePanel = customize.gameObject;
		// Same order as the slots Fighter builds: index 0 is Jacket and 1 is Belt, which
		// colorfulBeltText below relies on.
		string[] slots = { "Jacket", "Belt" };
		menu.customizeModules = new GameObject[slots.Length];
		menu.buttonsCustomObject = new Button[slots.Length];
		menu.priceCustomObjectText = new Text[slots.Length];
		for (int i = 0; i < slots.Length; i++)
		{
			Transform module = Node(slots[i] + "Module", customize).transform;
			menu.customizeModules[i] = module.gameObject;
			menu.buttonsCustomObject[i] = UiButton("Button" + slots[i], module, "");
			menu.priceCustomObjectText[i] = Label(slots[i] + "Price", module);
		}
		menu.colorfulBeltText = Label("BeltText", menu.customizeModules[1].transform, "BELT");
		menu.lockedInfo = Label("LockedInfo", fighterWindow, "Buy this fighter to customize it").gameObject;
		menu.buttonCastomize = UiButton("ButtonCustomize", fighterWindow, "CUSTOMIZE").gameObject;
		menu.buttonFighter = UiButton("ButtonFighter", fighterWindow, "");
		menu.modelPrice = Label("ModelPrice", Node("ModelPriceTag", fighterWindow).transform);

		// Built inactive: its texts and buttons are neither printed nor clickable through their
		// components until it is activated, and their Awake runs then.
		Transform locationWindow = Node("LocationSelectWindow", canvas, false).transform;
		menu.locationSelectWindow = locationWindow.gameObject;
		menu.namePlayerFight = Label("NamePlayerFight", locationWindow);
		menu.nameEnemy = Label("NameEnemy", locationWindow);
		menu.enemyLevelText = Label("EnemyLevel", locationWindow);
		menu.locationsNameText = Label("LocationName", locationWindow);
		menu.buttonPreviousLocation = UiButton("ButtonPreviousLocation", locationWindow, "<").gameObject;
		menu.buttonNextLocation = UiButton("ButtonNextLocation", locationWindow, ">").gameObject;
		menu.buttonLocation = UiButton("ButtonLocation", locationWindow, "");
		menu.priceLocation = Label("LocationPrice", Node("LocationPriceTag", locationWindow).transform);
	}

	/// <summary>
	/// The same building rule as BuildMenu applies. FightEngine reads the stored fighters and stage
	/// from config in its own Start, which the frame after the load runs.
	/// </summary>
	static void BuildFight()
	{
		var fightObject = new GameObject("Fight");
		fightObject.AddComponent<GlobalAdapter>().Global = config;
		fightObject.AddComponent<LANRIDORFlurry>();
		var fight = fightObject.AddComponent<FightEngine>();
		fight.config = config;
		UiButton("ButtonPause", null, "II").gameObject.AddComponent<AdForPause>();
		new GameObject("Pause").AddComponent<PauseFight>();

		// Starts inactive. The fight stub activates it when a player's life reaches 0, and that
		// wakes AdsFight.
		fight.endPanel = Node("EndPanel", null, false);
		var adsFight = fight.endPanel.AddComponent<AdsFight>();
		adsFight.fightInfo = Label("FightInfo", fight.endPanel.transform);
		adsFight.rewardText = Label("Reward", fight.endPanel.transform);
		UiButton("ButtonMenu", fight.endPanel.transform, "MENU");
		UiButton("ButtonPlayAgain", fight.endPanel.transform, "PLAY AGAIN");
	}
	#endregion

	#region Input
	// One typed line: "Target.Method [n]", "wait S" or "hit 1|2"; then one frame runs.
	public static void Press(string line)
	{
		// Splits on spaces only, so tabs stay inside words.
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "wait")
		{
			// Invariant culture makes "0.5" parse under any locale. A non-number throws
			// FormatException, which nothing here catches.
			int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / frameTime);
			for (int i = 0; i < frames; i++) Host.Frame(frameTime);
		}
		else if (words.Length == 2 && words[0] == "hit")
		{
			Click("FightEngine.Hit", words[1]);
		}
		else if (words.Length > 0)
		{
			Click(words[0], words.Length > 1 ? words[1] : null);
		}
		// A newly loaded scene runs its first frame before it is shown.
		if (Host.Frame(frameTime)) Host.Frame(frameTime);
	}

	// As a button's click: a public method of an active component of that type, or of an object whose
	// name ends with the target (the GameObject's own methods, such as SetActive, reach inactive ones).
	static void Click(string press, string argument)
	{
		// "FightEngine.Hit" gives target FightEngine and method Hit. With no dot, dot is -1, so
		// target and method are both the whole word.
		int dot = press.LastIndexOf('.');
		string target = dot > 0 ? press.Substring(0, dot) : press;
		string methodName = press.Substring(dot + 1);
		// Hierarchy order is roots in creation order, each followed depth-first by its children.
		// The first candidate with a fitting method wins.
		foreach (GameObject go in Host.Hierarchy())
		{
			var candidates = new System.Collections.Generic.List<object>();
			// The GameObject is tried first, so on a name match its own methods such as SetActive
			// come before its components'. Names match by suffix: "Menu" also matches
			// "ButtonMenu", and whichever comes first in the hierarchy answers.
			if (go.name.EndsWith(target)) candidates.Add(go);
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components)
				{
					if (c.GetType().Name == target || go.name.EndsWith(target)) candidates.Add(c);
				}
			}
			foreach (object candidate in candidates)
			{
				MethodInfo method = candidate.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
				// A candidate fits only with a public instance method of that name that takes no
				// parameter, or exactly one when an argument was typed.
				if (method == null || method.GetParameters().Length != (argument == null ? 0 : 1)) continue;
				try
				{
					object[] args = null;
					if (argument != null)
					{
						int n = int.Parse(argument);
						// The argument must be an integer. A bool parameter gets true for nonzero,
						// so "SetActive 0" hides an object. A parameter of another type still
						// receives the int, and Invoke's error is logged like any other.
						args = new object[] { method.GetParameters()[0].ParameterType == typeof(bool) ? (object)(n != 0) : n };
					}
					method.Invoke(candidate, args);
				}
				catch (Exception e)
				{
					// Unwraps the reflection wrapper, so the log names the method's own exception.
					Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
				}
				// Returns after the first fitting candidate, even when its call failed, so a press
				// calls at most one method.
				return;
			}
		}
		Console.WriteLine("[input] nothing active answers " + press + (argument == null ? "" : " " + argument));
	}
	#endregion

	// The screen: the camera, the fog, the fighters in a fight, then every active Text, Image and
	// Button in hierarchy order.
	public static string Screen()
	{
		var screen = new StringBuilder("==== screen\n");
		if (cam != null) screen.Append("camera " + cam.position + "  fog " + RenderSettings.fogColor + "\n");
		// The fight lines need scene 1 and a spawned player. UFE's players are static fields set
		// by FightEngine's Start.
		if (Application.loadedLevel == 1 && UFE.GetPlayer1() != null)
		{
			foreach (FightPlayer player in new FightPlayer[] { UFE.GetPlayer1(), UFE.GetPlayer2() })
			{
				// "0.#" prints 90 as "90" and 87.5 as "87.5".
				screen.Append(player.character.characterName + " life " + player.currentLifePoints.ToString("0.#", CultureInfo.InvariantCulture) + "\n");
			}
			StageOptions stage = config.selectedStage;
			screen.Append("stage " + (stage.prefab == null ? "none" : stage.prefab.name) + " from " + stage.leftBoundary.ToString(CultureInfo.InvariantCulture) + " to " + stage.rightBoundary.ToString(CultureInfo.InvariantCulture) + "\n");
		}
		foreach (GameObject go in Host.Hierarchy())
		{
			if (!go.activeInHierarchy) continue;
			var shown = new StringBuilder();
			foreach (Component c in go.components)
			{
				// Components that are not Behaviours, or are disabled, print nothing.
				if (!(c is Behaviour b) || !b.enabled) continue;
				if (c is Text text) shown.Append(" | text \"" + text.text.Replace("\n", "\\n") + "\" " + Hex(text.color));
				if (c is Image image) shown.Append(" | image " + (image.sprite == null ? "none" : image.sprite.name) + " fill " + image.fillAmount.ToString("0.###", CultureInfo.InvariantCulture));
				if (c is Button button) shown.Append(" | button " + (button.interactable ? "on" : "off"));
			}
			// Objects with nothing shown are left out. A UiButton prints its image and button
			// parts on one line, and its Text child on its own line below.
			if (shown.Length > 0) screen.Append(go.name + shown + "\n");
		}
		return screen.ToString();
	}

	/// <summary>
	/// Each channel is multiplied by 255, rounded and written as two hex digits; alpha is dropped.
	/// For example, (1, 0.8, 0) gives 255, 204, 0, so #FFCC00.
	/// </summary>
	static string Hex(Color c)
	{
		return "#" + ((int)Math.Round(c.r * 255)).ToString("X2") + ((int)Math.Round(c.g * 255)).ToString("X2") + ((int)Math.Round(c.b * 255)).ToString("X2");
	}
}
