/*
 * Menu tests, each starting on a freshly opened menu: they call canvas methods through the host's
 * "call" commands, change saved state through GameManager and PlayerPrefs, then check texts, shown
 * objects and values, often after Restart to prove the values are kept. The PlayerPrefs keys they
 * set read as rec plus world for a world record, rec plus world plus ship for a ship record, s
 * plus ship plus an upgrade code for upgrade levels, wopen plus world, mn for money and gslo for
 * sign-out. Billing flags are static, so tests that change them set them back in finally.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartOpensTheMenuWithTheSavedChoicesMusicAdsAndSignIn()
    {
        Assert.Contains("Ads: banner shown", Printed.ToString());
        Assert.Contains("Ads: interstitial shown", Printed.ToString());
        Assert.True(Game.IsAuthenticated());
        Assert.Equal("MenuMusic", BackgroundMusics.Instance.audSource.clip.name);
        Assert.True(Shown("/Canvas/Ships/ShipPanel1/Selected"));
        Assert.True(Shown("/Canvas/Ships/ShipPanel2/LockImage"));
        // A fresh ship has every upgrade at level 0, so the panel reads 0 of 30.
        Assert.Equal("Level:\n0/30", TextOf("/Canvas/Ships/ShipPanel1/Level"));
        Assert.Equal("0", TextOf("/Canvas/MoneyPanel/Money"));

        Game.SetShipOpen(2);
        Game.ChangeMoney(40);
        // Key rec3 is the world 3 record, so once world 3 is chosen the menu shows 120.
        PlayerPrefs.SetFloat("rec3", 120);
        // With ship 2 opened above, TryToSelectShip selects it instead of offering to unlock it.
        Run("call /Canvas TryToSelectShip 2", "call /Canvas SelectWorld 3");
        // Only what was saved survives this: the chosen ship and world, the open ship and the
        // money.
        Restart();
        Assert.Equal(2, Game._shipIndex);
        Assert.Equal(3, Game._world);
        Assert.True(Shown("/Canvas/Ships/ShipPanel2/Selected"));
        Assert.False(Shown("/Canvas/Ships/ShipPanel2/LockImage"));
        Assert.True(Shown("/Canvas/Worlds/Button3/WorldSelectArrows"));
        Assert.Equal("120", TextOf("/Canvas/WorldRecord"));
        Assert.Equal("40", TextOf("/Canvas/MoneyPanel/Money"));
    }

    [Fact]
    public void ChoosingAnOpenShipSelectsItAndALockedOneOpensTheUnlockWindow()
    {
        Game.SetShipOpen(2);
        // The current ship is still ship 1 here, so this size call sets ship 1's size; the speed
        // for ship 2 comes from its saved key.
        Game.SetCurrentShipSize(0);
        PlayerPrefs.SetInt("s2sp", 4);
        // The upgrade list is dropped and reloaded so the s2sp value written straight into
        // PlayerPrefs is read in.
        Game.DeleteShipInfoList();
        Game.LoadShipUpgrades();
        PlayerPrefs.SetFloat("rec12", 77);
        Run("call /Canvas TryToSelectShip 2");
        Assert.Equal(2, Game._shipIndex);
        Assert.Equal(Color.white, Get<Image>("/Canvas/Ships/ShipPanel2").color);
        Assert.Equal(Color.gray, Get<Image>("/Canvas/Ships/ShipPanel1").color);
        Assert.Equal("Ship2", Get<Image>("/Canvas/SelectedShip").sprite.name);
        Assert.Equal("77", TextOf("/Canvas/ShipRecord"));
        Assert.Equal("4/10", TextOf("/Canvas/SpeedPanel/Value"));
        // Upgrade price is (level + 1) × 100: speed level 4 gives 5 × 100 = 500.
        Assert.Equal("500", TextOf("/Canvas/SpeedPanel/Price"));
        Assert.False(Shown("/Canvas/UnlockDialog"));

        // Ship 3 is locked, so the selection stays on ship 2 and only the unlock dialog opens.
        Run("call /Canvas TryToSelectShip 3");
        Assert.Equal(2, Game._shipIndex);
        Assert.Equal("UNLOCK SHIP?", TextOf("/Canvas/UnlockDialog/Panel/TitleImage/Text"));
        // Ship 3 costs 1500 to unlock.
        Assert.Equal("1500", TextOf("/Canvas/UnlockDialog/Price"));
        Assert.Equal("Ship3", Get<Image>("/Canvas/UnlockDialog/Images/ShipImage").sprite.name);
        Assert.False(Shown("/Canvas/UnlockDialog/Images/WorldImage"));
    }

    [Fact]
    public void UnlockBuyIsShownOnlyWhenTheCoinsSuffice()
    {
        Game.ChangeMoney(1499);
        // 1499 coins is one short of ship 3's 1500 price.
        Run("call /Canvas TryToSelectShip 3");
        Assert.False(Shown("/Canvas/UnlockDialog/BuyButton"));
        Assert.True(Shown("/Canvas/UnlockDialog/NoMoney"));
        // The buttons swap straight after ChangeMoney, with no command or frame between, so the
        // money change itself refreshes the open dialog.
        Game.ChangeMoney(1);
        Assert.True(Shown("/Canvas/UnlockDialog/BuyButton"));
        Assert.False(Shown("/Canvas/UnlockDialog/NoMoney"));
    }

    [Fact]
    public void ChoosingAWorldMovesTheArrowsTheBackgroundAndTheBackdrop()
    {
        Game.SetWorldOpen(3);
        // The argument is 100 plus the world number, so 103 means world 3.
        Run("call /Canvas TryToSelectWorld 103");
        Assert.Equal(3, Game._world);
        Assert.True(Shown("/Canvas/Worlds/Button3/WorldSelectArrows"));
        Assert.False(Shown("/Canvas/Worlds/Button1/WorldSelectArrows"));
        Assert.Equal("World 3", TextOf("/Canvas/WorldRecordButton/World"));
        Assert.Equal(new Color(0.1f, 0.3f, 0.1f), Camera.main.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        // Three seconds let the spawner send out obstacles, which for world 3 come from a comet
        // pool.
        Wait(3);
        Transform pool = GameObject.Find("/ObjectSpawner/ObstaclePool").transform;
        Assert.Equal("Comet", pool.GetComponent<ObjectPooler>().pooledObject.name);
        var flying = pool.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.NotEmpty(flying);
        Assert.All(flying, t => Assert.NotNull(t.GetComponent<CometController>()));

        // World 4 is still locked, so the world stays 3 and the unlock dialog opens for it at
        // 1500.
        Run("call /Canvas TryToSelectWorld 104");
        Assert.Equal(3, Game._world);
        Assert.Equal("UNLOCK WORLD?", TextOf("/Canvas/UnlockDialog/Panel/TitleImage/Text"));
        Assert.Equal("1500", TextOf("/Canvas/UnlockDialog/Price"));
        Assert.Equal("World4", Get<Image>("/Canvas/UnlockDialog/Images/WorldImage").sprite.name);
    }

    [Fact]
    public void UnlockingWithCoinsTakesThemAndIsKeptAfterARestart()
    {
        Game.ChangeMoney(1000);
        // World 2 costs 300: 1000 - 300 = 700.
        Run("call /Canvas TryToSelectWorld 102", "call /Canvas BuyUnlockItem");
        Assert.Equal(700, Game._money);
        Assert.False(Shown("/Canvas/UnlockDialog"));
        Assert.False(Shown("/Canvas/Worlds/Button2/LockImage"));
        // Ship 2 costs 500: 700 - 500 = 200, which the restart below shows was saved.
        Run("call /Canvas TryToSelectShip 2", "call /Canvas BuyUnlockItem");
        Restart();
        Assert.Equal(200, Game._money);
        Assert.False(Shown("/Canvas/Ships/ShipPanel2/LockImage"));
        Assert.False(Shown("/Canvas/Worlds/Button2/LockImage"));
        // World 2 stays open after the restart, so selecting it no longer opens the unlock dialog.
        Run("call /Canvas TryToSelectWorld 102");
        Assert.Equal(2, Game._world);
    }

    [Fact]
    public void UpgradeCostsLevelPlusOneHundredsUpToTenAndTooFewCoinsOpenTheShop()
    {
        // Item 3 is the size upgrade, at level 0 here, so its price is (0 + 1) × 100 = 100.
        Game.ChangeMoney(300);
        Run("call /Canvas ShowBuyPanel 3");
        Assert.Equal("100", TextOf("/Canvas/UpgradeDialog/Price"));
        Assert.True(Shown("/Canvas/UpgradeDialog/Size"));
        // 300 - 100 = 200 coins left; size goes to level 1 and the next price is (1 + 1) × 100 =
        // 200.
        Run("call /Canvas TryToBuySelectedItem");
        Assert.Equal(200, Game._money);
        Assert.Equal("1/10", TextOf("/Canvas/SizePanel/Value"));
        Assert.Equal("200", TextOf("/Canvas/SizePanel/Price"));
        Assert.False(Shown("/Canvas/UpgradeDialog"));
        Assert.Equal(1, PlayerPrefs.GetInt("s1si"));

        // Item 1 costs 100 at level 0, leaving 100 coins, and its next price of 200 is more than
        // that, so the reopened dialog hides the buy button.
        Run("call /Canvas ShowBuyPanel 1", "call /Canvas TryToBuySelectedItem", "call /Canvas ShowBuyPanel 1");
        Assert.False(Shown("/Canvas/UpgradeDialog/BuyButton"));
        // Buying anyway with too few coins takes nothing and opens the shop instead.
        Run("call /Canvas TryToBuySelectedItem");
        Assert.Equal(100, Game._money);
        Assert.True(Shown("/Canvas/ShopDialog"));

        // Speed level 9 costs (9 + 1) × 100 = 1000, so 100 + 2000 = 2100 coins become 1100 and the
        // level reaches the top, 10.
        Game.SetCurrentShipSpeed(9);
        Game.ChangeMoney(2000);
        Run("call /Canvas ShowBuyPanel 2", "call /Canvas TryToBuySelectedItem");
        Assert.Equal(1100, Game._money);
        Assert.Equal("10/10", TextOf("/Canvas/SpeedPanel/Value"));
        Assert.Equal("Max", TextOf("/Canvas/SpeedPanel/UpButton/Text"));
        // At the top level the upgrade dialog no longer opens.
        Run("call /Canvas/ShopDialog Button_Close", "call /Canvas ShowBuyPanel 2");
        Assert.False(Shown("/Canvas/UpgradeDialog"));
        // ChangeShipSpeed returns false at level 10 and leaves the level as it was.
        Assert.False(GameObject.Find("/Canvas").GetComponent<MenuUIActions>().ChangeShipSpeed(1));
        Assert.Equal(10, Game.GetCurrentShipSpeed());
    }

    [Fact]
    public void InDebugModeTheUpgradeButtonsChangeLevelsDirectly()
    {
        // In debug mode the down buttons show and the panel buttons change levels at no cost.
        Restart(debug: true);
        Assert.True(Shown("/Canvas/SizePanel/DownButton"));
        // Two size steps and one speed step move size from 0 to 2 and speed from 0 to 1, and the
        // money stays 0.
        Run("call /Canvas ShowBuyPanel 3", "call /Canvas ShowBuyPanel 3", "call /Canvas ShowBuyPanel 2");
        Assert.Equal(2, Game.GetCurrentShipSize());
        Assert.Equal(1, Game.GetCurrentShipSpeed());
        Assert.Equal(0, Game._money);
        Assert.False(Shown("/Canvas/UpgradeDialog"));
        // One step down takes size from 2 to 1.
        Run("call /Canvas ChangeUpgradeDown 3");
        Assert.Equal("1/10", TextOf("/Canvas/SizePanel/Value"));
    }

    [Fact]
    public void ShopShowsStorePricesAndAnUnpaidPurchaseCreditsNothing()
    {
        Run("call /Canvas OpenShop");
        // The prices are those of the stub store's catalogue, not fixed in the shop.
        Assert.Equal("$0.99", TextOf("/Canvas/ShopDialog/SPrice"));
        Assert.Equal("$9.99", TextOf("/Canvas/ShopDialog/XLPrice"));
        Assert.Equal("15000 Coins", TextOf("/Canvas/ShopDialog/LCount"));
        Assert.Equal("$1.99", TextOf("/Canvas/ShopDialog/AdFreeButton/Price/Text"));
        Assert.False(Shown("/Canvas/ShopDialog/RestorePurchases"));
        // An unpaid purchase still closes the shop, and neither coins nor ad-free are given.
        Run("call /Canvas/ShopDialog BuyXLCoins");
        Assert.Contains("Billing: purchase of IAP_COINS_XL answered not paid", Printed.ToString());
        Assert.False(Shown("/Canvas/ShopDialog"));
        Run("call /Canvas OpenShop", "call /Canvas/ShopDialog BuyAdFree");
        Assert.Equal(0, Game._money);
        Assert.False(Game.IsAdFree());
    }

    [Fact]
    public void APaidPurchaseCreditsThePackOrAdFreeWhichShowsAsOwned()
    {
        // PurchasesPaid is static on the shared Billing object, so finally clears it for the next
        // tests even if a command fails.
        NPBinding.Billing.PurchasesPaid = true;
        try
        {
            Run("call /Canvas OpenShop", "call /Canvas/ShopDialog BuyMCoins", "call /Canvas OpenShop", "call /Canvas/ShopDialog BuyAdFree");
        }
        finally { NPBinding.Billing.PurchasesPaid = false; }
        // The M pack adds 5000 coins to the saved money, which started at 0.
        Assert.Equal(5000, PlayerPrefs.GetInt("mn"));
        Assert.True(Game.IsAdFree());
        // Ad-free hides the banner at once, not only after a restart.
        Assert.Contains("Ads: banner hidden", Printed.ToString());
        Restart();
        Run("call /Canvas OpenShop");
        // After the restart the shop reads the saved ad-free state and shows it as owned, with no
        // price and a button that can't be pressed.
        Assert.True(Shown("/Canvas/ShopDialog/AdFreeButton/Owned"));
        Assert.False(Shown("/Canvas/ShopDialog/AdFreeButton/Price"));
        Assert.False(Get<Button>("/Canvas/ShopDialog/AdFreeButton").interactable);
    }

    [Fact]
    public void WithNoStoreABuyOpensTheNoInAppDialog()
    {
        // Available is static too, so finally sets it back to true.
        NPBinding.Billing.Available = false;
        try { Run("call /Canvas OpenShop", "call /Canvas/ShopDialog BuySCoins"); }
        finally { NPBinding.Billing.Available = true; }
        Assert.True(Shown("/Canvas/NoInAppDialog"));
        Assert.False(Shown("/Canvas/ShopDialog"));
        // No billing line is printed, so the purchase was never sent to the store.
        Assert.DoesNotContain("Billing:", Printed.ToString());
    }

    [Fact]
    public void SettingsSlidersSetTheMixerAndAreKeptAndTheSignInButtonsFollow()
    {
        // Slider values go to the mixer as they are: -10 and -30.
        Run("call /Canvas OpenSettings", "slide /Canvas/SettingsDialog/SoundSlider -10", "slide /Canvas/SettingsDialog/MusicSlider -30");
        Assert.True(Scenes.Mixer.GetFloat("SFXVolume", out float sfx) && sfx == -10);
        Assert.True(Scenes.Mixer.GetFloat("MusicVolume", out float music) && music == -30);
        Assert.True(Shown("/Canvas/SettingsDialog/SignOutButton"));
        Assert.False(Shown("/Canvas/SettingsDialog/SignInButton"));
        Run("call /Canvas GooglePlaySignOut");
        Assert.True(Shown("/Canvas/SettingsDialog/SignInButton"));
        Assert.False(Shown("/Canvas/SettingsDialog/SignOutButton"));

        // The sign-out is kept through the restart, so the player starts signed out.
        Restart();
        Assert.False(Game.IsAuthenticated());
        Run("call /Canvas OpenSettings");
        // The sliders come back at the saved values.
        Assert.Equal(-10, Get<Slider>("/Canvas/SettingsDialog/SoundSlider").value);
        Assert.Equal(-30, Get<Slider>("/Canvas/SettingsDialog/MusicSlider").value);
        Assert.True(Shown("/Canvas/SettingsDialog/SignInButton"));
        Run("call /Canvas GooglePlaySignIn");
        Assert.True(Shown("/Canvas/SettingsDialog/SignOutButton"));
    }

    [Fact]
    public void InTheBackgroundTheMixerIsSilentAndInTheForegroundTheSavedVolumesComeBack()
    {
        // The saved volumes are written first so the return to the foreground has values to
        // restore.
        PlayerPrefs.SetFloat("sfxvol", -10);
        PlayerPrefs.SetFloat("musicvol", -30);
        AudioListener.volume = 0;
        Run("background");
        // In the background both groups go to -80.
        Assert.True(Scenes.Mixer.GetFloat("SFXVolume", out float sfx) && sfx == -80);
        Assert.True(Scenes.Mixer.GetFloat("MusicVolume", out float music) && music == -80);
        Run("foreground");
        Assert.True(Scenes.Mixer.GetFloat("SFXVolume", out sfx) && sfx == -10);
        Assert.True(Scenes.Mixer.GetFloat("MusicVolume", out music) && music == -30);
        // Coming back also sets the listener volume to 1, even from 0.
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void GameServicesAreShownWhenSignedInElseTheNotSignedInDialogOpens()
    {
        Run("call /Canvas ShowLeaderboard", "call /Canvas ShowWorldLeaderboard", "call /Canvas OpenAchievements");
        Assert.Contains("would show leaderboard (all)", Printed.ToString());
        Assert.Contains("would show leaderboard Ship1World1", Printed.ToString());
        Assert.Contains("would show achievements", Printed.ToString());
        Assert.False(Shown("/Canvas/NotSignedInDialog"));

        Run("call /Canvas GooglePlaySignOut", "call /Canvas OpenAchievements");
        Assert.False(Game.IsAuthenticated());
        // Signing out is saved as gslo = 1, which is what keeps the player signed out after a
        // restart.
        Assert.Equal(1, PlayerPrefs.GetInt("gslo"));
        Assert.True(Shown("/Canvas/NotSignedInDialog"));
        Run("call /Canvas/NotSignedInDialog Button_Close", "call /Canvas ShowLeaderboard");
        // The leaderboard also needs sign-in, so the closed dialog opens again.
        Assert.True(Shown("/Canvas/NotSignedInDialog"));
        Run("call /Canvas GooglePlaySignIn");
        // Signing in from the dialog closes it.
        Assert.False(Shown("/Canvas/NotSignedInDialog"));
        Assert.True(Game.IsAuthenticated());
    }

    [Fact]
    public void EscapeClosesTheTopDialogInOrderThenOpensTheQuitDialogWhichQuits()
    {
        // The order in which Escape closes dialogs, whatever order they were opened in.
        string[] order = { "SettingsDialog", "NotSignedInDialog", "NoInAppDialog", "ShopDialog", "CreditsDialog", "UpgradeDialog", "QuitDialog" };
        Run("call /Canvas OpenCredits", "call /Canvas OpenSettings", "call /Canvas OpenShop", "call /Canvas ShowBuyPanel 1");
        // These three are set active directly as they have no opening command here.
        Get<Transform>("/Canvas").Find("NotSignedInDialog").gameObject.SetActive(true);
        Get<Transform>("/Canvas").Find("NoInAppDialog").gameObject.SetActive(true);
        Get<Transform>("/Canvas").Find("QuitDialog").gameObject.SetActive(true);
        foreach (string dialog in order)
        {
            Assert.True(Shown("/Canvas/" + dialog));
            // Each press closes only the top open dialog in the order above.
            Run("key Escape");
            Assert.False(Shown("/Canvas/" + dialog));
        }
        // With no dialog left open, Escape opens the quit dialog.
        Run("key Escape");
        Assert.True(Shown("/Canvas/QuitDialog"));
        Run("call /Canvas QuitApplication");
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void ResetAllClearsUpgradesLocksAndMoney()
    {
        Game.ChangeMoney(900);
        Game.SetShipOpen(2);
        Game.SetWorldOpen(2);
        Game.SetCurrentShipView(3);
        // ResetAll clears the money, the upgrade levels of the current ship and the opened ships
        // and worlds, in memory and in PlayerPrefs.
        Run("call /Canvas ResetAll");
        Assert.Equal(0, Game._money);
        Assert.Equal("0", TextOf("/Canvas/MoneyPanel/Money"));
        Assert.Equal("0/10", TextOf("/Canvas/ViewPanel/Value"));
        Assert.Equal(0, Game._shipsOpenList[2]);
        Assert.Equal(0, PlayerPrefs.GetInt("wopen2"));
        Assert.Equal(0, PlayerPrefs.GetInt("s1vi"));
        // The money is still 0 after a restart, so the reset was saved.
        Restart();
        Assert.Equal(0, Game._money);
    }
}
