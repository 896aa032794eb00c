using UnityEngine;

/// <summary>
/// One magazine from the slot machine: attack type, modifier and the ammo left.
/// </summary>
public class Magazin : ScriptableObject
{
    public Modifier Modifier;
    public int CurrentAmmo;
    public AttackType AttackType;
}
