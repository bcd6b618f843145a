/*
 * Checks a GameObject's active flag against the wanted value, passing when no object is set, and
 * names the object after it.
 */
using UnityEngine;

public class GameObjectActiveCondition : Condition
{
	public bool valueToCheck;
	public GameObject gameobject;
	private bool fulfilled;

	protected override void Enable ()
	{
		base.Enable ();
		fulfilled = false;
	}
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		RTComponent.DependsOn(gameobject);

		// valueToCheck true with an active object gives true. A null object gives true either way.
		fulfilled = gameobject == null || valueToCheck == gameobject.active;
		return fulfilled;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (gameobject == null) {
			contName = "Null";
		} else {
			contName = gameobject.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "isActive" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
