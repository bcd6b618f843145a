/// <summary>
/// A Command that registers with listenToEvent's RTEvent on Init, unregisters on Destroy, and
/// executes with the context passed to EventTriggered.
/// </summary>
public class EventListener : Command
{
	public RTEvent listenToEvent;

	protected override void Init()
	{
		base.Init();
		if (listenToEvent)
			listenToEvent.getRef<RTEvent>().RegisterListener(this);
	}

	protected override void Destroy()
	{
		base.Destroy();
		if (listenToEvent) 
			listenToEvent.getRef<RTEvent>().UnregisterListener(this);
	}

	public virtual void EventTriggered(Context context)
	{
		DoExecute(context);
	}
}
