/*
 * Holds two MouseLook references, but its Update does nothing.
 */
using UnityEngine;


public class FixView : RTBase
{	
	
	public MouseLook mouseLookX ;

	public MouseLook mouseLookY ;




	void 	Update ()
	{
		

	}
}
