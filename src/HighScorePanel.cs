/*
 * Shows the current leaderboard and the player's own entry from data cached by the game manager,
 * redrawing whenever that data or the sign-in state changes while the panel is enabled. Enabling
 * subscribes to both events and draws at once; disabling unsubscribes. An update icon shows while
 * fresh scores are awaited and hides once they arrive or when the user is signed out.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HighScorePanel : MonoBehaviour
{
	public Color colorUser;
	public Color colDefault;

	public Text txtUserName;
	public Text txtUserScore;
	public Text txtUserRank;

	public ScorePanelItem[] items;

	public GameObject goUpdateIcon;

	public GameObject goLoggedOut;
	public GameObject goLoggedIn;

	public HighScorePanel()
	{
	}

	void OnEnable ()
	{
		GameManager.OnScoresUpdated += GameManager_OnScoresUpdated;
		GameManager.OnGameServiceChanged += GameManager_OnGameServiceChanged;
		
		// Draws from whatever is cached now. This also hides the icon, which the next line turns
		// back on while new scores are pending.
		GameManager_OnScoresUpdated ();
		
		goUpdateIcon.SetActive( true );
		
		CheckAuthenticate( false );
	}

	void CheckAuthenticate(bool isEvent)
	{
		if (GameManager._instance.IsAuthenticated ())
		{
			goLoggedIn.SetActive( true );
			goLoggedOut.SetActive( false );
			
			// Only a sign-in change requests the current leaderboard. On enable, the icon stays up
			// waiting for the next scores event.
			if (isEvent)
			{
				GameManager._instance.SetCurrentLeaderboard();
				goUpdateIcon.SetActive( true );
			}
		}
		else
		{
			goLoggedIn.SetActive( false );
			goLoggedOut.SetActive( true );
			goUpdateIcon.SetActive( false );
		}	
	}

	void GameManager_OnGameServiceChanged ()
	{
		CheckAuthenticate( true );
	}

	void OnDisable()
	{
		GameManager.OnScoresUpdated -= GameManager_OnScoresUpdated;
		GameManager.OnGameServiceChanged -= GameManager_OnGameServiceChanged;
	}

	void GameManager_OnScoresUpdated ()
	{
		UpdateUserTexts();
		UpdateScores();
		goUpdateIcon.SetActive (false);
	}

	void UpdateScores()
	{
		if (GameManager._instance.m_CurrentTopList != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (i < GameManager._instance.m_CurrentTopList.Count)
				{
					items[i].gameObject.SetActive( true );
					
					int rank = GameManager._instance.m_CurrentTopList[i].Rank;
					
					// Ranks of zero or below show a dash, so 0 gives "-" and 3 gives "3.".
					if (rank <= 0)
					{
						items[i].txtRank.text = "-";
					}
					else
					{
						items[i].txtRank.text = rank + ".";
					}
					
					items[i].txtUser.text = GameManager._instance.m_CurrentTopList[i].User.Name;
					items[i].txtValue.text = GameManager._instance.m_CurrentTopList[i].Value + "";
				}
				else
				{
					// Slots beyond the list length are hidden, so a list of 4 with 10 slots shows
					// only the first 4.
					items[i].gameObject.SetActive( false );
				}
			}
		}
		else
		{
			for (int i = 0; i < items.Length; i++)
			{
				items[i].gameObject.SetActive( false );
			}
		}
	}

	void UpdateUserTexts()
	{
		if (GameManager._instance.m_UserScore != null)
		{
			txtUserName.text = GameManager._instance.m_UserScore.User.Name;
			txtUserScore.text = GameManager._instance.m_UserScore.Value + "";
							
			int rank = GameManager._instance.m_UserScore.Rank;
			
			if (rank <= 0)
			{
				txtUserRank.text = "-";
			}
			else
			{
				txtUserRank.text = rank + ".";
			}
		}
		else
		{
			txtUserName.text = string.Empty;
			txtUserScore.text = string.Empty;
			txtUserRank.text = string.Empty;
		}
	}

	public void SigIn()
	{
		AudioManager.Instance.PlayButtonClick();
		GameManager._instance.AuthenticateUser();
	}
}
