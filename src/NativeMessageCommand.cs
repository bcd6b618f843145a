using UnityEngine;


public class NativeMessageCommand : Command
{
	public string title;
	public string message;
	public string ok;
	public bool useDictionary;
	
	/// <summary>
	/// With useDictionary set, title, message and ok are looked up as Localization keys. That needs
	/// Localization.instance to exist.
	/// </summary>
	protected override void Execute( Context context )
	{
		base.Execute( context );
		
		string tit = (useDictionary) ? Localization.instance.Get(title) : title;
		string mes = (useDictionary) ? Localization.instance.Get(message) : message;
		string o = (useDictionary) ? Localization.instance.Get(ok) : ok;
		// The native box shows its own OK button, so o is not shown; it blocks until answered.
		System.Windows.Forms.MessageBox.Show(mes, tit);
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "NativeMessage" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
