/*
 * Blends the controlled object's position, rotation and local scale between two target transforms
 * by ratio on each Behave, using Lerp for position and scale and Slerp for rotation; nothing
 * changes until both targets resolve.
 */
using UnityEngine;

public class LerpTransformBehaviour : RTBehaviour
{
    public Transform target1;
    public Transform target2;

    /// <summary>
    /// 0 copies target1 and 1 copies target2, e.g. 0.25 sits a quarter of the way from target1.
    /// </summary>
    public float ratio = 0.5f;


    protected override void Init()
    {
        base.Init();

        if (GetControlledObject() == gameObject)
            dependsOnParentTransform = true;
    }

    public override void Behave(GameObject controlledObject)
    {
        base.Behave(controlledObject);

        DependsOnParentTransform(controlledObject);

        Transform refTarget1 = Ref.get<Transform>(target1);
        Transform refTarget2 = Ref.get<Transform>(target2);

        if(!refTarget1 || !refTarget2)
            return;

        DependsOn(refTarget1);
        DependsOn(refTarget2);

        controlledObject.transform.position = Vector3.Lerp(refTarget1.position, refTarget2.position, ratio);
        controlledObject.transform.rotation = Quaternion.Slerp(refTarget1.rotation, refTarget2.rotation, ratio);
        controlledObject.transform.localScale = Vector3.Lerp(refTarget1.localScale, refTarget2.localScale, ratio);
    }
}
