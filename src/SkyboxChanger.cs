/*
 * Sets the scene skybox to the material at the index held by a Dropdown component on the same
 * object.
 */
using UnityEngine;

internal class Dropdown : MonoBehaviour
{
    internal int value = 1;
}

public class SkyboxChanger : MonoBehaviour
{
    public Material[] Skyboxes;
    private Dropdown _dropdown;

    public void Awake()
    {
        _dropdown = GetComponent<Dropdown>();
    }

    public void ChangeSkybox()
    {
        // The default value of 1 selects the second material.
        RenderSettings.skybox = Skyboxes[_dropdown.value];
    }
}
