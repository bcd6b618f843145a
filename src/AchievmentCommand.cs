using uSequencer;
using UnityEngine;
using System;
using System.Text;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class AchievmentCommand : Command
{
    public string achievmentID = String.Empty;

    public bool showTestButton = false;

    override protected void Execute(Context context)
    {
        base.Execute(context);

        string currentString = achievmentID.Replace("\n", String.Empty).Replace("\r", String.Empty);

        if (Steamworks.SteamInterface == null)
        {
            Debug.Log("SteamInterface is null");
            return;
        }

        if (Steamworks.SteamInterface.Stats.SetAchievement(currentString))
        {
            Steamworks.SteamInterface.Stats.StoreStats();
            Debug.Log("Achievement Status: Successfully got an achievement (Command)!" + achievmentID);
        }
        else
        {
            Debug.Log("Could not set achievement" + achievmentID + "in AchievementCommand");
        }
    }

    void OnGUI()
    {
        if (showTestButton)
        {
            if (GUILayout.Button("CommandTest" + achievmentID + "End"))
            {
                Debug.Log("Encoding.ASCII.GetBytes(achievmentID)");

                string currentString2 = achievmentID.Replace("\n", String.Empty).Replace("\r", String.Empty);

                byte[] idBytes = Encoding.ASCII.GetBytes(currentString2);
                foreach (byte item in idBytes)
                {
                    Debug.Log(item);
                }

                Debug.Log("Encoding.ASCII.GetBytes(TutOrbit)");

                idBytes = Encoding.ASCII.GetBytes("TutOrbit");
                foreach (byte item in idBytes)
                {
                    Debug.Log(item);
                }

                string currentString = achievmentID.Replace("\n", String.Empty).Replace("\r", String.Empty);
                if (Steamworks.SteamInterface != null && Steamworks.SteamInterface.Stats.SetAchievement(currentString))
                {
                    Debug.Log("Achievement Status: Successfully got an achievement!" + currentString);
                }
                else
                {
                    Debug.Log("Could not set achievement" + achievmentID + "with CommandTest Button");
                }
            }

            if (GUILayout.Button("CommandTestTutOrbit"))
            {
                Debug.Log("Current achievementID TutOrbit");
                if (Steamworks.SteamInterface != null && Steamworks.SteamInterface.Stats.SetAchievement("TutOrbit"))
                {
                    Debug.Log("Achievement Status: Successfully got an achievement!TutOrbit");
                }
                else
                {
                    Debug.Log("Could not set achievement" + achievmentID + "with CommandTest Button");
                }
            }
        }
    }

    #if UNITY_EDITOR
    override public void NameGameobject()
    {
        base.NameGameobject();
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Achievment" + achievmentID + namingBase.uniqueEnding;    
        gameObject.name = namingBase.fullName;
    }
    #endif
}
