using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoneyPanel : MonoBehaviour
{
    public Text txtMoney;
    public GameObject goPlusIcon;

    private bool _initialized;

    private void Start()
    {
        UpdateMoney();
        _initialized = true;
    }

    private void OnEnable()
    {
        Button buttonComponent = GetComponent<Button>();

        // Only the build index 0 scene gets the tappable panel and plus icon.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            if (goPlusIcon != null)
            {
                goPlusIcon.SetActive(true);
            }
            if (buttonComponent != null)
            {
                buttonComponent.enabled = true;
            }
        }
        else
        {
            if (goPlusIcon != null)
            {
                goPlusIcon.SetActive(false);
            }
            if (buttonComponent != null)
            {
                buttonComponent.enabled = false;
            }
        }
        // Paired with the removal in OnDisable, so each enable holds exactly one handler.
        GameManager.OnMoneyChanged += GameManager_OnMoneyChanged;
        // Start runs after the first OnEnable, so Start does the first refresh. Later re-enables
        // refresh here because changes made while disabled were missed.
        if (_initialized)
        {
            UpdateMoney();
        }
    }

    private void OnDisable()
    {
        GameManager.OnMoneyChanged -= GameManager_OnMoneyChanged;
    }

    private void GameManager_OnMoneyChanged()
    {
        UpdateMoney();
    }

    private void UpdateMoney()
    {
        if (GameManager._instance != null)
        {
            txtMoney.text = GameManager._instance._money.ToString();
        }
        else
        {
            txtMoney.text = "0";
        }
    }
}
