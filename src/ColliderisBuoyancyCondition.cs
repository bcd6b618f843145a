/*
 * Fulfilled when the context's CollidingObject entry is a game object the container holds a force
 * for; this lookup replaces the base result.
 */
using UnityEngine;

public class ColliderisBuoyancyCondition : Condition
{

    public BuoyancyColliderContainer container;

    protected override void Init()
    {
        base.Init();
    }

    public override bool CheckFulfilled(Context context = null)
    {
        bool check = base.CheckFulfilled(context);
        check = container.GetForce(context["CollidingObject"] as GameObject) != null;
        return check;
    }

}
