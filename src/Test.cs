using UnityEngine;

public class Test : MonoBehaviour {
	public Typ type;
	// Use this for initialization
	void Start () {
		if(Application.isPlaying){
			// name is the inherited object name, not Typ.namey; assigning it renames the
			// GameObject.
			print(this.name + " : " + type.name);
			type.name="Keks";
			print(this.name + " : " + type.name);
}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
