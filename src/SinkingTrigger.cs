using UnityEngine;

using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class SinkingTrigger : RTTrigger
{
	public BuoyancyForce shipUnit;
	public GameObject startPosition;
	public GameObject targetPosition;

    public float startWeightFactor = 4;
    public float targetWeightFactor = 1;
    public bool useCurrent = true;

	public float timeLimit = 1f;
	
	public bool startOnAwake;
	
	private bool isWorking;
	private float currentTime = 0f;
	
	private Vector3 startCenterOfMass = Vector3.zero;
	private Vector3 targetCenterOfMass = Vector3.zero;
    
    [System.NonSerialized]
    public RTEvent OnTarget;
	
	override protected void Init()
	{
		base.Init();
		OnTarget = NeedEvent("OnTarget");
		if(startOnAwake)
		{
			StartSinking();
		}
	}
	
	public void StartSinking()
	{
		currentTime = 0f;
		if(startPosition)
		{
			startCenterOfMass = startPosition.transform.localPosition;
		}
		if(targetPosition)
		{
			targetCenterOfMass = targetPosition.transform.localPosition;
		}
        if (useCurrent)
        {
            startCenterOfMass = shipUnit.GetComponent<RTRigidbody>().centerOfMass;

            startWeightFactor = shipUnit.WeightFactor;
        }
		shipUnit.WeightFactor = startWeightFactor;
		shipUnit.GetComponent<RTRigidbody>().SetCenterOfMass(startCenterOfMass);
		isWorking = true;
	}
	
	public void StopSinking()
	{
		isWorking = false;
		currentTime = 0f;
	}
	
	void EndSinking()
	{
		isWorking = false;
		currentTime = 0f;
        shipUnit.WeightFactor = targetWeightFactor;
        if (targetPosition)
        {
            shipUnit.GetComponent<RTRigidbody>().SetCenterOfMass(targetPosition.transform.localPosition);
        }
        Context context = new Context();

		Execute(OnTarget, context);
	}
	
	void Sinking()
	{
		if(currentTime < timeLimit)
		{
			if(shipUnit)
			{
				shipUnit.WeightFactor = Mathf.Lerp(startWeightFactor, targetWeightFactor, currentTime / timeLimit);
				if(targetPosition)
				{
                    shipUnit.GetComponent<RTRigidbody>().SetCenterOfMass(Vector3.Lerp(startCenterOfMass, targetCenterOfMass, currentTime / timeLimit));
				}
			}
			currentTime = currentTime + Time.deltaTime;		
		}
		else
		{
            EndSinking();
		}
	}
	
	override protected void Act()
	{
		base.Act();
		if(isWorking)
		{
			Sinking();
		}
	}
}
