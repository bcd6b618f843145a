/*
 * Command that activates or deactivates a GameObject tree while coordinating with the RTComponent
 * disable flags, and reports success through Finish(true) on every path.
 */
using UnityEngine;

public class EnableGameObjectCommand : Command
{			
	public GameObject objectToEnable;
	public bool enable = true;
	public EnableGameObjectCommand() 
	{
	}

	/// <summary>
	/// Runs the command through DoExecute with a null context; Execute below never reads the
	/// context.
	/// </summary>
	public void exe()
	{
		DoExecute(null);
	}

	protected override void Init()
	{
		base.Init();
	}
	
	/// <summary>
	/// This override does not call base.Execute; instead it calls Finish itself in every branch.
	/// </summary>
	protected override void Execute(Context context)
	{
		GameObject obj = Ref.getObj(objectToEnable);
		
		if (!obj)
		{
			logWarning("No objectToEnable connected");
			Finish(true);
			return;
		}
		
		if (enable)
		{	
			// Clear the disable flags first, on inactive children too, so RTComponents do not
			// switch themselves off again after activation.
			foreach(RTComponent rt in obj.GetComponents<RTComponent>())
			{
				rt.shouldDisable = false;
				rt.shouldDisableRecursive = false;
			}
			
			RTComponent[] childComponents = obj.GetComponentsInChildren<RTComponent>(true);
			foreach(RTComponent rt in childComponents)
			{
				rt.shouldDisable = false;
				rt.shouldDisableRecursive = false;
			}

			// The tree is activated only after the flags are cleared, and then every MonoBehaviour
			// found below it, newly activated ones included, is enabled.
			obj.SetActiveRecursively(enable);
			
			MonoBehaviour[] behaviours = obj.GetComponentsInChildren<MonoBehaviour>();
			foreach(MonoBehaviour mon in behaviours)
			{
				mon.enabled = true;
			}		

			Finish(true);
		}
		else
		{
			// Disabling asks RTComponents to switch themselves off through ShouldDisable(true);
			// without includeInactive, only components on active objects are found.
			RTComponent[] components = obj.GetComponentsInChildren<RTComponent>();
			foreach(RTComponent rt in components)
			{
				rt.ShouldDisable(true);
			}
			
			foreach(RTComponent rt in obj.GetComponents<RTComponent>())
			{
				rt.ShouldDisable(true);
			}
	
			Transform[] objects = obj.GetComponentsInChildren<Transform>();
			
			foreach(Transform transform in objects)
			{
				// Objects that carry an RTComponent stay active here and are left to their own
				// disable request; every other object in the tree is deactivated directly.
				if (transform.GetComponent<RTComponent>())
				{
					continue;
				}
				transform.gameObject.active = enable;
			}

			if (!obj.GetComponent<RTComponent>())
			{ 
				obj.active = enable;
			}
				
			Finish(true);
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (objectToEnable == null)
		{
			val = "Null";
		}
		else
		{
			val = objectToEnable.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Enable" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
