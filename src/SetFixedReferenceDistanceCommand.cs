using UnityEngine;

/// <summary>
/// Command that picks, from a list of transforms, the one nearest to or farthest from an origin and
/// stores its GameObject in a FixedGameObjectRef.
/// </summary>
public class SetFixedReferenceDistanceCommand : Command
{			
	public FixedGameObjectRef referenceToSet;
	public Transform originObject;
	public Transform[] targets;
	public bool nearest = true;
	
	public SetFixedReferenceDistanceCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		// Needs at least one target; a single target is both the nearest and the farthest.
		if (targets.Length > 0 && originObject)
		{
			Transform lastTarget = targets[0];
			
			// The comparisons are strict, so ties keep the earlier target: with distances 5, 3 and
			// 3, the nearest search picks the second target.
			foreach(Transform t in targets)
			{
				if (nearest)
				{
					if (Vector3.Distance(originObject.position, t.position) < Vector3.Distance(originObject.position, lastTarget.position))
					{
						lastTarget = t;
					}
				}
				else
				{
					// With nearest set to false, the same scan keeps the largest distance, so
					// distances 5, 3 and 3 select the first target.
					if (Vector3.Distance(originObject.position, t.position) > Vector3.Distance(originObject.position, lastTarget.position))
					{
						lastTarget = t;
					}
				}
			}
		
			// Nothing is stored when there are no targets or no origin; otherwise the chosen
			// target goes through RTBase.getGameObject first.
			GameObject referenced = RTBase.getGameObject(lastTarget);

			if (referenceToSet)
			{
				referenceToSet.obj = referenced;
				referenceToSet.updateReferencedGameObject();
			}
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (referenceToSet == null)
		{
			val = "Null";
		}
		else
		{
			val = referenceToSet.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetFixedRefDistance" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
