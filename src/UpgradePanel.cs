/*
 * Upgrade offer panel that shows one of three sub-panels, stores a price, and shows the buy button
 * only when the player can pay. InitUpgradePanel sets the price and the mode. While enabled, each
 * GameManager.OnMoneyChanged event checks the button again against the stored price.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour {
	public	GameObject 			goViewPanel;
	public	GameObject 			goSizePanel;
	public	GameObject 			goSpeedPanel;

	public	Button 				BuyButton;
	public 	GameObject			goNoMoney;
	public UnityEngine.UI.Text txtPrice;

	private int 				_price;

	void OnEnable() {
		GameManager.OnMoneyChanged += GameManager_OnMoneyChanged ;
	}

	void GameManager_OnMoneyChanged () {
		CheckBuyButton();
	}

	void OnDisable() {
		GameManager.OnMoneyChanged -= GameManager_OnMoneyChanged ;
	}

	// mode: 1 - viewpanel, 2 - speedpanel, other sizepanel
	public void InitUpgradePanel (int mode, int price) {
		_price = price;
		txtPrice.text = price.ToString();

		if (mode == 1) {
			goViewPanel.SetActive(true);
			goSizePanel.SetActive(false);
			goSpeedPanel.SetActive(false);
		} else if (mode == 2) {
			goViewPanel.SetActive(false);
			goSizePanel.SetActive(false);
			goSpeedPanel.SetActive(true);
		}
		else {
			goViewPanel.SetActive(false);
			goSizePanel.SetActive(true);
			goSpeedPanel.SetActive(false);
		}
		CheckBuyButton();
	}

	void CheckBuyButton () {
		// Debug mode always shows the button. Otherwise, with a price of 100, money of 100 shows
		// the button and money of 99 shows the no-money object instead.
		if (GameManager._instance._debug || _price <= GameManager._instance._money) {
			BuyButton.gameObject.SetActive(true);
			goNoMoney.SetActive(false);
		} else {
			BuyButton.gameObject.SetActive(false);
			goNoMoney.SetActive(true);
		}
	}
}
