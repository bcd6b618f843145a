/*
 * A command that, on each execution, asks GetNewObject for up to spawnCount objects and keeps them
 * in a list. It stops once the list reaches spawnLimit or no object comes back. The base
 * GetNewObject returns null, so nothing spawns unless a subclass overrides it.
 */
using System.Collections.Generic;
using UnityEngine;



public class Spawner : Command {

    public Transform spawnPoint;

    public int spawnLimit;

    public int spawnCount = 1;

    private LinkedList<GameObject> spawnedObjects = new LinkedList<GameObject>();

    protected virtual GameObject GetNewObject() {
        return null;
    }

    public Transform GetSpawnPoint() {
        Transform spawn = spawnPoint ? spawnPoint : transform;
        spawn = Ref.get<Transform>(spawn);
        return spawn;
    }

    /// <summary>
    /// Destroyed objects test false in Unity, so removing them first frees slots under the limit.
    /// Next is read before the node is removed.
    /// </summary>
    void PruneDeadSpawns() {
        var node = spawnedObjects.First;
        while (node != null) {
            var next = node.Next;
            var obj = node.Value;
            if (!obj) {
                spawnedObjects.Remove(node);
            }
            node = next;
        }
    }

    protected override void Execute(Context context) {
        base.Execute(context);
        PruneDeadSpawns();
        for (int i = 0; i < spawnCount; i++) {
            // For example, spawnLimit 5 with 4 alive and spawnCount 3 adds one object. A
            // spawnLimit of zero spawns nothing.
            if (spawnedObjects.Count >= spawnLimit) {
                return;
            }
            GameObject newObj = GetNewObject();
            if (!newObj) {
                return;
            }
            spawnedObjects.AddLast(newObj);
        }
    }
}
