/*
 * Fires the weapon described by the current Magazin. Reload takes a new magazine and picks the
 * prefab, sprites and base damage, rate and scale for its attack type. It then applies the
 * magazine's one modifier and turns the rate into a delay between shots. Each left click calls
 * Shoot, which spawns the attack at instantiatePos, hands it damage and scale through the type's
 * own initializer, plays that type's feedback and spends one round. A canShoot flag, reset by a
 * timed Invoke, enforces the delay, and an empty magazine hides the weapon sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Feedbacks;
using TMPro;

public class Gun : MonoBehaviour
{
    [SerializeField] private Magazin magazin;
    [SerializeField, Tooltip("transform where the attacks should start")] private Transform instantiatePos;

    [Space]
    [Header("Damage defaults")]
    [SerializeField] private float projectileDamage = 1;
    [SerializeField] private float beamDamage = 1;
    [SerializeField] private float slashDamage = 1;
    [SerializeField] private float explosionDamage = 1;

    [Space]
    [Header("RoF defaults")]
    [SerializeField] private float projectileRoF = 1;
    [SerializeField] private float beamRoF = 1;
    [SerializeField] private float slashRoF = 1;
    [SerializeField] private float explosionRoF = 1;

    [Space]
    [Header("Prefabs for the idividual attackTypes")]
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private GameObject beamPrefab;
    [SerializeField] private GameObject slashPrefab;
    [SerializeField] private GameObject explosionPrefab;

    private GameObject currentObject;

    [Header("Current values")]
    private float rateOfFire;
    private float scale;
    private float damage;

    [SerializeField] private SpriteRenderer weaponSprite;
    [SerializeField] private Sprite gun;
    [SerializeField] private Sprite knife;
    [SerializeField] private Sprite laser;
    [SerializeField] private Sprite bomb;

    [Header("Feedbacks")]
    [SerializeField] private MMF_Player projectileFeedbacK;
    [SerializeField] private MMF_Player laserFeedback;
    [SerializeField] private MMF_Player slashFeedback;
    [SerializeField] private MMF_Player explosionFeedback;

    [SerializeField] private Image displayedWeapon;
    [SerializeField] private TMP_Text ammoText;

    [Header("Helpers")]
    private bool canShoot = true;

    [SerializeField] private AudioClip weaponBreak;
    [SerializeField] private AudioSource AudioSource;

    private void Awake() => weaponSprite.enabled = false;

    public void Reload(Magazin newMag)
    {
        // Clears any size left by a previous Scale modifier before the new one is applied.
        transform.localScale = Vector3.one;

        magazin = newMag;
        // The order matters: HandleAttacktype resets damage, rate and scale to the type's
        // defaults, HandleModifier multiplies one of them, and only then is the rate inverted.
        // With projectileRoF 1 and an ROF modifier of 2, the rate becomes 2 and the delay 0.5
        // seconds.
        HandleAttacktype();
        HandleModifier(magazin.Modifier.modType);
        rateOfFire = 1 / rateOfFire;

        weaponSprite.enabled = true;
        ammoText.text = magazin.CurrentAmmo.ToString();
    }

    public void Shoot()
    {
        // Without a magazine, with no ammo left or during the cooldown, the click does nothing.
        if (magazin != null && magazin.CurrentAmmo > 0 && canShoot)
        {
            canShoot = false;
            // Only one cooldown Invoke is pending at a time, since canShoot blocks further shots
            // until it fires.
            Invoke(nameof(ShootCooldown), rateOfFire);

            GameObject projectile = Instantiate(currentObject, instantiatePos.position, Quaternion.identity);
            // Points the spawned object along the muzzle; the initializers below also receive the
            // muzzle direction or transform.
            projectile.transform.right = instantiatePos.right;

            switch (magazin.AttackType)
            {
                case AttackType.Projectile:
                    projectileFeedbacK.PlayFeedbacks();
                    projectile.GetComponent<BulletBehavior>().InitializeBullet(damage, scale, instantiatePos.right);
                    break;

                case AttackType.Slash:
                    slashFeedback.PlayFeedbacks();
                    projectile.GetComponent<SlashBehavior>().InitializeSlash(damage, scale, instantiatePos);
                    break;

                case AttackType.Beam:
                    laserFeedback.PlayFeedbacks();
                    projectile.GetComponent<PlayerLaser>().InitializeLaser(damage, scale, instantiatePos);
                    break;

                case AttackType.Explosion:
                    explosionFeedback.PlayFeedbacks();
                    projectile.GetComponent<BombBehavior>().InitializeBomb(damage, scale, instantiatePos);
                    break;
            }

            magazin.CurrentAmmo--;

            ammoText.text = magazin.CurrentAmmo.ToString();

            // The magazin reference is kept, so later clicks fail the ammo check until Reload is
            // called again.
            if (magazin.CurrentAmmo <= 0)
            {
                AudioSource.PlayOneShot(weaponBreak);
                weaponSprite.enabled = false;
            }
        }
    }

    void ShootCooldown() => canShoot = true;

    void HandleAttacktype()
    {
        switch (magazin.AttackType)
        {
            case AttackType.Projectile:
                weaponSprite.sprite = gun;
                displayedWeapon.sprite = gun;

                damage = projectileDamage;
                rateOfFire = projectileRoF;
                scale = 1f;
                currentObject = projectilePrefab;
                break;

            case AttackType.Beam:
                weaponSprite.sprite = laser;
                displayedWeapon.sprite = laser;

                damage = beamDamage;
                rateOfFire = beamRoF;
                scale = 1f;
                currentObject = beamPrefab;
                break;

            case AttackType.Slash:
                weaponSprite.sprite = knife;
                displayedWeapon.sprite = knife;

                damage = slashDamage;
                rateOfFire = slashRoF;
                scale = 1f;
                currentObject = slashPrefab;
                break;
            
            case AttackType.Explosion:
                weaponSprite.sprite = bomb;
                displayedWeapon.sprite = bomb;

                damage = explosionDamage;
                rateOfFire = explosionRoF;
                scale = 1f;
                currentObject = explosionPrefab;
                break;
        }
    }

    void HandleModifier(ModifierType modType)
    {
        switch(modType)
        {
            case ModifierType.Damage:
                damage *= magazin.Modifier.modStrength;
                break;

            case ModifierType.ROF:
                rateOfFire *= magazin.Modifier.modStrength;
                break;

            // Scale grows the attack and its damage by the same factor and resizes the weapon
            // itself; a strength of 1.5 gives 1.5 times the base damage and a scale of 1.5.
            case ModifierType.Scale:
                scale *= magazin.Modifier.modStrength;
                damage *= magazin.Modifier.modStrength;
                
                transform.localScale = Vector3.one * scale;
                break;
        }
    }

    private void Update()
    {
        // Fires once per press; holding the button does not repeat.
        if (Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
    }
}
