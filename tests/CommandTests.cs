/*
 * Tests for trigger command lists. Each test builds its scene with Place, hangs commands under a
 * trigger object through Step or SetInt, adds an RTTrigger to that object and drives it with
 * Execute and the EngineLoop frame and time steps. The assertions then read game flags,
 * PlayerPrefs and the executing state of triggers and commands. Step records an order string on
 * each command, and the first test shows that this order decides which command runs first, not the
 * order in which the commands were created.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CommandTests : SceneTest
{
	/// <summary>
	/// A command placed under a trigger (or another command) in the designer's order.
	/// </summary>
	static T Step<T>(GameObject parent, string order) where T : Command
	{
		// The name starts with the order and ends with the type, e.g. "2_SetIntGameFlagCommand",
		// so two commands of the same type under one parent get different names.
		var command = Place<T>(order + "_" + typeof(T).Name, parent);
		command.namingBase.order = order;
		return command;
	}

	/// <summary>
	/// Callers that use PlusOne leave value at its default of 0.
	/// </summary>
	static SetIntGameFlagCommand SetInt(GameObject parent, string order, IntGameFlag flag, SetIntGameFlagCommand.SetMode mode, int value = 0)
	{
		var command = Step<SetIntGameFlagCommand>(parent, order);
		command.intGameFlag = flag;
		command.setMode = mode;
		command.value = value;
		return command;
	}

	[Fact]
	public void ATriggerRunsItsCommandsInOrderUnderTheirConditions()
	{
		var score = Place<IntGameFlag>("Score");
		var trigger = Place("Trigger");
		// This step is created first but ordered "2". With add-5 at "1" running first, three runs
		// give 5, then 10 (10 is not greater than 10, so the tripling is skipped), then 15 × 3 =
		// 45. Running in creation order would end at 15 instead.
		var triple = SetInt(trigger, "2", score, SetIntGameFlagCommand.SetMode.MulValue, 3);
		SetInt(trigger, "1", score, SetIntGameFlagCommand.SetMode.AddValue, 5);
		// The condition is a child of the tripling command's object, so it guards only that step:
		// the add step still runs while the condition fails.
		var above = Place<IntGameFlagCondition>("Above10", triple.gameObject);
		above.intGameFlag = score;
		above.compareMode = IntGameFlagCondition.CompareMode.Greater;
		above.valueToCheck = 10;
		var run = trigger.AddComponent<RTTrigger>();

		run.Execute();
		run.Execute();
		Assert.Equal(10, score.value);
		run.Execute();
		Assert.Equal(45, score.value);
		// The flag's value is also stored in PlayerPrefs, under "_Int_" followed by the flag's
		// name.
		Assert.Equal(45, PlayerPrefs.GetInt("_Int_Score"));
		Assert.False(run.IsExecuting());

		// A trigger with an interval runs at the scene's start, then waits out the interval.
		var count = Place<IntGameFlag>("Count");
		var timed = Place("Timed");
		SetInt(timed, "1", count, SetIntGameFlagCommand.SetMode.PlusOne);
		var throttled = timed.AddComponent<RTTrigger>();
		throttled.triggerInterval = 2;
		throttled.Execute();
		throttled.Execute();
		// Both calls come in the same frame, inside the interval of 2, so PlusOne ran only for the
		// first call.
		Assert.Equal(1, count.value);
	}

	[Fact]
	public void CommandsDestroyedBeforeOrDuringARunAreSkipped()
	{
		var count = Place<IntGameFlag>("Count");
		var trigger = Place("Trigger");
		Step<graph.WaitFrameCommand>(trigger, "1").waitFrame = 2;
		var gone = SetInt(trigger, "2", count, SetIntGameFlagCommand.SetMode.AddValue, 1);
		var later = SetInt(trigger, "3", count, SetIntGameFlagCommand.SetMode.AddValue, 10);
		SetInt(trigger, "4", count, SetIntGameFlagCommand.SetMode.AddValue, 100);
		var run = trigger.AddComponent<RTTrigger>();
		Object.Destroy(gone.gameObject);
		// This frame lets the deferred Object.Destroy finish, so step "2" is gone before the run
		// starts.
		EngineLoop.RunFrame();

		run.Execute();
		// Step "3" is destroyed while the run is held by the 2-frame wait at step "1".
		Object.Destroy(later.gameObject);
		EngineLoop.RunFrames(4);
		// 100 means only step "4" added anything. The 1 of the step destroyed before the run and
		// the 10 of the step destroyed during it were both skipped, and the run still reached the
		// end of the list.
		Assert.Equal(100, count.value);
		Assert.False(run.IsExecuting());
	}

	[Fact]
	public void AResetOfAllButChosenFlagsKeepsThemAndClearsTheRest()
	{
		var spot = Place<Vector2GameFlag>("Spot");
		spot.value = new Vector2(3, 4);
		spot.Save();
		var score = Place<IntGameFlag>("Score");
		score.value = 7;
		score.Save();
		var trigger = Place("Trigger");
		var reset = Step<ResetPlayerPrefsCommand>(trigger, "1");
		reset.resetMode = ResetPlayerPrefsCommand.ResetMode.AllExcept;
		reset.exceptBools = new BoolGameFlag[0];
		reset.exceptFloats = new FloatGameFlag[0];
		reset.exceptInts = new IntGameFlag[0];
		reset.exceptStrings = new StringGameFlag[0];
		// Only spot is kept. The other except lists are set, but empty.
		reset.exceptVector2s = new[] { spot };
		trigger.AddComponent<RTTrigger>().Execute();
		Assert.Equal(new Vector2(3, 4), spot.value);
		// Score was saved as 7. The reset cleared it, and the flag's value now reads 0, while spot
		// keeps (3, 4).
		Assert.Equal(0, score.value);
	}

	[Fact]
	public void FlagsComeBackAfterARestart()
	{
		var trigger = Place("Trigger");
		// The flag name contains a slash, and the flag must still come back under that same name.
		SetInt(trigger, "1", Place<IntGameFlag>("Level/Coins"), SetIntGameFlagCommand.SetMode.Value, 7);
		var name = Place<StringGameFlag>("Name");
		var setName = Step<SetStringGameFlagCommand>(trigger, "2");
		setName.stringGameFlag = name;
		setName.value = "Ahoi";
		trigger.AddComponent<RTTrigger>().Execute();
		Application.Quit();

		// After the restart, fresh flags with the same names are placed, and the values saved
		// before quitting are asserted after one frame.
		EngineLoop.Restart();
		var coins = Place<IntGameFlag>("Level/Coins");
		var again = Place<StringGameFlag>("Name");
		EngineLoop.RunFrame();
		Assert.Equal(7, coins.value);
		Assert.Equal("Ahoi", again.value);
	}

	[Fact]
	public void ConditionsOnFlagsCompareWithConstantsAndOtherFlags()
	{
		var a = Place<IntGameFlag>("A");
		var b = Place<IntGameFlag>("B");
		a.value = 4721;
		var digit = Place<IntGameFlagCondition>("SecondDigit");
		digit.intGameFlag = a;
		// 4721 as a whole is not 2, so the assert holds only because compareSingleDigit 2 picks
		// out a single digit of it, a 2, and compares that digit with valueToCheck.
		digit.compareSingleDigit = 2;
		digit.valueToCheck = 2;
		Assert.True(digit.CheckFulfilled());
		b.value = 5000;
		var compare = Place<IntGameFlagCompareCondition>("ALessB");
		compare.intGameFlag = a;
		compare.compareToIntGameFlag = b;
		compare.compareMode = IntGameFlagCompareCondition.CompareMode.Less;
		Assert.True(compare.CheckFulfilled());
		var copy = Place<IntGameFlag>("C");
		copy.value = 1000;
		var repository = new ReferenceRepository();
		repository.replacements[b] = copy;
		// The repository swaps flag B for C inside the condition: 4721 < 5000 held, but 4721 <
		// 1000 does not.
		compare.ReplaceReferences(repository);
		Assert.False(compare.CheckFulfilled());
		var flag = Place<BoolGameFlag>("Done");
		var isDone = Place<BoolGameFlagCondition>("IsDone");
		isDone.boolGameFlag = flag;
		isDone.valueToCheck = true;
		// A new bool flag starts false, so a check for true fails.
		Assert.False(isDone.CheckFulfilled());
	}

	[Fact]
	public void WaitsHoldTheListAndACancelLetsItGoOn()
	{
		var count = Place<IntGameFlag>("Count");
		var trigger = Place("Trigger");
		var wait = Step<graph.WaitFrameCommand>(trigger, "1");
		wait.waitFrame = 3;
		SetInt(trigger, "2", count, SetIntGameFlagCommand.SetMode.PlusOne);
		var run = trigger.AddComponent<RTTrigger>();
		var waiting = Place<CommandExecutingCondition>("Waiting");
		waiting.command = wait;

		run.Execute();
		EngineLoop.RunFrame();
		// One frame into the 3-frame wait, the wait command counts as executing and the PlusOne
		// after it has not run.
		Assert.True(waiting.CheckFulfilled());
		Assert.Equal(0, count.value);
		// Four more frames get past the wait: count becomes 1 and the trigger has finished.
		EngineLoop.RunFrames(4);
		Assert.Equal(1, count.value);
		Assert.False(run.IsExecuting());

		var canceller = Place("Canceller");
		var cancel = Step<graph.CancelCommandsCommand>(canceller, "1");
		cancel.commands = new List<Command> { wait };
		var cancelRun = canceller.AddComponent<RTTrigger>();
		run.Execute();
		// The second run starts the wait again, and the canceller ends it at once. Within one
		// frame the list goes on to PlusOne, which raises count to 2, instead of waiting out 3
		// frames.
		cancelRun.Execute();
		EngineLoop.RunFrame();
		Assert.Equal(2, count.value);
	}

	[Fact]
	public void ACancelThatWaitsPassesOverAnEmptyEntry()
	{
		var trigger = Place("Trigger");
		var wait = Step<graph.WaitFrameCommand>(trigger, "1");
		wait.waitFrame = 3;
		var run = trigger.AddComponent<RTTrigger>();
		var canceller = Place("Canceller");
		var cancel = Step<graph.CancelCommandsCommand>(canceller, "1");
		// The list opens with null. With waitForFinish set, the cancel must pass over that entry
		// and still end the wait, so after one frame neither command is executing.
		cancel.commands = new List<Command> { null, wait };
		cancel.waitForFinish = true;
		run.Execute();
		canceller.AddComponent<RTTrigger>().Execute();
		EngineLoop.RunFrame();
		Assert.False(wait.executing);
		Assert.False(cancel.executing);
	}

	[Fact]
	public void AnEventOfAnotherNameStopsTheList()
	{
		var count = Place<IntGameFlag>("Count");
		var trigger = Place("Trigger");
		Step<EventCommand>(trigger, "1").eventName = "Open";
		SetInt(trigger, "2", count, SetIntGameFlagCommand.SetMode.PlusOne);
		var run = trigger.AddComponent<RTTrigger>();
		// An event other than the step's "Open" stops the list at step "1", so PlusOne does not
		// run. The matching event lets the list through.
		run.Execute(run.NeedEvent("Close"));
		Assert.Equal(0, count.value);
		run.Execute(run.NeedEvent("Open"));
		Assert.Equal(1, count.value);
	}

	[Fact]
	public void ASubListRunsAndTheOuterOneWaitsForIt()
	{
		var count = Place<IntGameFlag>("Count");
		var inner = Place("Inner");
		var wait = Step<graph.WaitFrameCommand>(inner, "1");
		wait.waitFrame = 2;
		var add = SetInt(inner, "2", count, SetIntGameFlagCommand.SetMode.AddValue, 10);
		var outer = Place("Outer");
		// The outer list runs the inner object's wait and add as its own step "1"; the inner
		// object has no trigger of its own.
		Step<graph.ExecuteCommandsCommand>(outer, "1").commands = new Command[] { wait, add };
		SetInt(outer, "2", count, SetIntGameFlagCommand.SetMode.MulValue, 2);
		outer.AddComponent<RTTrigger>().Execute();
		EngineLoop.RunFrames(4);
		// 20 = (0 + 10) × 2, so the doubling at "2" waited for the sub-list. Had it run first, the
		// result would be 0 × 2 + 10 = 10.
		Assert.Equal(20, count.value);
	}

	[Fact]
	public void MissionTimesAreRecordedPerAction()
	{
		var mission = Place<FloatListGameFlag>("Mission1");
		var times = Place<TimeGameFlag>("Times");
		times.lastTime = Place<FloatControl>("LastTime");
		times.missions = new[] { mission };
		var trigger = Place("Trigger");
		var record = Step<SetTimeFlagCommand>(trigger, "1");
		record.timeFlag = times;
		var run = trigger.AddComponent<RTTrigger>();
		EngineLoop.RunSeconds(2);
		run.Execute();
		record.actionNumber = 1;
		EngineLoop.RunSeconds(1);
		run.Execute();
		Assert.Equal(2, mission.floatList.Count);
		Assert.InRange(mission.floatList[0], 1.99f, 2.01f);
		// The second time is about 1, not 3, so each record measures from the previous record
		// rather than from the start. With actionNumber 1, that time lands at index 1.
		Assert.InRange(mission.floatList[1], 0.99f, 1.01f);
	}

	[Fact]
	public void AReferenceIsPointedAtTheNearestTarget()
	{
		var near = Place("Near");
		var far = Place("Far");
		far.transform.position = new Vector3(50, 0, 0);
		near.transform.position = new Vector3(5, 0, 0);
		var stand = Place("Stand");
		var reference = stand.AddComponent<FixedGameObjectRef>();
		var trigger = Place("Trigger");
		var point = Step<SetFixedReferenceDistanceCommand>(trigger, "1");
		point.referenceToSet = reference;
		point.originObject = Place("Ship").transform;
		// Far is listed first and positioned first, yet Near, 5 units out against 50, is chosen:
		// the distance decides, not the list order.
		point.targets = new[] { far.transform, near.transform };
		trigger.AddComponent<RTTrigger>().Execute();
		Assert.Same(near, Ref.getObj(stand));
	}

	[Fact]
	public void ActiveStatesAreRestoredByCommand()
	{
		var root = Place("Menu");
		var open = Place("Open", root);
		var closed = Place("Closed", root);
		closed.active = false;
		var preserver = root.AddComponent<DisabledObjectsPreserver>();
		// The preserver records the current states, Open active and Closed inactive; the next
		// lines swap them.
		preserver.preservedCurrentObjectState();
		open.active = false;
		closed.active = true;
		var trigger = Place("Trigger");
		Step<RestoreDisabledObjectsPreserverCommand>(trigger, "1").preserver = preserver;
		trigger.AddComponent<RTTrigger>().Execute();
		// The restore command brings both objects back to the recorded states.
		Assert.True(open.activeSelf);
		Assert.False(closed.activeSelf);
	}

	[Fact]
	public void AStateWhoseParentIsGoneTouchesNoOtherObject()
	{
		var root = Place("Menu");
		var tips = Place("Tips", root);
		Place("Hint", tips).active = false;
		var preserver = root.AddComponent<DisabledObjectsPreserver>();
		preserver.preservedCurrentObjectState();
		// DestroyImmediate removes Tips at once, so the recorded Hint under it has no parent left.
		UnityEngine.Object.DestroyImmediate(tips);
		var hint = Place("Hint");
		// A root object also named Hint stays active: the recorded inactive state is not applied
		// to an object of the same name elsewhere.
		preserver.Restore();
		Assert.True(hint.activeSelf);
	}
}
