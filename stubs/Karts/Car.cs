// Plain stand-in for the player kart's driving physics (not rebuilt): the script the countdown freezes and frees.
using UnityEngine;

public class Car : MonoBehaviour
{
}
