/// <summary>
/// Resources/Dialogue/SoundMappings: the typing sound of each speaker's soundKey.
/// </summary>
[System.Serializable]
public class SoundMapping
{
    public CharacterSound[] characterSounds;
}

[System.Serializable]
public class CharacterSound
{
    public string characterKey;
    public string soundResourcePath;
}
