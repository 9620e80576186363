/*
 * Declares an empty IDGameCenterWrapper subclass; behaviour is inherited unchanged.
 */
using UnityEngine;

public class IDGameCenterWrapperiOS : IDGameCenterWrapper
{
    public IDGameCenterWrapperiOS()
    {
    }
}
