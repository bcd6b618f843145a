/*
 * Base for behaviours: Act resolves the controlled object, falling back to this component's own
 * GameObject, calls DependsOn on it and then hands it to the overridable Behave.
 */
using UnityEngine;

public class RTBehaviour : RTComponent {
    public GameObject controlledObject;

    public virtual GameObject GetControlledObject()
    {
        return controlledObject ? controlledObject : gameObject;
    }

    public virtual void Behave(GameObject controlledObject)
    {

    }

    protected override void Act()
    {
        base.Act();

        GameObject controlledObject = GetControlledObject();
       
        DependsOn(controlledObject);
        
        Behave(controlledObject);
    }
}
