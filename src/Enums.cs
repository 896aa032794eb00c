/*
 * Enumerations for door headings, modifier kinds and attack kinds; SlotMachine maps the last two
 * to sprites.
 */
using UnityEngine;

public enum DoorHeading
{
    up,
    down,
    left,
    right,
    none
}

public enum ModifierType
{
    ROF,
    Damage,
    Scale
}

public enum AttackType
{
    Projectile,
    Beam,
    Slash,
    Explosion
}
