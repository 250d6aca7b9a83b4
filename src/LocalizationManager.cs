using System.Collections.Generic;
using UnityEngine;

public enum Language
{
    Russian,
    English
}

/// <summary>
/// Gives a dialogue line's speaker and text in the chosen language. The Russian text is the
/// fallback the caller passes in; English comes from the line's En fields in Resources/Dialogue.
/// </summary>
public class LocalizationManager
{
    private static LocalizationManager instance;
    public static LocalizationManager Instance => instance ??= new LocalizationManager();

    private Language currentLanguage = Language.Russian;
    private Dictionary<string, DialogueLocalization> dialogues = new Dictionary<string, DialogueLocalization>();

    public void SetLanguage(Language language)
    {
        currentLanguage = language;
    }

    public string GetLocalizedSpeakerName(string dialogueId, int lineIndex, string fallback)
    {
        return Localized(GetLine(dialogueId, lineIndex)?.speakerNameEn, fallback);
    }

    public string GetLocalizedText(string dialogueId, int lineIndex, string fallback)
    {
        return Localized(GetLine(dialogueId, lineIndex)?.textEn, fallback);
    }

    private string Localized(string english, string fallback)
    {
        // Russian, or a line with no English, gives the fallback.
        return currentLanguage == Language.English && !string.IsNullOrEmpty(english) ? english : fallback;
    }

    private LocalizedLine GetLine(string dialogueId, int lineIndex)
    {
        if (!dialogues.TryGetValue(dialogueId, out DialogueLocalization dialogue))
        {
            TextAsset file = Resources.Load<TextAsset>("Dialogue/" + dialogueId);
            dialogue = file != null ? JsonUtility.FromJson<DialogueLocalization>(file.text) : null;
            dialogues[dialogueId] = dialogue;
        }
        if (dialogue == null || dialogue.lines == null || lineIndex < 0 || lineIndex >= dialogue.lines.Length)
            return null;
        return dialogue.lines[lineIndex];
    }
}
