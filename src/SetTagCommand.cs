/*
 * Sets the tag of the chosen GameObject to a given string.
 */
using System;
using UnityEngine;

public class SetTagCommand : Command
{
	
	public GameObject gamebj;
	public String tag = string.Empty;
	
	protected override void Execute (Context context) {
		base.Execute(context);
		gamebj.tag = tag;
	}
}
