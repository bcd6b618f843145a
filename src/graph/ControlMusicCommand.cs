/*
 * Forwards one request, by key, to a MusicManager: play, stop, fade in, fade out, or stop every
 * track, with loop passed to play and fade in. The command finishes in the same call whatever the
 * mode, so it never waits for a fade to end.
 */
namespace graph
{
public class ControlMusicCommand : Command
{
    public enum ControlMode
    {
        Play, Stop, FadeOut, FadeIn, StopAll
    }
    public MusicManager musicManager;
    public ControlMode controlMode;
    /// <summary>
    /// Names the track for every mode except StopAll, and becomes part of the GameObject name.
    /// </summary>
    public string key = string.Empty;
    public bool loop;

    protected override void Execute(Context context)
    {
        if (!waitForFinish)
        {
            base.Execute(context);
        }
        MusicManager manager = Ref.get(musicManager);
        if (manager)
        {
            switch (controlMode)
            {
                case ControlMode.Play:
                    manager.PlayMusic(key, loop);
                    break;
                case ControlMode.Stop:
                    manager.StopMusic(key);
                    break;
                case ControlMode.FadeOut:
                    manager.FadeOutMusic(key);
                    break;
                case ControlMode.FadeIn:
                    manager.FadeInMusic(key, loop);
                    break;
                case ControlMode.StopAll:
                    manager.StopAllMusic();
                    break;
                default:
                    Finish(false);
                    return;
            }
            // The manager tells no end to wait for, so the command is done once the request is made.
            Finish(true);
        }
        else
        {
            // A missing manager still finishes with success, so the graph carries on without
            // music.
            Finish(true);
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "PlayMusic" + key + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
