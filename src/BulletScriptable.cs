/*
 * Asset holding four separate arrays of bullet prefabs, damage values, sounds and fire rates.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New BulletScriptable", menuName = "BulletScriptable")]

public class BulletScriptable : ScriptableObject
{
    public GameObject[] bulletPrefabs;
    public float[] bulletDamages;
    public AudioClip[] bulletSounds;
    public float[] bulletFireRates;
}
