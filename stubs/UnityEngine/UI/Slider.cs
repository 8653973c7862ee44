// Stand-in for the engine's UI (UnityEngine.UI): a slider holding a value kept between its limits.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        [SerializeField] private float _minValue = 0f;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private float _value = 0f;

        public float minValue { get => _minValue; set { _minValue = value; _value = Clamp(_value); } }
        public float maxValue { get => _maxValue; set { _maxValue = value; _value = Clamp(_value); } }
        public float value { get => _value; set => _value = Clamp(value); }

        private float Clamp(float v) => Mathf.Clamp(v, _minValue, _maxValue);
    }
}
