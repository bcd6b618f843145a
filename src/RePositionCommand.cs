/*
 * Moves a referenced object to the spawn point nearest its current position, copying that point's
 * position and rotation. Spawn points come from the children of spawnPointsParent or, with no
 * parent set, from the whole scene; Init collects them and Execute collects them again when the
 * list is empty. An object without a rigidbody is placed at once, while one with a rigidbody is
 * made kinematic and placed later by Act, which then turns physics back on. Each path through
 * Execute ends in Finish(true), directly or from Act.
 */
using UnityEngine;

public class RePositionCommand : Command
{
	public GameObject objectToRespawn;
	public GameObject spawnPointsParent;
	private RTSpawnPoint[] spawnPoints;

	/// <summary>
	/// Counts Act calls while a rigidbody object waits to be placed.
	/// </summary>
	private float currentFrame = 0;
	private float distance;

	private bool physics = false;

	private GameObject spawn;

	protected override void Init () {	
        base.Init();
		if(spawnPointsParent){
			spawnPoints =  spawnPointsParent.GetComponentsInChildren<RTSpawnPoint>();
		}else{
        	spawnPoints = ( Object.FindSceneObjectsOfType(typeof(RTSpawnPoint)) as RTSpawnPoint[]);
		}
    }
	
	/// <summary>
	/// Linear scan seeded with the first point; strict &lt; keeps the earlier point on ties. With
	/// no points it logs and returns null.
	/// </summary>
	private GameObject FindSpawnPoint(Vector3 pos){
		if(spawnPoints.Length > 0){
			GameObject foundSpawnPoint = spawnPoints[0].gameObject;
			distance = Vector3.Distance(spawnPoints[0].transform.position, pos);
			foreach(RTSpawnPoint spawnPoint in spawnPoints){
				float newDist = Vector3.Distance(spawnPoint.transform.position, pos);
				if(newDist < distance){
					distance = newDist;
					foundSpawnPoint = spawnPoint.gameObject;
				}
			}
			return foundSpawnPoint;
		}
		log("No Spawnpoints found");
		return null;
	}
	
	protected override void Execute (Context context) {
		physics = false;
		GameObject toRespawnObject = Ref.getObj(objectToRespawn);
		if(toRespawnObject){
			if(spawnPoints.Length <= 0){
				if(spawnPointsParent){
					spawnPoints =  spawnPointsParent.GetComponentsInChildren<RTSpawnPoint>();
				}else{
					spawnPoints = ( Object.FindSceneObjectsOfType(typeof(RTSpawnPoint)) as RTSpawnPoint[]);
				}
			}
			spawn = FindSpawnPoint(toRespawnObject.transform.position);
			if(spawn){
				if(toRespawnObject.rigidbody){
					toRespawnObject.rigidbody.isKinematic = true;
					currentFrame = 0;
					physics = true;
				}else{
					toRespawnObject.transform.position = spawn.transform.position;
					toRespawnObject.transform.rotation = spawn.transform.rotation;
					Finish(true);
				}
			}else{
				Finish(true);
			}
		}else{
			Finish(true);
		}
	}
	
	protected override void Act () {
        base.Act();
		if(physics){
			// Ten calls only count up, so placement happens on the eleventh Act call after
			// Execute.
			if(currentFrame < 10){
				currentFrame ++;
			}else{
				GameObject toRespawnObject = Ref.getObj(objectToRespawn);
				if(toRespawnObject && spawn){
					toRespawnObject.transform.position = spawn.transform.position;
					toRespawnObject.transform.rotation = spawn.transform.rotation;
					toRespawnObject.rigidbody.isKinematic = false;
				}
				physics = false;
				Finish(true);
			}
		}
	}
}
