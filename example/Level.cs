/*
 * Builds the whole level in code. Each object comes from Make and gets its components through Add,
 * whose field name and value pairs Set writes by reflection, while Asset supplies the shared
 * ScriptableObject values and events. Build must run once before anything else here, because it
 * fills the static fields that Status, SetPlayerControls and the event lambdas read. Roots stay
 * inactive while they are filled, and only the roots listed at the end of Build are switched on
 * there. Prefabs are taken out of the scene, and Status reads private fields back through Get to
 * print the game's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MoreMountains.Feedbacks;
using ScriptableObjectArchitecture;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the level as a scene file would hold it, with every serialized field set as the
/// Inspector would, then activates it.
/// </summary>
public static class Level
{
    /// <summary>
    /// Layer index 8 is used twice: as the walls' layer, and shifted as 1 &lt;&lt; 8 = 256, as the
    /// LayerMask given to the bullets and the laser beam, so changing it keeps the two in step.
    /// </summary>
    public const int WallLayer = 8;

    /// <summary>
    /// These fields hold what Build made so that later calls can reach it; each stays null until
    /// Build has run.
    /// </summary>
    public static GameObject player;
    public static GameObject gun;
    public static GameObject room;
    public static GameObject door;
    public static GameObject chest;
    public static GameObject slotMachine;
    public static GameObject gameOver;
    public static GameObject menuButton;
    /// <summary>
    /// Kept as built; CameraHandler gets its own copy made by ToList, so this list keeps both
    /// enemies whatever is done to the handler's list.
    /// </summary>
    public static List<GameObject> enemies;
    public static IntVariable health;
    public static IntVariable coins;
    /// <summary>
    /// One event asset is shared by the slot machine, which gets it as e_magRefill, and by the
    /// gun's listener component.
    /// </summary>
    public static MagGameEvent magRefill;

    public static void Build()
    {
        // The counts matter: the attack sprites are indexed 0 to 3 below, and names run from 1, so
        // Attack gives Attack1 to Attack4.
        List<Sprite> attackSprites = Sprites("Attack", 4);
        List<Sprite> modSprites = Sprites("Mod", 12);
        List<Sprite> ammoSprites = Sprites("Ammo", 5);
        health = Asset<IntVariable>("PlayerHealth");
        // The starting health of 5 matches the maxHealth given to the player's resource handler
        // below.
        health.Value = 5;
        coins = Asset<IntVariable>("PlayerCoins");
        coins.Value = 5;
        IntGameEvent healPlayer = Asset<IntGameEvent>("e_healPlayer");
        IntGameEvent playerCoins = Asset<IntGameEvent>("e_playerCoins");
        GameEvent pauseGame = Asset<GameEvent>("e_pauseGame");
        GameEvent resumeGame = Asset<GameEvent>("e_resumeGame");
        GameEvent playerDeath = Asset<GameEvent>("e_playerDeath");
        magRefill = Asset<MagGameEvent>("e_magRefill");
        RandomAudioContainer hurtClips = Asset<RandomAudioContainer>("HurtClips");
        // clips is private, so it is written through Set; GetSound then has two clips to choose
        // from.
        Set(hurtClips, "clips", new List<AudioClip> { Clip("Hurt1"), Clip("Hurt2") });

        // Prefabs
        GameObject particles = Prefab("WallParticles");
        // The same particle prefab is handed to both bullet prefabs.
        Add<ParticleSystem>(particles);
        // Player bullets get the Enemy tag and speed 10, enemy bullets the Player tag and speed 5;
        // these are the tags given to the enemies and the player below.
        GameObject bullet = Bullet("Bullet", "Enemy", 10f, particles);
        GameObject enemyBullet = Bullet("EnemyBullet", "Player", 5f, particles);
        GameObject slash = Prefab("Slash");
        Add<Collider2D>(slash, "size", new Vector2(1.5f, 1.5f), "isTrigger", true);
        Add<SlashBehavior>(slash);
        GameObject laserParent = Prefab("Laser");
        Add<LaserLifeCycle>(laserParent);
        GameObject beam = Prefab("Beam");
        // The three laser segments are separate prefabs, each holding only a SpriteRenderer.
        Add<PlayerLaser>(beam, "laserStart", Segment("LaserStart"), "laserMiddle", Segment("LaserMiddle"), "laserEnd", Segment("LaserEnd"),
            "laserParent", laserParent, "l", (LayerMask) (1 << WallLayer));
        GameObject bomb = Prefab("Bomb");
        Add<BombBehavior>(bomb);
        GameObject reward = Segment("Reward");

        // Player, its gun and the main camera
        player = Make("Player");
        // Enemy bullets target this tag, and BombBehavior skips objects with it when dealing
        // damage.
        player.tag = "Player";
        GameObject manager = Make("GameManager");
        Add<GameManager>(manager, "player", player.transform);
        Add<Rigidbody2D>(player);
        Add<Collider2D>(player, "size", new Vector2(0.8f, 0.8f));
        // A single Animator is shared by PlayerController and PlayerResourceHandler.
        Animator playerAnimator = Add<Animator>(player);
        Add<PlayerController>(player, "moveSpeed", 5f, "animator", playerAnimator);
        // Arguments are evaluated left to right before the call, so the AudioSource and
        // ParticleSystem are added to the player ahead of PlayerResourceHandler itself; the same
        // holds for every nested Add below.
        PlayerResourceHandler resources = Add<PlayerResourceHandler>(player, "maxHealth", 5, "currentHealth", health, "playerCoins", coins,
            "e_PlayerHealthUpdate", Asset<IntGameEvent>("e_PlayerHealthUpdate"), "e_PlayerCoinUpdate", Asset<IntGameEvent>("e_PlayerCoinUpdate"),
            "playerAnimator", playerAnimator, "playerAudioSource", Add<AudioSource>(player), "healClip", Clip("Heal"), "hurtClip", hurtClips,
            "deathClip", Clip("Death"), "e_playerDeath", playerDeath, "hurtParticles", Add<ParticleSystem>(player));
        Add<PlayerDoNotDestroy>(player);
        Add<camTarget>(player, "target", player.transform);
        // As a child of the player, the camera moves with it. z = -10 places it in front of the 2D
        // plane, and the MainCamera tag is what Camera.main looks for.
        GameObject mainCamera = Make("Main Camera", player.transform);
        mainCamera.tag = "MainCamera";
        mainCamera.transform.localPosition = new Vector3(0, 0, -10);
        Add<Camera>(mainCamera);

        GameObject pivot = Make("GunPivot", player.transform);
        Add<ObjectRightToMouse>(pivot);
        // Positions are local: the gun sits 0.5 along the pivot's x and the muzzle 0.5 beyond the
        // gun, so the muzzle is 1 unit from the pivot while neither is rotated or scaled.
        gun = Make("Gun", pivot.transform, 0.5f);
        GameObject muzzle = Make("Muzzle", gun.transform, 0.5f);
        // HUD is a separate root that holds the Image and TMP_Text the gun receives as
        // displayedWeapon and ammoText.
        GameObject hud = Make("HUD");
        // Each name must match a Gun field exactly, case included (projectileFeedbacK), because
        // Set throws on a name that no type in the chain declares. Four MMF_Player components sit
        // on the gun, one for each feedback field.
        Gun playerGun = Add<Gun>(gun, "instantiatePos", muzzle.transform, "projectileDamage", 1f, "beamDamage", 1f, "slashDamage", 2f, "explosionDamage", 2f,
            "projectilePrefab", bullet, "beamPrefab", beam, "slashPrefab", slash, "explosionPrefab", bomb,
            "weaponSprite", Add<SpriteRenderer>(gun), "gun", attackSprites[0], "knife", attackSprites[1], "laser", attackSprites[2], "bomb", attackSprites[3],
            "projectileFeedbacK", Add<MMF_Player>(gun), "laserFeedback", Add<MMF_Player>(gun), "slashFeedback", Add<MMF_Player>(gun),
            "explosionFeedback", Add<MMF_Player>(gun), "displayedWeapon", Add<Image>(hud), "ammoText", Add<TMP_Text>(hud),
            "weaponBreak", Clip("WeaponBreak"), "AudioSource", Add<AudioSource>(gun));
        // The response event holds Gun.Reload as its only listener, and the listener component is
        // given both this response and the magRefill event.
        MagUnityEvent reload = new MagUnityEvent();
        reload.AddListener(playerGun.Reload);
        Add<MagGameEventListener>(gun, "event", magRefill, "response", reload);

        // Room with its camera, enemies and door; the wall; the chest
        room = Make("Room", null, 10);
        Add<Collider2D>(room, "size", new Vector2(8, 6), "isTrigger", true);
        GameObject roomCamera = Make("RoomCamera", room.transform);
        // At local x -4, the door ends up at world x 6.
        door = Make("Door", room.transform, -4);
        Add<Animator>(door);
        // The enemies end up at world (12, 2) and (12, -2), and Enemy leaves each of them
        // inactive.
        enemies = new List<GameObject> { Enemy("Enemy1", 2, 2, enemyBullet), Enemy("Enemy2", 2, -2, enemyBullet) };
        Add<CameraHandler>(room, "cam", Add<CinemachineCamera>(roomCamera), "roomEnemies", enemies.ToList(), "roomBlocker", new List<GameObject> { door });
        GameObject walls = Make("Walls", null, 15);
        // The walls root at x = 15 is put on WallLayer, the only layer in the bullet and laser
        // masks.
        walls.layer = WallLayer;
        Add<Collider2D>(walls, "size", new Vector2(1, 8));

        // The chest stands at (0, -2), outside the room.
        chest = Make("Chest", null, 0, -2);
        Add<Collider2D>(chest);
        Add<Animator>(chest);
        // attackTypes takes every AttackType value; healAmmount keeps that spelling because Set
        // looks the field up by this exact name.
        Add<Chest>(chest, "allMods", new List<ModifierType> { ModifierType.ROF, ModifierType.Damage, ModifierType.Scale },
            "allCounts", new List<int> { 3, 5 }, "attackTypes", Enum.GetValues<AttackType>().ToList(),
            "attacktypeSprite", attackSprites, "modSprite", modSprites, "ammoCountSprite", ammoSprites,
            "clip", Clip("ChestOpen"), "source", Add<AudioSource>(chest), "spriteRendererPrefab", reward, "e_healPlayer", healPlayer, "healAmmount", 1);

        // Slot machine, off until opened
        slotMachine = Make("SlotMachine");
        // The machine starts with one choice in each pool: Projectile, Damage x1 and 3 ammo, at a
        // cost of 1 coin.
        Add<SlotMachine>(slotMachine, "slotMachineTransform", slotMachine.transform, "e_pauseGame", pauseGame, "e_resumeGame", resumeGame,
            "rollDuration", 1f, "lockSpacing", 0.25f, "attackTypeSlot", Reel("AttackTypeSlot"), "ammoSlot", Reel("AmmoSlot"), "modSlot", Reel("ModSlot"),
            "attacktypeSprite", attackSprites, "modSprite", modSprites, "ammoCountSprite", ammoSprites,
            "attacktypeImage", Reel("AttackTypeImage"), "ammoCountImage", Reel("AmmoCountImage"), "modImage", Reel("ModImage"),
            "slotSource", Add<AudioSource>(slotMachine), "rollClip", Clip("Roll"), "lockInClip", Clip("LockIn"), "leverPull", Clip("Lever"),
            "cashoutLoop", Clip("Cashout"), "bing", Clip("Bing"), "lightAnimator", Add<Animator>(slotMachine), "e_magRefill", magRefill,
            "lockInfeedback", Add<MMF_Player>(slotMachine), "attackTypes", new List<AttackType> { AttackType.Projectile },
            "modifiers", new List<Modifier> { new Modifier { modType = ModifierType.Damage, modStrength = 1f } }, "ammoCount", new List<int> { 3 },
            "cost", 1, "playerCoins", coins, "e_playerCoins", playerCoins);
        // Glove and PunchCenter hang from the gun pivot, 0.5 and 0.6 out along its x, so they turn
        // with it.
        GameObject glove = Make("Glove", pivot.transform, 0.5f);
        GameObject punchCenter = Make("PunchCenter", pivot.transform, 0.6f);
        // GetComponent still finds the SlotMachine even though its object is inactive.
        Add<PlayerPunch>(player, "punchDamage", 1f, "gloveRenderer", Add<SpriteRenderer>(glove), "punchCenter", punchCenter.transform,
            "machine", slotMachine.GetComponent<SlotMachine>(), "feedback", Add<MMF_Player>(player));

        // Game-over panel with the menu button
        gameOver = Make("GameOver");
        menuButton = Make("MenuButton", gameOver.transform);
        Add<Image>(menuButton);
        Add<CustomButtons>(menuButton);
        Add<ButtonSounds>(menuButton, "source", Add<AudioSource>(menuButton), "hoverSound", Clip("Hover"), "hoverExitSound", Clip("HoverExit"),
            "clickSound", Clip("Click"));
        Add<SceneSwitch>(menuButton);

        // Event wiring, as the listeners in the scene would do it
        healPlayer.AddListener(resources.HealPlayer);
        playerCoins.AddListener(resources.AdjustCoins);
        pauseGame.AddListener(() => SetPlayerControls(false));
        resumeGame.AddListener(() => SetPlayerControls(true));
        playerDeath.AddListener(() => gameOver.SetActive(true));

        // Activating the roots last means every object under them starts with its fields already
        // filled. Prefabs, the slot machine and the game-over panel stay inactive, and so do the
        // enemies, which were switched off themselves.
        foreach (GameObject root in new[] { manager, player, hud, walls, room, chest })
            root.SetActive(true);
    }

    /// <summary>
    /// Builds a multi-line report from the static fields, so Build must have run. The magazine is a
    /// private Gun field read through Get, and a null one prints weapon none. The room camera
    /// counts as live when its object is active, and the door counts as closed when its Animator
    /// bool Closed is true.
    /// </summary>
    public static string Status()
    {
        Magazin mag = (Magazin) Get(gun.GetComponent<Gun>(), "magazin");
        SlotMachine machine = slotMachine.GetComponent<SlotMachine>();
        CinemachineCamera liveCamera = room.GetComponentInChildren<CinemachineCamera>();
        return $"time {Time.time:0.00} scene {UnityEngine.SceneManagement.SceneManager.loadedScene}\n" +
            (player == null ? "player gone\n" : $"player {player.transform.position} health {health.Value} coins {coins.Value}\n") +
            (mag == null ? "weapon none\n" : $"weapon {mag.AttackType} {mag.Modifier.modType} x{mag.Modifier.modStrength} ammo {mag.CurrentAmmo}\n") +
            $"slot attacks [{string.Join(", ", machine.attackTypes)}] mods [{string.Join(", ", machine.modifiers.Select(m => $"{m.modType} x{m.modStrength}"))}] " +
            $"ammo [{string.Join(", ", machine.ammoCount)}] spinning {machine.spinning}\n" +
            $"room camera {(liveCamera != null && liveCamera.gameObject.activeSelf ? "live" : "off")}\n" +
            $"enemies {string.Join(", ", enemies.Select(e => e == null ? $"{e.name} dead" : $"{e.name} {Get(e.GetComponent<Enemy>(), "health")}{(e.activeSelf ? "" : " (off)")}"))}\n" +
            $"door {(door != null && door.GetComponent<Animator>().GetBool("Closed") ? "closed" : "open")}\n" +
            $"chest {(chest == null ? "gone" : "here")}";
    }

    /// <summary>
    /// Reads a serialized field, private ones included; Set writes them, as the Inspector does.
    /// </summary>
    public static object Get(object pTarget, string pField) => Field(pTarget.GetType(), pField).GetValue(pTarget);

    /// <summary>
    /// Type.GetField does not return private fields declared in a base class, so a name that is not
    /// found is looked up again in BaseType; a name found nowhere reaches a null type and throws.
    /// </summary>
    private static FieldInfo Field(Type pType, string pName) =>
        pType.GetField(pName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(pType.BaseType, pName);

    /// <summary>
    /// Takes alternating names and values, so Set(c, "size", v, "isTrigger", true) writes two
    /// fields; each value is stored as given, so its type must fit the field.
    /// </summary>
    public static void Set(object pTarget, params object[] pFields)
    {
        for (int i = 0; i < pFields.Length; i += 2)
            Field(pTarget.GetType(), (string) pFields[i]).SetValue(pTarget, pFields[i + 1]);
    }

    /// <summary>
    /// Returns the new component, so it can be passed straight in as another component's field
    /// value.
    /// </summary>
    private static T Add<T>(GameObject pObject, params object[] pFields) where T : Component, new()
    {
        T component = pObject.AddComponent<T>();
        Set(component, pFields);
        return component;
    }

    /// <summary>
    /// A root starts inactive, so that its fields are filled before Awake, as a scene load does.
    /// </summary>
    private static GameObject Make(string pName, Transform pParent = null, float pX = 0, float pY = 0)
    {
        GameObject made = new GameObject(pName);
        // Only roots are deactivated; a child follows its root's active state.
        if (pParent == null)
            made.SetActive(false);
        else
            made.transform.SetParent(pParent);
        // The position is local, so pX and pY of a child are offsets from its parent.
        made.transform.localPosition = new Vector3(pX, pY);
        return made;
    }

    private static GameObject Prefab(string pName)
    {
        GameObject prefab = Make(pName);
        // Once removed from the scene's root list, the object is no longer seen by Find or by the
        // frame loop.
        EngineLoop.MakePrefab(prefab);
        return prefab;
    }

    private static GameObject Bullet(string pName, string pTargetTag, float pSpeed, GameObject pParticles)
    {
        GameObject prefab = Prefab(pName);
        Add<Rigidbody2D>(prefab);
        Add<Collider2D>(prefab, "size", new Vector2(0.2f, 0.2f), "isTrigger", true);
        // The trigger collider is 0.2 square, and destructionLayers holds only WallLayer.
        Add<BulletBehavior>(prefab, "targetTag", pTargetTag, "defaultSpeed", pSpeed, "destructionLayers", (LayerMask) (1 << WallLayer), "particleSys", pParticles);
        return prefab;
    }

    private static GameObject Segment(string pName)
    {
        GameObject prefab = Prefab(pName);
        Add<SpriteRenderer>(prefab);
        return prefab;
    }

    /// <summary>
    /// Reads slotMachine, so it can only be called once that field is set.
    /// </summary>
    private static SpriteRenderer Reel(string pName) => Add<SpriteRenderer>(Make(pName, slotMachine.transform));

    private static GameObject Enemy(string pName, float pX, float pY, GameObject pBullet)
    {
        GameObject enemy = Make(pName, room.transform, pX, pY);
        enemy.tag = "Enemy";
        // Make does not deactivate a child, so the enemy is switched off here; activating the room
        // later leaves it off.
        enemy.SetActive(false);
        Add<Collider2D>(enemy);
        GameObject aim = Make("Aim", enemy.transform);
        Add<ObjectRightToTarget>(aim);
        // The other Enemy fields keep their defaults: 2 health, one shot every 2 seconds, and
        // bullets with damage 1 and speed 1.
        Add<Enemy>(enemy, "bulletPrefab", pBullet, "aim", aim.transform);
        return enemy;
    }

    private static void SetPlayerControls(bool pOn)
    {
        // Needs all three components that Build adds. Pause switches PlayerController, Gun and
        // PlayerPunch off together, and resume switches them back on.
        player.GetComponent<PlayerController>().enabled = pOn;
        gun.GetComponent<Gun>().enabled = pOn;
        player.GetComponent<PlayerPunch>().enabled = pOn;
    }

    private static T Asset<T>(string pName) where T : ScriptableObject, new()
    {
        // Only the name is set here; values such as the starting health and coins are assigned by
        // the caller.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = pName;
        return asset;
    }

    /// <summary>
    /// A clip carries only a name, which is enough to tell clips apart.
    /// </summary>
    private static AudioClip Clip(string pName) => new AudioClip { name = pName };

    /// <summary>
    /// Blank placeholders for the art.
    /// </summary>
    private static List<Sprite> Sprites(string pName, int pCount) => Enumerable.Range(1, pCount).Select(i => new Sprite { name = pName + i }).ToList();
}
