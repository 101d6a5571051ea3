/// <summary>
/// Whether a TriggerEventHandler listens for collisions or triggers.
/// </summary>
public enum CollisionType
{
    Collision,
    Trigger
}
