/*
 * Command that enables or disables a GameObject, either alone or together with its whole
 * hierarchy, while honoring the RTComponent disable flags, and always finishes with success.
 */
using UnityEngine;

public class ImmediateEnableGameObjectCommand : Command
{			
	public GameObject obj;
	public bool childsAlso = false;
	public bool enable = true;
	
	public ImmediateEnableGameObjectCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		GameObject gObj = Ref.getObj(obj);
		
		if (!gObj)
		{
			logWarning("No objectToEnable connected");
			Finish(true);
			return;
		}
		
		// With childsAlso set, each branch does the same as EnableGameObjectCommand; without it,
		// only the root object and its own RTComponents are touched.
		if (enable)
		{
			if (childsAlso)
			{	
				foreach(RTComponent rt in gObj.GetComponents<RTComponent>())
				{
					rt.shouldDisable = false;
					rt.shouldDisableRecursive = false;
				}
				
				RTComponent[] childComponents = gObj.GetComponentsInChildren<RTComponent>(true);
				foreach(RTComponent rt in childComponents)
				{
					rt.shouldDisable = false;
					rt.shouldDisableRecursive = false;
				}
				
				gObj.SetActiveRecursively(enable);
				
				MonoBehaviour[] behaviours = gObj.GetComponentsInChildren<MonoBehaviour>();
				foreach(MonoBehaviour mon in behaviours)
				{
					mon.enabled = true;
				}		
			}
			else
			{
				// Only the root's own RTComponent flags are cleared before it is activated;
				// children keep whatever flags and active state they had.
				foreach(RTComponent rt in gObj.GetComponents<RTComponent>())
				{
					rt.shouldDisable = false;
					rt.shouldDisableRecursive = false;
				}
				gObj.active = enable;
			}
			Finish(true);
		}
		else
		{
			if (childsAlso)
			{
				RTComponent[] components = gObj.GetComponentsInChildren<RTComponent>();
				foreach(RTComponent rt in components)
				{
					rt.ShouldDisable(true);
				}
				
				foreach(RTComponent rt in gObj.GetComponents<RTComponent>())
				{
					rt.ShouldDisable(true);
				}
		
				Transform[] objects = gObj.GetComponentsInChildren<Transform>();
				
				foreach(Transform transform in objects)
				{
					if (transform.GetComponent<RTComponent>())
					{
						continue;
					}
					transform.gameObject.active = enable;
				}
				if (!gObj.GetComponent<RTComponent>())
				{ 
					gObj.active = enable;
				}
			}
			else
			{	
				// A root that carries an RTComponent is not deactivated here and its RTComponents
				// receive ShouldDisable(false) instead, while a root without one is deactivated
				// directly.
				if (gObj.GetComponent<RTComponent>())
				{
					foreach(RTComponent rt in gObj.GetComponents<RTComponent>())
					{
						rt.ShouldDisable(false);
					}
				}
				else
				{
					gObj.active = enable;
				}
			}
				
			// Finish(true) is reached in every branch, the missing-object case above included, so
			// this command never finishes with false.
			Finish(true);
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (obj == null)
		{
			val = "Null";
		}
		else
		{
			val = obj.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Immediate" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
