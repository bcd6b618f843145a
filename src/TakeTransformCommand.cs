using UnityEngine;
using System;

//Dieser Command holt sich die Position und rotation eines anderen Transforms.
//Er setzt sie diese dann auf das Kontrollierte Object.
public class TakeTransformCommand : Command
{

	public Transform controlledObject;
	public Transform target;

	protected override void Execute (Context context)
	{
		base.Execute (context);
		// Ref.get resolves the assigned target. If it yields nothing, the command returns before
		// touching controlledObject, so that object keeps its current placement.
		Transform targetTransform = Ref.get<Transform>(target);
		if (!targetTransform) {
			return;
		}
		DependsOnTransform(targetTransform);
		// Position and rotation are copied in world space, but localScale is copied as a local
		// value, so under differently scaled parents the two objects can end up different sizes.
		controlledObject.position = targetTransform.position;
		controlledObject.rotation = targetTransform.rotation;
		controlledObject.localScale = targetTransform.localScale;
	}


	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (controlledObject == null) {
			contName = "Null";
		} else {
			contName = controlledObject.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "TakeTransform" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
