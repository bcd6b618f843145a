/*
 * Shows queued attention keys one at a time as a localized, animated sign. Keys enter
 * attentionKeys through AddAttentionKey or AddAttentionKeyImmediate, and the first entry is the
 * key on screen. Act drives a state machine. NotActive starts the sign for the head key once no
 * dialog is running. Started and ReOpened wait for their animation to end and then switch to
 * Opened. Opened counts time up to timeLimit, then drops the head key and either reopens for the
 * next key or closes. Closed waits for the close animation and then returns to NotActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttentionSign : RTComponent
{
    public float timeLimit = 5;
    public UILocalize loca;
    public Animation logButtonMother;
    public Animation logButtonDaughter;
    public AudioSourceControl audioSourceControl;
    [Snapshot(false)]
    private List<string> attentionKeys;
    [Snapshot(false)]
    private float time;
    [Snapshot(false)]
    private Animation anims;
    [Snapshot(0)]
    private State mode;
    public enum State
    {
        NotActive,
        Started,
        Opened,
        ReOpened,
        Closed
    }
    private static Dictionary<string, int> de;


    protected override void Init()
    {
        base.Init();
        attentionKeys = new List<string>();
        anims = transform.GetComponent<Animation>();

    }

    /// <summary>
    /// While the sign is already showing, the key is only appended. One ShowNextSign step then runs
    /// at once, which either adds a frame's deltaTime to the timer or, if timeLimit is already
    /// reached, advances the queue.
    /// </summary>
    public void AddAttentionKey(string key)
    {
        if (this.mode == State.NotActive)
        {
            this.time = 0;
            DoInit();
            this.attentionKeys.Add(key);
            this.StartSign(key);
            this.loca.transform.GetComponent<UILabel>().animationOn = true;
        }
        else
        {
            DoInit();
            this.attentionKeys.Add(key);
            this.ShowNextSign();

        }

    }

    /// <summary>
    /// Works like AddAttentionKey, but on an active sign the key goes to index 1, right behind the
    /// key on screen. Time is also pushed past timeLimit so the next Opened tick moves on to it.
    /// Example: queue [A, B] plus C gives [A, C, B]. If the queue is empty while the sign is
    /// active, the key is not stored.
    /// </summary>
    public void AddAttentionKeyImmediate(string key)
    {
        if (this.mode == State.NotActive)
        {
            this.time = 0;
            DoInit();
            this.attentionKeys.Add(key);
            this.StartSign(key);
            this.loca.transform.GetComponent<UILabel>().animationOn = true;
        }
        else
        {
            DoInit();
            if (attentionKeys.Count >= 1)
            {
                this.attentionKeys.Insert(1, key);
            }
            this.time += timeLimit;
        }

    }

    /// <summary>
    /// Extra effects per key: MarkLog plays both log button animations, if they are assigned; any
    /// other key does nothing here.
    /// </summary>
    private void AttentionOnSpecific(string key)
    {
        switch (key)
        {
            case "MarkLog":
                if (this.logButtonMother)
                {
                    this.logButtonMother.Play();
                }
                if (this.logButtonDaughter)
                {
                    this.logButtonDaughter.Play();
                }
                break;
            default:
                break;
        }
    }

    private void StartSign(string key)
    {
        // Does nothing while a dialog runs or the sign is already active. The key stays queued,
        // and Act retries the head key on every NotActive tick.
        if (!DialogSystem.isDialogRunning() && this.mode == State.NotActive)
        {

            this.time = 0;
            this.loca.key = key;
            this.loca.Localize();
            anims.Play("OpenSign");
            this.audioSourceControl.Play();
            AttentionOnSpecific(key);
            this.mode = State.Started;
        }
    }

    private void ShowNextSign()
    {
        if (this.time < this.timeLimit)
        {
            time += Time.deltaTime;
        }
        else
        {
            DoInit();

            // The finished head key replays its specific effect before it is removed.
            if (this.attentionKeys.Count > 0)
            {
                AttentionOnSpecific(this.attentionKeys[0]);

                this.attentionKeys.Remove(this.attentionKeys[0]);
            }
            if (this.attentionKeys.Count > 0)
            {
                this.time = 0;
                this.anims.Play("ReOpenSign");
                this.audioSourceControl.Play();
                this.mode = State.ReOpened;
            }
            else
            {
                // The timer starts again, so a key added while the sign closes is shown next.
                this.time = 0;
                this.anims.Play("CloseSign");
                this.mode = State.Closed;
            }
        }
    }

    /// <summary>
    /// Localizes the label to the current head of the queue without removing it; an empty queue
    /// leaves the label unchanged.
    /// </summary>
    public void AssignNextKey()
    {
        DoInit();
        if (this.attentionKeys.Count > 0)
        {
            this.loca.key = this.attentionKeys[0];

            this.loca.Localize();
        }
    }

    protected override void Act()
    {
        base.Act();

        switch (mode)
        {
            case State.NotActive:
                DoInit();
                if (this.attentionKeys.Count > 0)
                {
                    StartSign(this.attentionKeys[0]);
                }
                break;

            case State.Started:

                if (!anims.isPlaying)
                {
                    this.time = 0;
                    this.mode = State.Opened;
                }
                break;

            case State.Opened:
                this.ShowNextSign();
                break;

            case State.ReOpened:
                if (!anims.isPlaying)
                {
                    this.time = 0;
                    this.mode = State.Opened;
                }
                break;

            // The label animation is switched off only once the close animation has finished.
            case State.Closed:

                if (!anims.isPlaying)
                {
                    this.time = 0;
                    this.loca.transform.GetComponent<UILabel>().animationOn = false;
                    this.mode = State.NotActive;
                }
                break;
            default:
                break;
        }
    }
}
