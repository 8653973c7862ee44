using UnityEngine;

public class GreenGateScript : MonoBehaviour
{
    
}
