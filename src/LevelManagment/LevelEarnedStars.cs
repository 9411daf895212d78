/*
 * Shows a number of earned stars by switching star objects on and off.
 */
using UnityEngine;

namespace Dordevel.LevelManagment
{
    public class LevelEarnedStars : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private GameObject[] stars;

        public void Enable(int aCount)
        {
            for (var i = 0; i < stars.Length; i++)
            {
                // Stars fill from the front: Enable(2) with three stars activates the first two
                // and hides the third; any count above the length shows all of them.
                stars[i].SetActive(i < aCount);
            }
        }

        public void DisableAll()
        {
            Enable(0);
        }
    }
}
