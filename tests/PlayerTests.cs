/*
 * Tests the first-person player in the level: walking, running and crawling distances over fixed
 * frame counts, and freeze rising in the cold and falling by fire or lighter. It also covers the
 * freeze overlay and sounds, the stick and lighter items, falling into an ice hole, and death.
 * Inputs go through LevelTest's Hold and Press, so each Press costs two frames, and freeze is set
 * directly to reach a threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : LevelTest
{
    [Fact]
    public void WalksRunsAndTurnsWithTheBody()
    {
        Host.Step();
        Hold(10, KeyCode.W);
        float walked = player.transform.position.z;
        // Ten frames of W cover just under 1 unit along z.
        Assert.InRange(walked, 0.98f, 1f);
        Hold(10, KeyCode.W, KeyCode.LeftShift);
        // Shift makes the same ten frames cover about 1.8 times the walk.
        Assert.InRange(player.transform.position.z - walked, 1.76f, 1.8f);
        player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Hold(10, KeyCode.W);
        // Turned 90 degrees, the same key moves along x, so movement follows the body's facing.
        Assert.InRange(player.transform.position.x, 0.98f, 1f);
    }

    [Fact]
    public void FullFreezeSlowsTheWalkByTheCurve()
    {
        Host.Step();
        player.currentFreeze = player.maxFreeze;
        Hold(10, KeyCode.W);
        // At full freeze the walk covers 0.3 in ten frames instead of about 1.
        Assert.Equal(0.3f, player.transform.position.z, 3);
    }

    [Fact]
    public void CrawlLowersCameraShortensCapsuleAndAgainRestoresThem()
    {
        Host.Step();
        var camera = Named("Camera").transform;
        var capsule = player.GetComponent<CapsuleCollider>();
        Press(KeyCode.C);
        Assert.Equal(0.5f, camera.localPosition.y);
        // Crawling lowers the camera from 1.6 to 0.5 and the capsule height from 2 to 0.9.
        Assert.Equal(0.9f, capsule.height, 3);
        player.currentFreeze = player.maxFreeze;
        Hold(10, KeyCode.W, KeyCode.LeftShift);
        // At full freeze with Shift held, the crawl covers 0.5 in ten frames, which pins the crawl
        // speed under both.
        Assert.Equal(0.5f, player.transform.position.z, 3);
        Press(KeyCode.C);
        Assert.Equal(1.6f, camera.localPosition.y);
        Assert.Equal(2f, capsule.height);
        // The center goes back to 1, half the restored height of 2.
        Assert.Equal(1f, capsule.center.y);
    }

    [Fact]
    public void FreezeRisesInTheColdAndFallsInTheFiresZone()
    {
        Host.Step();
        Host.Step(50);
        // Fifty-one frames in the cold bring freeze to 20.2.
        Assert.Equal(20.2f, player.currentFreeze, 2);
        player.transform.position = new Vector3(0, 1, 6);
        Host.Step();
        float warm = player.currentFreeze;
        Host.Step(50);
        // In the fire's zone, freeze falls by 5 over 50 frames.
        Assert.Equal(warm - 5, player.currentFreeze, 2);
    }

    [Fact]
    public void FreezeIsHeldBetweenZeroAndMax()
    {
        Host.Step();
        player.currentFreeze = player.maxFreeze - 0.1f;
        Host.Step(10);
        // Starting 0.1 below max, ten frames of cold would pass max, but freeze stops exactly at
        // it.
        Assert.Equal(player.maxFreeze, player.currentFreeze);
        player.ActivateZagig();
        player.currentFreeze = 0.1f;
        Press(KeyCode.F);
        Host.Step(10);
        // The lit lighter likewise takes freeze from 0.1 down to 0 and no lower.
        Assert.Equal(0f, player.currentFreeze);
    }

    [Fact]
    public void OverlayHeartbeatAndShiverFollowTheFreeze()
    {
        var overlay = Named("Freeze overlay").GetComponent<Image>();
        Host.Step();
        player.currentFreeze = 79.7f;
        Host.Step();
        // Near 80, after one frame, the overlay is still clear and no heartbeat plays.
        Assert.Equal(0f, overlay.color.a);
        Assert.False(player.heartbeatSound.isPlaying);
        player.currentFreeze = 90;
        Host.Step();
        // At 90 the heartbeat plays but the shiver sound does not.
        Assert.True(player.heartbeatSound.isPlaying);
        Assert.False(player.freezingSound.isPlaying);
        player.currentFreeze = 119.9f;
        Host.Step();
        // Just under max after one frame, the player is not yet frozen, but the overlay is at 0.4
        // alpha and the shiver plays. One more frame of cold sets isFreez.
        Assert.False(player.isFreez);
        Assert.Equal(0.4f, overlay.color.a, 2);
        Assert.True(player.freezingSound.isPlaying);
        Host.Step();
        Assert.True(player.isFreez);
        player.currentFreeze = 50;
        Host.Step();
        // Back at 50, one frame clears the overlay and stops both sounds.
        Assert.Equal(0f, overlay.color.a);
        Assert.False(player.heartbeatSound.isPlaying);
        Assert.False(player.freezingSound.isPlaying);
    }

    [Fact]
    public void LighterLightsOnlyOnceGivenAndWarms()
    {
        Host.Step();
        // F does nothing before ActivateZagig is called.
        Press(KeyCode.F);
        Assert.False(player.IsLighterActive);
        player.ActivateZagig();
        Press(KeyCode.F);
        Assert.True(player.IsLighterActive);
        Assert.True(Named("Lighter").activeSelf);
        Assert.True(player.lighterSound.isPlaying);
        float before = player.currentFreeze;
        Host.Step(50);
        // A lit lighter warms by 5 over 50 frames, the same rate as the fire's zone.
        Assert.Equal(before - 5, player.currentFreeze, 2);
        Press(KeyCode.F);
        Assert.False(player.IsLighterActive);
        Assert.False(Named("Lighter").activeSelf);
    }

    [Fact]
    public void LighterAndSticksExcludeEachOther()
    {
        Host.Step();
        player.ActivateZagig();
        player.AddStick();
        // With a stick in hand, F does not light the lighter.
        Press(KeyCode.F);
        Assert.False(player.IsLighterActive);
        player.UseStick();
        Press(KeyCode.F);
        // Once the lighter is lit, a stick is refused.
        player.AddStick();
        Assert.Equal(0, player.GetStickCount());
    }

    [Fact]
    public void SticksAreCarriedUpToMaxAndShown()
    {
        Host.Step();
        for (int i = 0; i < 4; i++) player.AddStick();
        // The fourth stick is refused, so the carried count caps at 3.
        Assert.Equal(3, player.GetStickCount());
        Assert.True(Named("Stick 3").activeSelf);
        // UseStick gives 1 when a stick was used, and the Stick 3 model hides while Stick 2 stays
        // shown.
        Assert.Equal(1, player.UseStick());
        Assert.False(Named("Stick 3").activeSelf);
        Assert.True(Named("Stick 2").activeSelf);
        player.UseStick();
        player.UseStick();
        // With no sticks left it gives 0.
        Assert.Equal(0, player.UseStick());
    }

    [Fact]
    public void FallSinksTakesControlsAndEscapeReachesTheNearestIce()
    {
        Host.Step();
        float freeze = player.currentFreeze;
        player.StartFallIntoIceHole();
        // Falling adds 50 freeze at once.
        Assert.Equal(freeze + 50, player.currentFreeze);
        Hold(40, KeyCode.W);
        // While sinking, W moves nothing, the player rests at (0, -1, 0) and freeze does not
        // climb.
        Assert.Equal(new Vector3(0, -1, 0), player.transform.position);
        Assert.Equal(freeze + 50, player.currentFreeze);
        // The speed that gravity builds while sinking.
        player.GetComponent<Rigidbody>().velocity = Vector3.down * 5;
        player.EscapeFromFall(new Vector3(3, 0, 3));
        // Escaping from an opening at (3, 0, 3) puts the player on the ice at (4, 1, -2).
        Assert.Equal(new Vector3(4, 1, -2), player.transform.position);
        Hold(10, KeyCode.W);
        Assert.True(player.transform.position.z > -1.5f);
        // The player walks on and stays at y = 1, so the sinking speed does not carry over after
        // the escape.
        Assert.Equal(1f, player.transform.position.y);
    }

    [Fact]
    public void DyingTakesTheControlsForGood()
    {
        Host.Step();
        player.DieByFalling();
        Hold(20, KeyCode.W);
        // After dying, 20 frames of W leave z at 0.
        Assert.Equal(0f, player.transform.position.z);
    }
}
