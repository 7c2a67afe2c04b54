/// <summary>
/// Four unit states numbered zero to three, so an unset value defaults to EM_ANIM_IDLE.
/// </summary>
public enum UnitState
{
    EM_ANIM_IDLE = 0,
    EM_ANIM_MOVE = 1,
    EM_ANIM_ATTACK = 2,
    EM_ANIM_EXPLOSION = 3,
}
