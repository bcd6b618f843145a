/*
 * Declares a component type adding nothing to its RTComponent base.
 */
using UnityEngine;

public class CreditNames : RTComponent {
}
