/*
 * Paces two thruster groups against each other. Init records target1's distance and forward
 * direction and sets every thruster to topSpeed. Each Act call finds which target is nearer a
 * point ahead along that recorded forward, then eases the trailing group toward topSpeed and the
 * leading group toward zero.
 */
using UnityEngine;

[RequireComponent(typeof(BetweenBehaviour))]
public class SyncShipMovement : RTComponent
{
	public Transform target1;
	public ThrusterControl[] targetControls1;
	public Transform target2;
	public ThrusterControl[] targetControls2;

	public float originalDistance;
	public float topSpeed = 0.5f;
	
	public Vector3 originalForward  = Vector3.zero;

  protected override void Init()
	{
		base.Init();

		DependsOn(transform.GetComponent<BetweenBehaviour>());
		
		originalDistance = Vector3.Distance(target1.position, transform.position);
		
		originalForward = target1.forward;
		
		foreach (ThrusterControl tc in targetControls1)
		{
			Ref.get <ThrusterControl> (tc).SetValue(topSpeed);
		}
		
		foreach (ThrusterControl tc in targetControls2)
		{
			Ref.get <ThrusterControl> (tc).SetValue(topSpeed);
		}
	}
	
	bool isTarget1InFront()
	{
		// The reference point lies 10 units ahead along target1's forward as recorded in Init.
		Vector3 forwaardPoint = transform.position + originalForward * 10;
		
		float d1 = Vector3.Distance(target1.transform.position, forwaardPoint);
		float d2 = Vector3.Distance(target2.transform.position, forwaardPoint);
		
		return d1 < d2;
	}
	
	protected override void Act()
	{
		base.Act();
		
		bool isT1InFront = isTarget1InFront();
		
		
		float t1Val = 1;
		float t1Dis = Vector3.Distance(target1.transform.position, transform.position);
		
		// The distance becomes a fraction of originalDistance, which Mathf.Lerp clamps to 0..1;
		// with originalDistance 10, a target 5 units away moves halfway from the first thruster's
		// value, and a target 10 or more units away moves all the way.
		if (originalDistance != 0){
			t1Dis = t1Dis / originalDistance;
		}
		
		
		if (!isT1InFront){
			t1Val =  Mathf.Lerp(targetControls1[0].Value, topSpeed , t1Dis);
		}else{
			t1Val =  Mathf.Lerp(targetControls1[0].Value, 0 , t1Dis);
		}
		
		
		float t2Val = 1;
		float t2Dis = Vector3.Distance(target2.transform.position, transform.position);
		
		if (originalDistance != 0){
			t2Dis = t2Dis / originalDistance;
		}
		
		if (isT1InFront){
			t2Val =  Mathf.Lerp(targetControls2[0].Value, topSpeed , t2Dis);
		}else{
			t2Val =  Mathf.Lerp(targetControls2[0].Value, 0 , t2Dis);
		}
		
		foreach (ThrusterControl tc in targetControls1)
		{
			Ref.get <ThrusterControl> (tc).SetValue(t1Val);
		}
		
		foreach (ThrusterControl tc in targetControls2)
		{
			Ref.get <ThrusterControl> (tc).SetValue(t2Val);
		}
		
	}
}
