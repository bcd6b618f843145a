using System.Windows.Forms;
using UnityEngine;

/// <summary>
/// This command sets the target keel on which the water depth and draugth values are based.
/// </summary>
public class SetKeelCommand : Command {
	public WaterDepthControl waterDepthControl;
	public DraughtControl draughtControl;
	public GameObject keel;

	protected override void Execute(Context context) {
		base.Execute(context);

		// Both controls get the same keel object, so depth and draught readings use one reference
		// point.
		waterDepthControl.keel = keel;
		draughtControl.keel = keel;
	}
}
