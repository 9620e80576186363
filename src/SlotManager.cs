/*
 * Keeps the slots collected from this object's children and hands out random ones, optionally
 * avoiding a given slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotManager : MonoBehaviour
{
    public Slot[] _Slots;
    public static SlotManager singleton;

    private void Awake()
    {
        singleton = this;
    }

    public void AssignSlots()
    {
        _Slots = new Slot[transform.childCount];
        
        for (int i = 0; i < transform.childCount; i++)
        {
            _Slots[i] = transform.GetChild(i).GetComponent<Slot>();
        }
    }

    /// <summary>
    /// Needs at least one slot, since an empty array leaves no valid index.
    /// </summary>
    public Slot GetRandSlot()
    {
        return _Slots[UnityEngine.Random.Range(0, _Slots.Length)];
    }

    /// <summary>
    /// Returns a uniformly chosen slot other than exception, or exception itself when no other slot
    /// exists.
    /// </summary>
    public Slot GetRandSlotExceptOne(Slot exception)
    {
        List<Slot> vSlots = new List<Slot>();

        for (int i = 0; i < _Slots.Length; i++)
        {
            if (_Slots[i] != exception)
            {
                vSlots.Add(_Slots[i]);
            }
        }

        if (vSlots.Count > 0)
        {
            return vSlots[UnityEngine.Random.Range(0, vSlots.Count)];
        }

        return exception;
    }
}
