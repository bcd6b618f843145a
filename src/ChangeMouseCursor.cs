/*
 * Switches between two sets of cursor objects. Enabling shows the normal set and hides the hover
 * set, OnHover swaps the sets while this object is active, and disabling hides both. Act calls
 * UpdateCursor whenever the first object of each set is active at the same time.
 */
using UnityEngine;

public class ChangeMouseCursor : RTComponent 
{
	public GameObject[] normalCursor;
	public GameObject[] hoverCursor;
	public LayerMask receivermask;

	protected override void Enable()
	{
		base.Enable();
		foreach (var obj in normalCursor) {
			obj.SetActiveRecursively(true);
		}
		foreach (var obj in hoverCursor) {
			obj.SetActiveRecursively(false);	
		}
		
	}

	protected override void Act()
	{
		base.Act();
		// When both cursors show at once, the normal cursor wins; an empty array skips the check.
		if( hoverCursor.Length > 0 && normalCursor.Length > 0 && hoverCursor[ 0 ].active && normalCursor[ 0 ].active )
		{
			UpdateCursor();
		}
	}

	public void UpdateCursor()
	{	
		foreach (var obj in normalCursor) {
			obj.SetActiveRecursively(true);
		}
		foreach (var obj in hoverCursor) {
			obj.SetActiveRecursively(false);	
		}
	}

	protected override void Disable()
	{
		base.Disable();
		foreach (var obj in normalCursor) {
			// Destroyed or unassigned entries are skipped here.
			if(obj)
				obj.SetActiveRecursively(false);
		}
		foreach (var obj in hoverCursor) {
			if(obj)
				obj.SetActiveRecursively(false);
		}
	}
	
	public void OnHover(bool isOver)
	{		
		if (gameObject.active)
		{
			if(isOver)
			{
				foreach (var obj in normalCursor) {
					obj.SetActiveRecursively(false);	
				}
				foreach (var obj in hoverCursor) {
					obj.SetActiveRecursively(true);	
				}
			}
			else
			{
				foreach (var obj in normalCursor) {
					obj.SetActiveRecursively(true);	
				}
				foreach (var obj in hoverCursor) {
					obj.SetActiveRecursively(false);	
				}
			}
		}
	}
}
