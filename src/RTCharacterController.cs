/*
 * Each time it is enabled, copies detectCollisions to this object's CharacterController, if it has
 * one.
 */
using UnityEngine;

public class RTCharacterController : RTBase 
{
	public bool detectCollisions = true ;
	
	void  OnEnable ()
	{
		CharacterController cc = GetComponent <CharacterController>();
		if(!cc)
		{
			return ;
		}
		
		cc.detectCollisions = detectCollisions ;
	}
}
