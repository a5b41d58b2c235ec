/*
 * Drives the fighter menu and fight scenes end to end through Program, checking the printed screen
 * text, the menu's fields and the saved PlayerPrefs. Each test gives PlayerPrefs its own temp
 * file, seeds saved keys, starts the game, then sends text commands through Press. Commands are
 * either "Class.Method arg" calls, "wait n" or "hit n". Helpers look up the menu and the fighters
 * on every call, and Dispose unloads the host and deletes the file after each test. Tests never
 * run in parallel because PlayerPrefs.path, Program.config and the loaded objects are shared
 * statics.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as Game/ does, with PlayerPrefs in a file of its own, and plays presses.
public class GameTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so the Guid gives every test a prefs file
	/// that no other test has written to.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	public void Dispose()
	{
		// Host.Unload runs before the file is deleted, so the game is unloaded first and the prefs
		// file is removed last.
		Host.Unload();
		File.Delete(prefs);
	}

	/// <summary>
	/// The path must be set before SetInt and Save so the seeded keys land in this test's file.
	/// Save runs before Program.Start reads the same path. With no pairs the game starts with
	/// nothing seeded, so money is 0 and only fighter 0 is owned.
	/// </summary>
	void Start(params (string key, int value)[] saved)
	{
		PlayerPrefs.path = prefs;
		foreach (var pair in saved) PlayerPrefs.SetInt(pair.key, pair.value);
		PlayerPrefs.Save();
		Program.Start(prefs);
	}

	static void Press(params string[] lines)
	{
		// Lines are sent in the order given, so each command sees the state the previous one left
		// behind.
		foreach (string line in lines) Program.Press(line);
	}

	/// <summary>
	/// Looked up on every access, so after a restart or scene load it finds whichever menu instance
	/// exists then.
	/// </summary>
	static FighterMenuManager Menu { get { return UnityEngine.Object.FindObjectOfType<FighterMenuManager>(); } }
	/// <summary>
	/// Reads the menu's persons list, which holds per-game copies rather than the config prefabs.
	/// </summary>
	static FighterManager Fighter(int id) { return Menu.persons[id].GetComponent<FighterManager>(); }
	/// <summary>
	/// Tests only compare this count before and after, so ads shown during start-up do not matter.
	/// </summary>
	static int Ads { get { return GBNHZshow.Instance.shown; } }

	// The fighter put under the object named side ("Player1" or "Player2") in the fight scene.
	static FighterManager Under(string side)
	{
		// Walks Host.Hierarchy in order and returns the FighterManager of the object right after
		// the one named side. Returns null when the name is missing or is the last entry.
		bool next = false;
		foreach (GameObject go in Host.Hierarchy())
		{
			if (next) return go.GetComponent<FighterManager>();
			next = go.name == side;
		}
		return null;
	}

	static void PlayUntilOver(int hitter)
	{
		// Keeps sending hits from one side until an AdsFight object appears, which marks the end
		// of the fight. The cap of 100 presses stops a fight that never ends from looping forever.
		for (int i = 0; i < 100 && UnityEngine.Object.FindObjectOfType<AdsFight>() == null; i++) Press("hit " + hitter);
	}

	[Fact]
	public void MenuStartUpBuildsTheListAndCopiesAndRestoresProgress()
	{
		// Seeds 300 coins and makes fighter 1 and location 1 owned and selected, so the menu must
		// restore all of them at start-up.
		Start(("money", 300), ("idModel", 1), ("personsBought1", 1), ("idLocation", 1), ("locationBought1", 1));
		string screen = Program.Screen();
		for (int i = 0; i < 3; i++)
		{
			// Button names join "Fighter_", the index and the character name. The same name is
			// what Press targets, as in "Fighter_1_Cindy.SelectFighter".
			Assert.Contains("ButtonSelectFighter(Clone)Fighter_" + i + "_" + Program.config.characters[i].characterName + " |", screen);
			Assert.NotSame(Program.config.characters[i].characterPrefab, Menu.persons[i]);
			// The player and enemy copies of a fighter must not share their customize entries, or
			// customizing one would change the other.
			Assert.NotSame(Menu.persons[i].GetComponent<FighterManager>().customize[1], Menu.personsEnemy[i].GetComponent<FighterManager>().customize[1]);
		}
		Assert.Same(Program.config.characters[0].profilePictureSmall, Menu.content.GetComponentInChildren<SelectFighterButton>().iconFighter.sprite.texture);
		// The enemy pose is mirrored by a negative x scale so it faces the player.
		Assert.Equal(-1, Menu.personPoseEnemy.localScale.x);
		Assert.Equal(new[] { 300, 1, 1 }, new[] { Menu.money, Menu.idModel, Menu.idLocation });
		// Fighter 0 counts as owned with no key saved, fighter 1 is owned through
		// "personsBought1", and fighter 2 has no key.
		Assert.Equal(new[] { true, true, false }, Menu.personsBought);
		Assert.Equal(new[] { true, true, false }, Menu.locationBought);
		Assert.Contains("NamePlayerSelect | text \"Cindy\"", screen);
	}

	[Fact]
	public void MenuScreenShowsStatsPricesAndOwnership()
	{
		Start();
		string screen = Program.Screen();
		Assert.Contains("Money | text \"0\"", screen);
		Assert.Contains("HealthBar | image none fill 0.125\nHealthMaxBar | image none fill 0.25\nDamageBar | image none fill 0.125\nDamageMaxBar | image none fill 0.375\n", screen);
		Assert.Contains("ButtonHealthUpgrade | image buttonBad fill 1 | button on\nText | text \"100\" #000000\nCoin", screen);
		Assert.Contains("ButtonFighter | image none fill 1 | button on\nText | text \"FIGHT\"", screen);
		Assert.Equal(Menu.fogColor[0], RenderSettings.fogColor);

		// CheatAction 1 adds 1000 coins. One health upgrade reaches level 2, which is fighter 0's
		// maximum here, so the button turns off and shows MAX.
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.UpgradeStat 0");
		screen = Program.Screen();
		Assert.Contains("ButtonHealthUpgrade | image buttonBad fill 1 | button off\nText | text \"MAX\" #000000\nButtonDamageUpgrade | image buttonGood", screen);

		// Bruno is not owned, so the screen shows BUY with a price of 1500 and the locked info,
		// and hides the belt button.
		Press("Fighter_2_Bruno.SelectFighter", "StatsPanel.SetActive 0");
		screen = Program.Screen();
		Assert.Contains("Text | text \"BUY\" #000000\nModelPrice | text \"1500\"", screen);
		Assert.Contains("LockedInfo |", screen);
		Assert.DoesNotContain("ButtonBelt", screen);
		Assert.False(Menu.customizeModules[0].activeSelf);
	}

	[Fact]
	public void ListButtonShowsThatFighter()
	{
		Start();
		Press("Fighter_1_Cindy.SelectFighter");
		// SelectFighter only changes idModelSelected. idModel stays 0 until BuyOrSelectModel
		// confirms the choice.
		Assert.Equal(1, Menu.idModelSelected);
		Assert.Equal(0, Menu.idModel);
		Assert.True(Menu.persons[1].activeSelf);
		Assert.False(Menu.persons[0].activeSelf);
		Assert.Contains("NamePlayerSelect | text \"Cindy\"", Program.Screen());
	}

	[Fact]
	public void BuyingAFighterPaysAndSavesOrDoesNothingWithoutMoney()
	{
		Start();
		// Cindy costs 800, so 1000 coins after the cheat leaves 200, and both the ownership and
		// the money are saved at once.
		Press("FighterMenuManager.CheatAction 1", "Fighter_1_Cindy.SelectFighter", "FighterMenuManager.BuyOrSelectModel");
		Assert.Equal(200, Menu.money);
		Assert.True(Menu.personsBought[1]);
		Assert.Equal(1, PlayerPrefs.GetInt("personsBought1"));
		Assert.Equal(200, PlayerPrefs.GetInt("money"));

		// Bruno's 1500 is more than the 200 left, so nothing changes and idModel stays 1.
		Press("Fighter_2_Bruno.SelectFighter", "FighterMenuManager.BuyOrSelectModel");
		Assert.Equal(200, Menu.money);
		Assert.False(Menu.personsBought[2]);
		Assert.Equal(1, Menu.idModel);
	}

	[Fact]
	public void PickingTheFighterOpensTheArenaWindowAndDrawsAnEnemy()
	{
		Start();
		// Picking an owned fighter opens the arena window and draws a random enemy that differs
		// from the player. "wait 5" lets the camera settle at camPos[2].
		Press("FighterMenuManager.BuyOrSelectModel", "wait 5");
		Assert.True(Menu.locationSelectWindow.activeSelf);
		Assert.False(Menu.fighterSettingWindow.activeSelf);
		Assert.Same(Program.config.characters[0], Program.config.p1CharStorage);
		Assert.NotSame(Program.config.characters[0], Program.config.p2CharStorage);
		int enemy = Array.IndexOf(Program.config.characters, Program.config.p2CharStorage);
		Assert.True(Menu.personsEnemy[enemy].activeSelf);
		Assert.Contains("NameEnemy | text \"" + Program.config.p2CharStorage.characterName + "\"", Program.Screen());
		Assert.Equal(Menu.camPos[2].position.z, Menu.cam.position.z, 1);
	}

	[Fact]
	public void CameraEasesTowardThePosition()
	{
		Start();
		float from = Menu.cam.position.z, to = Menu.camPos[1].position.z;
		// Each step moves the camera 20% of the remaining distance. The first press covers a fifth
		// of the gap, and after "wait 3" it is within 0.01 of the target.
		Press("FighterMenuManager.ChangeCamPos 1");
		Assert.Equal(from + (to - from) * 0.2f, Menu.cam.position.z, 3);
		Press("wait 3");
		Assert.Equal(to, Menu.cam.position.z, 2);
	}

	[Fact]
	public void UpgradesPayRaiseTheLevelSaveAndLogTheEvent()
	{
		Start();
		LANRIDORFlurry.events.Clear();
		// Each upgrade costs 100, so 1000 becomes 800. The levels are saved under keys ending in
		// the fighter index, and one event is logged per upgrade in order.
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.UpgradeStat 0", "FighterMenuManager.UpgradeStat 1");
		Assert.Equal(800, Menu.money);
		Assert.Equal(2, PlayerPrefs.GetInt("healthLvl0"));
		Assert.Equal(2, PlayerPrefs.GetInt("damageLvl0"));
		Assert.Equal(new[] { "Upgrade Health", "Upgrade Damage" }, LANRIDORFlurry.events);
	}

	[Fact]
	public void UpgradesStopAtTheBeltMaximumAndWithoutMoney()
	{
		Start();
		// With 0 coins the upgrade is ignored.
		Press("FighterMenuManager.UpgradeStat 0");
		Assert.Equal(1, Fighter(0).healthLvl);
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.UpgradeStat 0", "FighterMenuManager.UpgradeStat 0");
		Assert.Equal(2, Fighter(0).healthLvl);
		Assert.Equal(900, Menu.money);
		// Cindy is not owned, so the upgrade leaves her health level at 1.
		Press("Fighter_1_Cindy.SelectFighter", "FighterMenuManager.UpgradeStat 0");
		Assert.Equal(1, Fighter(1).healthLvl);
	}

	[Fact]
	public void PurchaseAdsWaitTwoMinutesAlsoAcrossARestart()
	{
		Start();
		int ads = Ads;
		// Two purchases close together show only one ad, because the second falls inside the
		// two-minute gap.
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.UpgradeStat 0", "FighterMenuManager.UpgradeStat 1");
		Assert.Equal(ads + 1, Ads);
		Assert.Equal(800, Menu.money);
		// The restart shows the ad timer is saved. After 100 more seconds an upgrade still shows
		// no ad, but 20 seconds later buying location 1 does.
		Program.Quit();
		Program.Start(prefs);
		Press("wait 100", "FighterMenuManager.UpgradeStat 1");
		Assert.Equal(ads + 1, Ads);
		Press("wait 20", "FighterMenuManager.ChangeLocation 1", "FighterMenuManager.BuyOrSelectLocation");
		Assert.Equal(ads + 2, Ads);
	}

	[Fact]
	public void CustomizeJacketsWrapAndAreBoughtOrSelected()
	{
		Start();
		// Previous from jacket 0 wraps to the last index, 2. Two Next presses then go 2, 0, 1.
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.PrevCustomizeObject 0");
		FighterManager.CustomizeObject jacket = Fighter(0).customize[0];
		Assert.Equal(2, jacket.idObjectSelected);
		Assert.True(jacket.customObjects[2].activeSelf);
		Press("FighterMenuManager.NextCustomizeObject 0", "FighterMenuManager.NextCustomizeObject 0");
		Assert.Equal(1, jacket.idObjectSelected);
		Assert.Contains("ButtonJacket | image buttonGood fill 1 | button on\nText | text \"BUY\" #000000\nJacketPrice | text \"150\"", Program.Screen());

		// Jacket 1 costs 150, so 1000 becomes 850. "0Jacket" holds fighter 0's chosen jacket and
		// "0Jacket1" marks jacket 1 as owned.
		Press("FighterMenuManager.BuyOrSelectCustomizeObject 0");
		Assert.Equal(850, Menu.money);
		Assert.Equal(1, PlayerPrefs.GetInt("0Jacket"));
		Assert.Equal(1, PlayerPrefs.GetInt("0Jacket1"));
		Assert.Contains("Text | text \"SELECTED\"", Program.Screen());

		Press("FighterMenuManager.PrevCustomizeObject 0");
		Assert.Contains("ButtonJacket | image buttonGood fill 1 | button on\nText | text \"SELECT\"", Program.Screen());
		// Jacket 0 is already owned, so choosing it changes only the selection and the saved
		// choice, and charges nothing.
		Press("FighterMenuManager.BuyOrSelectCustomizeObject 0");
		Assert.Equal(0, jacket.idObject);
		Assert.Equal(0, PlayerPrefs.GetInt("0Jacket"));
		Assert.Equal(850, Menu.money);
	}

	[Fact]
	public void BeltsGoInOrderAndRaiseTheMaximums()
	{
		Start();
		// After two Next presses belt selection is still 0. A third press shows the next belt with
		// its text tinted yellow.
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.NextCustomizeObject 1", "FighterMenuManager.NextCustomizeObject 1");
		FighterManager.CustomizeObject belt = Fighter(0).customize[1];
		Assert.Equal(0, belt.idObjectSelected);
		Press("FighterMenuManager.NextCustomizeObject 1");
		Assert.Equal(new Color(1, 1, 0), Menu.colorfulBeltText.color);
		// The belt costs 100 (1000 becomes 900) and raises fighter 0's maximums to health 2 and
		// damage 4. Cindy's first belt instead gives health 4 and damage 2.
		Press("FighterMenuManager.BuyOrSelectCustomizeObject 1");
		Assert.Equal(900, Menu.money);
		Assert.Equal(1, PlayerPrefs.GetInt("0Belt1"));
		Assert.Equal(new[] { 2, 4 }, new[] { Fighter(0).healthLvlMax, Fighter(0).damageLvlMax });

		Press("Fighter_1_Cindy.SelectFighter", "FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.NextCustomizeObject 1", "FighterMenuManager.BuyOrSelectCustomizeObject 1");
		Assert.Equal(new[] { 4, 2 }, new[] { Fighter(1).healthLvlMax, Fighter(1).damageLvlMax });
		Assert.Equal(1, PlayerPrefs.GetInt("1Belt"));
	}

	[Fact]
	public void SavedBeltsLoadTheHighestAndStopAtTheLast()
	{
		// A saved belt of 3 with belts 0, 2 and 3 owned loads as Green with maximums of 4 and 5.
		// Cindy's saved belt 7 cannot be moved past by Next, and gives 8 and 8.
		Start(("0Belt", 3), ("0Belt0", 1), ("0Belt2", 1), ("0Belt3", 1), ("1Belt", 7), ("1Belt7", 1));
		Assert.Equal(FighterManager.Belt.Green, Fighter(0).masterBelt);
		Assert.Equal(new[] { 4, 5 }, new[] { Fighter(0).healthLvlMax, Fighter(0).damageLvlMax });
		Press("Fighter_1_Cindy.SelectFighter", "FighterMenuManager.NextCustomizeObject 1");
		Assert.Equal(7, Fighter(1).customize[1].idObjectSelected);
		Assert.Equal(new[] { 8, 8 }, new[] { Fighter(1).healthLvlMax, Fighter(1).damageLvlMax });
	}

	[Fact]
	public void DifficultyWrapsAndDrawsAnEnemyFromTheTables()
	{
		Start();
		// Going down from level 0 wraps to 9, and the screen shows it counted from one, as 10. The
		// enemy's life and damage are drawn at random within ranges for that level.
		Press("FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.ChangeEnemyLevel -1");
		Assert.Equal(9, Menu.enemyLevel);
		Assert.Contains("EnemyLevel | text \"difficulty\\n10\"", Program.Screen());
		CharacterInfo enemy = Program.config.p2CharStorage;
		int id = Array.IndexOf(Program.config.characters, enemy);
		Assert.InRange(enemy.lifePoints, 259, 350);
		Assert.InRange(enemy.moves[0].attackMoves[0].hits[1].damageOnHit, 34 * 0.85f, 34 * 1.15f);
		FighterManager.CustomizeObject[] customize = Menu.personsEnemy[id].GetComponent<FighterManager>().customize;
		Assert.Equal(7, customize[1].idObject);
		Assert.Equal(7, PlayerPrefs.GetInt("enemy" + id + "Belt"));
		// A jacket choice is saved only when the enemy actually has a jacket object.
		if (customize[0].isExist) Assert.Equal(customize[0].idObject, PlayerPrefs.GetInt("enemy" + id + "Jacket"));
		Assert.Equal(enemy.characterName, PlayerPrefs.GetString("EnemyName"));

		// Going up from level 9 wraps to 0, and the redrawn enemy gets belt 0.
		Press("FighterMenuManager.ChangeEnemyLevel 1");
		Assert.Equal(0, Menu.enemyLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("enemy" + Array.IndexOf(Program.config.characters, Program.config.p2CharStorage) + "Belt"));
	}

	[Fact]
	public void ArenasWrapAndAreBoughtOrFoughtIn()
	{
		Start();
		// Going down from location 0 wraps to 2, the last one, so only the previous button is
		// shown. Location 2 costs 1200 and cannot be bought with 0 coins.
		Press("FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.ChangeLocation -1");
		Assert.Equal(2, Menu.idLocationSelected);
		Assert.Contains("ButtonPreviousLocation", Program.Screen());
		Assert.DoesNotContain("ButtonNextLocation", Program.Screen());
		Assert.Contains("LocationPrice | text \"1200\"", Program.Screen());
		Assert.Equal(Menu.fogColor[2], RenderSettings.fogColor);
		Press("FighterMenuManager.BuyOrSelectLocation");
		Assert.False(Menu.locationBought[2]);

		// Location 1 costs 600 (1000 becomes 400). The first press only buys it, and a second
		// press on the now-owned location loads level 1.
		Press("FighterMenuManager.ChangeLocation 1", "FighterMenuManager.ChangeLocation 1", "FighterMenuManager.CheatAction 1", "FighterMenuManager.BuyOrSelectLocation");
		Assert.Equal(400, Menu.money);
		Assert.Equal(1, PlayerPrefs.GetInt("locationBought1"));
		Assert.Equal(1, PlayerPrefs.GetInt("idLocation"));
		Assert.Equal(0, Application.loadedLevel);
		Press("FighterMenuManager.BuyOrSelectLocation");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void StartingTheFightSetsStageZeroAndLoadsTheFight()
	{
		Start(("locationBought1", 1));
		// With location 1 already owned, one press saves enemy level 1 and starts the fight.
		Press("FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.ChangeEnemyLevel 1", "FighterMenuManager.ChangeLocation 1", "FighterMenuManager.BuyOrSelectLocation");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("enemyLvl"));
		StageOptions[] stages = Program.config.stages;
		// Stage 0 is given stage 2's boundaries and becomes the selected stage, so the fight shows
		// Arena_Temple from -15 to 15.
		Assert.Equal(new[] { stages[2].leftBoundary, stages[2].rightBoundary }, new[] { stages[0].leftBoundary, stages[0].rightBoundary });
		Assert.Same(stages[0], Program.config.selectedStage);
		Assert.Contains("stage Arena_Temple from -15 to 15", Program.Screen());
		Assert.NotNull(Under("Player1"));
		Assert.Contains(Host.Hierarchy(), go => go.name == "Arena_Temple(Clone)");
	}

	[Fact]
	public void SavingPutsThePlayerStatsIntoTheFightConfig()
	{
		Start();
		// After one damage upgrade, every hit of each of the four attack moves carries its fixed
		// damage with scaling off, and life points are 115.
		Press("FighterMenuManager.CheatAction 1", "FighterMenuManager.UpgradeStat 1");
		CharacterInfo player = Program.config.characters[0];
		float[] perStrength = { 10, 5, 15, 16 };
		for (int i = 0; i < perStrength.Length; i++)
		{
			foreach (Hit hit in player.moves[0].attackMoves[i].hits)
			{
				Assert.Equal(perStrength[i], hit.damageOnHit);
				Assert.False(hit.damageScaling);
			}
		}
		Assert.Equal(115, player.lifePoints);
	}

	[Fact]
	public void FightersInTheFightLoadThePlayerAndEnemyProgress()
	{
		// The seeded jacket 2, belt 1 and health level 2 must reappear on the player in the fight
		// scene. Belt 1 gives the 2 and 4 maximums.
		Start(("0Jacket", 2), ("0Jacket2", 1), ("0Belt1", 1), ("healthLvl0", 2));
		Press("FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.ChangeEnemyLevel 5", "FighterMenuManager.BuyOrSelectLocation");
		FighterManager player = Under("Player1"), enemy = Under("Player2");
		Assert.True(player.isPlayer);
		Assert.Equal(new[] { 2, 2, 2, 4 }, new[] { player.healthLvl, player.customize[0].idObject, player.healthLvlMax, player.damageLvlMax });
		Assert.True(player.customize[0].customObjects[2].activeSelf);
		Assert.False(enemy.isPlayer);
		// At enemy level 5 the enemy wears belt 3.
		Assert.Equal(3, enemy.customize[1].idObject);
		Assert.Equal("Kenji", player.nameModel);
	}

	[Fact]
	public void EndOfFightShowsAnAdAndPaysTheReward()
	{
		// A victory pays 50, so 5 becomes 55. Playing again and losing pays 13, and the menu then
		// shows 68.
		Start(("money", 5));
		Press("FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.ChangeEnemyLevel 1", "FighterMenuManager.BuyOrSelectLocation");
		int ads = Ads;
		PlayUntilOver(1);
		Assert.Equal(ads + 1, Ads);
		Assert.Contains("FightInfo | text \"Victory\" #000000\nReward | text \"Reward: 50\"", Program.Screen());
		Assert.Equal(55, PlayerPrefs.GetInt("money"));

		LANRIDORFlurry.events.Clear();
		Press("AdsFight.LoadLevel 1");
		Assert.Equal(1, Application.loadedLevel);
		PlayUntilOver(2);
		Assert.Contains("FightInfo | text \"Defeat\" #000000\nReward | text \"Reward: 13\"", Program.Screen());
		Press("AdsFight.LoadLevel 0");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(68, Menu.money);
		// Events are logged in order: play again, the defeat, then the return to the menu.
		Assert.Equal(new[] { "End Fight Play Again", "End Fight Defeat", "End Fight Back To Menu" }, LANRIDORFlurry.events);
	}

	[Fact]
	public void PauseButtonShowsAnAdOnEveryThirdPress()
	{
		Start();
		Press("FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.BuyOrSelectLocation");
		int ads = Ads;
		// Two pause presses show no ad. After six presses in all there are two ads, one for every
		// third press.
		Press("AdForPause.Check", "AdForPause.Check");
		Assert.Equal(ads, Ads);
		Press("AdForPause.Check", "AdForPause.Check", "AdForPause.Check", "AdForPause.Check");
		Assert.Equal(ads + 2, Ads);
	}

	[Fact]
	public void TestPanelAddsCoinsAndResetsProgress()
	{
		Start(("money", 10), ("personsBought2", 1));
		Press("FighterMenuManager.CheatAction 1");
		Assert.Equal(1010, Menu.money);
		// CheatAction 0 sets money to 0 and clears ownership, yet an unowned fighter can still be
		// chosen in the list.
		Press("FighterMenuManager.CheatAction 0");
		Assert.Equal(0, Menu.money);
		Assert.False(Menu.personsBought[2]);
		Press("Fighter_2_Bruno.SelectFighter");
		Assert.Equal(2, Menu.idModelSelected);
	}

	[Fact]
	public void MenuSoundPlaysTheClip()
	{
		Start();
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured to read the "[sound]" line. It is restored before the assert
		// so a failure still prints to the real console.
		Console.SetOut(output);
		Press("FighterMenuManager.PlayerSound 1");
		Console.SetOut(console);
		Assert.Contains("[sound] " + Menu.sounds[1].name, output.ToString());
	}

	[Fact]
	public void ProgressIsKeptAcrossARestart()
	{
		Start();
		Press("FighterMenuManager.CheatAction 1", "Fighter_1_Cindy.SelectFighter", "FighterMenuManager.BuyOrSelectModel", "FighterMenuManager.UpgradeStat 0");
		// After the restart, 1000 − 800 − 100 leaves 100 coins, and the choice of Cindy, her
		// ownership and her health level 2 all come back from the prefs file.
		Program.Quit();
		Program.Start(prefs);
		Assert.Equal(new[] { 100, 1 }, new[] { Menu.money, Menu.idModel });
		Assert.True(Menu.personsBought[1]);
		Assert.Equal(2, Fighter(1).healthLvl);
	}
}
