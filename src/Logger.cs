/*
 * Switches off all Debug logging as soon as this component wakes.
 */
using UnityEngine;

public class Logger : MonoBehaviour
{
    private void Awake()
    {
        Debug.logger.logEnabled = false;
    }
}
