namespace Assets.Scripts.Global
{
    /// <summary>
    /// One avatar entry of PersistentDictionary.
    /// </summary>
    [System.Serializable]
    public class AvatarData
    {
    }
}
