/*
 * Calls GBNHZshow.Instance.ShowNow on every third Check call, then resets the counter.
 */
using UnityEngine;

public class AdForPause : MonoBehaviour
{
	private int pauseCounter = 0;

	public void Check()
	{
		this.pauseCounter++;
		if (this.pauseCounter > 2)
		{
				GBNHZshow.Instance.ShowNow ();
            
				this.pauseCounter = 0;
		}

	}

	void Start()
	{
	}

	void Update()
	{
	}
}
