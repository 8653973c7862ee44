/*
 * Sets the integer Animator parameter "Mode" to the given index, looking up a child Animator on
 * first use.
 */
using UnityEngine;

public class DemoAnimationSelector : MonoBehaviour
{
    private Animator m_Animator;

    public void SwitchAnimation(int index)
    {
        if (!m_Animator)
        {
            m_Animator = GetComponentInChildren<Animator>();
        }

        if (m_Animator)
        {
            m_Animator.SetInteger("Mode", index);
        }
    }
}
