/*
 * Unity component whose Awake hook, run once on load, does nothing.
 */
using UnityEngine;

public class Startup : MonoBehaviour
{
    void Awake()
    {
    }
}
