/*
 * In play mode only, fills textObj from a child UILabel if unset, then deactivates the whole
 * object tree.
 */
using UnityEngine;

public class Character : RTComponent {
	
	public UILabel textObj;
	
	public bool left = false;
	
	protected override void Init() {
		if(!Application.isPlaying)
			return;
		
		base.Init();
		
		if(textObj == null)
			textObj = gameObject.GetComponentInChildren<UILabel>();
		
		gameObject.SetActiveRecursively(false);
	}
}
