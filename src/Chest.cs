/*
 * Turns a punch into a random reward. The chest plays its open animation and sound, raises the
 * heal event, then draws one reward by weighted chance and hands it to the given SlotMachine. A
 * matching icon is spawned at the chest from a sprite-renderer prefab so the player sees what was
 * added. DestroySelf removes the chest.
 */
using ScriptableObjectArchitecture;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loot chest opened by a punch. Each opening heals the player and gives the slot machine one
/// modifier, one batch of ammo or one attack type.
/// </summary>
public class Chest : MonoBehaviour
{
    [SerializeField] private List<ModifierType> allMods = new List<ModifierType>();
    /// <summary>
    /// These are the ammo counts that can be drawn. Each value n shows ammoCountSprite[n - 1], so
    /// every count must be at least 1 and within that list.
    /// </summary>
    [SerializeField] private List<int> allCounts = new List<int>();
    [SerializeField] private List<AttackType> attackTypes = new List<AttackType>();

    [Space]
    [Header("Slot sprites")]
    [SerializeField, Tooltip("Projectile, Slash, Beam, Boom")] private List<Sprite> attacktypeSprite = new List<Sprite>();
    /// <summary>
    /// Laid out as four strength slots per type: Damage at 0-3, ROF at 4-7 and Scale at 8-11.
    /// Within each block the slots hold strength 0.5, 1, 1.5 and 2 in that order.
    /// </summary>
    [SerializeField, Tooltip("Damage - RoF - Size (modifier je aufsteigend)")] private List<Sprite> modSprite = new List<Sprite>();
    [SerializeField, Tooltip("Nummerisch aufsteigend")] private List<Sprite> ammoCountSprite = new List<Sprite>();

    [SerializeField] private AudioClip clip;
    [SerializeField] private AudioSource source;

    [SerializeField] private GameObject spriteRendererPrefab;

    [SerializeField] private IntGameEvent e_healPlayer;
    [SerializeField] private int healAmmount;

    /// <summary>
    /// Only these three strengths are drawn, so the slots for strength 1f are never chosen.
    /// </summary>
    private List<float> modStrenghts = new List<float>() { 0.5f, 1.5f, 2f };
    /// <summary>
    /// These are relative weights for the three reward kinds; raising modChance to 2 with the
    /// others at 1 gives a modifier half the time.
    /// </summary>
    [SerializeField] private int modChance = 1;
    [SerializeField] private int ammoChance = 1;
    [SerializeField] private int attackChance = 1;

    public void GetLoot(SlotMachine machine)
    {
        gameObject.GetComponent<Animator>().SetTrigger("Open");

        source.PlayOneShot(clip);
        e_healPlayer.Raise(healAmmount);
        
        // Integer Random.Range excludes its max, so rand runs from 0 to total - 1. With all three
        // chances at 1, rand is 0 to 2: 0 gives a modifier, 1 gives ammo and 2 an attack type.
        int total = modChance + ammoChance + attackChance;
        int rand = Random.Range(0, total);

        if (rand < modChance)
        {
            Modifier newMod = new Modifier();
            // Casting 0 to 2 onto the enum means only the first three ModifierType values can come
            // up.
            newMod.modType = (ModifierType) Random.Range(0, 3);
            newMod.modStrength = modStrenghts[Random.Range(0, modStrenghts.Count)];

            machine.AddMod(newMod);
            float str = newMod.modStrength;

            // The icon comes from the type's block of four and then the strength's slot within it;
            // for example, ROF at 1.5 lands on modSprite[6].
            switch (newMod.modType)
            {
                case ModifierType.Damage:
                    if (str == 0.5f)
                        InstantiateImage(modSprite[0]);
                    else if (str == 1f)
                        InstantiateImage(modSprite[1]);
                    else if (str == 1.5f)
                        InstantiateImage(modSprite[2]);
                    else if (str == 2f)
                        InstantiateImage(modSprite[3]);

                    break;

                case ModifierType.ROF:
                    if (str == 0.5f)
                        InstantiateImage(modSprite[4]);
                    else if (str == 1f)
                        InstantiateImage(modSprite[5]);
                    else if (str == 1.5f)
                        InstantiateImage(modSprite[6]);
                    else if (str == 2f)
                        InstantiateImage(modSprite[7]);

                    break;

                case ModifierType.Scale:
                    if (str == 0.5f)
                        InstantiateImage(modSprite[8]);
                    else if (str == 1f)
                        InstantiateImage(modSprite[9]);
                    else if (str == 1.5f)
                        InstantiateImage(modSprite[10]);
                    else if (str == 2f)
                        InstantiateImage(modSprite[11]);

                    break;
            }
        }
        else if (rand < modChance + ammoChance)
        {
            // Every entry in allCounts is equally likely, so duplicate entries raise that count's
            // odds.
            int ammo = allCounts[Random.Range(0, allCounts.Count)];
            machine.AddAmmo(ammo);

            InstantiateImage(ammoCountSprite[ammo - 1]);
        }
        else
        {
            AttackType attack = attackTypes[Random.Range(0, attackTypes.Count)];
            machine.AddAttack(attack);

            // attacktypeSprite is ordered Projectile, Slash, Beam, Explosion, not in the enum's order.
            InstantiateImage(attacktypeSprite[new[] { 0, 2, 1, 3 }[(int) attack]]);
        }
    }

    public void DestroySelf() => Destroy(gameObject);

    /// <summary>
    /// Spawns the icon at the chest's position with no rotation; the prefab must carry a
    /// SpriteRenderer.
    /// </summary>
    private void InstantiateImage(Sprite pImage)
    {
        GameObject spawnedGO = Instantiate(spriteRendererPrefab, transform.position, Quaternion.identity);
        SpriteRenderer spawnedRenderer = spawnedGO.GetComponent<SpriteRenderer>();
        spawnedRenderer.sprite = pImage;
    }
}
