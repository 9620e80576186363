/*
 * Marks a string field to be edited as an asset picker, keeping the required asset type and a
 * Resources-only flag.
 */
using UnityEngine;

public class AssetPathAttribute : PropertyAttribute
{
    public readonly System.Type m_SelectedType;
    public readonly bool m_bOnlyResources;

    public AssetPathAttribute(System.Type cType, bool onlyResources)
    {
        m_SelectedType = cType;
        m_bOnlyResources = onlyResources;
    }
}
