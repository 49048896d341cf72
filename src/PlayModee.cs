/*
 * Runs one gameplay session of a police chase. On start it reads the chosen level, car and
 * difficulty from MainMenuee statics and PlayerPrefs, sets up the car, road blocks, traffic,
 * opponent speed and countdown, then loads saved coins, play time and volumes. Each frame it
 * handles Escape for pause and settings, saves slider volumes and adds to play time. It also
 * watches player health, the TimeScript countdown and opponent health, ending the run as failed
 * or, a second later, as complete. UI buttons call the public methods, which share Time.timeScale
 * and AudioListener.pause as the pause state; CurrentStatus resets both when the scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class PlayModee : MonoBehaviour
{

    /// <summary>
    /// Coin balance shown in every CoinsText; on start it is replaced by the saved "PlayerCoins"
    /// value, which also defaults to 50.
    /// </summary>
    public int Coins = 50;
    public GameObject[] PoliceCars;
    public GameObject PausePanel, MissionFailedPanel, MissionCompletePanel, SettingPanel, LoadingPanel;
    /// <summary>
    /// Each array is a group of labels that all receive the same text: coin balance, elapsed level
    /// time, or total play time.
    /// </summary>
    public Text[] CoinsText, TimeText, PlayerPlayTimeText;
    public bool GameStope;
    public Slider PlayerHealthSlider, OpponentHealthSlider;
    /// <summary>
    /// Set per car and per difficulty in CurrentStatus; this class only assigns them.
    /// </summary>
    public float PlayerCarDamage = 0.5f, OpponentCarDamage = 0.5f;
    /// <summary>
    /// Set when the failure branch runs so it does not run again; while it is false, play time
    /// keeps adding up.
    /// </summary>
    public bool GameOverBool;
    public GameObject[] RoadBlocks, TrafficCars;
    /// <summary>
    /// Level time after the difficulty cut, captured in Start; elapsed time is this minus the
    /// TimeScript's remaining time.
    /// </summary>
    float TotalTimeInitial;
    public int CoinsOnWin = 2000;
    public float PlayerPlayTime;
    public string playtimestr;
    public Slider SoundSlider, MusicSlider;
    public AudioClip Sound;
    /// <summary>
    /// Index 0 plays button clicks and follows the Sound slider, index 1 follows Music;
    /// CurrentStatus replaces both with sources found by tag.
    /// </summary>
    public AudioSource[] SoundMusicAudioSours;



    /// <summary>
    /// Emissive light meshes blinked by the three Police*Lights methods; each flag holds that
    /// light's current bright or dim phase.
    /// </summary>
    private Renderer RedLight, WhiteLight, BlueLight;
    private bool Lightbool = true, WhiteLightbool = true, BlueLightbool = true;
    public GameObject NetworkErrorPanel;

    /// <summary>
    /// Indexed by MainMenuee.LevelNo together with TimePerLevel, so all three need an entry for
    /// every level number.
    /// </summary>
    public GameObject[] PlayerCarPositions, AllLevels;
    public float[] TimePerLevel;
    
    void Start()
    {
        AdsManager.Instance.HideBanner();
        // CurrentStatus runs first because it sets the countdown from the level and difficulty, so
        // the total captured below already includes the difficulty cut.
        CurrentStatus();

        RedLight = GameObject.FindGameObjectWithTag("RedLight").GetComponent<MeshRenderer>();
        WhiteLight = GameObject.FindGameObjectWithTag("WhiteLight").GetComponent<MeshRenderer>();
        BlueLight = GameObject.FindGameObjectWithTag("BlueLight").GetComponent<MeshRenderer>();
        TotalTimeInitial = GetComponent<TimeScript>().totalTime;
        // The different periods make the three lights blink out of step; each call flips one
        // light.
        InvokeRepeating("PoliceRedLights", 0f, 0.25f);
        InvokeRepeating("PoliceWhiteLights", 0f, 0.20f);
        InvokeRepeating("PoliceBlueLights", 0f, 0.15f);
     
    }

    

    void Update()
    {
        
        PanelOnOff();
        // While settings are open, slider values are saved and applied every frame, so a drag or
        // ResetSetting takes effect at once.
        if (SettingPanel.activeSelf)
        {
            PlayerPrefs.SetFloat("Sound", SoundSlider.value);
            SoundMusicAudioSours[0].volume = PlayerPrefs.GetFloat("Sound");

            PlayerPrefs.SetFloat("Music", MusicSlider.value);
            SoundMusicAudioSours[1].volume = PlayerPrefs.GetFloat("Music");
        }
        if (!GameOverBool)
        {
            PlayerPlayTime += Time.deltaTime;
            PlayerPlayTimeFunc(PlayerPlayTime);

            // Failure happens when the health bar is empty or the countdown is at or below zero;
            // freezing time, disabling the TimeScript and setting GameOverBool make this branch
            // run once.
            if (PlayerHealthSlider.value <= 0 || GetComponent<TimeScript>().totalTime <= 0)
            {

                AudioListener.pause = true;
                MissionFailedPanel.SetActive(true);
                    // UpdateLevelTimer computes elapsed time itself, so the value passed here does
                    // not change the text.
                    UpdateLevelTimer(TotalTimeInitial);
                    CoinsFunc();
                    GameOverBool = true;
                    GetComponent<TimeScript>().enabled = false;
                    Time.timeScale = 0;
                if (PlayerPrefs.GetInt("RemoveAds") == 0)
                {
                    AdsManager.Instance.ShowBannerAtBottom();


                    AdsManager.Instance.ShowUnityAdmob();
                 
                }
             }
            // Win happens when opponent health is empty; the panel and IsInvoking checks stop the
            // delayed MissionCompleteFunc from being scheduled again on later frames.
            if (OpponentHealthSlider.value <= 0)
            {
                if (!MissionCompletePanel.activeSelf && !IsInvoking("MissionCompleteFunc"))
                {
                        PlayerPlayTimeFunc(PlayerPlayTime);
                        Invoke("MissionCompleteFunc", 1);
                }
           }
      }
   }
    /// <summary>
    /// Escape opens pause only when no panel is showing, closes pause if it is open, and otherwise
    /// closes settings and resumes; the pause check wins if both panels are open.
    /// </summary>
    void PanelOnOff()
    {


        if (Input.GetKeyDown(KeyCode.Escape) && !SettingPanel.activeSelf && !MissionCompletePanel.activeSelf &&!MissionFailedPanel.activeSelf && !PausePanel.activeSelf)
        {
              
                    PauseFunc();
         
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && PausePanel.activeSelf)
        {
        
                ResumeFunc();
                  

        }
        else if (Input.GetKeyDown(KeyCode.Escape) && SettingPanel.activeSelf)
        {
            SettingPanel.SetActive(false);
            ResumeFunc();
        }
    }
    /// <summary>
    /// Freezes the game behind the pause panel: mutes the listener, refreshes elapsed time and coin
    /// labels, saves play time and stops time; ads show unless "RemoveAds" is nonzero.
    /// </summary>
    public  void PauseFunc()
    {
        AudioListener.pause = true;
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        UpdateLevelTimer(TotalTimeInitial);
        CoinsFunc();
        PausePanel.SetActive(true);
        GameStope = true;
        PlayerPlayTimeFunc(PlayerPlayTime);
        Time.timeScale = 0;
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            AdsManager.Instance.ShowBannerAtBottom();


            AdsManager.Instance.ShowUnityAdmob();

        }

    }
    /// <summary>
    /// Undoes PauseFunc's mute, panel, flag and time freeze; the settings panel is left as it is.
    /// </summary>
    public void  ResumeFunc()
    {
             
        AudioListener.pause = false;
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        PausePanel.SetActive(false);
        GameStope = false;
     
        Time.timeScale = 1;
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            AdsManager.Instance.HideBanner();

        }
    }
    /// <summary>
    /// Reloads build index 1, the scene NextFunc also loads, with the same level number; the new
    /// scene's CurrentStatus restores time scale and audio.
    /// </summary>
    public void RestartFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        LoadingPanel.SetActive(true);
        SceneManager.LoadScene(1);
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            AdsManager.Instance.ShowUnityAdmob();
            AdsManager.Instance.HideBanner();
        }
    }
    /// <summary>
    /// Goes to build index 0 after saving play time; time scale is reset because it carries across
    /// scene loads and a paused game would stay frozen.
    /// </summary>
    public void HomeFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        PlayerPlayTimeFunc(PlayerPlayTime);
        LoadingPanel.SetActive(true);
        SceneManager.LoadScene(0);
        Time.timeScale = 1;
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            AdsManager.Instance.HideBanner();
            AdsManager.Instance.ShowUnityAdmob();
        }
    }
    /// <summary>
    /// Opens settings with time stopped; Update then applies the sliders until AcceptFunc or Escape
    /// closes the panel.
    /// </summary>
    public void SettingFunc()
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        CoinsFunc();
        SettingPanel.SetActive(true);
        Time.timeScale = 0;
        AdsManager.Instance.ShowBannerAtBottom();
    }
    public void CoinsFunc()
    {
        for (int i = 0; i < CoinsText.Length; i++)
        {
            CoinsText[i].text = Coins + "";
        }
    }
    /// <summary>
    /// The index is passed to ChangeController on the object tagged "RCCCanvas"; time resumes while
    /// the settings panel stays open.
    /// </summary>
    public void ChangeControls(int index)
    {
        SoundMusicAudioSours[0].PlayOneShot(Sound);
        GameObject.FindGameObjectWithTag("RCCCanvas").GetComponent<RCC_MobileButtons>().ChangeController(index);
        Time.timeScale = 1;

    }
    /// <summary>
    /// Sets both sliders to full and the controller to index 1; Update saves the new volumes
    /// because the settings panel is open.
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
        Time.timeScale = 1;
        AdsManager.Instance.HideBanner();
    }
   
    
    /// <summary>
    /// Sets the scene up for MainMenuee.LevelNo and the difficulty flags, then restores saved
    /// progress and volumes.
    /// </summary>
    public void CurrentStatus()
    {
        AudioListener.pause = false;
        Time.timeScale = 1;
        AllLevels[MainMenuee.LevelNo].SetActive(true);
        // Base countdown for this level; the difficulty checks below may shorten it.
        GetComponent<TimeScript>().totalTime = TimePerLevel[MainMenuee.LevelNo];

        // Turns on the first car whose name matches the saved "CurrentCar"; if none matches, no
        // car is turned on.
        for (int i = 0; i < PoliceCars.Length; i++)
        {

            if (PoliceCars[i].name == PlayerPrefs.GetString("CurrentCar"))
            {
                PoliceCars[i].SetActive(true);
                break;
            }
        }
         // The name checks assume PoliceCars[0] to [4] are the cars named "Police Car Moderen 1"
         // to "5"; each higher car gets more speed, torque and mass and a smaller PlayerCarDamage,
         // from 0.4 down to 0.2.
         if (PlayerPrefs.GetString("CurrentCar") == "Police Car Moderen 1")
        {
            PoliceCars[0].transform.position = PlayerCarPositions[MainMenuee.LevelNo].transform.position;
            PoliceCars[0].GetComponent<RCC_CarControllerV3>().maxspeed = 220;
            PoliceCars[0].GetComponent<RCC_CarControllerV3>().engineTorque = 3000;
            PoliceCars[0].GetComponent<Rigidbody>().mass = 1100;
            PlayerCarDamage = 0.4f;

        }
        else if (PlayerPrefs.GetString("CurrentCar") == "Police Car Moderen 2")
        {
            PoliceCars[1].transform.position = PlayerCarPositions[MainMenuee.LevelNo].transform.position;
            PoliceCars[1].GetComponent<RCC_CarControllerV3>().maxspeed = 250;
            PoliceCars[1].GetComponent<RCC_CarControllerV3>().engineTorque = 3500;
            PoliceCars[1].GetComponent<Rigidbody>().mass = 1150;
            PlayerCarDamage = 0.4f;
        }
        else if (PlayerPrefs.GetString("CurrentCar") == "Police Car Moderen 3")
        {
            PoliceCars[2].transform.position = PlayerCarPositions[MainMenuee.LevelNo].transform.position;
            PoliceCars[2].GetComponent<RCC_CarControllerV3>().maxspeed = 280;
            PoliceCars[2].GetComponent<RCC_CarControllerV3>().engineTorque = 3900;
            PoliceCars[2].GetComponent<Rigidbody>().mass = 1200;
            PlayerCarDamage = 0.35f;
        }
        else if (PlayerPrefs.GetString("CurrentCar") == "Police Car Moderen 4")
        {
            PoliceCars[3].transform.position = PlayerCarPositions[MainMenuee.LevelNo].transform.position;
            PoliceCars[3].GetComponent<RCC_CarControllerV3>().maxspeed = 320;
            PoliceCars[3].GetComponent<RCC_CarControllerV3>().engineTorque = 4500;
            PoliceCars[3].GetComponent<Rigidbody>().mass = 1350;
            PlayerCarDamage = 0.3f;
        }
        else if (PlayerPrefs.GetString("CurrentCar") == "Police Car Moderen 5")
        {
            PoliceCars[4].transform.position = PlayerCarPositions[MainMenuee.LevelNo].transform.position;
            PoliceCars[4].GetComponent<RCC_CarControllerV3>().maxspeed = 400;
            PoliceCars[4].GetComponent<RCC_CarControllerV3>().engineTorque = 5000;
            PoliceCars[4].GetComponent<Rigidbody>().mass = 1400;
            print("car 5");
            PlayerCarDamage = 0.2f;
        }
        // The three difficulty checks are separate ifs, so every flag that is set applies its
        // changes in this order.
        if (MainMenuee.EasyMode == true)
        {
            RoadBlocks[0].SetActive(false);
            RoadBlocks[1].SetActive(false);
            TrafficCars[0].SetActive(true);
            GameObject.FindGameObjectWithTag("Opponent Car").GetComponent<RCC_AICarController>().maximumSpeed = GameObject.FindGameObjectWithTag("Opponent Car").GetComponent<RCC_AICarController>().maximumSpeed;
            OpponentCarDamage = 3.5f;
            GetComponent<TimeScript>().totalTime = GetComponent<TimeScript>().totalTime;
        }
        if (MainMenuee.MediumMode == true)
        {
            // Random.Range with int arguments excludes the upper bound, giving 5 to 9: 5, 6 or 7
            // (three in five) turns on the first road block, 8 or 9 the second.
            int roadBlockRoll = Random.Range(5, 10);
            if (roadBlockRoll <= 7)
            {
                RoadBlocks[0].SetActive(true);
            }
            else
            {
                RoadBlocks[1].SetActive(true);
            }
            TrafficCars[0].SetActive(true);
            TrafficCars[1].SetActive(true);
            GameObject.FindGameObjectWithTag("Opponent Car").GetComponent<RCC_AICarController>().maximumSpeed = 200;
            OpponentCarDamage = 3f;
            // Cuts a quarter of the time: 120 s becomes 90 s.
            GetComponent<TimeScript>().totalTime -= GetComponent<TimeScript>().totalTime / 4;
        }
        if (MainMenuee.HardMode == true)
        {
            RoadBlocks[0].SetActive(true);
            RoadBlocks[1].SetActive(true);
            TrafficCars[0].SetActive(true);
            TrafficCars[1].SetActive(true);
            TrafficCars[2].SetActive(true);

            GameObject.FindGameObjectWithTag("Opponent Car").GetComponent<RCC_AICarController>().maximumSpeed = 300;
            OpponentCarDamage = 2f;
            // Removes 1/2.2 of the time: 120 s becomes about 65.5 s.
            GetComponent<TimeScript>().totalTime -= GetComponent<TimeScript>().totalTime / 2.2f;
        }
        // Coins, play time and volumes come from PlayerPrefs, with defaults 50, 0 and 1.
        Coins = PlayerPrefs.GetInt("PlayerCoins", 50);
        CoinsFunc();

        PlayerPlayTime = PlayerPrefs.GetFloat("PlayerPlayTotalTime");
        PlayerPlayTimeFunc(PlayerPlayTime);

        // Replaces the inspector's sources, so the array must already have at least two slots.
        SoundMusicAudioSours[0] = GameObject.FindGameObjectWithTag("COM").GetComponent<AudioSource>();
        SoundMusicAudioSours[1] = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();


        SoundSlider.value = PlayerPrefs.GetFloat("Sound", 1);
        SoundMusicAudioSours[0].volume = PlayerPrefs.GetFloat("Sound", 1);


        MusicSlider.value = PlayerPrefs.GetFloat("Music", 1);
        SoundMusicAudioSours[1].volume = PlayerPrefs.GetFloat("Music", 1);


    }
    /// <summary>
    /// Ends a won run: stops audio and time, shows elapsed time, pays CoinsOnWin and saves coins
    /// and the take-down count.
    /// </summary>
    public void MissionCompleteFunc()
    {
        AudioListener.pause = true;
        UpdateLevelTimer(TotalTimeInitial);
        MissionCompletePanel.SetActive(true);

        // Progress advances only when the finished level equals the counter (default 1): counter 3
        // on level 3 becomes 4, while level 2 leaves it at 3.
        int completeMissionsCounter = PlayerPrefs.GetInt("CompleteMissionsCounter", 1);
        if (MainMenuee.LevelNo == completeMissionsCounter)
        {
            completeMissionsCounter++;
        }
        PlayerPrefs.SetInt("CompleteMissionsCounter", completeMissionsCounter);

        Coins += CoinsOnWin;
        PlayerPrefs.SetInt("PlayerCoins", Coins);
        CoinsFunc();

        int TakeDownsCounterVariable = PlayerPrefs.GetInt("TakeDownsCounter");
        TakeDownsCounterVariable ++;
        PlayerPrefs.SetInt("TakeDownsCounter", TakeDownsCounterVariable);
        Time.timeScale = 0;
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
           
            
            AdsManager.Instance.ShowBannerAtBottom();


            AdsManager.Instance.ShowUnityAdmob();


        }
    }
    /// <summary>
    /// Shows time used, not time left; the argument is overwritten. With TotalTimeInitial 90 and
    /// 25.4 s remaining, 64.6 s shows as 1:05.
    /// </summary>
    public void UpdateLevelTimer(float totalSeconds)
    {
        totalSeconds = TotalTimeInitial - GetComponent<TimeScript>().totalTime;

        int minutes = Mathf.FloorToInt(totalSeconds / 60f);
        int seconds = Mathf.RoundToInt(totalSeconds % 60f);

        // Rounding can reach 60: 119.6 s gives floor 1 and round 60, which this carry shows as
        // 2:00.
        if (seconds == 60)
        {
            seconds = 0;
            minutes += 1;
        }

        for (int i = 0; i < TimeText.Length; i++)
        {

            TimeText[i].text = (minutes.ToString("0") + ":" + seconds.ToString("00"));
        }
    }
    /// <summary>
    /// Formats as "m:ss min" (754.3 s gives "12:34 min") and saves the string and the
    /// PlayerPlayTime field; every caller here passes that field.
    /// </summary>
    public void PlayerPlayTimeFunc(float totalSeconds)
    {


        int minutes = Mathf.FloorToInt(totalSeconds / 60f);
        int seconds = Mathf.RoundToInt(totalSeconds % 60f);

        if (seconds == 60)
        {
            seconds = 0;
            minutes += 1;
        }
        playtimestr = minutes.ToString("0") + ":" + seconds.ToString("00") + " min";

        PlayerPrefs.SetFloat("PlayerPlayTotalTime", PlayerPlayTime);
        PlayerPrefs.SetString("playtimestr", playtimestr);
    }
    /// <summary>
    /// Each call switches emission between full and half red; Renderer.material gives this renderer
    /// its own material instance, so only this light blinks.
    /// </summary>
    public void PoliceRedLights()
    {
        Lightbool = !Lightbool;
        if (Lightbool == true)
        {
            Color myRedColor = Color.red;
            myRedColor.r = 1;

            RedLight.material.SetColor("_EmissionColor", myRedColor);
        }
        else if (Lightbool == false)
        {
            Color myRedColor = Color.red;
            myRedColor.r = 0.5f;

            RedLight.material.SetColor("_EmissionColor", myRedColor);

        }
    }
    /// <summary>
    /// Same toggle for the white light, between full white and half gray.
    /// </summary>
    public void PoliceWhiteLights()
    {
        WhiteLightbool = !WhiteLightbool;
        if (WhiteLightbool == true)
        {
            Color myWhiteColor = Color.white;
            myWhiteColor.r = 1;
            myWhiteColor.g = 1;
            myWhiteColor.b = 1;

            WhiteLight.material.SetColor("_EmissionColor", myWhiteColor);
        }
        else if (WhiteLightbool == false)
        {
            Color myWhiteColor = Color.white;
            myWhiteColor.r = 0.5f;
            myWhiteColor.g = 0.5f;
            myWhiteColor.b = 0.5f;

            WhiteLight.material.SetColor("_EmissionColor", myWhiteColor);

        }
    }
    /// <summary>
    /// Same toggle for the blue light, between full and half blue.
    /// </summary>
    public void PoliceBlueLights()
    {

        BlueLightbool = !BlueLightbool;
        if (BlueLightbool == true)
        {
            Color myBlueColor = Color.blue;
            myBlueColor.b = 1;
            BlueLight.material.SetColor("_EmissionColor", myBlueColor);
        }
        else if (BlueLightbool == false)
        {
            Color myBlueColor = Color.blue;
            myBlueColor.b = 0.5f;
            BlueLight.material.SetColor("_EmissionColor", myBlueColor);

        }

    }
    /// <summary>
    /// Advances the static level number and reloads the gameplay scene; LevelNo must stay within
    /// AllLevels, TimePerLevel and PlayerCarPositions.
    /// </summary>
    public void NextFunc()
    {
        MainMenuee.LevelNo++;
        SceneManager.LoadScene(1);
    }
    /// <summary>
    /// Only when Advertisement.IsReady reports an ad does it add 50 coins, save them and show the
    /// ad; otherwise the network error panel stays until OkNetworkError.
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
        NetworkErrorPanel.SetActive(false);
    }


}
