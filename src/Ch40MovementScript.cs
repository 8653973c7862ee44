/*
 * Empty movement behaviour with no fields or logic.
 */
using UnityEngine;

public class Ch40MovementScript : MonoBehaviour
{
}
