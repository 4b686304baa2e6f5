/*
 * Drives the main menu: ship and world selection, stat upgrades, unlock purchases, dialogs and
 * Google Play sign-in. All data lives in the shared GameManager instance; this class writes
 * choices there and redraws the matching texts, sprites and lock images. Buying is a two-step
 * flow. ShowBuyPanel or TryToSelectShip and TryToSelectWorld open a dialog and record what it is
 * for in _openWindowIndex or _openUnlockWindowIndex. TryToBuySelectedItem or BuyUnlockItem then
 * reads that index and resets it to 0. Debug mode skips upgrade costs and dialogs, and Start shows
 * the down buttons in that mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuUIActions : MonoBehaviour {

	public WorldRecordPanel worldRecordButton;

	public UpgradePanel upgradePanel;

	public CommonDialog _shopPanel;
    public CommonDialog dlgNoInApp;
    public CommonDialog dlgSettings;
    public CommonDialog dlgCredits;
    public CommonDialog dlgQuitGame;
    public CommonDialog dlgNotSignedIn;

	//ship params
	public Text txtShipSizeValue;
	public Text txtShipSpeedValue;
	public Text txtShipViewValue;

	//buy panels
	public Text txtShipSizePrice;
	public Text txtShipSpeedPrice;
	public Text txtShipViewPrice;

    //ship level (3)
    public Text[] txtShipLevel;

	public Image[] imgSelectShip;

	public Color colSelected;
	public Color colNotSelected;
	public Image imgSelectedShip;

	public Sprite[] spriteShips;
	public Sprite[] spriteWorlds;

	public GameObject[] goSelectBackground;
	public Color _selectColor;
	public Transform _shipItemsParent;
	public Transform _worldItemsParent;

	public Transform _shipSizePanel;
	public Transform _shipSpeedPanel;
	public Transform _shipViewPanel;

	public Text _shipSizeText;
	public Text _shipSpeedText;

	public Text _worldRecordText;
	public Text _shipRecordText;

	public Transform[] _downButtons;

	public RectTransform _worldSelectArrows;

	public Transform _unlockPanel;
	public Transform _unlockWindowImagePanel;

	/// <summary>
	/// Which upgrade dialog is open: 1 view, 2 speed, 3 size, 0 none.
	/// </summary>
	private int _openWindowIndex;
	/// <summary>
	/// Holds a ship index, or a world number plus 100, for the open unlock dialog; BuyUnlockItem
	/// acts on 2, 3 or values above 100.
	/// </summary>
	private int _openUnlockWindowIndex = 0;

	void Start()
	{
		BackgroundMusics.Instance.SwitchMusic(BackgroundMusics.Type.Menu);
		IxdanoSDK.AdManager.Instance.ShowBanner();
		IxdanoSDK.AdManager.Instance.ShowInterstitial();

		// Applying the saved ship and world fills in records, upgrade panels and highlights.
		SelectShip (GameManager._instance._shipIndex);
		SelectWorld (GameManager._instance._world);

		UpdateShipLevels();

		if(GameManager._instance._debug)
		{
			// Only the first three down buttons are shown, so _downButtons needs at least three
			// entries.
			for(int i=0; i<3; i++)
			{
				_downButtons[i].gameObject.SetActive(true);
			}
		}
		UpdateShipLocks();
		UpdateWorldLocks();
    }

	void Update()
	{
		// Escape closes the first open dialog in this order, and opens the quit dialog when none
		// is open.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
            AudioManager.Instance.PlayButtonClick();

            // close popup if it's active
            if (dlgSettings.gameObject.activeSelf)
            {
                dlgSettings.Button_Close();
            }
            else if (dlgNotSignedIn.gameObject.activeSelf)
            {
                dlgNotSignedIn.Button_Close();
            }
            else if (dlgNoInApp.gameObject.activeSelf)
            {
                dlgNoInApp.Button_Close();
            }
            else if (_shopPanel.gameObject.activeSelf)
            {
                _shopPanel.Button_Close();
            }
            else if (dlgCredits.gameObject.activeSelf)
            {
                dlgCredits.Button_Close();
            }
            else if (upgradePanel.gameObject.activeSelf)
            {
                upgradePanel.GetComponent<CommonDialog>().Button_Close();
            }
            else if (dlgQuitGame.gameObject.activeSelf)
            {
                dlgQuitGame.Button_Close();
            }
            else
            {
                dlgQuitGame.gameObject.SetActive(true);
            }
		}
	}

	private void UpdateShipSizePanel()
	{
		int val = GameManager._instance.GetCurrentShipSize();
		txtShipSizeValue.text = val.ToString() + "/10";
		// At the maximum of 10 the buy button reads Max; below it, the price shown is the next
		// level times 100, so level 4 shows 500, matching the cost charged in ChangeShipSize.
		if(val == 10)
		{
			_shipSizePanel.FindChild("UpButton").GetChild(0).GetComponent<Text>().text = "Max";
		}
		else
		{
			val++;
			txtShipSizePrice.text = (val*100).ToString();
		}
        // Each stat panel refresh also rewrites every ship level text.
        UpdateShipLevels();
    }

	private void UpdateShipSpeedPanel()
	{
		int val = GameManager._instance.GetCurrentShipSpeed();
		txtShipSpeedValue.text = val.ToString() + "/10";
		if(val == 10)
		{
			_shipSpeedPanel.FindChild("UpButton").GetChild(0).GetComponent<Text>().text = "Max";
		}
		else
		{
			val++;
			txtShipSpeedPrice.text = (val*100).ToString();
		}
        UpdateShipLevels();
    }

	private void UpdateShipViewPanel()
	{
		int val = GameManager._instance.GetCurrentShipView();
		txtShipViewValue.text = val.ToString() + "/10";
		if(val == 10)
		{
			_shipViewPanel.FindChild("UpButton").GetChild(0).GetComponent<Text>().text = "Max";
		}
		else
		{
			val++;
			txtShipViewPrice.text = (val*100).ToString();
		}
        UpdateShipLevels();
    }

	private void UpdateWorldLeaderboardButton()
	{
		worldRecordButton.txtWorld.text = "World " + GameManager._instance._world.ToString();
		// Ship indices start at 1, so ship 1 uses sprite element 0.
		worldRecordButton.imgShip.sprite = spriteShips[GameManager._instance._shipIndex - 1];
	}

	public void ShowWorldLeaderboard()
	{
        AudioManager.Instance.PlayButtonClick();
        GameManager._instance.ShowWorldLeaderboard();
	}

	public void TryToSelectShip(int index)
	{
		// _shipsOpenList is indexed by the ship index itself, and a value of 1 marks an unlocked
		// ship.
		if(GameManager._instance._shipsOpenList[index] == 1)
		{
			SelectShip(index);
		}
		else
		{
            AudioManager.Instance.PlayButtonClick();
            // Remembered so BuyUnlockItem knows which ship the unlock dialog is for.
            _openUnlockWindowIndex = index;
			_unlockPanel.FindChild("Panel/TitleImage/Text").GetComponent<Text>().text = "UNLOCK SHIP?";
			_unlockPanel.GetComponent<UnlockWindow>().InitUpgradePanel(index);
			_unlockPanel.gameObject.SetActive(true);
			_unlockWindowImagePanel.FindChild("ShipImage").GetComponent<Image>().sprite = spriteShips[index - 1];
			_unlockWindowImagePanel.FindChild("ShipImage").gameObject.SetActive(true);
			_unlockWindowImagePanel.FindChild("WorldImage").gameObject.SetActive(false);
		}
	}

	public void SelectShip(int index)
	{
        AudioManager.Instance.PlayButtonClick();
        GameManager._instance._shipIndex = index;
		// Saved right away in PlayerPrefs so the choice is kept between sessions.
		PlayerPrefs.SetInt("sh", index);

		_shipRecordText.text = GameManager._instance.GetCurrentShipRecord().ToString();

		imgSelectedShip.sprite = spriteShips[index-1];
		for(int i=0; i<imgSelectShip.Length; i++)
		{
			if(i == index - 1)
			{
				imgSelectShip[i].color = colSelected;
			}
			else
			{
				imgSelectShip[i].color = colNotSelected;
			}
		}

		// Only the background matching the chosen ship stays active.
		for(int i=0; i<goSelectBackground.Length; i++)
		{
			goSelectBackground[i].SetActive(i == index - 1 ? true : false);
		}

		UpdateShipSizePanel();
		UpdateShipSpeedPanel();
		UpdateShipViewPanel();
		UpdateWorldLeaderboardButton();
	}

	public void TryToSelectWorld(int index)
	{
		// World buttons pass the world number plus 100, so world 3 sends 103; the offset lets the
		// shared unlock index tell worlds from ships.
		int worldIndex = index - 100;
		if(GameManager._instance._worldsOpenList[worldIndex] == 1)
		{
			SelectWorld(worldIndex);
		}
		else
		{
            AudioManager.Instance.PlayButtonClick();
            _openUnlockWindowIndex = index;
			_unlockPanel.FindChild("Panel/TitleImage/Text").GetComponent<Text>().text = "UNLOCK WORLD?";
			_unlockPanel.GetComponent<UnlockWindow>().InitUpgradePanel(index);
			_unlockPanel.gameObject.SetActive(true);
			// spriteWorlds starts at world 2, so world 3 uses element 1.
			_unlockWindowImagePanel.FindChild("WorldImage").GetComponent<Image>().sprite = spriteWorlds[worldIndex - 2];
			_unlockWindowImagePanel.FindChild("WorldImage").gameObject.SetActive(true);
			_unlockWindowImagePanel.FindChild("ShipImage").gameObject.SetActive(false);
		}
	}

	public void SelectWorld(int index)
	{
        AudioManager.Instance.PlayButtonClick();
        GameManager._instance._world = index;
		PlayerPrefs.SetInt("wl", index);

		_worldRecordText.text = GameManager._instance.GetCurrentWorldsRecord().ToString();
		_shipRecordText.text = GameManager._instance.GetCurrentShipRecord().ToString();

		int countIndex = 1;
		// Children of _worldItemsParent are matched in order to world numbers, starting at 1.
		foreach(Transform item in _worldItemsParent)
		{
			if(countIndex == index)
			{
				item.GetComponent<Image>().color = _selectColor;
				item.FindChild("WorldSelectArrows").gameObject.SetActive(true);
			}
			else
			{
				item.GetComponent<Image>().color = Color.gray;
				item.FindChild("WorldSelectArrows").gameObject.SetActive(false);
			}
			countIndex++;
		}

		UpdateWorldLeaderboardButton();
	}

    void UpdateShipLevels()
    {
        for (int i = 0; i < txtShipLevel.Length; i++)
        {
            // Ships are numbered from 1 for GetLevel, and each text shows the level out of 30.
            txtShipLevel[i].text = "Level:" + "\n" + (GameManager._instance.GetLevel(i + 1)) + "/30";
        }
    }

    public void UI_StartGame()
	{
        AudioManager.Instance.PlayButtonClick();
        // The state is set to running before scene 1, the game scene, loads.
        GameManager._instance._gameState = GameManager.GameState.running;
		SceneManager.LoadScene(1);
	}

	public bool ChangeShipSize(int inputValue)
	{
		bool state = false;
		int curVal = GameManager._instance.GetCurrentShipSize();
		int needVal = (curVal+1)*100;
		// Debug mode skips the cap and the cost; otherwise the level must be below 10 and money at
		// least (level + 1) * 100, so 400 at level 3. The result tells TryToBuySelectedItem
		// whether to close the dialog or open the shop.
		if(GameManager._instance._debug || (curVal < 10 && needVal <= GameManager._instance._money))
		{
			if(!GameManager._instance._debug)
			{
				GameManager._instance.ChangeMoney(-needVal);
			}
			GameManager._instance.SetCurrentShipSize(curVal + inputValue);
			UpdateShipSizePanel();
			state = true;
		}
		return state;
	}

	public bool ChangeShipSpeed(int inputValue)
	{
		bool state = false;
		int curVal = GameManager._instance.GetCurrentShipSpeed();
		// Same rule and price as ChangeShipSize.
		int needVal = (curVal+1)*100;
		if(GameManager._instance._debug || (curVal < 10 && needVal <= GameManager._instance._money))
		{
			if(!GameManager._instance._debug)
			{
				GameManager._instance.ChangeMoney(-needVal);
			}
			GameManager._instance.SetCurrentShipSpeed(curVal + inputValue);
			UpdateShipSpeedPanel();
			state = true;
		}
		return state;
	}

	public bool ChangeShipViewSize(int inputValue)
	{
		bool state = false;
		int curVal = GameManager._instance.GetCurrentShipView();
		// Same rule and price as ChangeShipSize.
		int needVal = (curVal+1)*100;
		if(GameManager._instance._debug || (curVal < 10 && needVal <= GameManager._instance._money))
		{
			if(!GameManager._instance._debug)
			{
				GameManager._instance.ChangeMoney(-needVal);
			}
			GameManager._instance.SetCurrentShipView(curVal + inputValue);
			UpdateShipViewPanel();
			state = true;
		}
		return state;
	}

	public void ResetAll()
	{
		GameManager._instance.DeleteSavedShipUpgrades();
		GameManager._instance.DeleteShipInfoList ();
		GameManager._instance.LoadShipUpgrades ();
		GameManager._instance.DeleteWorldLocks ();
		GameManager._instance._money = 0;
		PlayerPrefs.SetInt("mn", 0);
		
		// Start runs again to rebuild every panel from the cleared data.
		Start();
	}

	public void ChangeUpgradeDown(int index)
	{
		// Index meanings match ShowBuyPanel: 1 view, 2 speed, 3 size.
		if(index == 1)
		{
			ChangeShipViewSize(-1);
		}
		else if (index == 2)
		{
			ChangeShipSpeed(-1);
		}
		else if(index == 3)
		{
			ChangeShipSize(-1);
		}
	}

	public void ShowBuyPanel(int index)
	{
        AudioManager.Instance.PlayButtonClick();
        int curVal = -1;
		if(index == 1)
		{
			// In debug mode the upgrade is applied directly, with no dialog.
			if(GameManager._instance._debug)
			{
				ChangeShipViewSize(1);
				return;
			}
			curVal = GameManager._instance.GetCurrentShipView();
		}
		else if(index == 2)
		{
			if(GameManager._instance._debug)
			{
				ChangeShipSpeed(1);
				return;
			}
			curVal = GameManager._instance.GetCurrentShipSpeed();
		}
		else if(index == 3)
		{
			if(GameManager._instance._debug)
			{
				ChangeShipSize(1);
				return;
			}
			curVal = GameManager._instance.GetCurrentShipSize();
		}

		// An unknown index leaves curVal at -1 and a maxed stat is above 9; both set the index to
		// 0 so no dialog opens.
		if(curVal == -1 || curVal > 9)
		{
			index = 0;
		}
		if(!GameManager._instance._debug && index > 0)
		{
			// The dialog shows the same (level + 1) * 100 price that the Change methods charge.
			upgradePanel.InitUpgradePanel(index, (curVal+1)*100);
			upgradePanel.gameObject.SetActive(true);
			_openWindowIndex = index;
		}
	}
	
	public void TryToBuySelectedItem()
	{
		// When the purchase fails, the upgrade dialog stays open and the shop panel opens on top
		// of it.
		if(_openWindowIndex == 1)
		{
			if(ChangeShipViewSize(1))
			{
                AudioManager.Instance.PlayBackUserBought();
                upgradePanel.GetComponent<CommonDialog>().Hide();
				_openWindowIndex = 0;
			}
			else
			{
				_shopPanel.gameObject.SetActive(true);
			}
		}
		else if(_openWindowIndex == 2)
		{
			if(ChangeShipSpeed(1))
			{
                AudioManager.Instance.PlayBackUserBought();
                upgradePanel.GetComponent<CommonDialog>().Hide();
				_openWindowIndex = 0;
			}
			else
			{
				_shopPanel.gameObject.SetActive(true);
			}	
		}
		else if(_openWindowIndex == 3)
		{
			if(ChangeShipSize(1))
			{
                AudioManager.Instance.PlayBackUserBought();
                upgradePanel.GetComponent<CommonDialog>().Hide();
				_openWindowIndex = 0;
			}
			else
			{
				_shopPanel.gameObject.SetActive(true);
			}
		}
	}

	public void BuyUnlockItem()
	{
		UnlockWindow w = _unlockPanel.GetComponent<UnlockWindow>();
		// Ship unlocks use their own index, while world unlocks arrive as world plus 100 and are
		// reduced back; the price comes from the unlock window.
		if(_openUnlockWindowIndex == 2 || _openUnlockWindowIndex == 3)
		{
			GameManager._instance.ChangeMoney(-w.GetPrice());
			GameManager._instance.SetShipOpen(_openUnlockWindowIndex);
			UpdateShipLocks();
		}
		else if(_openUnlockWindowIndex > 100)
		{
			GameManager._instance.ChangeMoney(-w.GetPrice());
			GameManager._instance.SetWorldOpen(_openUnlockWindowIndex - 100);
			UpdateWorldLocks();
		}
        // The sound, hiding and index reset happen whatever index was stored.
        AudioManager.Instance.PlayBackUserBought();
        w.GetComponent<CommonDialog>().Hide();
		_openUnlockWindowIndex = 0;
	}

	public void SetOpenWindowIndex(int index)
	{
		_openWindowIndex = index;
	}

	public void OpenCredits()
	{
        AudioManager.Instance.PlayButtonClick();
        dlgCredits.Show();
    }

    public void OpenSettings()
    {
        AudioManager.Instance.PlayButtonClick();
        dlgSettings.Show();
    }

    public void OpenShop()
	{
        AudioManager.Instance.PlayButtonClick();
        _shopPanel.gameObject.SetActive(true);
	}

	public void OpenUnlockWindow()
	{
		AudioManager.Instance.PlayButtonClick();
        _unlockPanel.gameObject.SetActive(true);
	}

	public void QuitApplication()
	{
		Application.Quit();
	}

    public void ShowLeaderboard()
    {
        AudioManager.Instance.PlayButtonClick();
        // Without sign-in, the not-signed-in dialog opens instead.
        if (GameManager._instance.IsAuthenticated())
        {
            GameManager._instance.ShowMainLeaderboard();
        }
        else
        {
            dlgNotSignedIn.gameObject.SetActive(true);
        }
    }

    public void GooglePlaySignOut()
    {
        AudioManager.Instance.PlayButtonClick();
        GameManager._instance.SignOut();
    }

    public void GooglePlaySignIn()
    {
        AudioManager.Instance.PlayButtonClick();

        if(dlgNotSignedIn.gameObject.activeSelf)
        {
            dlgNotSignedIn.Button_Close();
        }

        GameManager._instance.AuthenticateUser();
    }

    public void OpenAchievements()
    {
        AudioManager.Instance.PlayButtonClick();
        // Same sign-in check as ShowLeaderboard.
        if (GameManager._instance.IsAuthenticated())
        {
            GameManager._instance.ShowAchievementsUI();
        }
        else
        {
            dlgNotSignedIn.gameObject.SetActive(true);
        }
    }

    void UpdateShipLocks()
	{
		// Ship 1 is not processed; ships 2 to _numberOfShips find their panel by the name
		// ShipPanel plus the number and show the lock unless the open list holds 1.
		for(int i=2; i<=GameManager._instance._numberOfShips; i++)
		{
			string itemName = "ShipPanel" + i.ToString();
			_shipItemsParent.FindChild(itemName).FindChild("LockImage").gameObject.SetActive(GameManager._instance._shipsOpenList[i] != 1);
		}
	}

	void UpdateWorldLocks()
	{
		// Works like UpdateShipLocks for worlds, using children named Button plus the world
		// number.
		for(int i=2; i<=GameManager._instance._numberOfWorlds; i++)
		{
			string itemName = "Button" + (i).ToString();
			_worldItemsParent.FindChild(itemName).FindChild("LockImage").gameObject.SetActive(GameManager._instance._worldsOpenList[i] != 1);
		}
	}
}
