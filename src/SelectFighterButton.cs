/*
 * A menu list button that asks the FighterMenuManager instance to show fighter idFighter.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectFighterButton : MonoBehaviour
{
	public int idFighter;
	public Image iconFighter;

	public void SelectFighter()
	{
		FighterMenuManager.Instance.ChangeFighter(idFighter);
	}
}
