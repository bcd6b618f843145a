using System;

/// <summary>
/// Marks how a field takes part in state snapshots: [Snapshot(false)] leaves it out,
/// [Snapshot(n)] gives the value the field is set back to (for an enum, its value n).
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class SnapshotAttribute : Attribute
{
	public bool included = true;
	public bool hasResetValue = false;
	public int resetValue;

	public SnapshotAttribute(bool included)
	{
		this.included = included;
	}

	public SnapshotAttribute(int resetValue)
	{
		this.hasResetValue = true;
		this.resetValue = resetValue;
	}
}
