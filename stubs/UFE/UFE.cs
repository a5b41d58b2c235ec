// Stand-in for the fighting engine (the UFE types): not the engine. The config types that src/
// reads and writes, and a bare fight that Game/ plays: two players whose hits take life, and the
// end-of-fight panel shown when one falls.
using UnityEngine;

public class GlobalInfo : Object
{
	public CharacterInfo[] characters;
	public StageOptions[] stages;
	public StageOptions selectedStage;
	public CharacterInfo p1CharStorage;
	public CharacterInfo p2CharStorage;
}

public class CharacterInfo : Object
{
	public string characterName;
	public Texture2D profilePictureSmall;
	public GameObject characterPrefab;
	public int lifePoints;
	public MoveSet[] moves;
}

public class MoveSet
{
	public AttackMove[] attackMoves;
}

public class AttackMove
{
	public Hit[] hits;
}

public class Hit
{
	public HitStrengh hitStrength;
	public float damageOnHit;
	public bool damageScaling = true;
}

public enum HitStrengh
{
	LIGHT,
	MEDIUM,
	HARD,
	EXTRA
}

public class StageOptions
{
	public float leftBoundary;
	public float rightBoundary;
	public GameObject prefab;
}

public class FightPlayer
{
	public CharacterInfo character;
	public float currentLifePoints;
}

public static class UFE
{
	internal static FightPlayer player1, player2;
	internal static bool fightOver;

	public static FightPlayer GetPlayer1() { return player1; }

	public static FightPlayer GetPlayer2() { return player2; }

	public static void EndGame()
	{
		fightOver = true;
	}
}

// Placed in the fight scene with the config: starts the fight on the selected stage.
public class FightEngine : MonoBehaviour
{
	public GlobalInfo config;
	public GameObject endPanel;

	void Start()
	{
		UFE.fightOver = false;
		UFE.player1 = Spawn("Player1", config.p1CharStorage);
		UFE.player2 = Spawn("Player2", config.p2CharStorage);
		Instantiate(config.selectedStage.prefab);
	}

	FightPlayer Spawn(string side, CharacterInfo character)
	{
		var holder = new GameObject(side);
		Instantiate(character.characterPrefab).transform.SetParent(holder.transform);
		return new FightPlayer { character = character, currentLifePoints = character.lifePoints };
	}

	// The hitter's first attack move lands all its hits on the other player.
	public void Hit(int player)
	{
		if (UFE.fightOver) return;
		FightPlayer target = player == 1 ? UFE.player2 : UFE.player1;
		FightPlayer hitter = player == 1 ? UFE.player1 : UFE.player2;
		foreach (Hit hit in hitter.character.moves[0].attackMoves[0].hits)
		{
			target.currentLifePoints -= hit.damageOnHit;
		}
		if (target.currentLifePoints <= 0)
		{
			UFE.fightOver = true;
			endPanel.SetActive(true);
		}
	}
}
