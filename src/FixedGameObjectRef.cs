/*
 * Sets referencedGameObject to obj or its ancestor goUpParents levels up, null if the chain ends
 * early.
 */
using UnityEngine;

public class FixedGameObjectRef : Ref {
	public GameObject obj;
	public int goUpParents;
	
	public override void updateReferencedGameObject() {
		GameObject go = obj;
		for(int i = 0; i < goUpParents; ++i) {
			go = go && go.transform.parent ? go.transform.parent.gameObject : null;
		}
		referencedGameObject = go;
	}
	
}
