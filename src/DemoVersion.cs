/*
 * Quits the application at start when today is later than a configured yyyy-MM-dd date.
 * Optionally, it also quits when the stored last-run day lies after today, which means the clock
 * was set back.
 */
using System;
using System.Globalization;
using UnityEngine;


public class DemoVersion : MonoBehaviour
{
    public string versionName = "Demo Version";
    public String workingTillDate = String.Empty;

    public bool detectDatePutback = false;

    // Use this for initialization
    void Start()
    {
        if (detectDatePutback) {
            long today = DateTime.Today.ToFileTimeUtc ();
            string lastRunRecord = PlayerPrefs.GetString ("_DemoVersion.LastRun", String.Empty);
            long lastRun;
            // The last run is stored as the file-time tick count of a day. A missing or unparsable
            // record is simply overwritten with today.
            if (lastRunRecord != String.Empty && long.TryParse (lastRunRecord, out lastRun) && lastRun > today) {
                Application.Quit ();
                return;
            } else {
                PlayerPrefs.SetString ("_DemoVersion.LastRun", today.ToString ());
                PlayerPrefs.Save ();
            }
        }

        if (workingTillDate == null || workingTillDate == String.Empty) {
            return;
        }

        DateTime targetDate;
        // An empty or unparsable date leaves no time limit. The quit needs today to be strictly
        // after the target, so the target day itself still runs.
        if (!DateTime.TryParseExact(workingTillDate, "yyyy-MM-dd",
                                     CultureInfo.InvariantCulture,
                                     DateTimeStyles.None, out targetDate)) {
            return;
        }
        if (DateTime.Today > targetDate) {
            Application.Quit();
        }
    }
}
