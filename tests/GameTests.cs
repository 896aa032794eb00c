/*
 * Builds a level and drives it through text commands, then checks the game's state. xUnit makes a
 * new instance for each test, so the constructor resets EngineLoop and rebuilds the level every
 * time. The assembly attribute turns off parallel runs because EngineLoop, Level and Physics2D
 * keep static state that every test touches. Run passes its lines to Program.Run in order. The
 * helpers read private fields by name through Level.Get and count live objects by name over
 * EngineLoop.All.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the start's level anew and drives it with its commands.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        EngineLoop.Reset();
        Level.Build();
    }

    private static void Run(params string[] pLines)
    {
        foreach (string line in pLines)
            Program.Run(line);
    }

    /// <summary>
    /// The cast unboxes whatever Level.Get returns, so asking for a type other than the field's own
    /// (float for an int field, say) throws InvalidCastException and fails the test.
    /// </summary>
    private static T Get<T>(object pTarget, string pField) => (T) Level.Get(pTarget, pField);
    private static Gun PlayerGun => Level.gun.GetComponent<Gun>();
    private static string AmmoText => Get<TMP_Text>(PlayerGun, "ammoText").text;
    private static PlayerResourceHandler Resources => Level.player.GetComponent<PlayerResourceHandler>();
    private static SlotMachine Machine => Level.slotMachine.GetComponent<SlotMachine>();
    /// <summary>
    /// Names must match exactly, so copies are counted under their suffixed name, such as
    /// "LaserMiddle(Clone)"; destroyed objects count only while EngineLoop.All still lists them.
    /// </summary>
    private static int Count(string pName) => EngineLoop.All().Count(o => o.name == pName);
    /// <summary>
    /// A missing or destroyed enemy counts as hurt, because Object's == treats a destroyed object
    /// as null; a live one counts as hurt once its health is below 2.
    /// </summary>
    private static bool Hurt(GameObject pEnemy) => pEnemy == null || Get<float>(pEnemy.GetComponent<Enemy>(), "health") < 2;

    /// <summary>
    /// The defaults give a Damage modifier of strength 1, which the scale test expects to put the
    /// gun's scale back to 1.
    /// </summary>
    private static void Reload(AttackType pType, int pAmmo, ModifierType pMod = ModifierType.Damage, float pStrength = 1)
    {
        Magazin mag = ScriptableObject.CreateInstance<Magazin>();
        mag.AttackType = pType;
        mag.CurrentAmmo = pAmmo;
        mag.Modifier = new Modifier { modType = pMod, modStrength = pStrength };
        // GameEventBase.Raise calls its listeners at once, so the tests can assert on the gun
        // straight after this call, with no wait.
        Level.magRefill.Raise(mag);
    }

    /// <summary>
    /// Puts the player in the room, left of the upper enemy, and lets the room wake.
    /// </summary>
    private static void StandBesideEnemy()
    {
        Level.player.transform.position = new Vector3(10.6f, 2);
        Run("mouse 2 0", "wait 0.1");
    }

    [Fact]
    public void MovingRightMovesThePlayerAndStoppingEndsMoving()
    {
        // Each command is followed by a wait so that frames run and the controller and Animator
        // can respond before the asserts.
        Run("axis Horizontal 1", "wait 0.5");
        Assert.True(Level.player.transform.position.x > 2);
        Assert.True(Level.player.GetComponent<Animator>().GetBool("Moving"));
        Run("axis Horizontal 0", "wait 0.1");
        Assert.False(Level.player.GetComponent<Animator>().GetBool("Moving"));
    }

    [Fact]
    public void TheGunTurnsToTheMouseAndFlipsWhenAimingLeft()
    {
        Transform pivot = Level.gun.transform.parent;
        Run("mouse 0 3", "wait 0.1");
        // A right.y of 1, to three decimals, means the pivot's x axis points straight up, toward
        // the mouse.
        Assert.Equal(1f, pivot.right.y, 3);
        Run("mouse -3 0", "wait 0.1");
        // Aiming left flips the pivot by a y scale of -1, not by a rotation.
        Assert.Equal(-1f, pivot.localScale.y);
    }

    [Fact]
    public void EnemiesAimAtThePlayerAndTheirBulletsHurtIt()
    {
        // Walking right for 1.2 seconds takes the player into the room, where the enemies wake and
        // aim.
        Run("axis Horizontal 1", "wait 1.2", "axis Horizontal 0", "wait 0.1");
        Transform aim = Level.enemies[0].GetComponentInChildren<ObjectRightToTarget>().transform;
        Vector2 toPlayer = ((Vector2) Level.player.transform.position - (Vector2) aim.position).normalized;
        Assert.Equal(toPlayer.x, aim.right.x, 3);
        Assert.Equal(toPlayer.y, aim.right.y, 3);
        Run("wait 3.5");
        // Assuming health starts at 5, as the resource tests imply, a value of 3 means two points
        // of damage landed in those 3.5 seconds.
        Assert.Equal(3, Level.health.Value);
    }

    [Fact]
    public void ARaisedMagazineReloadsTheGun()
    {
        Reload(AttackType.Slash, 4);
        Assert.Equal("4", AmmoText);
        Assert.True(Get<SpriteRenderer>(PlayerGun, "weaponSprite").enabled);
        // Slash is shown by the sprite named Attack2, the same one the chest test expects for a
        // Slash reward.
        Assert.Equal("Attack2", Get<Image>(PlayerGun, "displayedWeapon").sprite.name);
    }

    /// <summary>
    /// Field names are passed as strings and looked up as they stand, so each must match the Gun
    /// field's spelling exactly.
    /// </summary>
    [Theory]
    [InlineData(AttackType.Projectile, "projectileFeedbacK")]
    [InlineData(AttackType.Slash, "slashFeedback")]
    [InlineData(AttackType.Beam, "laserFeedback")]
    [InlineData(AttackType.Explosion, "explosionFeedback")]
    public void EachAttackTypeHurtsTheEnemyAimedAt(AttackType pType, string pFeedback)
    {
        StandBesideEnemy();
        Reload(pType, 3);
        Run("click 0", "wait 1.2");
        Assert.True(Hurt(Level.enemies[0]));
        Assert.False(Hurt(Level.enemies[1]));
        // Ammo going from 3 to 2 shows one shot; enemies[1] staying unhurt shows that only the
        // enemy aimed at was hit.
        Assert.Equal("2", AmmoText);
        Assert.Equal(1, Get<MMF_Player>(PlayerGun, pFeedback).playCount);
    }

    [Fact]
    public void TheWeaponBreaksAtZeroAndShootRefusesUntilTheNextReload()
    {
        MMF_Player shots = Get<MMF_Player>(PlayerGun, "projectileFeedbacK");
        Reload(AttackType.Projectile, 1);
        // The waits of 1.1 seconds keep the second click apart from the first. At zero ammo it
        // must not play, so the count stays at 1.
        Run("click 0", "wait 1.1", "click 0", "wait 1.1");
        Assert.Equal(1, shots.playCount);
        Assert.Equal("0", AmmoText);
        Assert.False(Get<SpriteRenderer>(PlayerGun, "weaponSprite").enabled);
        // A new magazine lets the gun shoot again, which lifts the count to 2.
        Reload(AttackType.Projectile, 1);
        Run("click 0");
        Assert.Equal(2, shots.playCount);
    }

    [Fact]
    public void APunchHurtsTheEnemyInReach()
    {
        StandBesideEnemy();
        // Button 1 punches without any magazine, so this test needs no reload.
        Run("click 1", "wait 0.1");
        Assert.True(Hurt(Level.enemies[0]));
        Assert.False(Hurt(Level.enemies[1]));
    }

    [Fact]
    public void ALootedChestShowsItsRewardAndDestroysItself()
    {
        // Damage first, so the chest's heal shows: 5 - 2 = 3, and the looted chest gives 1 back,
        // which makes 4.
        Resources.TakeDamage(2);
        Run("mouse 0 -2", "wait 0.1", "click 1", "wait 0.1");
        Assert.Equal(4, Level.health.Value);
        // The machine starts with one entry in each list, as the chance test shows, so a total of
        // 4 means the loot added exactly one.
        Assert.Equal(4, Machine.attackTypes.Count + Machine.modifiers.Count + Machine.ammoCount.Count);
        Assert.Equal(1, Count("Reward(Clone)"));
        Assert.True(Level.chest.GetComponent<Animator>().GetBool("Open"));
        // Destroy waits for the end of the frame, so the chest compares equal to null only after
        // the wait.
        Run("send Chest DestroySelf", "wait 0.1");
        Assert.True(Level.chest == null);
    }

    /// <summary>
    /// Only one chance is 1 in each row, so only that branch adds an entry. From one entry per
    /// list, (1, 0, 0) gives two modifiers, one count and one attack.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, 2, 1, 1)]
    [InlineData(0, 1, 0, 1, 2, 1)]
    [InlineData(0, 0, 1, 1, 1, 2)]
    public void AChestGivesTheBranchThatItsChancesAllow(int pMod, int pAmmo, int pAttack, int pMods, int pCounts, int pAttacks)
    {
        Chest chest = Level.chest.GetComponent<Chest>();
        // Level.Set takes field names and values in pairs; a single Slash entry fixes which attack
        // the branch can give.
        Level.Set(chest, "modChance", pMod, "ammoChance", pAmmo, "attackChance", pAttack, "attackTypes", new List<AttackType> { AttackType.Slash });
        chest.GetLoot(Machine);
        Assert.Equal((pMods, pCounts, pAttacks), (Machine.modifiers.Count, Machine.ammoCount.Count, Machine.attackTypes.Count));
        if (pAttack == 1)
            Assert.Equal("Attack2", EngineLoop.All().Single(o => o.name == "Reward(Clone)").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void APaidSpinPausesTheGameAndReloadsTheGunWithTheRolledMagazine()
    {
        Run("active SlotMachine on");
        Assert.False(Level.player.GetComponent<PlayerController>().enabled);
        Run("click 0");
        // From 5 coins, which the payment test implies, a spin costs one coin.
        Assert.Equal(4, Level.coins.Value);
        Assert.True(Machine.spinning);
        Run("wait 3");
        Assert.Equal("3", AmmoText);
        Assert.Equal("Ammo3", Get<SpriteRenderer>(Machine, "ammoCountImage").sprite.name);
        Assert.False(Machine.spinning);
        // Reloading through a spin must not fire the gun, so the projectile feedback never plays.
        Assert.Equal(0, Get<MMF_Player>(PlayerGun, "projectileFeedbacK").playCount);
        Run("active SlotMachine off");
        Assert.True(Level.player.GetComponent<PlayerController>().enabled);
    }

    [Fact]
    public void TrySpinReloadsWithoutChargingAndNoSpinWithoutCoins()
    {
        // With no coins a click does not spin, so the gun gets no magazine; TrySpin, sent
        // directly, reloads and leaves the coins at 0.
        Level.coins.Value = 0;
        Run("active SlotMachine on", "click 0", "wait 3");
        Assert.Null(Get<Magazin>(PlayerGun, "magazin"));
        Run("send SlotMachine TrySpin", "wait 3");
        Assert.Equal("3", AmmoText);
        Assert.Equal(0, Level.coins.Value);
    }

    [Fact]
    public void HealthAndCoinsFollowHealsHurtsAndPayments()
    {
        // Starting at 5, a damage of 1.9 leaves 4, so the fraction is dropped, and a heal of 10
        // stops at 5.
        Resources.TakeDamage(1.9f);
        Assert.Equal(4, Level.health.Value);
        Resources.HealPlayer(10);
        Assert.Equal(5, Level.health.Value);
        // The coins go from 5 to 1, so an amount is affordable only up to the coins held.
        Resources.AdjustCoins(-4);
        Assert.True(Resources.CanAfford(1));
        Assert.False(Resources.CanAfford(2));
    }

    [Fact]
    public void DeathStopsThePlayerShowsGameOverAndRunsOnce()
    {
        // Health goes 5, 0, -1, so it keeps falling after death. The single Death sound shows that
        // the death handling runs once.
        Resources.TakeDamage(5);
        Resources.TakeDamage(1);
        Assert.True(Level.gameOver.activeSelf);
        Assert.False(Level.player.GetComponent<PlayerController>().enabled);
        Assert.Equal(-1, Level.health.Value);
        Assert.Single(Level.player.GetComponent<AudioSource>().oneShots, c => c.name == "Death");
    }

    [Fact]
    public void ARoomSwitchesItsCameraAndEnemiesAndKeepsItsDoorShutUntilCleared()
    {
        // The door stays closed while the room's enemies live. Walking back for 0.6 seconds leaves
        // the room and puts the enemies to sleep, and walking right again brings them back.
        Run("axis Horizontal 1", "wait 1.2", "axis Horizontal 0", "wait 0.1");
        Assert.True(Level.room.GetComponentInChildren<Unity.Cinemachine.CinemachineCamera>().gameObject.activeSelf);
        Assert.True(Level.enemies.All(e => e.activeSelf));
        Assert.True(Level.door.GetComponent<Animator>().GetBool("Closed"));
        Run("axis Horizontal -1", "wait 0.6", "axis Horizontal 0", "wait 0.1");
        Assert.True(Level.enemies.All(e => !e.activeSelf));
        Run("axis Horizontal 1", "wait 0.6", "axis Horizontal 0", "wait 0.1");
        // Two damage to each enemy clears the room, and after one frame the door opens.
        Level.enemies.ForEach(e => e.GetComponent<Enemy>().TakeDamage(2));
        Run("wait 0.1");
        Assert.False(Level.door.GetComponent<Animator>().GetBool("Closed"));
    }

    [Fact]
    public void ASceneSwitchKeepsThePlayerUntilTheGameEnds()
    {
        // Loading a scene removes the chest but keeps the player, which goes only when GameEnded
        // is sent.
        Run("send MenuButton LoadScene Menu", "wait 0.1");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.loadedScene);
        Assert.True(Level.chest == null);
        Assert.True(Level.player != null);
        Run("send Player GameEnded", "wait 0.1");
        Assert.True(Level.player == null);
    }

    [Fact]
    public void TheMenuButtonPlaysItsSoundsAndIgnoresClearPixels()
    {
        // GameOver is switched on first so that the menu button under it is active and its
        // behaviours are awake to record sounds, in order.
        Run("active GameOver on", "wait 0.1", "send MenuButton HoverSound", "send MenuButton ClickSound");
        Assert.Equal(new[] { "Hover", "Click" }, Level.menuButton.GetComponent<AudioSource>().oneShots.Select(c => c.name));
        Assert.Equal(0.1f, Level.menuButton.GetComponent<Image>().alphaHitTestMinimumThreshold);
    }

    [Fact]
    public void RestartBulletSendsAStoppedBulletOnAgain()
    {
        Reload(AttackType.Projectile, 1);
        Run("click 0");
        // Single throws unless there is exactly one bullet, so this also checks that the click
        // fired just once.
        Rigidbody2D body = EngineLoop.All().Single(o => o.name == "Bullet(Clone)").GetComponent<Rigidbody2D>();
        body.linearVelocity = Vector2.zero;
        Run("send Bullet(Clone) RestartBullet");
        // A velocity of 10 along x shows that RestartBullet set the bullet moving again after its
        // velocity was zeroed.
        Assert.Equal(10f, body.linearVelocity.x, 3);
    }

    [Fact]
    public void ModifiersScaleTheGunsValues()
    {
        Reload(AttackType.Projectile, 1, ModifierType.ROF, 2);
        // An ROF modifier of strength 2 turns the rate of fire into 0.5.
        Assert.Equal(0.5f, Get<float>(PlayerGun, "rateOfFire"));
        Reload(AttackType.Slash, 1, ModifierType.Scale, 1.5f);
        // A Scale modifier of 1.5 also gives a damage of 3 and reaches the gun's transform. The
        // next reload, with the default modifier, restores a scale of 1, so modifiers do not stack
        // across reloads.
        Assert.Equal((1.5f, 3f), (Get<float>(PlayerGun, "scale"), Get<float>(PlayerGun, "damage")));
        Assert.Equal(1.5f, Level.gun.transform.localScale.x);
        Reload(AttackType.Slash, 1);
        Assert.Equal(1f, Level.gun.transform.localScale.x);
    }

    [Fact]
    public void TheBeamHasOneSegmentPerUnitToTheWall()
    {
        Reload(AttackType.Beam, 1);
        Run("click 0");
        // The muzzle is at x 1 and the wall's face at 14.5: 14 units, so a start, 12 middles and an end.
        Assert.Equal((1, 12, 1), (Count("LaserStart(Clone)"), Count("LaserMiddle(Clone)"), Count("LaserEnd(Clone)")));
    }
}
