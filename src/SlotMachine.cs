/*
 * Runs a slot-machine spin that builds a new magazine from three pools of attack types, ammo
 * counts and modifiers, then reveals the result slot by slot. A left click in Update pays the cost
 * through a coin event, sets spinning and starts the GetMag coroutine; spinning stays true until
 * the coroutine ends, blocking further paid spins. The coroutine fixes all three values first,
 * then plays sounds, light blinking and feedbacks while the Lock methods choose sprites, and
 * finally raises the magazine on e_magRefill. While enabled, the machine follows the main camera,
 * raising a pause event on enable and a resume event on disable.
 */
using MoreMountains.Feedbacks;
using ScriptableObjectArchitecture;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class SlotMachine : MonoBehaviour
{
    [Header("Transform and game pause")]
    [SerializeField] private Transform slotMachineTransform;
    [SerializeField] private GameEvent e_pauseGame;
    [SerializeField] private GameEvent e_resumeGame;

    [Space]
    [Header("Rolling")]
    [SerializeField] private float rollDuration;
    /// <summary>
    /// Seconds between each of the three locks; a spin lasts 0.5 + rollDuration + 3 × lockSpacing,
    /// so values 2 and 0.5 give 4 seconds.
    /// </summary>
    [SerializeField] private float lockSpacing;

    [Space]
    [Header("Slot Stills")]
    [SerializeField] private SpriteRenderer attackTypeSlot;
    [SerializeField] private SpriteRenderer ammoSlot;
    [SerializeField] private SpriteRenderer modSlot;

    [Space]
    [Header("Slot sprites")]
    [SerializeField, Tooltip("Projectile, Slash, Beam, Boom")] private List<Sprite> attacktypeSprite;
    [SerializeField, Tooltip("Damage - RoF - Size (modifier je aufsteigend)")] private List<Sprite> modSprite;
    [SerializeField, Tooltip("Nummerisch aufsteigend")] private List<Sprite> ammoCountSprite;

    [Header("Slot fill sprites")]
    [SerializeField] private SpriteRenderer attacktypeImage;     //Projectile, Slash, Beam, Boom
    [SerializeField] private SpriteRenderer ammoCountImage;      //1 2 3 4 5
    [SerializeField] private SpriteRenderer modImage;            //Damage 0.5 1 1.5 2  RoF 0.5 1 1.5 2  Scale 0.5 1 1.5 2 

    [Space]
    [Header("Sound")]
    [SerializeField] private AudioSource slotSource;
    [SerializeField] private AudioClip rollClip;
    [SerializeField] private AudioClip lockInClip;
    [SerializeField] private AudioClip leverPull;
    [SerializeField] private AudioClip cashoutLoop;
    [SerializeField] private AudioClip bing;

    [Space]
    [Header("Animation")]
    [SerializeField] private Animator lightAnimator;

    [Space]
    [SerializeField] private MagGameEvent e_magRefill;
    [SerializeField] private MMF_Player lockInfeedback;

    [Header("Slots")]
    public List<AttackType> attackTypes = new List<AttackType>();
    public List<Modifier> modifiers = new List<Modifier>();
    public List<int> ammoCount = new List<int>();

    [Space]
    [Header("Spin cost")]
    [SerializeField] private int cost;
    [SerializeField] private IntVariable playerCoins;
    [SerializeField] private IntGameEvent e_playerCoins;

    /// <summary>
    /// True from a paid click until the coroutine finishes; Update refuses new spins while it is
    /// set.
    /// </summary>
    public bool spinning;

    /// <summary>
    /// Starts the spin sequence directly; unlike Update, it neither checks nor charges coins and
    /// does not set spinning.
    /// </summary>
    public void TrySpin()
    {
        StartCoroutine(GetMag());
    }

    public IEnumerator GetMag()
    {
        // The result is decided here, before any animation, and each spin creates a fresh runtime
        // instance. Integer Random.Range excludes its upper bound, so indices 0 to Count - 1 can
        // all come up; for ammoCount {3, 3, 5}, a 3 comes up two times in three.
        Magazin mag = ScriptableObject.CreateInstance<Magazin>();
        mag.Modifier = modifiers[Random.Range(0, modifiers.Count)];
        mag.CurrentAmmo = ammoCount[Random.Range(0, ammoCount.Count)];
        mag.AttackType = attackTypes[Random.Range(0, attackTypes.Count)];

        slotSource.PlayOneShot(leverPull);
        yield return new WaitForSeconds(0.5f);

        //Hide the slot fill sprites
        attacktypeImage.enabled = false;
        ammoCountImage.enabled = false;
        modImage.enabled = false;

        // The still slot sprites are hidden as well, so nothing from the previous result shows
        // while the reels roll.
        attackTypeSlot.enabled = false;
        ammoSlot.enabled = false;
        modSlot.enabled = false;

        lightAnimator.SetBool("Blinking", true);
        slotSource.clip = rollClip;
        slotSource.Play();
        // loop still applies to the playback already started, and it is never reset here, so the
        // cashout clip below also loops until the stop before the final bing.
        slotSource.loop = true;

        //slot rolling
        yield return new WaitForSeconds(rollDuration);
        slotSource.Stop();

        slotSource.clip = cashoutLoop;
        slotSource.Play();

        lockInfeedback.PlayFeedbacks();
        // PlayOneShot layers each lock sound over the looping cashout clip without replacing it.
        slotSource.PlayOneShot(lockInClip);

        //show the attacktype fill sprite
        attackTypeSlot.enabled = true;
        // Each lock follows the same pattern: feedback and lock sound, set and show the sprite,
        // then wait lockSpacing before the next.
        LockAttackTypeImage(mag);
        yield return new WaitForSeconds(lockSpacing);
        lockInfeedback.PlayFeedbacks();
        slotSource.PlayOneShot(lockInClip);


        LockAmmoImage(mag);
        ammoSlot.enabled = true;
        yield return new WaitForSeconds(lockSpacing);
        lockInfeedback.PlayFeedbacks();
        slotSource.PlayOneShot(lockInClip);

        LockModifierImage(mag);
        modSlot.enabled = true;
        yield return new WaitForSeconds(lockSpacing);

        slotSource?.Stop();
        slotSource?.PlayOneShot(bing);

        lightAnimator.SetBool("Blinking", false);

        // spinning is cleared before the event is raised, so listeners reacting to the new
        // magazine already see the machine idle.
        spinning = false;

        e_magRefill.Raise(mag);
        yield break;
    }

    private void LockAttackTypeImage(Magazin mag)
    {
        // attacktypeSprite is indexed Projectile, Slash, Beam, Explosion, which differs from the
        // enum's declared order, so the list must follow this switch.
        switch (mag.AttackType)
        {
            case AttackType.Projectile:
                attacktypeImage.sprite = attacktypeSprite[0];
                break;
            case AttackType.Slash:
                attacktypeImage.sprite = attacktypeSprite[1];
                break;
            case AttackType.Beam:
                attacktypeImage.sprite = attacktypeSprite[2];
                break;
            case AttackType.Explosion:
                attacktypeImage.sprite = attacktypeSprite[3];
                break;
        }
        attacktypeImage.enabled = true;
    }

    private void LockAmmoImage(Magazin mag)
    {
        // A count maps to index count minus one, so the list starts at a count of 1; a magazine
        // with 3 shows sprite 2, while 0 or a count above the list size throws.
        ammoCountImage.sprite = ammoCountSprite[mag.CurrentAmmo - 1];
        ammoCountImage.enabled = true;
    }

    private void LockModifierImage(Magazin mag)
    {
        // modSprite holds three blocks of four: Damage at 0-3, ROF at 4-7 and Scale at 8-11, each
        // ordered by strength 0.5, 1, 1.5, 2; ROF at 1.5 gives index 4 + 2 = 6.
        float str = mag.Modifier.modStrength;

        switch(mag.Modifier.modType)
        {
            case ModifierType.Damage:
                if (str == 0.5f) 
                {
                    modImage.sprite = modSprite[0];
                }
                else if(str == 1f)
                {
                    modImage.sprite = modSprite[1];
                }
                else if (str == 1.5f)
                {
                    modImage.sprite = modSprite[2];
                }
                else if (str == 2f)
                {
                    modImage.sprite = modSprite[3];
                }
                break;
            case ModifierType.ROF:
                if (str == 0.5f)
                {
                    modImage.sprite = modSprite[4];
                }
                else if (str == 1f)
                {
                    modImage.sprite = modSprite[5];
                }
                else if (str == 1.5f)
                {
                    modImage.sprite = modSprite[6];
                }
                else if (str == 2f)
                {
                    modImage.sprite = modSprite[7];
                }
                break;
            case ModifierType.Scale:
                if (str == 0.5f)
                {
                    modImage.sprite = modSprite[8];
                }
                else if (str == 1f)
                {
                    modImage.sprite = modSprite[9];
                }
                else if (str == 1.5f)
                {
                    modImage.sprite = modSprite[10];
                }
                else if (str == 2f)
                {
                    modImage.sprite = modSprite[11];
                }
                break;
        }
        // Strengths are compared exactly, so any other value such as 0.75 leaves the previous
        // sprite in place, and that sprite is still shown.
        modImage.enabled = true;
    }

    private void Update()
    {
        // A paid spin needs a left-button press, an idle machine and coins at least equal to cost;
        // with cost 10, exactly 10 coins is enough.
        if (Input.GetMouseButtonDown(0) && !spinning && playerCoins.Value >= cost)
        { 
            e_playerCoins.Raise(-cost);
            spinning = true;
            StartCoroutine(GetMag());
        }
    }
    private void FixedUpdate()
    {
        // Keeps the machine at the main camera's x and y on each physics step, with z forced to 0.
        slotMachineTransform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
    }

    public void AddAmmo(int pAmmo) 
    {
        // Each added value, duplicates included, raises its share of future draws.
        ammoCount.Add(pAmmo);
    }
    public void AddMod(Modifier mod) 
    {
        modifiers.Add(mod);
    }
    public void AddAttack(AttackType attack) 
    { 
        attackTypes.Add(attack);
    }

    private void OnEnable()
    {
        // Snaps to the camera at once so the machine is in view before the first FixedUpdate, then
        // raises the pause event that OnDisable's resume event pairs with.
        slotMachineTransform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
        e_pauseGame.Raise();
    }
    private void OnDisable()
    {
        e_resumeGame.Raise();
    }
}
