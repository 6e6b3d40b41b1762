// The result of an ad, given to the action of a show request.
public enum AdResult
{
    Completed,
    Skipped,
    Failed,
    Close
}
