/*
 * Shows the price of a ship or world unlock, then shows either the buy button or a
 * not-enough-money object. It rechecks whenever GameManager reports a money change while the
 * window is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockWindow : MonoBehaviour
{
    public int[] _shipPrices;
    public int[] _worldPrices;

    public Button BuyButton;
    public GameObject goNoMoney;
    public Text txtPrice;

    int _price = 0;

    void OnEnable()
    {
        GameManager.OnMoneyChanged += GameManager_OnMoneyChanged;
    }

    void OnDisable()
    {
        GameManager.OnMoneyChanged -= GameManager_OnMoneyChanged;
    }

    void GameManager_OnMoneyChanged()
    {
        CheckBuyButton();
    }

    public void InitUpgradePanel(int mode)
    {
        // Modes below 100 are ship numbers from 1 and other modes are world numbers from 101; mode
        // 2 reads _shipPrices[1] and mode 102 reads _worldPrices[1].
        if (mode < 100)
        {
            _price = _shipPrices[mode - 1];
        }
        else
        {
            _price = _worldPrices[mode - 101];
        }

        txtPrice.text = _price.ToString();
        CheckBuyButton();
    }

    void CheckBuyButton()
    {
        // Debug mode allows buying at any price.
        if (GameManager._instance._debug || (_price <= GameManager._instance._money))
        {
            BuyButton.gameObject.SetActive(true);
            goNoMoney.SetActive(false);
        }
        else
        {
            BuyButton.gameObject.SetActive(false);
            goNoMoney.SetActive(true);
        }
    }

    public int GetPrice()
    {
        return _price;
    }

}
