using UnityEngine;

public class DummyEmbeddedObject : RTComponent {
	/// <summary>
	/// Serializable, so Unity stores and shows Emb and its nested embs in the Inspector.
	/// </summary>
	[System.Serializable]
	public class Emb{
		public GameObject go;
		public RTComponent component;
		public string bla;
		public int i;
		public Emb[] embs;
	}
	
	public Emb emb;
	public Emb[] liste;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
