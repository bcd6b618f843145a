/*
 * Command that forwards one log operation, chosen by logType, to a LogManager, using key as the
 * entry id. When no LogManager is set, it logs a message naming its own object.
 */
using UnityEngine;

public class SetLogEntryCommand : Command
{
    public LogType logType;
    public LogManager logBook;
    public string key = "The id Key for the log Entry";

    protected override void Execute(Context context)
    {
        base.Execute(context);

        if (logBook)
        {

            // ClearAll ignores key, and Success and Fail both go through SetEntrySuccess, with
            // true or false.
            switch (logType)
            {
                case LogType.Open:
                    logBook.AddOpenEntry(key);
                    break;
                case LogType.Success:
                    logBook.SetEntrySuccess(key,true);
                    break;
                case LogType.Fail:
                    logBook.SetEntrySuccess(key, false);
                    break;
                case LogType.ClearAll:
                    logBook.ClearLogs();
                    break;
                case LogType.Reopen:
                    logBook.ReOpen(key);
                    break;
                default:
                    break;
            }
        }
        else
        {
            log("No LogBook selected in " + gameObject.name);
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string name = string.Empty;
        if (key == null)
        {
            name = "Null";
        }
        else
        {
            name = key;
        }
        // The name includes the operation. Example: a Fail command for key Dock has FailwithDock
        // between its prefix and its unique ending.
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix+ logType.ToString() +"with" + name + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }


    public enum LogType
    {
        Open,
        Success,
        Fail,
        ClearAll,
        Reopen
    }
}
