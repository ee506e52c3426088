// Stand-in for the game engine's UI (UnityEngine.UI and UnityEngine.Events): texts, images, buttons and
// sliders as plain components holding what they would show. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> listeners;
        /// <summary>
        /// This stub offers only adding and invoking listeners, unlike Unity's UnityEvent, which
        /// also has RemoveListener and RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => (listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void Invoke(T0 arg0)
        {
            if (listeners != null) foreach (var l in listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum Origin360 { Bottom, Right, Top, Left }
        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;
        public float fillAmount = 1;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    /// <summary>
    /// Button is an empty component in this stub, unlike Unity's Button, which has an onClick
    /// event.
    /// </summary>
    public class Button : MonoBehaviour { }

    public class Slider : MonoBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float sliderValue;
        public float minValue, maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Setting a new value (kept within min and max) tells the listeners.</summary>
        public float value
        {
            get => sliderValue;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value == sliderValue) return;
                sliderValue = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
