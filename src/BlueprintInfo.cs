/// <summary>
/// Serializable metadata: long timestamps, author, title, description and message strings.
/// </summary>
[System.Serializable]
public struct BlueprintInfo
{
    public long created;
    public long lastModified;
    public string author;
    public string title;
    public string description;
    public string message;
}
