/// <summary>
/// Lists five movement states, from Idle through Jumping, numbered zero to four.
/// </summary>
public enum CharacterState
{
    Idle,
    Walking,
    Trotting,
    Running,
    Jumping,
}
