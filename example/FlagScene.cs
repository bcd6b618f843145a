/*
 * Builds a crate-loading trigger on the level and prints its effect. LoadCrate holds three flag
 * commands, their names and namingBase.order running 1 to 3, and a repeating 0.9 s TriggerTime.
 * The third command carries a condition child that reads the crate flag. ReportFlags reads the
 * same two flags afterwards.
 */
using System;
using UnityEngine;

public static partial class Program
{
	/// <summary>
	/// Kept static so that ReportFlags, which runs after the engine loop, reads the flags that
	/// BuildFlags created.
	/// </summary>
	static IntGameFlag crates;
	static FloatGameFlag cargo;

	/// <summary>
	/// A trigger whose commands count crates, compute the cargo weight and, once enough crates are
	/// aboard, double it; a timed trigger runs it every 0.9 s.
	/// </summary>
	static void BuildFlags(GameObject level)
	{
		crates = Place("Crates", level).AddComponent<IntGameFlag>();
		cargo = Place("Cargo", level).AddComponent<FloatGameFlag>();
		var load = Place("LoadCrate", level);
		var count = Place("1_CountCrate", load).AddComponent<SetIntGameFlagCommand>();
		count.namingBase.order = "1";
		count.intGameFlag = crates;
		count.setMode = SetIntGameFlagCommand.SetMode.PlusOne;
		var weigh = Place("2_Weigh", load).AddComponent<SetFloatGameFlagCommand>();
		weigh.namingBase.order = "2";
		weigh.floatGameFlag = cargo;
		weigh.setMode = SetFloatGameFlagCommand.SetMode.AddValue;
		weigh.newValue = 1.5f;
		var bonus = Place("3_DoubleWhenFull", load).AddComponent<SetFloatGameFlagCommand>();
		bonus.namingBase.order = "3";
		bonus.floatGameFlag = cargo;
		bonus.setMode = SetFloatGameFlagCommand.SetMode.MulValue;
		bonus.newValue = 2;
		// The condition sits under the third command's object, not under LoadCrate, and compares
		// the crate count against 3.
		var full = Place("Full", bonus.gameObject).AddComponent<IntGameFlagCondition>();
		full.intGameFlag = crates;
		full.compareMode = IntGameFlagCondition.CompareMode.GreaterEquals;
		full.valueToCheck = 3;
		var timer = load.AddComponent<TriggerTime>();
		timer.time = 0.9f;
		timer.repeat = true;
		// Started only after time and repeat are set.
		timer.StartTimer();
	}

	static void ReportFlags()
	{
		// The PlayerPrefs key is "_Int_" followed by the flag's object path, Level/Crates,
		// matching the "_Int_" + FullName() pattern the save report uses.
		Console.WriteLine("  crates loaded: {0}, cargo weight: {1} t (saved: {2})", crates.value, cargo.value, PlayerPrefs.GetInt("_Int_Level/Crates"));
	}
}
