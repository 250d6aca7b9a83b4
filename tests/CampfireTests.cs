/*
 * Checks the level's campfire with its burn shortened to a burnDuration of 1, stepping the host
 * frame by frame. The fire should go out on its own, dim as it burns, stop warming the player in
 * its zone, and take sticks fed with E. Frame counts run from the freshly loaded level's first
 * step, so the later tests are timed against the window found in the first one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CampfireTests : LevelTest
{
    private readonly Campfire fire;

    public CampfireTests()
    {
        fire = Find<Campfire>();
        fire.burnDuration = 1;
    }

    [Fact]
    public void FireLeftAloneGoesOutAfterBurnDuration()
    {
        // With this burn length the fire must still burn after 49 frames and be out by 51.
        Host.Step(49);
        Assert.True(fire.IsBurning());
        Host.Step(2);
        Assert.False(fire.IsBurning());
        Assert.False(Named("Fire light").GetComponent<Light>().enabled);
        Assert.False(Named("Flames").activeSelf);
        Assert.False(Named("Flames").GetComponent<ParticleSystem>().isPlaying);
        Assert.DoesNotContain(fire.gameObject.GetComponents<AudioSource>(), a => a.isPlaying);
    }

    [Fact]
    public void AFireThatGoesOutStopsWarmingThePlayerInItsZone()
    {
        player.transform.position = new Vector3(0, 1, 6);
        Host.Step(60);
        // Stepping 60 frames first lets the fire go out, so over the next 50 frames the zone gives
        // no warmth and freeze climbs by 10.
        float freeze = player.currentFreeze;
        Host.Step(50);
        Assert.Equal(freeze + 10, player.currentFreeze, 2);
    }

    [Fact]
    public void LightFlickersInRangeAndDimsAsTheFireBurnsDown()
    {
        var light = Named("Fire light").GetComponent<Light>();
        Host.Step(5);
        Assert.InRange(light.intensity, fire.minIntensity, fire.maxIntensity);
        Host.Step(40);
        // By frame 45, near the end of the burn, the flicker is scaled down to 0.15 of its full
        // range.
        Assert.InRange(light.intensity, fire.minIntensity * 0.15f, fire.maxIntensity * 0.15f);
    }

    [Fact]
    public void EWithAStickFeedsHalfABurnAndThePromptFollowsTheSticks()
    {
        player.transform.position = new Vector3(0, 1, 6);
        Host.Step();
        Assert.False(Named("E hint").activeSelf);
        player.AddStick();
        Assert.True(Named("E hint").activeSelf);
        Press(KeyCode.E);
        Assert.Equal(0, player.GetStickCount());
        Assert.False(Named("E hint").activeSelf);
        // Counting the first step and the Press's two frames, the fire burns past frame 73 and is
        // out by 78. That is its own burn of about 50 frames plus half of that from the stick.
        Host.Step(70);
        Assert.True(fire.IsBurning());
        Host.Step(5);
        Assert.False(fire.IsBurning());
    }

    [Fact]
    public void FeedingADeadFireRelightsItForAFullBurn()
    {
        player.transform.position = new Vector3(0, 1, 6);
        Host.Step(51);
        player.AddStick();
        Press(KeyCode.E);
        Assert.True(fire.IsBurning());
        Assert.True(Named("Fire light").GetComponent<Light>().enabled);
        Assert.True(Named("Flames").activeSelf);
        // The relight is a full burn, so counting the Press's frames it ends in about the same
        // 49-to-51 window as a fresh fire.
        Host.Step(47);
        Assert.True(fire.IsBurning());
        Host.Step(2);
        Assert.False(fire.IsBurning());
    }

    [Fact]
    public void LeavingAnotherFiresZoneKeepsThePromptAndLeavingThisOneHidesIt()
    {
        var other = new GameObject("Other fire");
        // The second fire sits at z = -2, near the player's starting spot, and the next step
        // starts it before the player moves.
        other.transform.position = new Vector3(0, 0, -2);
        other.AddComponent<Campfire>().particls = new GameObject("Other flames");
        Host.Step();
        player.AddStick();
        // Moving to z = 4 leaves the other fire's zone for this one's, so the prompt must stay.
        player.transform.position = new Vector3(0, 1, 4);
        Host.Step();
        Assert.True(Named("E hint").activeSelf);
        player.transform.position = new Vector3(0, 1, 20);
        Host.Step();
        Assert.False(Named("E hint").activeSelf);
    }
}
