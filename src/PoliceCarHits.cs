using UnityEngine;

/// <summary>
/// On the player's police cars: each collision costs the player PlayerCarDamage of health, and a
/// hit on the opponent also costs the opponent OpponentCarDamage.
/// </summary>
public class PoliceCarHits : MonoBehaviour
{
    public PlayModee PlayMode;

    void OnCollisionEnter(Collision collision)
    {
        PlayMode.PlayerHealthSlider.value -= PlayMode.PlayerCarDamage;
        if (collision.gameObject.tag == "Opponent Car")
        {
            PlayMode.OpponentHealthSlider.value -= PlayMode.OpponentCarDamage;
        }
    }
}
