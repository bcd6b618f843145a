/*
 * Holds one registry of loaded asset bundles keyed by page name, kept across scene loads and
 * reached through static methods over the instance set in Awake. A static call made before Awake
 * runs finds instance null. GiveCommandFree finishes the pending WaitForLoadedCommand if one is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    public static AssetBundleManager instance;
    public GameObject loadingScreen;
    public static WaitForLoadedCommand command;
    public Dictionary<string, AssetBundle> bundles;
    public static bool assetsLoaded = false;
    public static bool loadingFinished = true;

    private void Awake()
    {
        instance = this;
        bundles = new Dictionary<string, AssetBundle>();
        DontDestroyOnLoad(this);
    }

    public static void AddAssetBundle(string page, AssetBundle bundle)
    {
        // A second bundle for a page already present is ignored, so the first one stays.
        if (!instance.bundles.ContainsKey(page))
        {
            instance.bundles.Add(page, bundle);
        }
    }

    public static void DeleteBundles()
    {
        print("AssetbundleManager holds: " + instance.bundles.Count);
        foreach (var b in instance.bundles.Values)
        {
            // Unload(true) also destroys objects that were loaded from each bundle.
            b.Unload(true);
        }
        instance.bundles.Clear();
    }

    public static bool ContainsAssetBundle(string page)
    {
        if (instance.bundles.ContainsKey(page))
        {
            // A page mapped to a null or destroyed bundle counts as absent.
            if (instance.bundles[page] == null)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public static AssetBundle GetAssetBundle(string page)
    {
        // Throws KeyNotFoundException for an unknown page, so check with ContainsAssetBundle
        // first.
        return instance.bundles[page];
    }

    public static void GiveCommandFree()
    {
        if (command)
        {
            command.Done();
        }
    }

    void Update()
    {
    }
}
