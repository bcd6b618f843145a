/*
 * Opens a web address through Application.OpenURL, which hands it to the system's default handler.
 */
using UnityEngine;


public class OpenWebLinkCommand : Command
{
	public string webLink = "http://www.studio.example";

	protected override void Execute( Context context )
	{
		base.Execute( context );

		// If a KGFUILocalize sits on the same object, its localized text replaces webLink, and the
		// field keeps that text afterwards.
		KGFUILocalize ui = transform.GetComponent<KGFUILocalize>();
		if (ui)
			webLink = ui.Localize();

		Application.OpenURL(webLink);
	}


	public override void NameGameobject()
	{
		base.NameGameobject();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "OpenLink" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
