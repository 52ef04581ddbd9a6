// The values of CharacterMessages.nType.
public enum MessageTypes
{
    MainText = 1,
    ReplyText,
    FreeAgent
}
