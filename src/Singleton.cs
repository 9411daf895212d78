/*
 * Base of the game's single-instance components. Instance returns the registered component, looking
 * one up in the scene while none is registered or the registered one was destroyed. The first
 * component to wake registers itself; a later duplicate destroys its own GameObject.
 */
using UnityEngine;

namespace Dordevel
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        [Header("Singleton settings")]
        [SerializeField] private bool dontDestroyOnLoad;

        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }

        protected virtual void Awake()
        {
            // The instance may already point here when a lookup found this component before it woke.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this as T;

            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(transform.root.gameObject);
            }
        }
    }
}
