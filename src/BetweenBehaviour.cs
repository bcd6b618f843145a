/*
 * Places the controlled object on the straight line between two target transforms, at fraction
 * ratio from the first, leaving rotation and scale alone; nothing moves until both targets resolve
 * through Ref.get.
 */
using UnityEngine;

public class BetweenBehaviour : RTBehaviour
{
    public Transform target1;
    public Transform target2;

    /// <summary>
    /// 0 puts the object on target1 and 1 on target2; Vector3.Lerp clamps values outside 0..1.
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

        if (!refTarget1 || !refTarget2)
            return;

        DependsOn(refTarget1);
        DependsOn(refTarget2);

        controlledObject.transform.position = Vector3.Lerp(refTarget1.position, refTarget2.position, ratio);
    }
}
