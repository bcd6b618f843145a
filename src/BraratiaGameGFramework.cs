using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using UnityEngine;

/// <summary>
/// This command disables or enables the ﬁrst person movement controller.
/// </summary>
public class DisableFirstPersonMoveCommand : Command {
	public RTRaycastFirstPersonContoller motor;
	public bool enable;

	/// <summary>
	/// Sets only the takeInput flag, so the controller component itself stays enabled; true lets it
	/// read input again, false blocks it.
	/// </summary>
	protected override void Execute(Context context) {
		base.Execute(context);

		motor.takeInput = enable;
	}
}

/// <summary>
/// This command disables or enables the look around movement of the Camera.
/// </summary>
public class DisableLookAroundCommand : Command {
	public MouseLook mouseLook;
	public bool enable;

	protected override void Execute(Context context) {
		base.Execute(context);

		// Toggles the whole MouseLook component, so its Update stops running while enable is
		// false.
		mouseLook.enabled = enable;
	}
}

/// <summary>
/// This command chances the target of the KGFMapSystem at runtime.
/// </summary>
public class KGFChangeTargetCommand : Command {
	public KGFMapSystem mapSystem;
	public GameObject newTarget;

	protected override void Execute(Context context) {
		base.Execute(context);
		// Passing null here is handed straight to the map system; this command does no check of
		// its own.
		mapSystem.SetTarget(newTarget);
	}

