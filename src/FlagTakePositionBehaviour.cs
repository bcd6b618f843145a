/*
 * Moves the controlled object onto a target's position each Behave and logs the offset of that
 * move. When a cloth is assigned, every vertex of its mesh is shifted by the same offset before
 * the object moves.
 */
using UnityEngine;

public class FlagTakePositionBehaviour : RTBehaviour
{
    public Transform target;
    public InteractiveCloth cloth;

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

        Transform refTarget = Ref.get<Transform>(target);

        if (!refTarget)
            return;

        DependsOn(refTarget);


        // Offset from the current position to the target, e.g. object at (0,0,0) and target at
        // (2,0,1) give (2,0,1), which is added to each cloth vertex.
        Vector3 offset = refTarget.position - controlledObject.transform.position;

        Debug.Log(offset.ToString("#.####"));

        if (cloth)
        {
            Mesh mesh = cloth.mesh;

            Vector3[] vertices = mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] += offset;

            mesh.vertices = vertices;
        }

        controlledObject.transform.position = refTarget.position;
    }
}
