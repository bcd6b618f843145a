/*
 * Declares a condition type adding nothing to its Condition base.
 */
using UnityEngine;

public class SliderConstraintPosCondition : Condition
{
}
