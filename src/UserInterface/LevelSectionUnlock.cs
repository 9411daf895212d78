/*
 * Keeps this object active only when the player profile's total stars reach requiredUserLevel;
 * with the default of 4, a profile holding 3 stars deactivates it in Awake.
 */
using UnityEngine;

namespace Dordevel.UserInterface
{
    public class LevelSectionUnlock : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private int requiredUserLevel = 4;


        private PlayerProfile playerProfile;

        private void Awake()
        {
            gameObject.SetActive(requiredUserLevel <= Singleton<PlayerProfile>.Instance.TotalStars);
        }

    }
}
