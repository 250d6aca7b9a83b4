/// <summary>
/// A dialogue file in Resources/Dialogue, read with JsonUtility.
/// </summary>
[System.Serializable]
public class DialogueLocalization
{
    public LocalizedLine[] lines;
}

[System.Serializable]
public class LocalizedLine
{
    public string speakerNameRu;
    public string textRu;
    public string speakerNameEn;
    public string textEn;
    // Key into Dialogue/SoundMappings for the typing sound.
    public string soundKey;
}
