using UnityEngine;


/// <summary>
/// Command that assigns one material array to a mesh renderer, a skinned mesh renderer, or both,
/// whichever are assigned.
/// </summary>
public class ChangeMaterialCommand : Command
{			
	public Material[] newMaterials;
	
	public MeshRenderer rendererWithMaterials;
	public SkinnedMeshRenderer skinnedRendererWithMaterials;
	
	public ChangeMaterialCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		if (rendererWithMaterials)
		{
			// The whole array is replaced, so its length sets the renderer's number of material
			// slots.
			rendererWithMaterials.materials = newMaterials;
		}
		if (skinnedRendererWithMaterials)
		{
			skinnedRendererWithMaterials.materials = newMaterials;
		}
	}
}
