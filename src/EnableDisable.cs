/*
 * Mirrors its own enabled state onto two object lists. Enabling it activates the first list and
 * deactivates the second, and disabling it does the reverse. Because it runs in edit mode, this
 * also happens in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EnableDisable : MonoBehaviour
{
    public GameObject[] objsToEnableAndDisable;

    public GameObject[] objsToInverselyEnableAndDisable;

    void OnEnable()
    {
        foreach (GameObject objRef in objsToEnableAndDisable)
        {
            // Each reference is resolved through RTBase.getGameObject. A null result is skipped,
            // and objects already in the wanted state are left untouched.
            GameObject obj = RTBase.getGameObject(objRef);
            if (obj && !obj.active)
            {
                // SetActiveRecursively sets every child too, so children whose state differed from
                // the parent's are overwritten.
                obj.SetActiveRecursively(true);
            }
        }
        foreach (GameObject objRef in objsToInverselyEnableAndDisable)
        {
            GameObject obj = RTBase.getGameObject(objRef);
            if (obj && obj.active)
            {
                obj.SetActiveRecursively(false);
            }
        }
    }

    void OnDisable()
    {
        foreach (GameObject objRef in objsToEnableAndDisable)
        {
            GameObject obj = RTBase.getGameObject(objRef);
            if (obj && obj.active)
            {
                obj.SetActiveRecursively(false);
            }
        }
        foreach (GameObject objRef in objsToInverselyEnableAndDisable)
        {
            GameObject obj = RTBase.getGameObject(objRef);
            if (obj && !obj.active)
            {
                obj.SetActiveRecursively(true);
            }
        }
    }
}
