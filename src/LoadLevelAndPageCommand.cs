/*
 * Reuses the inherited page switch with targets from player prefs: LastLevel and LastPage, or
 * ReturnToLevel and ReturnToPage when returnToLevelAndPage is set. Init and Enable both reload
 * them and clear page; a missing key reads as empty, so the page is looked up by name.
 */
using UnityEngine;

public class LoadLevelAndPageCommand : GotoPageCommand
{
    public bool returnToLevelAndPage;

    protected override void Enable()
    {
        base.Enable();
        page = null;
		sceneName = PlayerPrefs.GetString( "LastLevel" );
		pageName = PlayerPrefs.GetString( "LastPage" );

        if (returnToLevelAndPage)
        {
            sceneName = PlayerPrefs.GetString("ReturnToLevel");
            pageName = PlayerPrefs.GetString("ReturnToPage");
        }
    }

    protected override void Init()
    {
        base.Init();
        page = null;
		sceneName = PlayerPrefs.GetString( "LastLevel" );
		pageName = PlayerPrefs.GetString( "LastPage" );
        if (returnToLevelAndPage)
        {
            sceneName = PlayerPrefs.GetString("ReturnToLevel");
            pageName = PlayerPrefs.GetString("ReturnToPage");
        }
        
    }
}
