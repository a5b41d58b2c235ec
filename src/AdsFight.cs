/*
 * When enabled, shows victory or defeat and adds a reward scaled by the stored enemyLvl to the
 * stored money, logging events through LANRIDORFlurry when one exists. LoadLevel logs the chosen
 * exit, ends the game and loads scene id.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsFight : MonoBehaviour {

	public Text fightInfo;

	private int reward;
	public Text rewardText;

	void OnEnable()
	{
		
		LANRIDORFlurry gFlurry = FindObjectOfType<LANRIDORFlurry> ();
		
		
		GBNHZshow.Instance.ShowNow ();
		
		if (UFE.GetPlayer1 ().currentLifePoints > 0) {
			
			if (gFlurry != null) {
				gFlurry.pSetEventStr ("End Fight Victory");
			}

			fightInfo.text = "Victory";
			// With enemyLvl 3, a victory gives 40 + 30 = 70, while a defeat gives CeilToInt(10 +
			// 7.5) = 18.
			reward = 40 + PlayerPrefs.GetInt("enemyLvl") * 10;
		} else {

			if (gFlurry != null) {
				gFlurry.pSetEventStr ("End Fight Defeat");
			}
			fightInfo.text = "Defeat";
			reward = Mathf.CeilToInt(10 + PlayerPrefs.GetInt("enemyLvl") * 2.5f);
		}
		rewardText.text = "Reward: " + reward;
		PlayerPrefs.SetInt ("money", PlayerPrefs.GetInt("money") + reward);
	}

	public void LoadLevel(int id){

		LANRIDORFlurry gFlurry = FindObjectOfType<LANRIDORFlurry> ();
		
		
		if (gFlurry != null) {
				
			if (id == 0) {gFlurry.pSetEventStr ("End Fight Back To Menu");}
			if (id == 1) {gFlurry.pSetEventStr ("End Fight Play Again");}
		}
		UFE.EndGame ();
		Application.LoadLevel (id);
	
	}

}
