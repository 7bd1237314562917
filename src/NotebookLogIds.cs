/// <summary>
/// Holds one static array of short look-at label strings that callers read by index. The
/// constructor does nothing, and the class keeps no other state.
/// </summary>
public class NotebookLogIds
{
    public NotebookLogIds()
    {
    }

    public static string[] notebookLookAtMessages = new string[]
    {
        "Dec. 27th",
        "Jan. 2nd",
        "Jan. 5th",
        "Jan. 12nd",
        "Jan. 18th",
        "Jan. 20th",
        "Jan. 21st",
        "Jan. 25th (?)",
        "Feb. 3rd",
        "Feb. 8th? (or 9th?)",
        "Feb. 13th",
        "Feb. 15th",
        "Feb. 18th",
        "Feb. 21st",
        "Mar. 22nd",
        "Apr. 3rd",
        "Apr. 10th",
        "Apr. 20th",
        "May 1st",
        "Dec. 25th"
    };
}
