/*
 * Records the time each action of a mission took, both in this flag's list and in that mission's
 * flag, measured from the previous record through lastTime.
 */
using UnityEngine;

public class TimeGameFlag : FloatListGameFlag
{
	public FloatControl lastTime;
	public int currentMission = -1;
	public FloatListGameFlag[] missions;

	private void LoadCurrentMission(int mission)
	{
		currentMission = mission;
		var flag = missions[mission].Get<FloatListGameFlag>();
		if(flag)
		{
			floatList = flag.floatList;
			Save();
		}
	}

	private float CurrentTime()
	{
		return Time.timeSinceLevelLoad - lastTime.Value;
	}

	public void SaveTime(int actionNumber, int mission)
	{
		if(actionNumber < 0)
		{
			log("Mission doesn't have enough actions or action is < 0 ");
			return;
		}
		// On the first save, this list is taken from the mission's flag and saved.
		if(currentMission < 0)
		{
			LoadCurrentMission(mission);
		}
		// An action past the end is appended, not stored at its index: with 2 entries, action 5
		// becomes entry 2.
		if(actionNumber >= floatList.Count)
		{
			floatList.Add(CurrentTime());
		}
		else
		{
			floatList[actionNumber] = CurrentTime();
		}
		
		if(actionNumber >= missions[mission].floatList.Count)
		{
			missions[mission].floatList.Add(CurrentTime());
		}
		else
		{
			missions[mission].floatList[actionNumber] = CurrentTime();
		}
		
		missions[mission].Save();
		// Resetting lastTime makes the next record measure from this moment.
		lastTime.Value = Time.timeSinceLevelLoad;
	}
}
