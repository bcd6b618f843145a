/*
 * Declares a command type with no members beyond its Command base.
 */
using UnityEngine;

public class ChangeColorRageCommand : Command
{	
}
