/// <summary>
/// Contract for any object that can supply an array of message strings.
/// </summary>
public interface IInteractionMessages
{
    string[] GetMessages();
}
