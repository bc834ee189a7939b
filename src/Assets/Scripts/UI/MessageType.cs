namespace Assets.Scripts.UI
{
    /// <summary>
    /// A warning shows in red, any other message in white.
    /// </summary>
    public enum MessageType
    {
        Warning,
        Info,
    }
}
