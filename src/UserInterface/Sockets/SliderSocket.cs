using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UserInterface.Sockets
{
    public class SliderSocket : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField] private Slider slider;

        public Slider Slider => slider;
        public float Value => slider.value;

        public event Action<object, float> ValueChanged;

        private void Awake()
        {
            slider.onValueChanged.AddListener(SliderValueChanged);
        }

        private void SliderValueChanged(float aValue)
        {
            ValueChanged?.Invoke(this, aValue);
        }
    }
}
