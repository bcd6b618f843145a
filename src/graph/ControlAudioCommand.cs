/*
 * Plays, stops, pauses or fades audio through an AudioSourceControl, taken from the audioObject
 * field or else from this object, or through this component's own audio source when neither
 * resolves. Execute checks that a source and clip exist, issues the chosen action and either
 * finishes at once or sets audioStarted; Act then, while audioStarted is set, drives fades over
 * fadeTime and finishes when playback stops. Fades work only on the AudioSourceControl path; on
 * the plain source they fail the command. Cancel stops the plain source, and StartAudio and
 * StopAudio let other code drive the command directly.
 */
namespace graph
{
using UnityEngine;

public class ControlAudioCommand : Command
{
    public enum ControlMode
    {
        Play, Stop, Pause, FadeOut, FadeIn
    }
    public AudioSourceControl audioObject;
    public ControlMode controlMode;
    private float currentTime = 0;
    /// <summary>
    /// While set, Act keeps watching the source and finishes the command once playback or a fade
    /// ends.
    /// </summary>
    private bool audioStarted;
    /// <summary>
    /// Fade length in seconds, used only by FadeOut and FadeIn.
    /// </summary>
    public float fadeTime = 2;

    protected override void Cancel()
    {
        base.Cancel();
        if (audio)
        {
            audio.Stop();
            audioStarted = false;
        }
        Finish(true);
    }

    protected override void Execute(Context context)
    {
        if (!waitForFinish)
        {
            base.Execute(context);
        }
        AudioSourceControl a = Ref.get(audioObject);
        if (!a)
        {
            // Falls back to an AudioSourceControl on this object when the field does not resolve.
            a = Ref.get(GetComponent<AudioSourceControl>());
        }
        DependsOn(a);
        if (a)
        {
            if (!a.audio)
            {
                Finish(false);
                return;
            }
            if (!a.audio.clip)
            {
                logWarning("AudioClip missing.");
                Finish(false);
                return;
            }
        }
        else
        {
            // Without an AudioSourceControl the checks fall to this object's own audio source.
            if (!audio)
            {
                Finish(false);
                return;
            }
            if (!audio.clip)
            {
                logWarning("AudioClip missing.");
                Finish(false);
                return;
            }
        }
        // successful is set before the switch; the default case still finishes with false.
        successful = true;
        if (a)
        {
            switch (controlMode)
            {
                case ControlMode.Play:
                    a.Play();
                    audioStarted = true;
                    break;
                case ControlMode.Stop:
                    a.Stop();
                    audioStarted = false;
                    break;
                case ControlMode.Pause:
                    a.Pause();
                    // audioStarted follows isPlaying after the pause, so a source that stopped
                    // lets the command finish below.
                    audioStarted = a.audio.isPlaying;
                    break;
                case ControlMode.FadeOut:
                    // FadeOut only resets the clock here; Act lowers the volume each frame while
                    // the clip plays.
                    currentTime = 0;
                    audioStarted = true;
                    return;
                case ControlMode.FadeIn:
                    // Volume starts at 0 so Act can raise it over fadeTime.
                    a.SetVolume(0);
                    a.Play();
                    currentTime = 0;
                    audioStarted = true;
                    return;
                default:
                    Finish(false);
                    return;
            }
            // Finishes now when nothing is playing or the clip loops, since a looping clip never
            // ends on its own; otherwise Act finishes once playback stops.
            if (!audioStarted || a.audio.loop)
            {
                Finish(true);
                audioStarted = false;
            }
            return;
        }
        else
        {
            switch (controlMode)
            {
                case ControlMode.Play:
                    // Play on the plain source is skipped when it is already playing.
                    if (!audio.isPlaying)
                    {
                        audio.Play();
                        audioStarted = true;
                    }
                    break;
                case ControlMode.Stop:
                    audio.Stop();
                    audioStarted = false;
                    break;
                case ControlMode.Pause:
                    audio.Pause();
                    audioStarted = audio.isPlaying;
                    break;
                // FadeOut and FadeIn reach this default and fail, as this path has no volume
                // control.
                default:
                    Finish(false);
                    return;
            }
            if (!audioStarted || audio.loop)
            {
                Finish(true);
                audioStarted = false;
            }
            return;
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string sfxName = string.Empty;
        if (audioObject == null || audioObject.audio == null || audioObject.audio.clip == null)
        {
            sfxName = "Null";
        }
        else
        {
            sfxName = audioObject.audio.clip.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "PlayAudio" + sfxName + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Act()
    {
        base.Act();
        if (audioStarted)
        {
            AudioSourceControl sfx = Ref.get(audioObject);
            if (!sfx)
            {
                sfx = Ref.get(GetComponent<AudioSourceControl>());
            }
            DependsOn(sfx);
            switch (controlMode)
            {
                case ControlMode.FadeOut:
                    if (sfx && sfx.audio.isPlaying)
                    {
                        if (currentTime < fadeTime)
                        {
                            currentTime += Time.deltaTime;
                            // Volume falls linearly from 1 toward 0: with fadeTime 2, 0.5 seconds
                            // in gives 0.75. A zero currentTime, possible only when deltaTime is
                            // 0, gives full volume.
                            float progress = currentTime != 0 ? 1 - currentTime / fadeTime : 1;
                            sfx.SetVolume(progress);
                        }
                        else
                        {
                            Finish(true);
                            // At the end the source is stopped, so FadeOut leaves it silent rather
                            // than still playing.
                            sfx.audio.Stop();
                            audioStarted = false;
                        }
                    }
                    // A source that is not playing, or no longer, has nothing left to fade.
                    else
                    {
                        Finish(true);
                        audioStarted = false;
                    }
                    break;
                case ControlMode.FadeIn:
                    if (sfx && sfx.audio.isPlaying)
                    {
                        if (currentTime < fadeTime)
                        {
                            currentTime += Time.deltaTime;
                            // Volume rises linearly: with fadeTime 2, 1.5 seconds in gives 0.75.
                            float progress = currentTime != 0 ? currentTime / fadeTime : 1;
                            sfx.SetVolume(progress);
                        }
                        else
                        {
                            // FadeIn finishes without stopping, leaving the clip playing at the
                            // last volume set.
                            Finish(true);
                            audioStarted = false;
                        }
                    }
                    // A clip that ends before the fade completes ends the command too.
                    else
                    {
                        Finish(true);
                        audioStarted = false;
                    }
                    break;
                default:
                    // For Play and Pause, the command finishes once the watched source stops
                    // playing.
                    if (sfx)
                    {
                        if (!sfx.audio.isPlaying)
                        {
                            Finish(true);
                            audioStarted = false;
                        }
                    }
                    else if (audio && !audio.isPlaying)
                    {
                        Finish(true);
                        audioStarted = false;
                    }
                    break;
            }
        }
    }

    public void StartAudio()
    {
        // Runs the configured action from outside the graph with a null context.
        Execute(null);
    }

    public void StopAudio()
    {
        // Only the plain audio source is checked; it is stopped through the AudioSourceControl on
        // this object where there is one.
        if (audio && audio.clip && audio.isPlaying)
        {
            AudioSourceControl ac = GetComponent<AudioSourceControl>();
            if (ac)
            {
                ac.Stop();
            }
            else
            {
                audio.Stop();
            }
            audioStarted = false;
            Finish(true);
        }
    }
}
}
