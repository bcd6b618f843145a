/*
 * Declares an empty command whose Unity callbacks also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShowCharacterCommand : Command
{
	
}
