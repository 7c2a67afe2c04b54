/// <summary>
/// Chooses which rigidbody velocities to serialize: linear (0), angular (1) or both (2).
/// </summary>
public enum OnSerializeRigidBody: int
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2,
}
