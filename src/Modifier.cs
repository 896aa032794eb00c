using System;

/// <summary>
/// Scales one of the gun's values by modStrength.
/// </summary>
[Serializable]
public class Modifier
{
    public ModifierType modType;
    public float modStrength;
}
