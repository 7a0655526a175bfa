/*
 * Drives the match HUD: Update recomputes each team's total from every Player's pointsScored and
 * redraws the score text and bars, while FixedUpdate counts down a minutes:seconds clock and loads
 * the intro scene when it runs out. getGameShouldEnd reads the same totals and clock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HUDController : MonoBehaviour
{
	public Image Button2Charge;
	int timerCounter;
	int seconds;
	int minutes = 10;
	int updatesPerSecond = 50;
	public Text timer;
	public Text bluePointsText;
	public Text redPointsText;
	public Image blueBar;
	public Image redBar;
	int redPoints, bluePoints;

	void Start()
	{
		blueBar.transform.localScale = new Vector3(0f, .5f, 1);
		redBar.transform.localScale = new Vector3(0f, .5f, 0);
		redPointsText.text = "0";
		bluePointsText.text = "0";


	}

	public void setButton2Progress(float progress)
	{
		Button2Charge.rectTransform.transform.localScale = new Vector3(1f, progress, 1f);
	}

	public void updateScore(bool forRedTeam)
	{
		if (forRedTeam)
		{
			redPointsText.text = string.Empty + redPoints;
			// Bar width is the fraction of maxScore, so 2 points of 3 gives 0.667.
			redBar.transform.localScale = new Vector3((float)redPoints / maxScore, 1, 1);
		}
		else
		{
			bluePointsText.text = string.Empty + bluePoints;
			blueBar.transform.localScale = new Vector3((float)bluePoints / maxScore, 1, 1);
		}
	}

	public void FixedUpdate()
	{

		// One second passes every updatesPerSecond fixed steps; since timerCounter starts at 0,
		// the very first step already shows 9:59.
		timerCounter--;
		if (timerCounter <= 0)
		{
			timerCounter = updatesPerSecond;
			seconds--;
			if (seconds < 0)
			{
				seconds = 59;
				minutes--;
				// minutes stays negative after this, which getGameShouldEnd treats as time being
				// up.
				if (minutes < 0)
				{
					Destroy(GameObject.Find("LobbyManager"));
					SceneManager.LoadScene("CydavikGamesIntroScene");
				}
			}
			if (seconds < 10)
			{
				timer.text = minutes + ":0" + seconds;
			}
			else
			{
				timer.text = minutes + ":" + seconds;
			}
		}
	}
	public int maxScore = 3;
	public void Update()
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		// Totals are rebuilt from zero each frame rather than accumulated.
		redPoints = 0;
		bluePoints = 0;
		for (int i = 0; i < players.Length; i++)
		{
			FlagPositionSync state = players[i].GetComponent<FlagPositionSync>();
			if (state.onRedTeam)
			{
				redPoints += state.pointsScored;
			}
			else
			{
				bluePoints += state.pointsScored;
			}
		}

		updateScore(true);
		updateScore(false);

	}

	public bool getGameShouldEnd()
	{
		return redPoints >= maxScore || bluePoints >= maxScore || minutes < 0;
	}
}
