using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

[CustomPropertyDrawer(typeof(AssetPathAttribute))]
public class AssetPathDrawer : PropertyDrawer
{
	/// <summary>
	/// Absolute path from Application.dataPath, which ends in "Assets", so this is the Resources
	/// folder.
	/// </summary>
	protected string m_strResourcesPath = Application.dataPath + "/Resources/";

	protected string[]			m_aPrefabFilesPath;
	protected string[]			m_aPrefabFilesName;
	protected int				m_nSelectedIndex;

	// Now, what happens when we draw in the inspector?
	public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
	{
        // First, we should get all prefabs in a directory
        string path = Application.dataPath;
        // Scans the whole folder tree on every inspector repaint, so the list always reflects the
        // current files.
        if (((AssetPathAttribute)attribute).m_bOnlyResources)
			path = m_strResourcesPath;
		string[] filePaths = Directory.GetFiles(path, "*", SearchOption.AllDirectories);

        // Index 0 is always the "**none**" entry, so an empty field maps to it and real files
        // start at 1.
        List<string> prefabFilePaths = new List<string> { "**none**" };
        List<string> prefabFileNames = new List<string> { "**none**" };

        // Filter files
        foreach (string filePath in filePaths)
        {
            // LoadAssetAtPath needs a project-relative path, so the absolute data path prefix is
            // swapped for "Assets".
            Object objAsset = AssetDatabase.LoadAssetAtPath(filePath.Replace(Application.dataPath, "Assets"), typeof(Object));
            if (objAsset != null)
            {
                // Exact type match: subclasses of the selected type are not listed.
                if (objAsset.GetType() == ((AssetPathAttribute)attribute).m_SelectedType)
                {
                    prefabFilePaths.Add(filePath);
                    prefabFileNames.Add(Path.GetFileNameWithoutExtension(filePath));
                }
            }
        }

        // store this in a member so it can be accessed by other methods
        m_aPrefabFilesPath = prefabFilePaths.ToArray();

        // also write a clean version 
        m_aPrefabFilesName = prefabFileNames.ToArray();
        m_nSelectedIndex = 0;
		// If the stored path matches no listed file, the selection falls back to index 0 and the
		// field is cleared below.
		if (property.stringValue.Length > 0)
		{
            for (int i = 0; i < m_aPrefabFilesPath.Length; ++i)
			{
                if (ConvertToProject(m_aPrefabFilesPath[i]) == property.stringValue)
				{
                    m_nSelectedIndex = i;
					break;
				}
			}
		}
        // Draw the dropdown and update the selected index
        m_nSelectedIndex = EditorGUI.Popup(position, property.displayName, m_nSelectedIndex, m_aPrefabFilesName);
        // Choosing "**none**" writes an empty string rather than a path.
        if (m_nSelectedIndex > 0)
            property.stringValue = ConvertToProject(m_aPrefabFilesPath[m_nSelectedIndex]);
        else
            property.stringValue = string.Empty;
    }

	/// <summary>
	/// Builds the stored value from a listed file's absolute path: the path Resources.Load takes
	/// (under Resources, without the extension), or the project path ("Assets/...") otherwise.
	/// </summary>
	private string ConvertToProject(string strPathAbs)
	{
		string strPath = strPathAbs.Replace(Application.dataPath, "Assets");

		if (((AssetPathAttribute)attribute).m_bOnlyResources)
			strPath = Util.GetResourceFilePath(strPath);

		return strPath;
	}
}
