/*
 * Resolves its texture field, which may hold a Texture, an RTTexture or a GameObject with an
 * RTTexture, into a Texture. It also sets material parameters named after textureName that
 * describe where the texture sits in the world: the zone's corner and size, the full transform
 * matrix, or the rotation as a matrix or a quaternion, each behind its own flag.
 */
using UnityEngine;

[RequireComponent(typeof(Zone))]
public class WorldAlignedTexture : RTTexture
{
	public Object texture;
	public bool useMatrixParameter = false;
	public bool useRotationMatrixParameter = false;
	public bool useRotationQuaternionParameter = false;
    public bool usePosAndSize = true;

    /// <summary>
    /// A Texture is returned as is, an RTTexture or GameObject is resolved through
    /// RTTexture.getTexture, and anything else gives null.
    /// </summary>
    public override Texture getTexture()
    {
        if (texture is Texture)
        {
            return texture as Texture;
        }
        else if (texture is RTTexture)
        {
            return (texture as RTTexture).getTexture();
        }
        else if (texture is GameObject)
        {
            RTTexture child = (texture as GameObject).GetComponent<RTTexture>();
            return child ? child.getTexture() : null;
        }
        return null;
    }

	public override void SetParameters(Material material, string textureName)
	{
		base.SetParameters(material, textureName);
		Zone zone = GetComponent<Zone>();
        if (texture is RTTexture)
        {
            (texture as RTTexture).SetParameters(material, textureName);
        }
		if (usePosAndSize)
		{
			// textureName "Foo" gives "Foo_worldPos" and "Foo_worldSize".
			material.SetVector(textureName + "_worldPos", zone.GetPos00());
			material.SetVector(textureName + "_worldSize", zone.GetWorldSize());
		}
		if (useMatrixParameter)
		{
			material.SetMatrix(textureName + "_worldMat", transform.localToWorldMatrix);
		}
		if (useRotationMatrixParameter)
		{
			// Rotation only, with no translation or scale.
			material.SetMatrix(textureName + "_worldRotMat", Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one));
		}
		if (useRotationQuaternionParameter)
		{
			// The quaternion is packed as x, y, z, w.
			material.SetVector(textureName + "_worldRot", new Vector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w));
		}
	}

}
