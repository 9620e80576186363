/*
 * Adds nothing, so it loads InApp/BASE_json and never reports a ready shop.
 */
using UnityEngine;

public class IDInAppManagerAmazon : IDInAppManager
{

}
