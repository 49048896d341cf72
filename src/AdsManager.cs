using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// One instance across both scenes: initializes Unity Ads, shows the banner at the bottom and
/// interstitials.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public string GameId;
    public bool TestMode = true;

    void Awake()
    {
        // A second copy, as when the menu scene loads again, gives way to the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        Advertisement.Initialize(GameId, TestMode);
    }

    public void ShowBannerAtBottom()
    {
        Advertisement.Banner.SetPosition(BannerPosition.BOTTOM_CENTER);
        Advertisement.Banner.Show();
    }

    public void HideBanner()
    {
        Advertisement.Banner.Hide();
    }

    public void ShowUnityAdmob()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
}
