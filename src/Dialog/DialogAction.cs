/*
 * Names the actions a dialog entry can carry; None is the first member, so it is the enum's
 * default value.
 */
namespace Dialog
{
    public enum DialogAction
    {
        None,
        Highlight,
        Close,
        Add,
        Open,
        Battle,
        Startup,
        Levelup,
        Equipment,
        Selectitem,
        Recruit,
        Missions,
        Launch,
        Alarm,
        Tutorial,
        Highlighthelp,
        Help,
        Signallost,
        Join,
        Reject,
        Merchant,
    }
}
