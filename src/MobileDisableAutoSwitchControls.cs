/*
 * A MonoBehaviour with an empty body, so it adds no behaviour.
 */
using UnityEngine.InputSystem.Users;

public class MobileDisableAutoSwitchControls : UnityEngine.MonoBehaviour { }
