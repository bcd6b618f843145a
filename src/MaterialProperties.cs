using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps material property values as fields, so that PrefabTween can tween them, and writes them
/// into the materials of the object's renderer every frame. A value whose propertyUpdateEnabled
/// is off is not written, and the material keeps what it has.
/// </summary>
public class MaterialProperties : RTComponent
{
	public enum PropType
	{
		Float,
		Color,
		Vector
	}

	[Serializable]
	public class MaterialPropValue
	{
		/// <summary>
		/// Shader property name, e.g. "_Color".
		/// </summary>
		public string propertyName = string.Empty;
		public PropType type;
		public float floatValue;
		public Color colorValue = Color.white;
		public Vector4 vectorValue;
		public bool propertyUpdateEnabled = true;

		/// <summary>
		/// The field that type selects, boxed; PrefabTween leaves this out and tweens that field.
		/// </summary>
		public object value
		{
			get
			{
				switch (type)
				{
					case PropType.Color:
						return colorValue;
					case PropType.Vector:
						return vectorValue;
					default:
						return floatValue;
				}
			}
			set
			{
				switch (type)
				{
					case PropType.Color:
						colorValue = (Color)value;
						break;
					case PropType.Vector:
						vectorValue = (Vector4)value;
						break;
					default:
						floatValue = Convert.ToSingle(value);
						break;
				}
			}
		}
	}

	public List<MaterialPropValue> properties = new List<MaterialPropValue>();

	protected override void Enable()
	{
		base.Enable();
		updateMaterials();
	}

	protected override void Act()
	{
		base.Act();
		updateMaterials();
	}

	/// <summary>
	/// Writes every enabled value into each material of the renderer; the renderer's own material
	/// instances are used, so objects sharing a material are not changed.
	/// </summary>
	public void updateMaterials()
	{
		if (!renderer)
			return;
		Material[] materials = renderer.materials;
		foreach (Material material in materials)
		{
			if (!material)
				continue;
			foreach (MaterialPropValue prop in properties)
			{
				if (prop != null && prop.propertyUpdateEnabled && !string.IsNullOrEmpty(prop.propertyName))
					Apply(material, prop);
			}
		}
	}

	private static void Apply(Material material, MaterialPropValue prop)
	{
		switch (prop.type)
		{
			case PropType.Color:
				material.SetColor(prop.propertyName, prop.colorValue);
				break;
			case PropType.Vector:
				material.SetVector(prop.propertyName, prop.vectorValue);
				break;
			default:
				material.SetFloat(prop.propertyName, prop.floatValue);
				break;
		}
	}
}
