/*
 * A component that holds a target frame rate value, 30 by default, set in the Inspector.
 */
using UnityEngine;

namespace Dordevel
{
    public class FpsLocker : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private int targetValue = 30;
    }
}
