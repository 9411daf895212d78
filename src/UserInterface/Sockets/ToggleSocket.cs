using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Sockets
{
    public class ToggleSocket : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Toggle toggle;

        public Toggle Toggle => toggle;

        public event Action<object, bool> ValueChanged;

        private void Awake()
        {
            toggle.onValueChanged.AddListener(ToggleValueChanged);
        }

        private void ToggleValueChanged(bool aValue)
        {
            ValueChanged?.Invoke(this, aValue);
        }
    }
}
