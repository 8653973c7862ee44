using UnityEngine;

public class BasicRigidBodyPush : MonoBehaviour
{
    /// <summary>
    /// This script pushes all rigidbodies that the character touches.
    /// This script must be placed on the player GameObject
    /// 
    /// Must have a rigidbody collider to push all rigidbodies
    /// 
    /// Rigidbody of player character cannot be kinematic
    /// 
    /// Use either non-kinematic rigidbodies or CharacterController to push rigidbodies
    /// 
    /// Cannot use both rigidbody and CharacterController to push rigidbodies
    /// If both components are used, rigidbody takes priority
    /// 
    /// https://forum.unity.com/threads/how-do-i-push-rigidbody-objects-using-a-character-controller.1002426/#post-6476096
    /// </summary>

    //if you want to push objects with greater mass, increase the strength.
    [Range(0.5f, 5f)]
    public float strength = 1.1f;  // [0.5f, 5f]
    public LayerMask pushLayers;
    public bool canPush;

    /// <summary>
    /// CharacterController raises this during Move, so pushing needs a CharacterController on this
    /// object and canPush set.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (canPush) PushRigidBodies(hit);
    }

    void PushRigidBodies(ControllerColliderHit hit)
    {
        // https://docs.unity3d.com/ScriptReference/CharacterController.OnControllerColliderHit.html

        // make sure we hit a non kinematic rigidbody
        Rigidbody body = hit.collider.attachedRigidbody;
        // Kinematic bodies ignore AddForce, so they are skipped.
        if (body == null || body.isKinematic) return;

        // make sure we only push desired layer(s)
        var bodyLayerMask = 1 << body.gameObject.layer;
        // Shifting 1 by the layer index gives that layer's bit, for example layer 8 gives 256,
        // which is then tested against the mask.
        if ((bodyLayerMask & pushLayers.value) == 0) return;

        // We dont want to push objects below us
        if (hit.moveDirection.y < -0.3f) return;

        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);

        // Apply the push
        body.AddForce(pushDir * strength, ForceMode.Impulse);
    }
}
