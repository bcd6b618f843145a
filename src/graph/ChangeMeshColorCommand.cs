/*
 * Fades the colour of every material on a target object and its children from sourceColor to
 * targetColor over timeToChange seconds, or only the alpha when alphaOnly is set. Execute gathers
 * the materials of all mesh and skinned mesh renderers, saves each one's colour and shader in
 * parallel lists, and swaps in a transparent shader where the shader name matches a known one. Act
 * then interpolates each frame and, once the timer reaches the duration, restores the saved
 * shaders and finishes. A zero duration applies the target and restores shaders at once; Cancel
 * snaps to the target.
 */
namespace graph
{
using System.Collections.Generic;
using UnityEngine;

public class ChangeMeshColorCommand : Command
{
    public GameObject gameObj;
    public Color sourceColor;
    public Color targetColor;
    public float timeToChange;
    public bool alphaOnly;
    private Color currentColor;
    /// <summary>
    /// materials, colors and shaders are parallel lists: index i of each belongs to the same
    /// material, so they must be filled and cleared together.
    /// </summary>
    private List<Material> materials = new List<Material>();
    private List<Color> colors = new List<Color>();
    private List<Shader> shaders = new List<Shader>();
    /// <summary>
    /// True only while a fade is running; Act does nothing otherwise, and Cancel uses it to know
    /// whether shaders were swapped.
    /// </summary>
    private bool started;
    private float timer;

    protected override void Init()
    {
        base.Init();
        currentColor = sourceColor;
        materials = new List<Material>();
        colors = new List<Color>();
        shaders = new List<Shader>();
    }

