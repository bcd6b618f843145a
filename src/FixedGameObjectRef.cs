using UnityEngine;

public class FixedGameObjectRef : Ref {
	public GameObject obj;
	public int goUpParents;
	
	public override void updateReferencedGameObject() {
		// Climbs goUpParents levels; running out of parents leaves null.
		for(int i = 0; i < goUpParents; ++i) {
			obj = obj && obj.transform.parent ? obj.transform.parent.gameObject : null;
		}
		referencedGameObject = obj;
	}
	
}
