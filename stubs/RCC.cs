// Stand-in for the RCC car-physics asset: no car is driven. The controllers keep the values that the game sets,
// and the mobile buttons keep the chosen controller.
using UnityEngine;

public class RCC_MobileButtons : MonoBehaviour
{
    public int controller;

    public void ChangeController(int index)
    {
        controller = index;
    }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float maxspeed, engineTorque;
}

public class RCC_AICarController : MonoBehaviour
{
    public float maximumSpeed;
}
