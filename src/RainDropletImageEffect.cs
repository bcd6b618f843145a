/*
 * Draws rain droplets over a camera's image. A separate droplet camera renders into a quarter-size
 * texture kept for each rendering camera, and rainMaterial works on that texture in three passes.
 * Pass 0 is run when a buffer is made or its contents are lost. Pass 1 updates the buffer in place
 * every frame. Pass 2 composites the result onto the screen. OnEnable and OnDisable switch the
 * droplet camera and its legacy particles on and off, and OnDisable and OnDestroy free the
 * buffers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class RainDropletImageEffect : MonoBehaviour
{
	public Camera active3dCamera;
	public Camera rainDropletCam;
	public Material rainMaterial;
	public Light sun;

	public bool debugShowDropTrails = false;

	/// <summary>
	/// Filled lazily by NeedDropBuffer and emptied in OnDisable and OnDestroy, so re-enabling the
	/// effect makes new textures.
	/// </summary>
	private Dictionary<Camera, RenderTexture> accumDropBuffers = new Dictionary<Camera, RenderTexture>();

	private void OnEnable()
	{
		if (rainDropletCam)
		{
			rainDropletCam.enabled = true;

			ParticleEmitter emitter = rainDropletCam.GetComponentInChildren<ParticleEmitter>();
			if (emitter)
			{
				emitter.enabled = true;
			}

			ParticleRenderer renderer = rainDropletCam.GetComponentInChildren<ParticleRenderer>();
			if (renderer)
			{
				renderer.enabled = true;
			}

			RenderTextureLostEvent theEvent = rainDropletCam.GetComponent<RenderTextureLostEvent>();
			if (!theEvent)
			{
				theEvent = rainDropletCam.gameObject.AddComponent<RenderTextureLostEvent>();
			}
			// Removing before adding keeps repeated OnEnable calls from subscribing the handler
			// twice.
			theEvent.OnTrigger -= OnRenderTextureLost;
			theEvent.OnTrigger += OnRenderTextureLost;
		}
	}
	
	/// <summary>
	/// Runs pass 0 again on every buffer whose GPU texture is no longer created, the same step used
	/// when a buffer is first made.
	/// </summary>
	private void OnRenderTextureLost(System.Object theSender, EventArgs theArgs)
	{
		Component component = theSender as Component;
		if (!component)
		{
			return;
		}

		foreach (RenderTexture tempTexture in accumDropBuffers.Values)
		{
			if (!tempTexture.IsCreated())
			{
				Graphics.Blit(tempTexture, tempTexture, rainMaterial, 0);
			}
		}
	}

	private void OnDisable()
	{
		RenderTextureLostEvent theEvent = rainDropletCam ? rainDropletCam.GetComponent<RenderTextureLostEvent>() : null;
		if (theEvent)
		{
			theEvent.OnTrigger -= OnRenderTextureLost;
		}

		if (rainDropletCam)
		{
			rainDropletCam.enabled = false;

			ParticleEmitter emitter = rainDropletCam.GetComponentInChildren<ParticleEmitter>();
			if (emitter)
			{
				emitter.enabled = false;
			}

			ParticleRenderer renderer = rainDropletCam.GetComponentInChildren<ParticleRenderer>();
			if (renderer)
			{
				renderer.enabled = false;
			}
		}

		// This only frees GPU memory; unlike OnDestroy, the texture objects are dropped from the
		// dictionary without being destroyed.
		foreach (RenderTexture tempTexture in accumDropBuffers.Values)
		{
			if (tempTexture && tempTexture.IsCreated())
			{
				tempTexture.Release();
			}
		}

		accumDropBuffers.Clear();
	}

	/// <summary>
	/// Creates the buffer on first use at a quarter of the screen size with a 24-bit depth buffer,
	/// so 1920x1080 gives 480x270. The size is fixed at creation. Every call retargets the droplet
	/// camera and rebinds _DropBuffer, so both follow whichever camera is rendering now.
	/// </summary>
	private RenderTexture NeedDropBuffer(Camera cam)
	{
		RenderTexture tempTexture;
		if (!accumDropBuffers.TryGetValue(cam, out tempTexture))
		{
			tempTexture = new RenderTexture(Screen.width / 4, Screen.height / 4, 24);
			tempTexture.filterMode = FilterMode.Bilinear;
			tempTexture.Create();

			accumDropBuffers[cam] = tempTexture;
			rainMaterial.SetTexture("_DropBuffer", tempTexture);

			Graphics.Blit(tempTexture, tempTexture, rainMaterial, 0);
		}
		// A stored buffer can lose its contents, and pass 0 brings it back.
		if (!tempTexture.IsCreated())
		{
			Graphics.Blit(tempTexture, tempTexture, rainMaterial, 0);
		}

		if (rainDropletCam)
		{
			rainDropletCam.targetTexture = tempTexture;
		}

		if (rainMaterial)
		{
			rainMaterial.SetTexture("_DropBuffer", tempTexture);
		}

		return tempTexture;
	}

	public void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Skips the effect unless the resolved camera exists and carries an RTCamera component.
		Camera cam = Ref.get<Camera>(active3dCamera);
		if (!cam)
		{
			return;
		}

		if (!cam.GetComponent<RTCamera>())
		{
			return;
		}

		RenderTexture tempTexture = NeedDropBuffer(cam);

		if (sun)
		{
			// Casting forward to Vector4 gives w = 0, so the matrix turns the sun direction into
			// camera space without adding the camera's position.
			Matrix4x4 mw2l = cam.transform.worldToLocalMatrix;
			rainMaterial.SetVector("lightDir", mw2l * (Vector4)sun.transform.forward);
			rainMaterial.SetColor("specularColor", sun.color);
		}

		rainMaterial.SetVector("viewDir", Vector3.forward);
		// Pass 1 runs on the buffer in place. The debug flag shows that buffer directly instead of
		// blending it over the source image with pass 2.
		Graphics.Blit(tempTexture, tempTexture, rainMaterial, 1);
		if (debugShowDropTrails)
		{
			Graphics.Blit(tempTexture, destination, rainMaterial, 1);
		}
		else
		{
			Graphics.Blit(source, destination, rainMaterial, 2);
		}
	}

	/// <summary>
	/// Unlike OnDisable, this also destroys the texture objects.
	/// </summary>
	private void OnDestroy()
	{
		foreach (RenderTexture tempTexture in accumDropBuffers.Values)
		{
			if (tempTexture)
			{
				tempTexture.Release();
				DestroyImmediate(tempTexture);
			}
		}

		accumDropBuffers.Clear();
	}
}
