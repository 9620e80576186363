/*
 * Empty subclass that inherits every IDGameCenterWrapper default without overriding anything.
 */
using Prime31;
using UnityEngine;

public class IDGameCenterWrapperAmazon : IDGameCenterWrapper
{
}
