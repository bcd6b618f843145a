/*
 * Compares the fire's current perCent against valueToCheck using the chosen comparison. When the
 * base check already passes, it returns true without reading the fire; otherwise it registers the
 * fire as a dependency and evaluates. NameGameobject builds the object's name from the naming base
 * and the fire's name.
 */
using UnityEngine;

public class FireExtinctionCondition : Condition
{
    public enum CompareMode { Equals, Greater, Less, GreaterEquals, LessEquals };

    public float valueToCheck;
    public Fire fire;
    public CompareMode compareMode;

    private bool fulfilled;


    public override bool CheckFulfilled(Context context = null)
    {
        if (base.CheckFulfilled(context)) return true;

        DependsOn(fire);
        float firePercent = fire.GetPercent();

        fulfilled = false;

        switch (compareMode)
        {
            case CompareMode.Equals:
                // Exact float comparison. perCent is set to exactly 1 when the fire is full and to
                // 0 when the rate goes negative, while values in between come from a division.
                fulfilled = firePercent == valueToCheck;
                break;
            case CompareMode.Greater:
                fulfilled = firePercent > valueToCheck;
                break;
            case CompareMode.Less:
                fulfilled = firePercent < valueToCheck;
                break;
            case CompareMode.GreaterEquals:
                fulfilled = firePercent >= valueToCheck;
                break;
            case CompareMode.LessEquals:
                fulfilled = firePercent <= valueToCheck;
                break;
            // A value outside the enum counts as fulfilled.
            default:
                return fulfilled = true;
        }
        return fulfilled;
    }

    public override void NameGameobject()
    {
        base.NameGameobject();

        string targetName = string.Empty;

        if (fire == null)
            targetName = "Null";
        else
            targetName = fire.gameObject.name;

        // For example, order 3, prefix "C", fire "Campfire" and ending "_a" give
        // "3_CFloatCampfire_a".
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Float" + targetName + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }


}
