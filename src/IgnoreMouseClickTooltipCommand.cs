/*
 * Command that sets ignoreMousePressedForTooltip on a UICamera to the enable flag, skipping the
 * write when the camera resolved by Ref.get is missing. Its object name ends with the camera
 * object's name, or Null.
 */
using UnityEngine;

public class IgnoreMouseClickTooltipCommand : Command
{
    public UICamera cam;
    public bool enable;


    protected override void Execute(Context context)
    {
        base.Execute(context);
        UICamera norCam = Ref.get(cam);

        if (norCam)
        {
            norCam.ignoreMousePressedForTooltip = enable;
        }
    }
    public override void NameGameobject()
    {
        base.NameGameobject();

        string name = string.Empty;
        if (cam == null)
        {
            name = "Null";
        }
        else
        {
            name = cam.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "IgnoreMouseTool" + name + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
