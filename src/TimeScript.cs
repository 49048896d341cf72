/*
 * Counts a level countdown down and shows it as m:ss in one label; PlayModee sets totalTime and
 * disables this when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScript : MonoBehaviour
{
    public  Text timer;
    [HideInInspector]
    public float totalTime = 120f;

    void start()
    {

    }

    // Update is called once per frame
    void Update()
    {

         // Time.deltaTime is scaled, so the countdown stops while the time scale is 0.
         totalTime -= Time.deltaTime;
          
         UpdateLevelTimer(totalTime);
    }

    public void UpdateLevelTimer(float totalSeconds)
    {

        int minutes = Mathf.FloorToInt(totalSeconds / 60f);
        int seconds = Mathf.RoundToInt(totalSeconds % 60f);

        if (seconds == 60)
        {
            seconds = 0;
            minutes += 1;
        }

        timer.text = (minutes.ToString("0") + ":" + seconds.ToString("00"));
    }
}
