/*
 * Plays a dialogue loaded as JSON from Resources/Dialogue, one line at a time with a typewriter
 * effect. StartDialogue fills a queue and shows the first line. Each press of Space, Return or the
 * left mouse button first completes the line being typed, then advances. Speaker names and text
 * come from LocalizationManager by dialogue id and line index, falling back to the Russian fields.
 * A line whose text is "/next/" saves nextScene to PlayerPrefs under "Scene" and loads that scene,
 * and an empty queue closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DialogueController : MonoBehaviour
{
    public int nextScene;
    public bool buttonCreatenext;
    [Header("UI References")]
    public GameObject dialoguePanel;
    public TMP_Text speakerNameText;
    public TMP_Text dialogueText;
    public AudioSource audioSource;

    [Header("Settings")]
    public float typingSpeed = 0.05f;

    public GameObject buttonNext;
    private Queue<LocalizedLine> dialogueQueue = new Queue<LocalizedLine>();
    private string currentFullText = "";
    private string currentSoundKey = "";
    /// <summary>
    /// Starts at -1 so the first dequeued line gets index 0, the index used for localization
    /// lookups.
    /// </summary>
    private int currentLineIndex = -1;
    private bool isTyping = false;
    private Coroutine typingCoroutine;
    private Dictionary<string, AudioClip> characterSounds = new Dictionary<string, AudioClip>();
    private string currentDialogueId;

    void Start()
    {
        dialoguePanel.SetActive(false);
        LoadSoundMappings();

        // Only "RU" and "EN" switch the language; any other value leaves LocalizationManager as it
        // is.
        if (GameManager.LANGUAGE == "RU")
        {
            LocalizationManager.Instance.SetLanguage(Language.Russian);
        }
        if (GameManager.LANGUAGE == "EN")
        {
            LocalizationManager.Instance.SetLanguage(Language.English);
        }
    }

    void Update()
    {
        if (dialoguePanel.activeInHierarchy)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
            {
                OnContinueClicked();
            }
        }
    }

    void LoadSoundMappings()
    {
        TextAsset soundsFile = Resources.Load<TextAsset>("Dialogue/SoundMappings");
        if (soundsFile != null)
        {
            SoundMapping wrapper = JsonUtility.FromJson<SoundMapping>(soundsFile.text);
            foreach (var charSound in wrapper.characterSounds)
            {
                AudioClip clip = Resources.Load<AudioClip>(charSound.soundResourcePath);
                if (clip != null)
                {
                    // Indexer assignment, so a repeated character key keeps the last clip listed;
                    // entries whose clip fails to load are skipped.
                    characterSounds[charSound.characterKey] = clip;
                }
            }
        }
    }

    public void StartDialogue(string dialogueId)
    {
        TextAsset dialogueFile = Resources.Load<TextAsset>("Dialogue/" + dialogueId);
        if (dialogueFile != null)
        {
            DialogueLocalization localization = JsonUtility.FromJson<DialogueLocalization>(dialogueFile.text);
            currentDialogueId = dialogueId;
            currentLineIndex = -1;
            // Clearing drops any lines left from a dialogue that was still running.
            dialogueQueue.Clear();

            foreach (var line in localization.lines)
            {
                dialogueQueue.Enqueue(line);
            }

            dialoguePanel.SetActive(true);
            ShowNextLine();
        }
        else
        {
            Debug.LogError("Dialogue file not found: " + dialogueId);
        }
    }

    private void ShowNextLine()
    {
        if (dialogueQueue.Count == 0)
        {
            EndDialogue();
            return;
        }

        LocalizedLine line = dialogueQueue.Dequeue();
        currentLineIndex++;

        // Falls back to the Russian field when there is no LocalizationManager or it returns null.
        string localizedName = LocalizationManager.Instance?.GetLocalizedSpeakerName(currentDialogueId, currentLineIndex, line.speakerNameRu)
            ?? line.speakerNameRu;
        string localizedText = LocalizationManager.Instance?.GetLocalizedText(currentDialogueId, currentLineIndex, line.textRu)
            ?? line.textRu;

        speakerNameText.text = localizedName + ":";
        currentFullText = localizedText;
        currentSoundKey = line.soundKey;

        // Stops the previous line's typing first, so two coroutines never write into the text box
        // at once.
        if (typingCoroutine != null) StopCoroutine(typingCoroutine);
        // The marker is compared after localization, so it must come out of GetLocalizedText
        // unchanged.
        if (localizedText == "/next/")
        {
            PlayerPrefs.SetInt("Scene", nextScene);
            SceneManager.LoadScene(nextScene);
            return;
        }
        else
            typingCoroutine = StartCoroutine(TypeText(localizedText, line.soundKey));

        Debug.Log($"Showing line {currentLineIndex}: {localizedName} - {localizedText}");
    }

    IEnumerator TypeText(string text, string soundKey)
    {
        isTyping = true;
        dialogueText.text = "";

        foreach (char letter in text.ToCharArray())
        {
            dialogueText.text += letter;

            if (characterSounds.ContainsKey(soundKey) && letter != ' ')
            {
                audioSource.PlayOneShot(characterSounds[soundKey]);
            }

            // Example: at 0.05 seconds per character, a 40-character line takes about 2 seconds to
            // type.
            yield return new WaitForSeconds(typingSpeed);
        }

        isTyping = false;
    }

    private void OnContinueClicked()
    {
        // Advancing takes two steps: the first press shows the whole line at once, and only the
        // next press moves on.
        if (isTyping)
        {
            if (typingCoroutine != null) StopCoroutine(typingCoroutine);
            dialogueText.text = currentFullText;
            isTyping = false;
        }
        else
        {
            ShowNextLine();
        }
    }

    void EndDialogue()
    {
        dialoguePanel.SetActive(false);
        currentFullText = "";
        currentSoundKey = "";
        currentLineIndex = -1;
        Debug.Log("Dialogue ended");
        if (buttonCreatenext)
        {
            buttonNext.SetActive(true);
        }

    }

    public void ChangeLanguage(Language language)
    {
        LocalizationManager.Instance?.SetLanguage(language);
        if (dialoguePanel.activeInHierarchy)
        {
            // Restarts the current dialogue from its first line so it is reread in the new
            // language.
            StartDialogue(currentDialogueId);
        }
    }
}
