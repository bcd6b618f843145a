/*
 * Switches to another page or scene once nothing else blocks it. Execute arms shouldSwitchPage,
 * and each Act retries SwitchPage until a pass finds no parallel command or trigger for which
 * HasAncestor is false; such commands are cancelled and waited for, the others are force-finished.
 * A set sceneName then stores page and return-point prefs and loads that scene. Without one, page,
 * or a page found by pageName, becomes the PageManager's active page. Cancel blocks pending
 * retries until the next Execute.
 */
using UnityEngine;
using System.Collections.Generic;

public class GotoPageCommand : Command
{
	public Page page;
	public string sceneName;
	public string pageName;
	/// <summary>
	/// Both the pending-switch request and, inside SwitchPage, the flag that something must still
	/// be waited for.
	/// </summary>
	bool shouldSwitchPage;
	bool cancelled;
	
	protected override void Init( )
	{
		base.Init ();
		shouldSwitchPage = false;
	}
	
	protected override void Cancel( )
	{
		cancelled = true;
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		cancelled = false;
		shouldSwitchPage = true;
	}
	protected override void Act ()
	{
		base.Act ();
		if( shouldSwitchPage )
		{
			SwitchPage();
		}
	}
	
	public void SwitchPage( )
	{	
		if( cancelled )
		{
			return;
		}
		shouldSwitchPage = false;
		// Iterates a copy, so the static list can change while commands are cancelled or finished.
		List<Command> parallelCommands = new List<Command>(Command.parallelExecutedCommands);
		foreach( Command command in parallelCommands ) 
		{
			if( command )
			{
				if( HasAncestor( command.gameObject ) == false )
				{
					log ("Waiting for " + command.FullName() );
					command.DoCancel();
					shouldSwitchPage = true;
				}
				else
				{
					command.ForceFinish(true);
				}
			}
		}
		
		List<RTTrigger> parallelTriggers = new List<RTTrigger>( RTTrigger.parallelExecutedTriggers );
		foreach( RTTrigger trigger in parallelTriggers ) 
		{
			if( trigger )
			{
				if( HasAncestor( trigger.gameObject ) == false )
				{
					log ("Waiting for " + trigger.FullName() );
					// Triggers are only waited for, never cancelled.
					shouldSwitchPage = true;
				}
				else
				{
					trigger.ForceFinish(true);
				}
			}
		}
		if( shouldSwitchPage )
		{
			return;
		}
		shouldSwitchPage = false;
		
		if( sceneName != string.Empty )
		{
			successful = true;
			if( pageName != string.Empty )
			{
				// With no pageName the previous FirstPageToLoad value stays in place.
				PlayerPrefs.SetString( "FirstPageToLoad", pageName );
			}
			// The level and page left are where LoadLevelAndPageCommand returns to.
			PageManager pm = FindObjectOfType( typeof( PageManager ) ) as PageManager;
			PlayerPrefs.SetString( "ReturnToLevel", Application.loadedLevelName );
			PlayerPrefs.SetString( "ReturnToPage", pm && pm.ActivePage ? pm.ActivePage.name : string.Empty );
			Debug.Log("goto");
			Application.LoadLevel( sceneName );
		}
		else
		{
			// Without a scene, a missing page is looked up by name among all loaded Page objects,
			// including inactive ones, and the last match wins; the scene's PageManager shows it.
			if( ! page )
			{
				Page[] pages = Resources.FindObjectsOfTypeAll( typeof( Page ) ) as Page[];
				foreach( Page p in pages )
				{
					if( p.name == pageName )
					{
						page = p;
					}
				}
			}
			if( page )
			{
				( FindObjectOfType( typeof( PageManager ) ) as PageManager ).ActivePage = page;
			}
		}
	}
}
