/*
 * Subclasses implement Save and Load for a named savegame; the parameterless overloads pass
 * string.Empty, and Init calls Load once.
 */
using UnityEngine;


public abstract class Persistable : RTComponent
{
    public abstract void Save(string savegame);

    public abstract void Load(string savegame);

    public void Save()
    {
        Save(string.Empty);
    }

    public void Load()
    {
        Load(string.Empty);
    }

    protected override void Init()
    {
        base.Init();
        Load();
    }
}
