/*
 * Holds a gate object and an inventory manager reference. The trigger handler is empty, and the
 * coroutine only waits five seconds.
 */
using System.Collections;
using UnityEngine;

public class PurpleGateScript : MonoBehaviour
{
    public GameObject purpleGate;
    public InventoryManager InventoryManager; 

    private void OnTriggerEnter(Collider other)
    {

    }

    private IEnumerator DelayTriggerEnter()
    {
        // 5 saniye bekle
        yield return new WaitForSeconds(5f);

    }
}
