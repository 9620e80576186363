/*
 * Holds which monster occupies this slot, and draws the slot's position as a small red sphere
 * gizmo.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
    private Item m_COMonsterOnSlot;

    public Item COMonsterOnSlot
    {
        get
        {
            return m_COMonsterOnSlot;
        }

        set
        {
            // Placing a different monster sends the previous occupant back via ReturnToInitPos;
            // assigning null only clears the slot.
            if (value != null)
            {
                if (m_COMonsterOnSlot && m_COMonsterOnSlot != value)
                {
                    m_COMonsterOnSlot.ReturnToInitPos();
                }
            }
            
            m_COMonsterOnSlot = value;
        }
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 0.1f);
    }
}