    /// <summary>
    /// Cancel stops a running fade and puts its saved shaders back, captures the current shaders and
    /// colours, then snaps every material to targetColor at once (only its alpha with alphaOnly).
    /// </summary>
    protected override void Cancel()
    {
        base.Cancel();
        GameObject go = Ref.getObj(gameObj);
        if (go)
        {
            if (started)
            {
                // Restoring comes before the lists are cleared, because ResetShaders needs the
                // saved shaders of the running fade.
                ResetShaders();
            }
            materials.Clear();
            colors.Clear();
            shaders.Clear();
            MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                // Renderer.materials returns per-renderer instances, so the colour changes affect
                // only this object's renderers.
                materials.AddRange(meshRenderer.materials);
            }
            SkinnedMeshRenderer[] skinnedRenderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer skinnedRenderer in skinnedRenderers)
            {
                materials.AddRange(skinnedRenderer.materials);
            }
            for (int i = 0; i < materials.Count; i++)
            {
                colors.Add(materials[i].color);
                shaders.Add(materials[i].shader);
            }
            if (materials.Count > 0)
            {
                SetTargetColors();
            }
            else
            {
                logWarning("ChangeColorCommand: There are no Materials.");
            }
        }
        started = false;
        Finish(true);
    }

    private void ResetShaders()
    {
        for (int i = 0; i < materials.Count; i++)
        {
            // The colour is saved before and written back after the shader swap, so changing the
            // shader keeps the faded colour.
            Color c = materials[i].color;
            materials[i].shader = shaders[i];
            materials[i].color = c;
        }
    }

    /// <summary>
    /// Every material takes targetColor; with alphaOnly it keeps its saved RGB and takes only the
    /// alpha.
    /// </summary>
    private void SetTargetColors()
    {
        for (int i = 0; i < materials.Count; i++)
        {
            if (alphaOnly)
            {
                materials[i].color = new Color(colors[i].r, colors[i].g, colors[i].b, targetColor.a);
            }
            else
            {
                materials[i].color = targetColor;
            }
        }
    }

    /// <summary>
    /// Swaps a material to a shader under the Transparent/ prefix so alpha changes show, then sets
    /// its start colour; shader names not in the switch keep their shader.
    /// </summary>
    private void FindAndSetTransparentShader(Material mat)
    {
        // Read first so alphaOnly can keep the material's own RGB combined with sourceColor's
        // alpha.
        Color c = mat.color;
        switch (mat.shader.name)
        {
            case "Bumped Diffuse":
                mat.shader = Shader.Find("Transparent/Bumped Diffuse");
                break;
            case "Bumped Specular":
                mat.shader = Shader.Find("Transparent/Bumped Specular");
                break;
            case "Diffuse":
                mat.shader = Shader.Find("Transparent/Diffuse");
                break;
            case "Parallax Diffuse":
                mat.shader = Shader.Find("Transparent/Parallax Diffuse");
                break;
            case "Parallax Specular":
                mat.shader = Shader.Find("Transparent/Parallax Specular");
                break;
            case "Refractive":
                mat.shader = Shader.Find("Transparent/Refractive");
                break;
            case "Specular":
                mat.shader = Shader.Find("Transparent/Specular");
                break;
            case "VertexLit":
                mat.shader = Shader.Find("Transparent/VertexLit");
                break;
            case "Bumped Diffuse Specular":
                mat.shader = Shader.Find("Transparent/Bumped Diffuse");
                break;
        }
        if (alphaOnly)
        {
            mat.color = new Color(c.r, c.g, c.b, sourceColor.a);
        }
        else
        {
            mat.color = sourceColor;
        }
    }

    protected override void Execute(Context context)
    {
        GameObject go = Ref.getObj(gameObj);
        if (go)
        {
            materials.Clear();
            colors.Clear();
            shaders.Clear();

            MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                materials.AddRange(meshRenderer.materials);
            }
            SkinnedMeshRenderer[] skinnedRenderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer skinnedRenderer in skinnedRenderers)
            {
                materials.AddRange(skinnedRenderer.materials);
            }
            for (int i = 0; i < materials.Count; i++)
            {
                colors.Add(materials[i].color);
                shaders.Add(materials[i].shader);
                // The saved shader is the one from before the swap, so ResetShaders can put the
                // original back.
                FindAndSetTransparentShader(materials[i]);
            }
            if (materials.Count > 0)
            {
                timer = 0.0f;
                // A non-zero duration hands the fade to Act; with zero the target is set and
                // shaders are restored in this call, so the command never waits.
                if (timeToChange != 0)
                {
                    started = true;
                }
                else
                {
                    SetTargetColors();
                    // Shaders are restored after the colour is set; ResetShaders keeps the current
                    // colour, so the target survives the swap.
                    ResetShaders();
                    Finish(true);
                }
            }
            else
            {
                logWarning("ChangeColorCommand: There are no Materials.");
                Finish(true);
            }
        }
        else
        {
            Finish(true);
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string gO = string.Empty;
        if (gameObj == null)
        {
            gO = "Null";
        }
        else
        {
            gO = gameObj.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ChangeMeshColor" + gO + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Act()
    {
        base.Act();
        GameObject go = Ref.getObj(gameObj);
        if (go && started)
        {
            for (int i = 0; i < materials.Count; i++)
            {
                if (alphaOnly)
                {
                    // With alphaOnly the RGB stays the saved colour and the alpha is lerped from
                    // the saved colour's alpha, not sourceColor's; e.g. saved alpha 1, target
                    // alpha 0, timer 0.5 of 1 gives 0.5.
                    materials[i].color = new Color(colors[i].r, colors[i].g, colors[i].b, Color.Lerp(colors[i], targetColor, timer / timeToChange).a);
                }
                else
                {
                    // Color.Lerp clamps its fraction to 0..1, so an overshooting timer on the last
                    // frame still yields exactly targetColor; e.g. timer 1.5 of a 2-second fade
                    // gives 75% of the way.
                    materials[i].color = Color.Lerp(sourceColor, targetColor, timer / timeToChange);
                }
            }
            // The check comes before the timer increase, so the last frame applied is the one
            // where the clamped fraction reaches 1.
            if (timer >= timeToChange)
            {
                ResetShaders();
                Finish(true);
                started = false;
            }
            timer += Time.deltaTime;
        }
    }
}
}
