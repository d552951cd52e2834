/// <summary>
/// Exposes current and maximum health and a write-only damage setter.
/// </summary>
public interface IDamageable
{
	int Health { get; }
    int HealthMax { get; }

    int Damage { set; }
}
