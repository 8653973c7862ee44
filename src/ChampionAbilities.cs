/*
 * Binds Q, W, E and R to four mana-spending actions of a champion component. On Start the
 * component creates its ability data and registers its methods in a shared static key-to-action
 * map. Each frame its Update calls the static dispatcher, which invokes the action for each mapped
 * key pressed down that frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class InputManager
{

    /// <summary>
    /// There is one action per key across all callers, so a second champion's Start would take over
    /// Q to R.
    /// </summary>
    public static Dictionary<KeyCode, System.Action> buttonToAbility = new Dictionary<KeyCode, System.Action>();

    public static void AssignButtonToAbility(KeyCode button, System.Action ability)
    {
        // The indexer adds the key or overwrites its action, whereas Add would throw on a
        // duplicate key.
        buttonToAbility[button] = ability;
    }

    /// <summary>
    /// This is not a MonoBehaviour, so Unity never calls it; Sampiyonozellıkler.Update calls it
    /// each frame.
    /// </summary>
    public static void Update()
    {

        foreach (var button in buttonToAbility.Keys)
        {
            // GetKeyDown is true only in the frame the key goes down, so holding a key fires its
            // action once.
            if (Input.GetKeyDown(button))
            {
                buttonToAbility[button].Invoke();
            }
        }
    }
}

public class Ability
{
    public string name;
    public string description;
    public int manaCost;
    public float cooldown;

    public Ability(string _name, string _description, int _manaCost, float _cooldown)
    {
        name = _name;
        description = _description;
        manaCost = _manaCost;
        cooldown = _cooldown;
    }
}

/// <summary>
/// Ultimate has the same fields as Ability but is a separate type, so neither can be stored where
/// the other is expected.
/// </summary>
public class Ultimate
{
    public string name;
    public string description;
    public int manaCost;
    public float cooldown;

    public Ultimate(string _name, string _description, int _manaCost, float _cooldown)
    {
        name = _name;
        description = _description;
        manaCost = _manaCost;
        cooldown = _cooldown;
    }
}

public class Sampiyonozellıkler : MonoBehaviour
{
    public string champName = "METORAX";
    public int health = 100;
    public int mana = 50;
    public float movementSpeed = 5f;

    public Ability ability1;
    public Ability ability2;
    public Ability ability3;
    public Ultimate ultimate;

    /// <summary>
    /// The ability fields are null until this runs, and the key bindings exist only after it.
    /// </summary>
    void Start()
    {
        // Yetenekleri Initialize
        ability1 = new Ability("Ability 1", "Açıklama 1", 50, 0.5f);
        ability2 = new Ability("Ability 2", "Açıklama 2", 75, 0.75f);
        ability3 = new Ability("Ability 3", "Açıklama 3", 100, 1f);
        ultimate = new Ultimate("Ultimate", "Açıklama 4", 150, 2f);

        // Buton -> Q, W, E, R
        InputManager.AssignButtonToAbility(KeyCode.Q, UseAbility1);
        InputManager.AssignButtonToAbility(KeyCode.W, UseAbility2);
        InputManager.AssignButtonToAbility(KeyCode.E, UseAbility3);
        InputManager.AssignButtonToAbility(KeyCode.R, UseUltimate);
    }

    void Update()
    {
        InputManager.Update();
    }

    public void UseAbility1()
    {
        // Mana is spent only when it covers the whole cost, otherwise nothing happens. With the
        // starting 50, Q (cost 50) leaves 0, while W, E and R (75, 100, 150) do nothing.
        if (mana >= ability1.manaCost)
        {
            mana -= ability1.manaCost;
        }
    }

    public void UseAbility2()
    {
        if (mana >= ability2.manaCost)
        {
            mana -= ability2.manaCost;
        }
    }

    public void UseAbility3()
    {
        if (mana >= ability3.manaCost)
        {
            mana -= ability3.manaCost;
        }
    }

    public void UseUltimate()
    {
        if (mana >= ultimate.manaCost)
        {
            mana -= ultimate.manaCost;
        }
    }
}
