/*
 * Drives the level's DialogueController through whole conversations by key presses and reads the
 * speaker and line text fields. The tests cover typing, advancing, closing, a missing file, saving
 * the next scene, language choice and the snowmobile's trigger. Debug.LogError here only writes to
 * the console, so the missing-file test reads the error by swapping Console.Out.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class DialogueTests : LevelTest
{
    private readonly DialogueController dialogue;
    private readonly TMP_Text speaker, line;

    public DialogueTests()
    {
        dialogue = Find<DialogueController>();
        speaker = Named("Speaker").GetComponent<TMP_Text>();
        line = Named("Line").GetComponent<TMP_Text>();
    }

    [Fact]
    public void LinesAreTypedWithTheirSoundAndTheEndShowsTheNextButton()
    {
        Host.Step();
        dialogue.StartDialogue("Snowmobile");
        Assert.True(Named("Dialogue panel").activeSelf);
        Assert.Equal("Дед:", speaker.text);
        // Starting shows the first letter at once, together with a one-shot sound.
        Assert.Equal("С", line.text);
        Assert.NotNull(dialogue.audioSource.lastOneShot);
        // Three more frames type only one more letter.
        Host.Step(3);
        Assert.Equal("Са", line.text);
        // A press while a line is still typing completes it instead of advancing, and Return and
        // the left mouse button act the same as Space.
        Press(KeyCode.Space);
        Assert.Equal("Садись, довезу до берега.", line.text);
        Press(KeyCode.Return);
        Assert.Equal("Миша:", speaker.text);
        Assert.Equal("С", line.text);
        Press(KeyCode.Mouse0);
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        // Snowmobile has three lines, and the Next button stays hidden until the press that closes
        // the last one.
        Assert.False(Named("Next button").activeSelf);
        Press(KeyCode.Space);
        Assert.False(Named("Dialogue panel").activeSelf);
        Assert.True(Named("Next button").activeSelf);
    }

    [Fact]
    public void MissingDialogueLogsAnErrorAndOpensNothing()
    {
        Host.Step();
        var output = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        dialogue.StartDialogue("Missing");
        // Output is put back before the asserts, so a failing assert does not leave the console
        // captured.
        Console.SetOut(output);
        Assert.Contains("Error: Dialogue file not found: Missing", log.ToString());
        Assert.False(Named("Dialogue panel").activeSelf);
    }

    [Fact]
    public void NextLineSavesAndLoadsNextSceneWhichContinueLoadsAgain()
    {
        // Scene 0 is what the save should record. The test dialogue then ends after two presses,
        // one to complete the line and one to close it, and loads the menu.
        dialogue.nextScene = 0;
        Host.Step();
        dialogue.StartDialogue("Test");
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        Assert.Equal("Menu", Host.loadedScene);
        Host.Step();
        // Continue loads the saved 0, not the 1 that the menu tests get with no save.
        Find<UImenu>().StartGame();
        Assert.Equal("0", Host.loadedScene);
    }

    [Fact]
    public void EnglishIsPickedAtStartAndChangeLanguageRestartsTheDialogue()
    {
        // Chosen before the first step, so the controller picks English when it starts.
        GameManager.ChangeLanguage("EN");
        Host.Step();
        dialogue.StartDialogue("Snowmobile");
        Assert.Equal("Grandpa:", speaker.text);
        Assert.Equal("G", line.text);
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        // Switching mid-line restarts the conversation from its first line, now in Russian.
        dialogue.ChangeLanguage(Language.Russian);
        Assert.Equal("Дед:", speaker.text);
        Assert.Equal("С", line.text);
    }

    [Fact]
    public void EnglishFallsBackToTheRussianFieldWhereALineHasNone()
    {
        GameManager.ChangeLanguage("EN");
        Host.Step();
        dialogue.StartDialogue("Test");
        Assert.Equal("Grandpa:", speaker.text);
        // This line has no English text, so the Russian one is typed while the speaker stays
        // English.
        Assert.Equal("П", line.text);
    }

    [Fact]
    public void SnowmobileSwapsOnEInItsTriggerAndStartsItsDialogue()
    {
        Host.Step();
        // This spot is inside the snowmobile's trigger, and the origin is outside it.
        player.transform.position = new Vector3(10, 1, 3);
        Host.Step();
        Assert.True(Named("Snowmobile hint").activeSelf);
        player.transform.position = new Vector3(0, 1, 0);
        Host.Step();
        Assert.False(Named("Snowmobile hint").activeSelf);
        player.transform.position = new Vector3(10, 1, 3);
        Host.Step();
        Press(KeyCode.E);
        Assert.False(player.gameObject.activeSelf);
        Assert.False(Named("Old snowmobile").activeSelf);
        Assert.True(Named("Snowmobile").activeSelf);
        Assert.False(Named("Snowmobile hint").activeSelf);
        Assert.Equal("Дед:", speaker.text);
        // The trigger object is gone after the swap.
        Assert.DoesNotContain(Host.objects, g => g.name == "Snowmobile trigger");
    }
}
