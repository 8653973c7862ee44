/*
 * Holds a name and a multi-line description edited in the Inspector, and returns them through
 * IDescribable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewButton", menuName = "UI Scriptable/Button Data")]
public class BuildingSO : ScriptableObject, IDescribable
{
    [Header("Temel Bilgiler")]
    [SerializeField] private string ButtondName;
    [TextArea]
    [SerializeField] private string description;

    public string GetName() => ButtondName;
    public string GetDescription() => description;
}
