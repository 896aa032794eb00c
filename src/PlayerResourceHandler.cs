/*
 * Holds the player's health and coins in shared IntVariables and announces each change through
 * events. Healing is clamped to maxHealth. Damage triggers hurt effects and, the first time health
 * reaches zero, the death sequence.
 */
using ScriptableObjectArchitecture;
using UnityEngine;

public class PlayerResourceHandler : MonoBehaviour, IDamagable
{
    [SerializeField] private int maxHealth;
    [SerializeField] private IntVariable currentHealth;
    [SerializeField] private IntVariable playerCoins;

    [SerializeField] private IntGameEvent e_PlayerHealthUpdate;
    [SerializeField] private IntGameEvent e_PlayerCoinUpdate;

    [SerializeField] private Animator playerAnimator;

    [SerializeField] private AudioSource playerAudioSource;
    [SerializeField] private AudioClip healClip;
    [SerializeField] private RandomAudioContainer hurtClip;
    [SerializeField] private AudioClip deathClip;

    [SerializeField] private GameEvent e_playerDeath;

    [SerializeField] private ParticleSystem hurtParticles;
    
    private bool dying = false;

    public void HealPlayer(int pHeal)
    {
        currentHealth.Value += pHeal;

        // Clamping after adding keeps health between 0 and maxHealth; healing 5 at 8 of 10 gives
        // 10.
        currentHealth.Value = Mathf.Clamp(currentHealth.Value, 0, maxHealth);

        playerAudioSource.PlayOneShot(healClip);

        e_PlayerHealthUpdate.Raise(currentHealth.Value);
    }

    public void TakeDamage(float pDamage)
    {
        // Damage is truncated to an int, so 1.9 removes 1 and 0.5 removes nothing.
        currentHealth.Value -= (int) pDamage;

        hurtParticles.Play();
        playerAudioSource.PlayOneShot(hurtClip.GetSound());

        // The dying flag makes the death sound, trigger, event and movement stop happen once,
        // though later hits still lower health.
        if (currentHealth <= 0 && !dying)
        {
            dying = true;
            playerAudioSource.PlayOneShot(deathClip);
            playerAnimator.SetTrigger("Die");
            e_playerDeath.Raise();
            
            gameObject.GetComponent<PlayerController>().enabled = false;
            this.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        }

        e_PlayerHealthUpdate.Raise(currentHealth.Value);
    }

    public void AdjustCoins(int pCoins)
    {
        playerCoins.Value += pCoins;

        e_PlayerCoinUpdate.Raise(playerCoins.Value);
    }

    /// <summary>
    /// Only checks the balance; it changes nothing.
    /// </summary>
    public bool CanAfford(int pCost)
    {
        return playerCoins.Value >= pCost;
    }
}
