using UnityEngine;
using System.Collections.Generic;

public class ChangePageCommand : Command
{
	public enum Navigation
	{
		Next, 
		Previous,
		First,
		Last
	}

	Page page;
	public string sceneName;
	public Navigation navigateTo = Navigation.Next;
	
	bool shouldSwitchPage;
	bool cancelled;

	/// <summary>
	/// Takes the first Page found under the PageManager in the scene, the page shown at start, from
	/// which it navigates until the manager has an active page; this needs a PageManager to exist.
	/// </summary>
	protected override void Init( )
	{
		base.Init ();
		PageManager pm = FindObjectOfType( typeof( PageManager ) ) as PageManager; 
		page = pm.GetComponentInChildren<Page> ();
		shouldSwitchPage = false;
	}

	void Save( )
	{
		Persistable[] persistables = FindSceneObjectsOfType( typeof(Persistable) ) as Persistable[];

		foreach( Persistable p in persistables )
		{
			p.Save();
		}
	}

	protected override void Cancel( )
	{
		cancelled = true;
	}
	
	/// <summary>
	/// Execute only sets the flag; the work is retried in Act each frame until nothing outside this
	/// command still runs.
	/// </summary>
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

	void SwitchPage( )
	{
		if( cancelled )
		{
			return;
		}
		shouldSwitchPage = false;
		// The list is copied because cancelling or finishing a command can change the shared list
		// while we loop over it.
		List<Command> parallelCommands = new List<Command>(Command.parallelExecutedCommands);
		foreach( Command command in parallelCommands ) 
		{
			// Destroyed commands may still be in the list, and the Unity null check skips them.
			if( !command )
				continue;
			// Commands outside this one's hierarchy are cancelled and waited for, while those
			// inside it are finished at once.
			if( HasAncestor( command.gameObject ) == false )
			{
				print ("Waiting for " + command.FullName() );
				command.DoCancel();
				shouldSwitchPage = true;
			}
			else
			{
				command.ForceFinish(true);
			}
		}

		List<RTTrigger> parallelTriggers = new List<RTTrigger>( RTTrigger.parallelExecutedTriggers );
		foreach( RTTrigger trigger in parallelTriggers ) 
		{
			if( !trigger )
				continue;
			// Triggers outside the hierarchy are only waited for, not cancelled.
			if( HasAncestor( trigger.gameObject ) == false )
			{
				print ("Waiting for " + trigger.FullName() );
				shouldSwitchPage = true;
			}
			else
			{
				trigger.ForceFinish(true);
			}
		}
		if( shouldSwitchPage )
		{
			return;
		}
		shouldSwitchPage = false;

		// The flags are saved, then the page after or before the one shown (or the first or last
		// page) is shown; running off either end of the list loads sceneName, when one is set.
		Save();
		PageManager pm = FindObjectOfType( typeof( PageManager ) ) as PageManager;
		int index = pm.pages.IndexOf( pm.ActivePage ? pm.ActivePage : page ) + ( navigateTo == Navigation.Next ? 1 : -1 );
		if( navigateTo == Navigation.First || navigateTo == Navigation.Last )
			index = navigateTo == Navigation.First ? 0 : pm.pages.Count - 1;
		if( index >= 0 && index < pm.pages.Count )
			pm.ActivePage = pm.pages[index];
		else if( !string.IsNullOrEmpty( sceneName ) )
			Application.LoadLevel( sceneName );
	}
}
