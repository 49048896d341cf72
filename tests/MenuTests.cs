/*
 * Drives the main menu scene through the GameTest helpers: a fresh menu, one reopened with saved
 * prefs, siren flashing, car browsing, buying and choosing, difficulty and level panels, settings,
 * back and escape navigation, quitting, coin rewards, reset, outbound links and the remove-ads
 * switch. Numbered handler arguments pick which panel or action a handler acts on, for example
 * BackFunc 1 to 5 closes different panels. Coin amounts are checked both as on-screen text and as
 * the saved PlayerCoins value, and ad calls through the lines logged to Output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu scene, run by MainMenuee.
/// </summary>
public class MenuTests : GameTest
{
    [Fact]
    public void MenuOpensFreshThenWithWhatWasSaved()
    {
        // On a fresh start car 1 is shown and saved as owned, coins start at 50, and only level 1
        // is unlocked.
        Assert.True(On("Police Car Moderen 1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Police Car Moderen 1"));
        Assert.Equal(0.5f, Value("TopSpeedSlider"));
        Assert.Equal(0.6f, Value("HandlingSlider"));
        Assert.Equal("50", Text("CoinsText"));
        Assert.False(On("LevelsLock[1]"));
        Assert.True(On("LevelsLock[2]"));
        Assert.Equal("00 : 00 min", Text("TimePlayedText"));
        Assert.Equal(0, MainMenuee.LevelNo);
        Assert.Equal(new[] { 1f, 1f }, new[] { Value("SoundSlider"), Get<AudioSource>("Music").volume });

        // Progress and settings are seeded and the menu scene is reloaded, so it reads them again.
        PlayerPrefs.SetInt("CompleteMissionsCounter", 3);
        PlayerPrefs.SetInt("PlayerCoins", 700);
        PlayerPrefs.SetString("playtimestr", "12:34 min");
        PlayerPrefs.SetInt("PlayerTopSpeed", 250);
        PlayerPrefs.SetInt("TakeDownsCounter", 4);
        PlayerPrefs.SetFloat("Sound", 0.3f);
        PlayerPrefs.SetFloat("Music", 0.6f);
        Reload(0);

        // A completed-missions counter of 3 unlocks levels 1 to 3 and sets the chosen level number
        // to 3.
        Assert.False(On("LevelsLock[3]"));
        Assert.True(On("LevelsLock[4]"));
        Assert.Equal(new[] { "700", "12:34 min", "250", "4" }, new[] { Text("CoinsText"), Text("TimePlayedText"), Text("TopSpeedText"), Text("TakeDownsText") });
        Assert.Equal(new[] { 0.3f, 0.6f }, new[] { Value("SoundSlider"), Value("MusicSlider") });
        Assert.Equal(new[] { 0.3f, 0.6f }, new[] { Get<AudioSource>("Sound").volume, Get<AudioSource>("Music").volume });
        Assert.Equal(3, MainMenuee.LevelNo);
    }

    [Fact]
    public void SirensAlternateEveryFrame()
    {
        // Over two 0.1 s steps the red siren flips each time and the blue one always shows the
        // opposite state.
        for (int frame = 0; frame < 2; frame++)
        {
            bool red = On("RedSiren");
            Run("wait 0.1");
            Assert.Equal(!red, On("RedSiren"));
            Assert.Equal(red, On("BlueSiren"));
        }
    }

    [Fact]
    public void CarSelectionShowsTheNextCarWithItsStatsAndLock()
    {
        // Handler 1 of PlayFunc opens car selection, and CarSelectionFunc 2 steps to the next car,
        // here car 2, with its stats.
        Run("PlayFunc 1", "CarSelectionFunc 2");

        Assert.True(On("CarSelectionPanel"));
        Assert.False(On("MainPanel"));
        Assert.True(On("Police Car Moderen 2"));
        Assert.False(On("Police Car Moderen 1"));
        Assert.Equal(0.6f, Value("TopSpeedSlider"));
        Assert.Equal(0.55f, Value("StrengthSlider"));
        // Lock indices are zero-based, so lock 1 belongs to car 2. A locked car shows Buy instead
        // of the difficulty button.
        Assert.True(On("CarLocks[1]"));
        Assert.True(On("BuyButton"));
        Assert.False(On("DiffcultyButton"));
    }

    [Fact]
    public void CarSelectionWrapsAtBothEnds()
    {
        // CarSelectionFunc 1 steps back, and from car 1 it wraps to car 5. Stepping forward from
        // car 5 wraps to car 1, which is owned, so its buttons switch back.
        Run("PlayFunc 1", "CarSelectionFunc 1");
        Assert.True(On("Police Car Moderen 5"));
        Run("CarSelectionFunc 2");
        Assert.True(On("Police Car Moderen 1"));
        Assert.False(On("Police Car Moderen 5"));
        Assert.False(On("BuyButton"));
        Assert.True(On("DiffcultyButton"));
    }

    [Fact]
    public void BuyingACarPaysItsPriceAndSavesIt()
    {
        // 5000 bought coins plus the starting 50 make 5050. After buying car 2 with
        // CarSelectionFunc 3, 4550 remain, so car 2 costs 500.
        Run("InAppBuyingFunc give5000coinson1.49doller", "PlayFunc 1", "CarSelectionFunc 2", "CarSelectionFunc 3");

        Assert.Equal("4550", Text("CoinsText"));
        Assert.Equal(4550, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Police Car Moderen 2"));
        Assert.False(On("CarLocks[1]"));
        Assert.False(On("BuyButton"));
        Assert.True(On("DiffcultyButton"));
    }

    [Fact]
    public void BuyingWithTooFewCoinsOpensNotEnoughCoins()
    {
        // With 50 coins against the 500 price, the purchase opens the not-enough-coins panel and
        // nothing is spent or saved.
        Run("PlayFunc 1", "CarSelectionFunc 2", "CarSelectionFunc 3");

        Assert.True(On("NotEnoughCoinsPanel"));
        Assert.Equal("50", Text("CoinsText"));
        Assert.Equal(0, PlayerPrefs.GetInt("Police Car Moderen 2"));
    }

    [Fact]
    public void ChoosingAnOwnedCarOpensTheLevels()
    {
        // Choosing owned car 1 saves it as the current car.
        Run("PlayFunc 1", "SelectCarFunc");
        Assert.Equal("Police Car Moderen 1", PlayerPrefs.GetString("CurrentCar"));
        // Having picked level 3 and opened the medium panel before, opening the level manager
        // closes the difficulty panels and resets the info text to entry 0.
        Run("LevelDifficultyFunc 0", "LevelDifficultyFunc 2", "PlayLevelFunc 3", "PlayFunc 2");

        Assert.True(On("LevelManagerPanel"));
        Assert.False(On("CarSelectionPanel"));
        Assert.True(On("LevelsInfoText[0]"));
        Assert.False(On("LevelsInfoText[3]"));
        Assert.False(On("MediumPanel"));
        Assert.False(On("DifficultyPanel"));
        Assert.Contains("Advertisement.Banner.Show", Output.ToString());
    }

    [Fact]
    public void ALockedCarAsksToBuyItFirst()
    {
        // PlayFunc 2 on a locked car opens the buy-first panel instead of the levels and saves no
        // current car.
        Run("PlayFunc 1", "CarSelectionFunc 2", "PlayFunc 2");

        Assert.True(On("FirstBuyCarPanel"));
        Assert.False(On("LevelManagerPanel"));
        Assert.Equal("", PlayerPrefs.GetString("CurrentCar"));
    }

    [Theory]
    [InlineData(1, "EasyPanel", true, false, false)]
    [InlineData(2, "MediumPanel", false, true, false)]
    [InlineData(3, "HardPanel", false, false, true)]
    public void DifficultyOpensItsPanelAndSetsItsMode(int index, string panel, bool easy, bool medium, bool hard)
    {
        // Argument 0 opens the difficulty panel, and 1 to 3 open one sub-panel and set exactly one
        // of the three static mode flags.
        Run("LevelDifficultyFunc 0", "LevelDifficultyFunc " + index);
        Assert.True(On("DifficultyPanel"));
        Assert.True(On(panel));
        Assert.Equal(new[] { easy, medium, hard }, new[] { MainMenuee.EasyMode, MainMenuee.MediumMode, MainMenuee.HardMode });

        // Argument 5 closes the sub-panel and 4 closes the difficulty panel.
        Run("LevelDifficultyFunc 5", "LevelDifficultyFunc 4");
        Assert.False(On(panel));
        Assert.False(On("DifficultyPanel"));
    }

    [Fact]
    public void LevelChoiceShowsThatLevelsInfo()
    {
        // Picking level 3 stores it as the static level number and shows its info text. A locked
        // level's handler switches the info back to entry 0.
        Run("PlayLevelFunc 3");
        Assert.Equal(3, MainMenuee.LevelNo);
        Assert.True(On("LevelsInfoText[3]"));
        Assert.False(On("LevelsInfoText[0]"));

        Run("LevelsInfoOnLocksFunc 4");
        Assert.True(On("LevelsInfoText[0]"));
        Assert.False(On("LevelsInfoText[3]"));
    }

    [Fact]
    public void StartLevelLoadsTheLevelScene()
    {
        Run("PlayFunc 1", "PlayFunc 2");
        // Starting a level pauses audio and shows the loading panel. The log must end with the
        // scene 1 load, the banner hide and a full ad, in that order.
        Get<MainMenuee>("MainMenuee").StartLevel();

        Assert.True(AudioListener.pause);
        Assert.True(On("LoadingPanel"));
        Assert.EndsWith("LoadScene 1\nAdvertisement.Banner.Hide\nAdvertisement.Show\n", Output.ToString());
        // The new scene is in place only after a 0.1 s step, with the level object present and the
        // menu object gone.
        Run("wait 0.1");
        Assert.NotNull(Get<PlayModee>("PlayModee"));
        Assert.False(Engine.Objects.Any(o => o.name == "MainMenuee"));
    }

    [Fact]
    public void SettingsSaveAndApplyTheSlidersWhileOpen()
    {
        Run("SettingFunc");
        Assert.True(On("SettingPanel"));
        // While settings are open, slider values are saved and applied to the audio sources after
        // a frame.
        Get<UnityEngine.UI.Slider>("SoundSlider").value = 0.3f;
        Get<UnityEngine.UI.Slider>("MusicSlider").value = 0.8f;
        Run("wait 0.1");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Sound"));
        Assert.Equal(0.8f, Get<AudioSource>("Music").volume);

        Run("ChangeControls 2");
        Assert.Equal(2, Get<RCC_MobileButtons>("RCCCanvas").controller);
        // Reset restores both volumes to 1 and the controller to scheme 1.
        Run("ResetSetting");
        Assert.Equal(new[] { 1f, 1f }, new[] { PlayerPrefs.GetFloat("Sound"), PlayerPrefs.GetFloat("Music") });
        Assert.Equal(1f, Get<AudioSource>("Sound").volume);
        Assert.Equal(1, Get<RCC_MobileButtons>("RCCCanvas").controller);

        Run("AcceptFunc");
        Assert.False(On("SettingPanel"));
        // After Accept closes the panel, slider moves are no longer saved.
        Get<UnityEngine.UI.Slider>("SoundSlider").value = 0.5f;
        Run("wait 0.1");
        Assert.Equal(1f, PlayerPrefs.GetFloat("Sound"));
    }

    [Fact]
    public void BackClosesEachPanel()
    {
        // Each BackFunc number closes one panel: 2 the level manager, 1 car selection, 3 the
        // in-app panel, 4 not-enough-coins and 5 buy-first.
        Run("PlayFunc 1", "PlayFunc 2", "BackFunc 2");
        Assert.True(On("CarSelectionPanel"));
        Assert.False(On("LevelManagerPanel"));
        Run("BackFunc 1");
        Assert.True(On("MainPanel"));
        Assert.False(On("CarSelectionPanel"));
        Run("InAppFunc", "BackFunc 3");
        Assert.False(On("InAppPanel"));
        Run("PlayFunc 1", "CarSelectionFunc 2", "CarSelectionFunc 3", "BackFunc 4");
        Assert.False(On("NotEnoughCoinsPanel"));
        Run("PlayFunc 2", "BackFunc 5");
        Assert.False(On("FirstBuyCarPanel"));
    }

    [Fact]
    public void EscapeClosesTheOpenPanelOrOpensQuit()
    {
        // Escape closes the top panel first: the level manager returns to car selection, and a
        // difficulty sub-panel returns to its difficulty panel.
        Run("PlayFunc 1", "PlayFunc 2", "key Escape");
        Assert.True(On("CarSelectionPanel"));
        Assert.False(On("LevelManagerPanel"));
        Run("LevelDifficultyFunc 0", "LevelDifficultyFunc 3", "key Escape");
        Assert.False(On("HardPanel"));
        Assert.True(On("DifficultyPanel"));
        // Two more presses close the difficulty panel and then car selection, back to the main
        // panel.
        Run("key Escape", "key Escape");
        Assert.False(On("DifficultyPanel"));
        Assert.True(On("MainPanel"));
        Assert.False(On("CarSelectionPanel"));
        // Escape with settings open only closes them. Only an escape on the bare main panel opens
        // the quit panel, and another press closes it.
        Run("SettingFunc", "key Escape");
        Assert.False(On("SettingPanel"));
        Assert.False(On("QuitePanel"));
        Run("key Escape");
        Assert.True(On("QuitePanel"));
        Run("key Escape");
        Assert.False(On("QuitePanel"));
        Assert.True(On("MainPanel"));
    }

    [Fact]
    public void QuitAsksCancelsAndQuits()
    {
        // QuiteFunc 1 asks and pauses audio, 2 cancels, unpauses and shows an ad, and 3 requests
        // the quit.
        Run("QuiteFunc 1");
        Assert.True(On("QuitePanel"));
        Assert.False(On("MainPanel"));
        Assert.True(AudioListener.pause);

        Run("QuiteFunc 2");
        Assert.False(On("QuitePanel"));
        Assert.False(AudioListener.pause);
        Assert.EndsWith("Advertisement.Show\n", Output.ToString());
        Assert.False(Engine.QuitCalled);

        Run("QuiteFunc 3");
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void CoinsFromAdsVideosAndPurchasesAreSavedAndShown()
    {
        // 50 starting, plus 10000 from the purchase, plus 150 from the free-coins and video
        // rewards together, gives 10200.
        Run("FreeCoinsFunc", "FreeVideoFunc", "InAppBuyingFunc give10000coinson1.99doller");

        Assert.Equal("10200", Text("CoinsText"));
        Assert.Equal(10200, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Contains("Advertisement.Show", Output.ToString());
        Assert.False(On("NetworkErrorPanel"));
    }

    [Theory]
    [InlineData("give5000coinson1.49doller", 5050)]
    [InlineData("give20000coinson2.99doller", 20050)]
    [InlineData("unknown product", 50)]
    public void EachProductPaysItsCoins(string product, int coins)
    {
        // An unrecognised product id pays nothing, leaving the starting 50.
        Run("InAppBuyingFunc " + product);
        Assert.Equal(coins, PlayerPrefs.GetInt("PlayerCoins"));
    }

    [Fact]
    public void FreeCoinsWithNoAdReadyShowsANetworkError()
    {
        // With the ads library reported as not initialised, free coins open the network-error
        // panel and the balance stays at 50.
        UnityEngine.Advertisements.Advertisement.isInitialized = false;
        Run("FreeCoinsFunc");
        Assert.True(On("NetworkErrorPanel"));
        Assert.Equal("50", Text("CoinsText"));

        Run("OkNetworkError");
        Assert.False(On("NetworkErrorPanel"));
    }

    [Fact]
    public void InAppPanelOpensFromTheMenuAndFromNotEnoughCoins()
    {
        Run("InAppFunc");
        Assert.True(On("InAppPanel"));
        // From the not-enough-coins panel, the in-app handler swaps that panel for the in-app
        // panel.
        Run("BackFunc 3", "PlayFunc 1", "CarSelectionFunc 2", "CarSelectionFunc 3", "InAppNotEnoughCoinsFunc");
        Assert.False(On("NotEnoughCoinsPanel"));
        Assert.True(On("InAppPanel"));
    }

    [Fact]
    public void ResetClearsProgress()
    {
        // Progress, play time, top speed, take-downs, the remove-ads flag, bought coins and hard
        // mode are all set before the reset runs.
        PlayerPrefs.SetInt("CompleteMissionsCounter", 3);
        PlayerPrefs.SetFloat("PlayerPlayTotalTime", 100);
        PlayerPrefs.SetInt("PlayerTopSpeed", 250);
        PlayerPrefs.SetInt("TakeDownsCounter", 4);
        PlayerPrefs.SetString("playtimestr", "1:40 min");
        PlayerPrefs.SetInt("RemoveAds", 1);
        Run("InAppBuyingFunc give5000coinson1.49doller", "LevelDifficultyFunc 3", "ResetFunc");

        // Reset returns coins to 50 and every other counter and the remove-ads flag to 0. It also
        // restores the default play-time text, car 1 as the current car and easy mode alone.
        Assert.Equal(new[] { 0, 50, 0, 0, 0 }, new[] { "CompleteMissionsCounter", "PlayerCoins", "PlayerTopSpeed", "TakeDownsCounter", "RemoveAds" }.Select(key => PlayerPrefs.GetInt(key)));
        Assert.Equal(0f, PlayerPrefs.GetFloat("PlayerPlayTotalTime"));
        Assert.Equal("00 : 00 min", PlayerPrefs.GetString("playtimestr"));
        Assert.Equal("Police Car Moderen 1", PlayerPrefs.GetString("CurrentCar"));
        Assert.Equal(new[] { true, false, false }, new[] { MainMenuee.EasyMode, MainMenuee.MediumMode, MainMenuee.HardMode });
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        // Each link handler logs one URL-open line, in call order, and the promotions handler
        // passes its argument through unchanged.
        Run("TopGame", "Rateus", "GamePromtionsURLFunc https://example.com/game");

        string[] opened = Output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL ")).ToArray();
        Assert.Equal(3, opened.Length);
        Assert.Contains("developer?id=", opened[0]);
        Assert.Contains("details?id=", opened[1]);
        Assert.Equal("OpenURL https://example.com/game", opened[2]);
    }

    [Fact]
    public void AdsSkippedWhenRemoveAdsIsSet()
    {
        // With the remove-ads flag set, navigation and a cancelled quit show neither a full ad nor
        // a banner.
        PlayerPrefs.SetInt("RemoveAds", 1);
        Run("PlayFunc 1", "PlayFunc 2", "BackFunc 2", "BackFunc 1", "QuiteFunc 1", "QuiteFunc 2");
        Assert.DoesNotContain("Advertisement.Show", Output.ToString());
        Assert.DoesNotContain("Banner.Show", Output.ToString());
    }
}
