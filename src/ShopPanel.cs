using UnityEngine;
using UnityEngine.UI;

//=====================================================================================
// ShopPanel
//=====================================================================================
public class ShopPanel : MonoBehaviour {
	public UnityEngine.UI.Text	txtSCoinsPrice;
	public UnityEngine.UI.Text	txtMCoinsPrice;
	public UnityEngine.UI.Text	txtLCoinsPrice;
	public UnityEngine.UI.Text	txtXLCoinsPrice;
	public UnityEngine.UI.Text	txtSCoinsCount;
	public UnityEngine.UI.Text	txtMCoinsCount;
	public UnityEngine.UI.Text	txtLCoinsCount;
	public UnityEngine.UI.Text	txtXLCoinsCount;
	public UnityEngine.UI.Text	txtAdFreePrice;
	public UnityEngine.UI.Button btnAdFree;
	public GameObject			goAdFreeOwned;
	public GameObject			goAdFreePrice;
	public CommonDialog			NoInnAppPanel;
	public GameObject			goRestorePurchases;

	void Start () {
		// Prices are read from the store only here in Start. Later store updates do not refresh
		// these texts.
		UpdateTexts();
		// Restore purchases starts hidden, and this panel never shows it again.
		goRestorePurchases.SetActive(false);
	}

	void OnEnable() {
		// Ad-free state is checked on every enable and on each OnAdFreeUpdated while enabled. The
		// handler is removed on disable.
		GameManager.OnAdFreeUpdated += GameManager_OnAdFreeUpdated;
		CheckAdFreeButton();
	}

	void OnDisable() {
		GameManager.OnAdFreeUpdated -= GameManager_OnAdFreeUpdated;
	}

	void GameManager_OnAdFreeUpdated () {
		CheckAdFreeButton();
	}

	void UpdateTexts () {
		txtSCoinsPrice.text = SCIAPStore.Instance.GetProductPrice(SCIAPStore.ID.IAP_COINS_S);
		txtMCoinsPrice.text = SCIAPStore.Instance.GetProductPrice(SCIAPStore.ID.IAP_COINS_M);
		txtLCoinsPrice.text = SCIAPStore.Instance.GetProductPrice(SCIAPStore.ID.IAP_COINS_L);
		txtXLCoinsPrice.text = SCIAPStore.Instance.GetProductPrice(SCIAPStore.ID.IAP_COINS_XL);
		txtAdFreePrice.text = SCIAPStore.Instance.GetProductPrice(SCIAPStore.ID.IAP_ADFREE);

		// Coin amounts are the GameConsts.IAP values, not read from the store. For example, the S
		// pack always shows "1000 Coins".
		txtSCoinsCount.text = GameConsts.IAP.COINS_S.ToString()+" Coins";
		txtMCoinsCount.text = GameConsts.IAP.COINS_M.ToString()+" Coins";
		txtLCoinsCount.text = GameConsts.IAP.COINS_L.ToString()+" Coins";
		txtXLCoinsCount.text = GameConsts.IAP.COINS_XL.ToString()+" Coins";
	}

	/// <summary>
	/// Each Buy method plays the click and closes this dialog first. It then starts the purchase
	/// or, when purchasing is unavailable, opens NoInnAppPanel.
	/// </summary>
	public void BuySCoins() {
		AudioManager.Instance.PlayButtonClick();
		GetComponent<CommonDialog>().Button_Close();
		if (!SCIAPStore.Instance.PurchasingUnavailable) {
			SCIAPStore.Instance.BuyProduct(SCIAPStore.ID.IAP_COINS_S);
		} else {
			OpenInAppNotAvailable();
		}
	}

	public void BuyMCoins() {
		AudioManager.Instance.PlayButtonClick();
		GetComponent<CommonDialog>().Button_Close();
		if (!SCIAPStore.Instance.PurchasingUnavailable) {
			SCIAPStore.Instance.BuyProduct(SCIAPStore.ID.IAP_COINS_M);
		} else {
			OpenInAppNotAvailable();
		}
	}

	public void BuyLCoins() {
		AudioManager.Instance.PlayButtonClick();
		GetComponent<CommonDialog>().Button_Close();
		if (!SCIAPStore.Instance.PurchasingUnavailable) {
			SCIAPStore.Instance.BuyProduct(SCIAPStore.ID.IAP_COINS_L);
		} else {
			OpenInAppNotAvailable();
		}
	}
	
	public void BuyXLCoins() {
		AudioManager.Instance.PlayButtonClick();
		GetComponent<CommonDialog>().Button_Close();
		if (!SCIAPStore.Instance.PurchasingUnavailable) {
			SCIAPStore.Instance.BuyProduct(SCIAPStore.ID.IAP_COINS_XL);
		} else {
			OpenInAppNotAvailable();
		}
	}

	public void BuyAdFree () {
		AudioManager.Instance.PlayButtonClick();
		GetComponent<CommonDialog>().Button_Close();
		if (!SCIAPStore.Instance.PurchasingUnavailable) {
			SCIAPStore.Instance.BuyProduct(SCIAPStore.ID.IAP_ADFREE);
		} else {
			OpenInAppNotAvailable();
		}
	}

	void OpenInAppNotAvailable()
	{
		GetComponent<CommonDialog>().Button_Close();
		NoInnAppPanel.gameObject.SetActive(true);
	}

	void CheckAdFreeButton () {
		// Once ad-free is owned, the button stops responding and the owned marker replaces the
		// price.
		if (GameManager._instance.IsAdFree()) {
			btnAdFree.interactable = false;
			goAdFreeOwned.SetActive(true);
			goAdFreePrice.SetActive(false);
		}
		else {
			btnAdFree.interactable = true;
			goAdFreeOwned.SetActive(false);
			goAdFreePrice.SetActive(true);
		}
	}
}
