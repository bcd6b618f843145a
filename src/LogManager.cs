/*
 * Keeps log entries keyed by localization key, each an instance of the LogEntry prefab parented
 * under a UITable. AddOpenEntry creates one entry per key and sizes its backgrounds to the text.
 * SetEntrySuccess marks an open entry as succeeded or failed. ReOpen returns a finished entry to
 * open, or adds it if the key is unknown. ClearLogs destroys every entry. An entry counts as
 * finished when its status key is LogSuccess or LogFail. Each entry's object name starts with a
 * number taken from the entry count, followed by "Log" and the key.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

public class LogManager : RTComponent {
    public GameObject logEntryPrefab = null;
    public UITable table = null;
    /// <summary>
    /// Created in Init, and also by each public method if it is still null.
    /// </summary>
    private Dictionary<string, LogEntry> logEntrys = null;
    public Color success = Color.white;
    public Color fail = Color.white;
    public Color normal = Color.white;

    protected override void Init() {
        base.Init();
        logEntrys = new Dictionary<string, LogEntry>();
    }
    protected override void Enable() {
        base.Enable();
        Debug.Log(logEntrys.Count);
    }
    protected override void Disable() {
        base.Disable();
        Debug.Log(logEntrys.Count);
    }
    public void AddOpenEntry(string key) {
        if (logEntrys == null) {
            logEntrys = new Dictionary<string, LogEntry>();
        }
        // A key that is already present is only logged, never added twice.
        if (logEntrys != null && !logEntrys.ContainsKey(key)) {
            GameObject entryObject = GameObject.Instantiate(logEntryPrefab) as GameObject;
            // The count is read before the Add further down, so the first entry is named "50Log" +
            // key, and with three entries present the next is "47Log" + key.
            entryObject.gameObject.name = (50 - logEntrys.Count).ToString() + "Log" + key;
            entryObject.transform.parent = table.transform;
            // Setting parent keeps the world position, so local z is reset to 0 and scale to one
            // relative to the table.
            entryObject.transform.localPosition = new Vector3(entryObject.transform.localPosition.x, entryObject.transform.localPosition.y, 0);
            entryObject.transform.localScale = Vector3.one;

            LogEntry entry = entryObject.GetComponent<LogEntry>();
            entry.logTextLoca.key = key;
            // Localizing first makes the size measured below belong to the localized text.
            entry.logTextLoca.Localize();

            // Background height is the label's relative height times its y scale, plus twice the
            // vertical gap between label and background. For example, relative height 2, scale 20
            // and gap 5 give 40 + 10 = 50.
            Vector2 size = entry.logText.relativeSize;
            size.y *= entry.logText.transform.localScale.y;
            size.y += 2 * Mathf.Abs(entry.logText.transform.localPosition.y - entry.logBackground.transform.localPosition.y);
            entry.logBackground.transform.localScale = new Vector3(entry.logBackground.transform.localScale.x, size.y, entry.logBackground.transform.localScale.z);
            entry.logBackgroundStatus.transform.localScale = new Vector3(entry.logBackgroundStatus.transform.localScale.x, size.y, entry.logBackgroundStatus.transform.localScale.z);

            // An inactive table is flagged with repositionNow instead of being laid out
            // immediately.
            if (table.gameObject.active) {
                table.Reposition();
            } else {
                table.repositionNow = true;
            }

            logEntrys.Add(key, entry);
            Debug.Log("Adding Log " + key);
            log("Adding log " + key);
        } else {
            log(this.gameObject.name + " tried to add " +  key + " but there was already one");
        }
    }
    public void ReOpen(string key) {
        if (logEntrys == null) {
            logEntrys = new Dictionary<string, LogEntry>();
            log("logentrys was null");
        }
        if (logEntrys != null) {
            if (logEntrys.ContainsKey(key)) {
                LogEntry entry = logEntrys[key];
                // Only finished entries are reopened; an entry that is still open is just logged.
                if ( entry.logStatusLoca.key == "LogSuccess" || entry.logStatusLoca.key == "LogFail" ) {

                    // The count includes this entry, so with four entries the name becomes "95Log"
                    // + key.
                    entry.gameObject.name = (99 - logEntrys.Count).ToString() + "Log" + key;
                    entry.logBackgroundStatus.color = normal;
                    entry.logBackground.color = normal;
                    // Doubling reverses the halving that SetEntrySuccess applied to the text and
                    // status alphas.
                    entry.logText.alpha *= 2;
                    entry.logStatus.alpha *= 2;
                    Transform solved = entry.transform.FindChild("LabelSolved");
                    entry.logStatusLoca.key = "LogOpen";
                    entry.logStatusLoca.Localize();

                    if (table.gameObject.active) {
                        table.Reposition();
                    } else {
                        table.repositionNow = true;
                    }
                } else {
                    log(key + "was already in " + this.gameObject.name);
                }
            } else {
                // An unknown key becomes a new open entry, named by AddOpenEntry's count from 50.
                AddOpenEntry(key);
            }
        } else {
            log(" There was no Dictionary in " + this.gameObject.name);
        }
    }
    public void SetEntrySuccess(string key, bool isSuccess) {
        if (logEntrys == null) {
            logEntrys = new Dictionary<string, LogEntry>();
            log("logentrys was null");
        }
        if (logEntrys != null) {
            if (logEntrys.ContainsKey(key)) {
                LogEntry entry = logEntrys[key];
                // Finished entries are left alone, so their alphas are halved only once per
                // finish.
                if (entry.logStatusLoca.key != "LogSuccess" && entry.logStatusLoca.key != "LogFail" ) {
                    Debug.Log("Finishing " + key + " " + isSuccess + " " + entry);
                    entry.gameObject.name = (99 - logEntrys.Count).ToString() + "Log" + key;
                    // Success and fail colours go only to the status background; the main
                    // background keeps its colour and is faded.
                    entry.logBackgroundStatus.color = isSuccess ? success : fail;
                    entry.logBackground.alpha /= 2;
                    entry.logBackgroundStatus.alpha /= 2;
                    entry.logText.alpha /= 2;
                    entry.logStatus.alpha /= 2;
                    Transform solved = entry.transform.FindChild("LabelSolved");
                    if (isSuccess) {
                        entry.logStatusLoca.key = "LogSuccess";
                    } else {
                        entry.logStatusLoca.key = "LogFail";
                    }
                    entry.logStatusLoca.Localize();

                    if (table.gameObject.active) {
                        table.Reposition();
                    } else {
                        table.repositionNow = true;
                    }
                } else {
                    log(key + "was already in " + this.gameObject.name);
                }
            } else {
                log(" There was no " + key + " in " + this.gameObject.name);
            }
        } else {
            log(" There was no Dictionary in " + this.gameObject.name);
        }
    }
    public void ClearLogs() {
        if (logEntrys == null) {
            logEntrys = new Dictionary<string, LogEntry>();
        }
        if (logEntrys != null) {
            foreach (LogEntry entry in logEntrys.Values) {
                // Entries whose objects were already destroyed compare as null in Unity and are
                // skipped.
                if (entry) {
                    GameObject.Destroy(entry.gameObject);
                }
            }
            if (table.gameObject.active) {
                table.Reposition();
            } else {
                table.repositionNow = true;
            }

            // Emptying the dictionary lets the same keys be added again later.
            logEntrys.Clear();
        }
    }
}