	public override void NameGameobject() {
		base.NameGameobject();

		// tempName stays the placeholder "Null" when no map system is linked, so the generated
		// name still reads correctly in the hierarchy.
		string tempName = string.Empty;

		if (mapSystem == null) {
			tempName = "Null";
		} else {
			tempName = mapSystem.gameObject.name;
		}

		// Builds order_prefixKGFTarget plus the map system's object name plus uniqueEnding; with
		// order 3, prefix "C_" and a map object "Map" it gives "3_C_KGFTargetMap" followed by
		// uniqueEnding.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "KGFTarget" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command disables or enables the camera of the KGFMapSystem.
/// </summary>
public class KGFDisableCameraCommand : Command {
	public KGFMapSystem mapsystem;
	public bool enable;

	protected override void Execute(Context context) {
		base.Execute(context);
		mapsystem.EnableCamera(enable);
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		// tempName is always empty here, so the name never includes the linked map system.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "EnableKGFCamera" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command sets the fullscreen mode of the KGFMapSystem.
/// </summary>
public class KGFMapFullCommand : Command {
	public KGFMapSystem system;

	protected override void Execute(Context context) {
		base.Execute(context);

		// Toggles rather than sets: each run flips fullscreen, so two runs in a row return the map
		// to its earlier state.
		Ref.get<KGFMapSystem>(system).SetFullscreen(!Ref.get<KGFMapSystem>(system).GetFullscreen());
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (system == null) {
			tempName = "Null";
		} else {
			tempName = system.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "MapFull" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command turns the Arrow visibility of the KGFMapIcon on or off.
/// </summary>
public class KGFMapIconArrowCommand : Command {
	public KGFMapIcon icon;
	public bool visible = true;

	protected override void Execute(Context context) {
		base.Execute(context);

		// A missing icon is only logged, so the sequence keeps running instead of throwing.
		if (icon) {
			icon.SetArrowUsage(visible);
		} else {
			log("No Icon in " + this.name);
		}
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (icon == null) {
			tempName = "Null";
		} else {
			tempName = icon.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "KGFIconArrow" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command turns the visibility of a KGFMapIcon on or off for a defined number of seconds.
/// </summary>
public class KGFMapIconVisibleCommand : Command {
	public KGFMapIcon icon;
	float currentTime = 0f;
	bool started = false;

	public bool visible = true;
	public float timeLimit = 10;

	protected override void Execute(Context context) {
		base.Execute(context);

		// The icon is resolved through Ref.get when it is shown, but Act later uses the field
		// directly to stop the blinking.
		KGFMapIcon tempIcon = Ref.get<KGFMapIcon>(icon);

		if (tempIcon) {
			tempIcon.SetVisibility(visible);
			// Blinking is started only when the icon is shown and timeLimit is non-zero; with a
			// limit of 0 the icon becomes visible without blinking and Act does nothing.
			if (visible && timeLimit != 0) {
				currentTime = 0f;
				started = true;
				tempIcon.SetIsBlinking(true);
			}
		}
	}

	/// <summary>
	/// Adds frame time until timeLimit is reached, then stops the blinking once; with the default
	/// of 10 the icon blinks for about ten seconds.
	/// </summary>
	protected override void Act() {
		base.Act();

		if (started) {
			// The check comes before the add, so the stop happens on the first frame after the sum
			// reaches the limit, not on the frame that crosses it.
			if (currentTime < timeLimit) {
				currentTime += Time.deltaTime;
			} else {
				currentTime = 0f;
				started = false;
				icon.SetIsBlinking(false);
			}
		}
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (icon == null) {
			tempName = "Null";
		} else {
			tempName = icon.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "KGFIconVisible" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command sets the 3d Map lock of the KGFMapSystem.
/// </summary>
public class KGFMapLockedCommand : Command {
	public KGFMapSystem system;

	protected override void Execute(Context context) {
		base.Execute(context);

		// Toggles the static map mode on each run instead of setting a fixed value.
		Ref.get<KGFMapSystem>(system).SetModeStatic(!Ref.get<KGFMapSystem>(system).GetModeStatic());
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (system == null) {
			tempName = "Null";
		} else {
			tempName = system.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "MapLocked" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This Command changes the zoom level of the KGFMapSystem
/// </summary>
public class KGFMapZoomCommand : Command {
	public KGFMapSystem system;
	public bool zoomIn = true;

	protected override void Execute(Context context) {
		base.Execute(context);

		if (zoomIn) {
			Ref.get<KGFMapSystem>(system).ZoomIn();
		} else {
			Ref.get<KGFMapSystem>(system).ZoomOut();
		}
	}
	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (system == null) {
			tempName = "Null";
		} else {
			tempName = system.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "MapZoom" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This class is used to localize the texts of the  KGFMapIcons or UILabels and rotated labels
/// </summary>
public class KGFUILocalize : MonoBehaviour {
	/// <summary>
	/// Localization key.
	/// </summary>

	public string key;

	string mLanguage;
	bool mStarted = false;

	/// <summary>
	/// Relocalizes only when the language has changed since the last Localize call, so repeated
	/// broadcasts with the same language are ignored.
	/// </summary>
	void OnLocalize(Localization loc) {
		if (mLanguage != loc.currentLanguage) {
			Localize();
		}
	}

	/// <summary>
	/// Localize the widget on enable, but only if it has been started already.
	/// </summary>
	void OnEnable() {
		// Before Start has run, Start does the first localization, so OnEnable skips it to avoid
		// localizing twice.
		if (mStarted && Localization.instance != null) {
			Localize();
		}
	}

	/// <summary>
	/// Localize the widget on start.
	/// </summary>
	void Start() {
		mStarted = true;
		if (Localization.instance != null) {
			Localize();
		}
	}

	/// <summary>
	/// Force-localize the widget.
	/// </summary>

	public string Localize() {
		Localization loc = Localization.instance;
		// GetComponent may return null; w is then used only if the key is empty, which takes the
		// key from w.name.
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;
		KGFMapIcon icon = GetComponent<KGFMapIcon>();

		// If there is no key, try to get the existing text.
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;

		if (loc != null) {
			// If we still don't have a key, use the widget's name
			string val = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);

			// Only one target is updated, checked in the order label, sprite, map icon; an object
			// with both a label and an icon gets only the label.
			if (lbl != null)
				lbl.text = val;
			else if (sp != null) {
				sp.spriteName = val;
				// The sprite is resized to the pixel size of the newly named sprite, because the
				// localized value picks a different sprite.
				sp.MakePixelPerfect();
			}
			else if (icon != null)
				icon.SetToolTipText(val);

			// Storing the language is what lets OnLocalize skip needless updates.
			mLanguage = loc.currentLanguage;
			return val;
		}
		// With no Localization instance nothing changes and mLanguage stays unset, so a later call
		// can still read the key from the label.
		return string.Empty;
	}
}

/// <summary>
/// This command sets the ready to switch flag of the lightmap system to true to load the current lightmap configuration.
/// </summary>
public class ReadyToSwitchLightmapCommand : Command {

	protected override void Execute(Context context) {
		base.Execute(context);

		// Skips silently if no LightmapManager exists in the scene.
		if (LightmapManager.Instance) {
			LightmapManager.Instance.ReadyToSwitch();
		}

	}
}

/// <summary>
/// This command loads the the linked LightmapConfig.
/// </summary>
public class UseLightmapConfigCommand : Command {
	public LightmapConfig config;
	public bool waitUntilReadyToSwitch = true;

	protected override void Execute(Context context) {
		base.Execute(context);

		Debug.Log("USING LIGHTMAP COMMAND");
		// use the config
		config.Use();

		// If the auto load flag is set, do so
		if(!waitUntilReadyToSwitch) {
			// Triggers the switch at once instead of waiting for a separate
			// ReadyToSwitchLightmapCommand; the manager is not checked for null here.
			LightmapManager.Instance.ReadyToSwitch();
		}
	}
}

/// <summary>
/// This command applies the rope settings of the linked QuickRope2 to automatically spawned rope elements.
/// </summary>
public class ApplyRopeSettingsCommand : Command {
	public QuickRope2 rope;

	protected override void Execute(Context context) {
		base.Execute(context);

		// The field is checked before Ref.get and the resolved rope again after, so either one
		// missing makes this a no-op.
		if (rope) {
			QuickRope2 tempRope = Ref.get<QuickRope2>(rope);
			if (tempRope) {
				tempRope.ApplyRopeSettings();
			}
		}
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (rope == null) {
			tempName = "Null";
		} else {
			tempName = rope.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ApplyRope" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command connects the linked QuickRope2 with the GameObject at runtime.
/// But the GameObject hanges at the first element of the rope, while the end of the rope is automatically attacked to a connection point of a vehicle model.
/// </summary>
public class AttachRopeWithObjectCommand : Command {
	public QuickRope2 rope;
	public GameObject connectWithObject;

	public bool connectWithEnd;
	public bool centerOnIndex;

	protected override void Execute(Context context) {
		base.Execute(context);

		if (rope) {
			QuickRope2 tempRope = Ref.get<QuickRope2>(rope);
			if (tempRope) {
				if (connectWithEnd) {
					// Uses the last joint index; the count is read from the field rope, not from
					// the resolved tempRope.
					tempRope.AttachObject(connectWithObject,rope.GetJoints().Count-1,centerOnIndex);
				} else {
					tempRope.AttachObject(connectWithObject, 0, centerOnIndex);
				}
			}
		}
	}
	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (rope == null) {
			tempName = "Null";
		} else {
			tempName = rope.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "AttachRope" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command changes the settings of the ConfigurableJoints of the linked QuickRope2 at runtime.
/// </summary>
public class ChangeJointsCommand : Command {
	public QuickRope2 rope;
	public ConfigurableJointMotion motion = ConfigurableJointMotion.Limited;
	public JointProjectionMode mode = JointProjectionMode.PositionOnly;

	protected override void Execute(Context context) {
		base.Execute(context);

		// No null checks: a missing rope or joint list throws here.
		QuickRope2 tempRope = Ref.get<QuickRope2>(rope);
		List<GameObject> objs = tempRope.GetJoints();
		foreach (GameObject obj in objs) {
			// Joints without a ConfigurableJoint are skipped, so the same motion and projection
			// mode go to all three axes of the others only.
			if (obj.GetComponent<ConfigurableJoint>()) {
				ConfigurableJoint tempJoint = obj.GetComponent<ConfigurableJoint>();
				tempJoint.xMotion = motion;
				tempJoint.yMotion = motion;
				tempJoint.zMotion = motion;
				tempJoint.projectionMode = mode;
			}
		}
	}
}

/// <summary>
/// This command changes the current throwing mode of the static ThrowController at runtime.
/// </summary>
public class ChangeThrowingModeCommand : Command {
	public ThrowController.ThrowingMode mode;

	protected override void Execute(Context context) {
		base.Execute(context);

		ThrowController.ChangeCurrentMode(mode);
	}

	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		tempName = mode.ToString();
		// Uses the label "DisconnectThrower" although this command changes the throwing mode, so
		// its objects share that label with the disconnect command.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "DisconnectThrower" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command connects the linked ThrowController automatically with a ConnectionPoint.
/// </summary>
public class ConnectRopeThrowerCommand : Command {
	public ThrowController throwController;
	public Transform connectedPoint;

	protected override void Execute(Context context) {
		base.Execute(context);

		// connectedPoint must be set; only its world position at the moment of execution is
		// passed.
		throwController.Connect(connectedPoint.position);
	}
}

/// <summary>
/// This command disconnects the linked QuickRope2 from the defined GameObject at Runtime.
/// </summary>
public class DisconnectRopeCommand : Command {
	public QuickRope2 rope;
	public GameObject obj;

	protected override void Execute(Context context) {
		base.Execute(context);

		// Both fields and both resolved references must exist, otherwise nothing is detached.
		if (rope && obj) {
			QuickRope2 tempRope = Ref.get<QuickRope2>(rope);
			GameObject tempObj = Ref.getObj(obj);
			if (tempRope && tempObj) {
				tempRope.DetachObject(tempObj);
			}
		}
	}
	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (rope == null) {
			tempName = "Null";
		} else {
			tempName = rope.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "DeAttachRope" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command disattaches the linked ThrowController.
/// </summary>
public class DisconnetRopeThrowerCommand : Command {
	public ThrowController ropeThrower;

	protected override void Execute(Context context) {
		base.Execute(context);

		ropeThrower.Detache();
	}
	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (ropeThrower == null) {
			tempName = "Null";
		} else {
			tempName = ropeThrower.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "DisconnectThrower" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command set the freefall mode of the linked QuickRope2 to the defined length at runtime.
/// </summary>
public class FreeFallModeRopeCommand : Command {
	public QuickRope2 rope;
	public bool freeFallMode = true;
	public float maxLength = 25;

	protected override void Execute(Context context) {
		base.Execute(context);

		if (rope) {
			QuickRope2 tempRope = Ref.get<QuickRope2>(rope);
			if (tempRope) {
				// The length is set before the mode, so switching freefall on already uses the new
				// maximum.
				tempRope.maxRopeLength = maxLength;
				tempRope.FreeFallMode = freeFallMode;
			}
		}
	}
	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (rope == null) {
			tempName = "Null";
		} else {
			tempName = rope.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "FreeFall" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This command reloads or disconnects the ThrowController.
/// </summary>
public class ImmediateReloadRopeThrowerCommand : Command {
	public ThrowController ropeThrower;

	public bool detache;

	protected override void Execute(Context context) {
		base.Execute(context);

		// detache false reloads, true detaches; ropeThrower is not null-checked.
		if (! detache) {
			ropeThrower.ImmediateReload ();
		} else {
			ropeThrower.Detache();
		}
	}
	public override void NameGameobject() {
		base.NameGameobject();

		string tempName = string.Empty;

		if (ropeThrower == null) {
			tempName = "Null";
		} else {
			tempName = ropeThrower.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ReloadThrower" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}

/// <summary>
/// This class is used to set a TowHotspot on the static ThrowController at runtime.
/// </summary>
public class SetTowHotspot : Command {
	public TowHotspot tow;
	
	protected override void Execute(Context context) {
		base.Execute(context);
		
		ThrowController.SetTowHotspot(tow);

	}

}

/// <summary>
/// This condition is fullfilled if the static ThrowController is in a specific mode.
/// </summary>
public class ThrowModeCondition : Condition {
	public ThrowController.ThrowingMode mode;

	/// <summary>
	/// A fulfilled base condition wins; the mode is compared only when the base check fails.
	/// </summary>
	public override bool CheckFulfilled(Context context=null) {
		if (base.CheckFulfilled(context)) {
			return true;
		} else {
			return ThrowController.GetThrowingMode () == mode;
		}
	}

	public override void NameGameobject() {
		base.NameGameobject();
		
		string tempName = string.Empty;
		
		tempName = mode.ToString();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Int" + tempName + namingBase.uniqueEnding;
		name = namingBase.fullName;
	}
}
