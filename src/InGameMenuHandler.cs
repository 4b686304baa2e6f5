/*
 * Runs the in-game overlay and, when IsMenu is set, only recolors the menu background to match the
 * selected world. In a game scene, Start hides the ad banner, adjusts the arrow buttons for ship 2
 * and shows the world record, and Update maps Escape onto whichever dialog is open. The continue
 * flow passes through several steps: OpenContinueDlg, then ContinueGameButton requests reward
 * video 1, then AdManager_OnRewardVideoCompleted opens the claim dialog, then
 * ClaimContinueGameReward revives the ship through ContinueAfterWatchingAdd. Skipping instead
 * marks the game crashed and opens the results dialog. All game state and time scale changes go
 * through the shared GameManager instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InGameMenuHandler : MonoBehaviour {

	public GameObject goPauseDialog;
    /// <summary>
    /// Set in Awake to the latest instance, so other code and SkipContinueButton can reach this
    /// handler without holding a reference.
    /// </summary>
    public static InGameMenuHandler Instance;
    public  CommonDialog continueDlg;
    public  CommonDialog continueGameRewardDlg;
    public  CommonDialog resultDlg;
    public Transform scoresPanelTr;
	public Text txtMoneyCollected;
	public Text txtDistance;
	/// <summary>
	/// When true, Start skips the banner, arrow and record setup, and Update tracks world changes
	/// instead of handling Escape.
	/// </summary>
	public bool IsMenu;

	/// <summary>
	/// Indexed by world number minus one, so world 1 uses element 0; it needs an entry for every
	/// world number.
	/// </summary>
	public Color[] _backgroundColors;
	private int currentWorld;

	void Awake()
	{
		Instance = this;
	}

    void OnEnable()
    {
        // Paired with the removal in OnDisable so a disabled or destroyed handler stops receiving
        // reward callbacks.
        IxdanoSDK.AdManager.OnRewardVideoCompleted += AdManager_OnRewardVideoCompleted;
    }

    void OnDisable()
    {
        IxdanoSDK.AdManager.OnRewardVideoCompleted -= AdManager_OnRewardVideoCompleted;
    }

    void Start() {

        if(!IsMenu)
        {
            IxdanoSDK.AdManager.Instance.HideBanner();
        }

        Color MenuColor = _backgroundColors[GameManager._instance._world - 1];
        Camera.main.transform.GetChild(0).GetComponent<SpriteRenderer>().color = MenuColor;
		currentWorld = GameManager._instance._world;

        if (!IsMenu)
        {
            if (GameManager._instance._shipIndex == 2)
            {
                Vector2 pos = transform.FindChild("UpArrowImage").GetComponent<RectTransform>().anchoredPosition;
                pos.x = 686f;
                transform.FindChild("UpArrowImage").GetComponent<RectTransform>().anchoredPosition = pos;
                transform.FindChild("DownArrowImage").gameObject.SetActive(false);
            }

            float record = GameManager._instance.GetCurrentWorldsRecord();
            // Every 500 of record counts as one level, starting from 1; for example, a record of
            // 1250 gives 2 + 1 = level 3.
            int level = (int)(record / 500) + 1;
            string recordText = "Record: " + record.ToString() + " in Level: " + level.ToString();
            // Shown for 2 seconds; with buffering allowed it waits until any text already showing
            // has finished.
            transform.FindChild("GameStartText").GetComponent<InfoTextController>().Show(recordText, 2, true);
        }
    }
		


    void Update()
	{
		if(IsMenu)
		{
			// Polled each frame because the world can change while the menu is open; the
			// background is recolored only when it does.
			if(currentWorld != GameManager._instance._world)
			{
                Color MenuColor = _backgroundColors[GameManager._instance._world - 1];
                Camera.main.transform.GetChild(0).GetComponent<SpriteRenderer>().color = MenuColor;

                currentWorld = GameManager._instance._world;
			}
		}
		else
		{
			// Escape acts on the topmost open dialog in this order: reward claim, continue offer,
			// results; otherwise it toggles pause.
			if(Input.GetKeyUp(KeyCode.Escape))
			{
                // close popup if it's active
                if (continueGameRewardDlg.gameObject.activeSelf)
                {
                    ClaimContinueGameReward();
                }
                else if (continueDlg.gameObject.activeSelf)
                {
                    SkipContinueButton();
                }
                else if (resultDlg.gameObject.activeSelf)
                {
                    GoToMenu();
                }
                else
                {
                    PauseGame();
                }
			}
		}
	}

	public void GoToMenu()
	{
        Debug.Log("GoToMenu");
        AudioManager.Instance.PlayButtonClick();

		// Pausing set the time scale to 0, so it is restored before leaving; in any state other
		// than crashed or paused only the click sound plays.
		if(GameManager._instance._gameState == GameManager.GameState.paused)
		{
			Time.timeScale = 1;
		}
		if(GameManager._instance._gameState == GameManager.GameState.crashed || GameManager._instance._gameState == GameManager.GameState.paused)
		{
            SceneManager.LoadScene(0);
		}
	}

	public void RestartLevel()
	{
        if (resultDlg.gameObject.activeSelf)
        {
            resultDlg.Button_Close();
        }

        // Restart happens only after a crash; the state is set to running before scene 1 loads so
        // the new run starts active.
        if (GameManager._instance._gameState == GameManager.GameState.crashed)
		{
			GameManager._instance._gameState = GameManager.GameState.running;
			SceneManager.LoadScene(1);
		}
	}

	public void PauseGame()
	{
        AudioManager.Instance.PlayButtonClick();

		// Toggles between running and paused; other states such as crashed are left unchanged.
		if(GameManager._instance._gameState == GameManager.GameState.paused)
		{
			goPauseDialog.SetActive(false);
			GameManager._instance._gameState = GameManager.GameState.running;
			Time.timeScale = 1;
		}
		else if(GameManager._instance._gameState == GameManager.GameState.running)
		{
			Time.timeScale = 0;
			goPauseDialog.SetActive(true);
			GameManager._instance._gameState = GameManager.GameState.paused;
		}
	}

	public void NoAdd()
	{
		transform.FindChild("FirstHitPanel").gameObject.SetActive(false);
		// Declining the continue puts the ship into its falling crash state and lets time run at
		// normal speed again.
		GameManager._instance._gameState = GameManager.GameState.crashedGoingDown;
		Time.timeScale = 1;
	}

	public void ContinueAfterWatchingAdd()
	{
		GameManager._instance._gameState = GameManager.GameState.running;
		// The leading slash looks up a root object named Ship.
		Transform ship = transform.Find("/Ship");

		ShipBase shipBase = ship.GetComponent<ShipBase>();
		shipBase.SetPitch(1);
		// The ship is reset to its crash point and made immortal for the configured time, while
		// FlickShip runs as a coroutine owned by this handler.
		shipBase.ResetToCrashedPosition ();
		shipBase._immortal = true;
		shipBase._flickTime = GameManager._instance._shipImmortalTime;
		StartCoroutine(shipBase.FlickShip());
		
		AudioSource aud = ship.GetComponent<AudioSource>();
		
		if(aud)
			aud.Play();
			
		// The fire effect was instantiated, so its name carries Unity's "(Clone)" suffix.
		GameObject fire = ship.transform.FindChild("FirePrefab(Clone)").gameObject;
		
		Destroy(fire);

		Time.timeScale = 1;
	}

    public void OpenContinueDlg()
    {
        if (continueDlg != null)
        {
            continueDlg.gameObject.SetActive(true);
        }
    }

    public void ContinueGameButton()
    {
		if (continueDlg != null)
		{
			AudioManager.Instance.PlayButtonClick();
			continueDlg.Button_Close();

            // The continue happens only after AdManager_OnRewardVideoCompleted reports id 1 and
            // the player claims the reward.
            IxdanoSDK.AdManager.Instance.showRewardVideo(1);
		}
	}

	public void SkipContinueButton()
	{
		if (continueDlg != null)
		{
			AudioManager.Instance.PlayButtonClick();
			continueDlg.Button_Close();

			// The state is set to crashed first, so GoToMenu and RestartLevel accept it from the
			// results dialog.
			GameManager._instance._gameState = GameManager.GameState.crashed;
			GameManager._instance.ShipCrashed(Instance.txtDistance);

			OpenResultDlg();
		}
	}

	public void OpenResultDlg()
	{
		resultDlg.gameObject.SetActive(true);

		IxdanoSDK.AdManager.Instance.ShowBanner();
	}

    void AdManager_OnRewardVideoCompleted(int id)
    {
        Debug.Log("AdManager_OnRewardVideoCompleted id: " + id);

        // Only id 1, the video requested in ContinueGameButton, opens the claim dialog.
        if(id == 1)
        {
            if (continueGameRewardDlg != null)
            {
                continueGameRewardDlg.gameObject.SetActive(true);
            }
        }
    }

    public void ClaimContinueGameReward()
    {
        if (continueGameRewardDlg != null)
        {
            continueGameRewardDlg.Button_Close();
            ContinueAfterWatchingAdd();
        }
    }
}
