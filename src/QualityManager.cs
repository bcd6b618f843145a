/*
 * Keeps only the child for the current Unity quality level active, where children are named as
 * index, underscore, quality name. Refresh deactivates the children for the other levels before
 * activating the current one, and a level with no matching child ends with none active. Refresh
 * runs once on the first Update, and after that only when called through the static Instance,
 * which is set while this component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(PageManager))]
public class QualityManager : RTBase
{
    public static QualityManager Instance;
    public void Refresh()
    {
        int level = QualitySettings.GetQualityLevel();
        // For example, level 2 named "High" activates the child "2_High", after the other presets
        // are deactivated.
        for (int i = 0; i < QualitySettings.names.Length; i++)
        {
            Transform other = Radical.FindChildIncludingDeactivated(transform, i + "_" + QualitySettings.names[i]);
            if (other && i != level)
                other.gameObject.SetActiveRecursively(false);
        }
        string name = level + "_" + QualitySettings.names[level];
        Transform t = Radical.FindChildIncludingDeactivated(transform, name);
        if (t)
        {
            t.gameObject.SetActiveRecursively(true);
        }
    }
    bool initialized = false;
    void Update()
    {
        if (!initialized)
        {
            Refresh();
            initialized = true;
        }
    }
    void OnEnable()
    {
        Instance = this;
    }
    void OnDisable()
    {
        Instance = null;
    }
}
