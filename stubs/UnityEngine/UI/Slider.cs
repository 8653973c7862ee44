// Stand-in for the engine's UI (UnityEngine.UI): a slider holding a value kept between its limits.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value = 0f;

        public float minValue { get => m_MinValue; set { m_MinValue = value; m_Value = Clamp(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; m_Value = Clamp(m_Value); } }
        public float value { get => m_Value; set => m_Value = Clamp(value); }

        private float Clamp(float v) => Mathf.Clamp(v, m_MinValue, m_MaxValue);
    }
}
