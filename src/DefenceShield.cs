/*
 * Counts down a shield's remaining turns. Once the count reaches zero, it destroys itself and
 * clears the target unit's shield flag.
 */
using UnityEngine;

public class DefenceShield : MonoBehaviour
{
    public int EffectTurn;
    public UnitBase Target;

    public bool WaitNextTurn = true;
    void Update()
    {
        if (!Campaign.isNewTurn())
        {
            WaitNextTurn = true;
            return;
        }

        // WaitNextTurn makes the decrement happen once per new turn, not on every frame.
        if (WaitNextTurn && Campaign.isNewTurn())
        {
            if (EffectTurn > 0)
            {
                EffectTurn -= 1;
            }
            WaitNextTurn = false;
            return;
        }

        if (EffectTurn == 0)
        {
            Destroy(this.gameObject);
            Target.UnitGeneral.isShield = false;
        }

    }
}
