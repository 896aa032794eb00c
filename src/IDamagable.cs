/// <summary>
/// Contract for anything that can take a float amount of damage.
/// </summary>
public interface IDamagable
{
    void TakeDamage(float pDamage);
}
