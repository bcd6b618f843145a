/*
 * Plays, pauses or stops video on two optional targets in one call: a VideoObj with a movie, and
 * every MovieTexture used as main texture by the materials of a given renderer. The loop setting
 * is written to each target before the action, and each target found is passed to DependsOn.
 */
namespace graph
{
using UnityEngine;

public class ControlVideoCommand : Command
{
    public enum Mode
    {
        Play, Pause, Stop
    }
    public VideoObj videoObj;
    public Renderer rendererWithVideoTextures;
    public Mode mode;
    public bool loop;

    protected override void Execute(Context context)
    {
        base.Execute(context);
        VideoObj vo = Ref.get(videoObj);
        if (vo && videoObj.movie)
        {
            DependsOn(vo);
            // loop is set before the action so a Play starts with the right looping.
            vo.movie.loop = loop;
            switch (mode)
            {
                case Mode.Play:
                    vo.Play();
                    break;
                case Mode.Pause:
                    vo.Pause();
                    break;
                case Mode.Stop:
                    vo.Stop();
                    break;
                default:
                    // An unknown mode returns from the whole method, skipping the renderer part
                    // too.
                    return;
            }
        }
        Renderer rend = Ref.get(rendererWithVideoTextures);
        if (rend)
        {
            DependsOn(rend);
            // sharedMaterials means the change reaches the texture assets themselves, not
            // per-renderer copies.
            foreach (Material mat in rend.sharedMaterials)
            {
                Texture maintext = mat.mainTexture;
                // Materials whose main texture is not a MovieTexture, including none, are skipped.
                if (maintext is MovieTexture)
                {
                    MovieTexture mt = maintext as MovieTexture;
                    mt.loop = loop;
                    switch (mode)
                    {
                        case Mode.Play:
                            mt.Play();
                            break;
                        case Mode.Pause:
                            mt.Pause();
                            break;
                        case Mode.Stop:
                            mt.Stop();
                            break;
                        default:
                            return;
                    }
                }
            }
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string vO = string.Empty;
        if (videoObj == null)
        {
            vO = "Null";
        }
        else
        {
            vO = videoObj.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "PlayVideo" + vO + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
