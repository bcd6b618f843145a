/*
 * Compares a rigidbody's speed, the magnitude of its velocity, with a threshold, passing when no
 * rigidbody is set.
 */
using UnityEngine;


public class RigidbodyVelocityCondition : Condition
{
    public float valueToCheck;
    public Rigidbody rigidbodybody;
    private bool fulfilled;
    public bool biggerThen;

    protected override void Enable ()
    {
        base.Enable ();
        // Cleared on enable so no earlier result survives a disable.
        fulfilled = false;
    }



    public override bool CheckFulfilled (Context context = null)
    {
        if (base.CheckFulfilled (context)) {
            return true;
        }
        // The two modes split at the threshold: with valueToCheck 2 and a speed of exactly 2,
        // biggerThen gives true and the other mode gives false.
        if(biggerThen){
	        fulfilled = rigidbodybody == null || rigidbodybody.velocity.magnitude >= valueToCheck;
        }else{
	        fulfilled = rigidbodybody == null || rigidbodybody.velocity.magnitude < valueToCheck;
        }
        return fulfilled;
    }


    public override void NameGameobject ()
    {
        base.NameGameobject ();
        string contName = string.Empty;
        if (rigidbodybody == null) {
            contName = "Null";
        } else {
            contName = rigidbodybody.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "RigidVelocity" + contName + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
