/*
 * Hands out copies of one prefab, reusing the ones that were hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel.Utility
{
    public class ObjectPool : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private GameObject prefab;

        [Header("Debug")]
        [SerializeField] private List<GameObject> pooledObjects = new List<GameObject>();

        public GameObject GetNewGameObject()
        {
            var result = pooledObjects.FirstOrDefault(x => x != null && !x.activeSelf);

            if (result == null)
            {
                result = Instantiate(prefab);
                pooledObjects.Add(result);
            }

            result.SetActive(true);
            return result;
        }

        public void HideGameObject(GameObject aGameObject)
        {
            aGameObject.SetActive(false);
        }
    }
}
