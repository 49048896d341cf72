/*
 * Runs a main-menu screen: it switches panels, lets the player browse and buy cars with a coin
 * balance, pick a level and difficulty, change volumes and start the game scene. Start calls
 * CurrentStatusOfGame, which rebuilds locks, coins, unlocked levels, stats and volumes from
 * PlayerPrefs. Later methods write back to the same keys, so PlayerPrefs is the state shared with
 * the gameplay scene, together with the static LevelNo and difficulty flags. UI buttons call the
 * public methods with an int index that picks a branch, while Update flashes the sirens and
 * handles Escape through PanelsOnOff.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class MainMenuee : MonoBehaviour {

    /// <summary>
    /// Cars shown one at a time. Each car's GameObject name is also its PlayerPrefs ownership key
    /// (1 means owned) and the value stored under "CurrentCar". CarLocks, CarPrices and the five
    /// slider value arrays are parallel to it and indexed by counter, so they need at least as many
    /// entries.
    /// </summary>
    public GameObject[] PoliceCar;
    public GameObject MainPanel, SettingPanel, CarSelectionPanel, DifficultyPanel, EasyPanel, MediumPanel, HardPanel;
    public GameObject LevelManagerPanel, InAppPanel, QuitePanel;
    /// <summary>
    /// LevelsLock is indexed from 1 up to the saved CompleteMissionsCounter. Entry 0 is never
    /// hidden here.
    /// </summary>
    public GameObject[] CarLocks, LevelsLock;
    public int[] CarPrices;
    public GameObject BuyButton, NotEnoughCoinsPanel, FirstBuyCarPanel;
    public GameObject[] LevelsInfoText;
    public Slider TopSpeedSlider, AccelerationSider, StrengthSlider, DurabilitySlider, HandlingSlider;
    public float[] TopSpeedSliderValues, AccelerationSiderValues, StrengthSliderValues, DurabilitySliderValues, HandlingSliderValues;
    public Vector3[] CarFeatures;
    public Vector2[] CarFeatures2;
    public Text[] TimePlayedText, TopSpeedText, TakeDownsText, CoinsText, PlayerPlayTimeText;
    public float TimePlayedTotal = 36f, TopSpeedTotal = 37f, TakeDownsTotal = 38f;
    /// <summary>
    /// The value 50 is only the first-run default. CurrentStatusOfGame passes it as the fallback
    /// when "PlayerCoins" is not saved yet.
    /// </summary>
    public int Coins = 50;
    /// <summary>
    /// Index of the car on display. CarSelectionFunc wraps it into 0..PoliceCar.Length-1 after each
    /// step.
    /// </summary>
    public int counter;
    public GameObject DiffcultyButton;
    /// <summary>
    /// These statics keep their values across SceneManager.LoadScene, so the loaded scene can read
    /// them. They start all true. LevelDifficultyFunc and ResetFunc leave exactly one of them true.
    /// </summary>
    public static bool EasyMode = true;
    public static bool MediumMode = true;
    public static bool HardMode = true;
    /// <summary>
    /// Start sets this from the saved mission count. PlayLevelFunc then overwrites it with the
    /// level the player picks.
    /// </summary>
    public static int LevelNo = 1;
    public Slider SoundSlider, MusicSlider;

    public AudioClip Sound;
    /// <summary>
    /// Index 0 plays button clicks and sound effects, and index 1 plays music. Their volumes follow
    /// the "Sound" and "Music" keys.
    /// </summary>
    public AudioSource[] SoundMusicAudioSours;
    public GameObject LoadingPanel, NetworkErrorPanel;

    private void Start()
    {
        // This must run first so that locks, coins and volumes are restored before the player
        // touches anything.
        CurrentStatusOfGame();
        LevelNo = PlayerPrefs.GetInt("CompleteMissionsCounter");
    }

    public GameObject RedSiren, BlueSiren;

    private void Update()
    {
        // Swapping the two objects every frame makes the red and blue sirens alternate at the
        // frame rate.
        if (RedSiren.activeSelf)
        {
            RedSiren.SetActive(false);
            BlueSiren.SetActive(true);
        }
        else
        {
            RedSiren.SetActive(true);
            BlueSiren.SetActive(false);
        }

        PanelsOnOff();

        // While settings are open, both slider values are saved and applied every frame. Closing
        // the panel keeps whatever value was last written.
        if (SettingPanel.activeSelf)
        {
            PlayerPrefs.SetFloat("Sound", SoundSlider.value);
            SoundMusicAudioSours[0].volume = PlayerPrefs.GetFloat("Sound");

            PlayerPrefs.SetFloat("Music", MusicSlider.value);
            SoundMusicAudioSours[1].volume = PlayerPrefs.GetFloat("Music");

        }
    }
    /// <summary>
    /// The Escape checks form one else-if chain, so a single press closes only the first matching
    /// panel. Difficulty sub-panels close before DifficultyPanel, because that branch requires all
    /// three to be hidden. The second chain runs every frame, with or without Escape, and hides the
    /// panel that sits under whichever screen is active.
    /// </summary>
    void PanelsOnOff()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && MainPanel.activeSelf && !SettingPanel.activeSelf)
        {
            // On the main menu with settings closed, Escape opens the quit dialog instead of
            // closing anything.
            QuiteFunc(1);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && QuitePanel.activeSelf)
        {
            QuiteFunc(2);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && CarSelectionPanel.activeSelf && !DifficultyPanel.activeSelf && !NotEnoughCoinsPanel.activeSelf)
        {
            // Car selection returns to the main menu only when none of its overlays is open.
            CarSelectionPanel.SetActive(false);
            MainPanel.SetActive(true);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && LevelManagerPanel.activeSelf)
        {
            CarSelectionPanel.SetActive(true);
            LevelManagerPanel.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && SettingPanel.activeSelf)
        {
            MainPanel.SetActive(true);
            SettingPanel.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && DifficultyPanel.activeSelf && !EasyPanel.activeSelf && !MediumPanel.activeSelf && !HardPanel.activeSelf)
        {
            DifficultyPanel.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && EasyPanel.activeSelf)
        {
            EasyPanel.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && MediumPanel.activeSelf)
        {
            MediumPanel.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && HardPanel.activeSelf)
        {
            HardPanel.SetActive(false);
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && NotEnoughCoinsPanel.activeSelf)
        {
            NotEnoughCoinsPanel.SetActive(false);
        }

        // The SetActive(true) calls in this chain only re-assert panels that are already active.
        // The effective work is hiding the panel underneath.
        if (QuitePanel.activeSelf)
        {
            MainPanel.SetActive(false);
            QuitePanel.SetActive(true);
        }
        else if (CarSelectionPanel.activeSelf)
        {
            CarSelectionPanel.SetActive(true);
            MainPanel.SetActive(false);
        }
        else if (LevelManagerPanel.activeSelf)
        {
            LevelManagerPanel.SetActive(true);
            CarSelectionPanel.SetActive(false);
        }


    }
    /// <summary>
    /// Index 1 opens car selection. Index 2 moves on to level selection. BuyButton is hidden only
    /// when CarSelectionFunc or CurrentStatusOfGame found the shown car owned, so index 2 proceeds
    /// only for owned cars and otherwise shows FirstBuyCarPanel.
    /// </summary>
    public void PlayFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        if (index == 1)
        {
            CarSelectionPanel.SetActive(true);


        }
        else if (index == 2)
        {
            if (!BuyButton.activeSelf)
            {
                LevelManagerPanel.SetActive(true);
                CarSelectionPanel.SetActive(false);

                // The gameplay scene can read the chosen car by its object name under this key.
                PlayerPrefs.SetString("CurrentCar", PoliceCar[counter].name);



                // The level screen always opens with info entry 0 showing and every difficulty
                // panel closed.
                foreach (var item in LevelsInfoText)
                {
                    item.SetActive(false);
                }
                LevelsInfoText[0].SetActive(true);
                EasyPanel.SetActive(false);
                MediumPanel.SetActive(false);
                HardPanel.SetActive(false);
                DifficultyPanel.SetActive(false);

                // A "RemoveAds" value of 0, which is also GetInt's result when the key is missing,
                // means ads are shown. Every ad call in this class uses the same test.
                if (PlayerPrefs.GetInt("RemoveAds") == 0)
                {
                    AdsManager.Instance.ShowBannerAtBottom();
                }
            }
            else
            {
                FirstBuyCarPanel.SetActive(true);
            }
        }
    }
    public void SettingFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        SettingPanel.SetActive(true);
    }

    /// <summary>
    /// Setting both sliders to 1 takes effect through Update, which saves them while settings are
    /// open. It also switches the controls to mode 1 through the object tagged "RCCCanvas".
    /// </summary>
    public void ResetSetting()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        SoundSlider.value = 1;
        MusicSlider.value = 1;

        GameObject.FindGameObjectWithTag("RCCCanvas").GetComponent<RCC_MobileButtons>().ChangeController(1);

    }


    public void AcceptFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        SettingPanel.SetActive(false);
    }

    /// <summary>
    /// Every coin label shows the same balance. Each method that changes Coins calls this
    /// afterwards.
    /// </summary>
    public void CoinsFunc()
    {
        foreach (var item in CoinsText)
        {
            item.text = Coins + "";

        }
    }

    public void TimePlayedFunc(string playtime)
    {
        foreach (var item in TimePlayedText)
        {
            item.text = playtime;

        }
    }
    public void TopSpeedFunc(int CarSpeed)
    {
        foreach (var item in TopSpeedText)
        {
            item.text = CarSpeed + "";

        }
    }
    public void TakeDownsFunc(int takedown)
    {
        foreach (var item in TakeDownsText)
        {
            item.text = takedown + "";

        }
    }
    /// <summary>
    /// Index 1 leaves car selection for the main menu. Index 2 leaves level selection for car
    /// selection. Index 3 closes the shop. Indexes 4 and 5 close the two car-purchase notices. Only
    /// the first three may show an ad.
    /// </summary>
    public void BackFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        if (index == 1)
        {
            CarSelectionPanel.SetActive(false);
            MainPanel.SetActive(true);

            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                AdsManager.Instance.ShowUnityAdmob();
            }


        }
        else if (index == 2)
        {
            LevelManagerPanel.SetActive(false);
            CarSelectionPanel.SetActive(true);

            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                AdsManager.Instance.ShowUnityAdmob();
            }


        }
        else if (index == 3)
        {
            InAppPanel.SetActive(false);

            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                AdsManager.Instance.ShowUnityAdmob();
            }


        }
        else if (index == 4)
        {
            NotEnoughCoinsPanel.SetActive(false);
        }
        else if (index == 5)
        {
            FirstBuyCarPanel.SetActive(false);
        }
    }

    public void InAppFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        InAppPanel.SetActive(true);
    }
    public void ChangeControls(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        GameObject.FindGameObjectWithTag("RCCCanvas").GetComponent<RCC_MobileButtons>().ChangeController(index);
    }
    /// <summary>
    /// Index 1 opens the quit dialog and pauses all audio through AudioListener.pause. Index 2
    /// closes it and resumes audio. Index 3 exits the application, which has no effect in the
    /// editor.
    /// </summary>
    public void QuiteFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        if (index == 1)
        {
            AudioListener.pause = true;
            MainPanel.SetActive(false);
            QuitePanel.SetActive(true);
        }
        else if (index == 2)
        {
            AudioListener.pause = false;
            MainPanel.SetActive(true);
            QuitePanel.SetActive(false);

            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                AdsManager.Instance.ShowUnityAdmob();
            }
        }
        else if (index == 3)
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// The index doubles as the level number and the LevelsInfoText entry, so it must lie within
    /// that array.
    /// </summary>
    public void PlayLevelFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        LevelNo = index;

        foreach (var item in LevelsInfoText)
        {
            item.SetActive(false);
        }
        LevelsInfoText[LevelNo].SetActive(true);
    }
    /// <summary>
    /// LoadScene finishes on the next frame, so the ad calls after it still run in this scene.
    /// Audio stays paused until the next menu's CurrentStatusOfGame unpauses it.
    /// </summary>
    public void StartLevel()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        AudioListener.pause = true;

        LoadingPanel.SetActive(true);

        SceneManager.LoadScene(1);

        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            AdsManager.Instance.HideBanner();
            AdsManager.Instance.ShowUnityAdmob();
        }
    }
    /// <summary>
    /// Index 1 steps back, 2 steps forward and 3 buys the shown car. The buy branch runs before the
    /// wrap, so it relies on counter already being in range. Example with 4 cars: counter 0 and
    /// index 1 gives -1, which wraps to 3. Counter 3 and index 2 gives 4, which wraps to 0.
    /// </summary>
    public void CarSelectionFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        if (index == 1)
        {
            counter--;
        }
        else if (index == 2)
        {
            counter++;
        }
        else if (index == 3)
        {
            print(Coins);
            // Buying with a price of 300 and 350 coins leaves 50 coins. The car is marked owned
            // and the balance is saved at once.
            if (CarPrices[counter] <= Coins)
            {
                PlayerPrefs.SetInt(PoliceCar[counter].name, 1);
                Coins -= CarPrices[counter];
                PlayerPrefs.SetInt("PlayerCoins", Coins);
                CarLocks[counter].SetActive(false);
                BuyButton.SetActive(false);

                CoinsFunc();

            }
            else
            {
                NotEnoughCoinsPanel.SetActive(true);
            }
        }

        if (counter < 0)
        {
            counter = PoliceCar.Length - 1;
        }

        if (counter > PoliceCar.Length - 1)
        {
            counter = 0;
        }

        // All locks are hidden first, and then only the displayed car's lock is shown again if it
        // is not owned.
        foreach (var item in CarLocks)
        {
            item.SetActive(false);
        }

        TopSpeedSlider.value = TopSpeedSliderValues[counter];
        AccelerationSider.value = AccelerationSiderValues[counter];
        StrengthSlider.value = StrengthSliderValues[counter];
        DurabilitySlider.value = DurabilitySliderValues[counter];
        HandlingSlider.value = HandlingSliderValues[counter];

        // GetInt returns 0 for a car that was never bought, so that car shows its lock and Buy
        // button and hides the difficulty button.
        if (PlayerPrefs.GetInt(PoliceCar[counter].name) == 1)
        {
            CarLocks[counter].SetActive(false);
            BuyButton.SetActive(false);
            DiffcultyButton.SetActive(true);
        }
        else
        {
            CarLocks[counter].SetActive(true);
            BuyButton.SetActive(true);
            DiffcultyButton.SetActive(false);
        }


        foreach (var item in PoliceCar)
        {
            item.SetActive(false);

        }

        PoliceCar[counter].SetActive(true);
    }

    /// <summary>
    /// Car 0 is marked owned on every run, so at least one car can always be played.
    /// </summary>
    public void CurrentStatusOfGame()
    {
        AudioListener.pause = false;

        PlayerPrefs.SetInt(PoliceCar[0].name, 1);
        CarLocks[0].SetActive(false);
        BuyButton.SetActive(false);
        PoliceCar[0].SetActive(true);

        LevelsInfoText[0].SetActive(true);

        TopSpeedSlider.value = TopSpeedSliderValues[0];
        AccelerationSider.value = AccelerationSiderValues[0];
        StrengthSlider.value = StrengthSliderValues[0];
        DurabilitySlider.value = DurabilitySliderValues[0];
        HandlingSlider.value = HandlingSliderValues[0];



        //Cars
        for (int i = 0; i < PoliceCar.Length; i++)
        {
            if (PlayerPrefs.GetInt(PoliceCar[i].name) == 1)
            {
                CarLocks[i].SetActive(false);
            }
        }

        Coins = PlayerPrefs.GetInt("PlayerCoins", Coins);
        CoinsFunc();

        // The loop limit defaults to 1 when no mission count is saved. A count of 3 hides
        // LevelsLock[1] through [3], and a count of 0 (after ResetFunc) hides none. LevelsLock
        // needs count+1 entries.
        for (int i = 1; i <= PlayerPrefs.GetInt("CompleteMissionsCounter", 1); i++)
        {
            LevelsLock[i].SetActive(false);
        }

        TimePlayedFunc(PlayerPrefs.GetString("playtimestr", "00 : 00 min"));
        TopSpeedFunc(PlayerPrefs.GetInt("PlayerTopSpeed", 0));
        TakeDownsFunc(PlayerPrefs.GetInt("TakeDownsCounter", 0));

        //Sounds
        SoundSlider.value = PlayerPrefs.GetFloat("Sound", 1);
        SoundMusicAudioSours[0].volume = PlayerPrefs.GetFloat("Sound", 1);

        MusicSlider.value = PlayerPrefs.GetFloat("Music", 1);
        SoundMusicAudioSours[1].volume = PlayerPrefs.GetFloat("Music", 1);
    }

    public void SelectCarFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        PlayerPrefs.SetString("CurrentCar", PoliceCar[counter].name);
    }
    public void InAppNotEnoughCoinsFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        NotEnoughCoinsPanel.SetActive(false);
        InAppPanel.SetActive(true);
    }

    /// <summary>
    /// Each known product id adds a fixed number of coins. An unknown id adds nothing, but the
    /// balance is still saved and the labels are refreshed.
    /// </summary>
    public void InAppBuyingFunc(string productId)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        if (productId == "give5000coinson1.49doller")
        {
            Coins += 5000;
        }
        else if (productId == "give10000coinson1.99doller")
        {
            Coins += 10000;
        }
        else if (productId == "give20000coinson2.99doller")
        {
            Coins += 20000;
        }

        PlayerPrefs.SetInt("PlayerCoins", Coins);
        CoinsFunc();
    }

    /// <summary>
    /// This adds 100 coins straight away, without checking any ad state.
    /// </summary>
    public void FreeVideoFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        Coins += 100;
        PlayerPrefs.SetInt("PlayerCoins", Coins);
        CoinsFunc();

    }

    /// <summary>
    /// Whatever index is passed, this resets the level info display to entry 0.
    /// </summary>
    public void LevelsInfoOnLocksFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        foreach (var item in LevelsInfoText)
        {
            item.SetActive(false);
        }   
        LevelsInfoText[0].SetActive(true);
    }

    /// <summary>
    /// This only writes defaults to PlayerPrefs and the statics. Locks and stat labels are rebuilt
    /// from those values by CurrentStatusOfGame. Per-car ownership keys are left unchanged.
    /// </summary>
    public void ResetFunc()
    {
        PlayerPrefs.SetInt("CompleteMissionsCounter", 0);
        Coins = 50;
        PlayerPrefs.SetInt("PlayerCoins", Coins);
        PlayerPrefs.SetFloat("PlayerPlayTotalTime", 0);
        PlayerPrefs.SetInt("PlayerTopSpeed", 0);
        PlayerPrefs.SetInt("TakeDownsCounter", 0);
        PlayerPrefs.SetString("playtimestr", "00 : 00 min");
        PlayerPrefs.SetInt("RemoveAds", 0);
        PlayerPrefs.SetString("CurrentCar", PoliceCar[0].name);

        EasyMode = true;
        MediumMode = false;
        HardMode = false;
    }

    /// <summary>
    /// Index 0 opens the difficulty panel. Indexes 1 to 3 open the matching sub-panel and set
    /// exactly one mode flag. Index 4 closes the difficulty panel, and index 5 closes all three
    /// sub-panels.
    /// </summary>
    public void LevelDifficultyFunc(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        if (index == 0)
        {
            DifficultyPanel.SetActive(true);
        }
        else if (index == 1)
        {
            EasyPanel.SetActive(true);
            EasyMode = true;
            MediumMode = false;
            HardMode = false;
        }
        else if (index == 2)
        {
            MediumPanel.SetActive(true);
            EasyMode = false;
            MediumMode = true;
            HardMode = false;
        }
        else if (index == 3)
        {
            HardPanel.SetActive(true);
            EasyMode = false;
            MediumMode = false;
            HardMode = true;
        }
        else if (index == 4)
        {
            DifficultyPanel.SetActive(false);
        }
        else if (index == 5)
        {
            EasyPanel.SetActive(false);
            MediumPanel.SetActive(false);
            HardPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Coins are credited only when Advertisement.IsReady reports true, before the ad is shown.
    /// Otherwise the network error panel appears and the balance stays unchanged.
    /// </summary>
    public void FreeCoinsFunc()
    {
        if (Advertisement.IsReady())
        {
            Coins += 50;

            PlayerPrefs.SetInt("PlayerCoins", Coins);

            CoinsFunc();

            AdsManager.Instance.ShowUnityAdmob();
        }
        else
        {
            NetworkErrorPanel.SetActive(true);
        }
    }

    public void OkNetworkError()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);

        NetworkErrorPanel.SetActive(false);
    }

    /// <summary>
    /// Opens an external store page through the platform's URL handler.
    /// </summary>
    public void TopGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=MELLELIA+Games");
    }

    public void Rateus()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.jalrazo.us.police.cop.duty.car.simulator");
    }

    
}
