/*
 * Exercises each block behaviour inside a running level: required blocks and their animations, old
 * blocks fading and pulsing, paired moving blocks, rotating and hitting blocks, portals and free
 * balls. Collisions and triggers are delivered with SendMessage and a Collision2D built from the
 * other object and a contact normal. Time advances through Play.Run and Play.Frame in steps of
 * EngineHost.FrameTime.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests
{
    /// <summary>
    /// The normal defaults to zero; only the free-ball test passes a real one.
    /// </summary>
    static Collision2D HitBy(GameObject other, Vector2 normal = default) => new Collision2D(other, normal);

    [Fact]
    public void RequiredBlocksAppearInTurnAHitShakesAndTheNextPullBringsThemBack()
    {
        Play.Start(3);
        Block[] blocks = GameObject.Find("Required").transform.Cast<Transform>().Select(b => b.GetComponent<Block>()).ToArray();
        // At load only the first required block is enabled, yet within 0.2 s both play
        // BoxHitReverse.
        Assert.Equal(new[] { true, false }, blocks.Select(b => b.enabled));
        Play.Run(0.2f);
        Assert.All(blocks, b => Assert.Equal("BoxHitReverse", b.GetComponent<Animation>().playing));

        blocks[0].SendMessage("OnCollisionEnter2D", HitBy(Play.Ball));
        Assert.Equal("BoxHit", blocks[0].GetComponent<Animation>().playing);
        Assert.True(Camera.main.GetComponent<CameraShake>().enabled);
        blocks[0].enabled = false; // what the hit clip's own event does in the art
        // Disabling the block turns its collider off too, and the next Pull, with lift off, turns
        // both back on.
        Assert.False(blocks[0].GetComponent<Collider2D>().enabled);
        Play.Pull(new Vector2(0f, -1f), lift: false);
        Assert.True(blocks[0].enabled && blocks[0].GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void AnOldBlockFadesAwayWhenHitGrowsBackAndPulsesOnWarning()
    {
        Play.Start(2);
        GameObject old = new GameObject("Old", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(OldBlock));
        old.SendMessage("OnCollisionEnter2D", HitBy(Play.Ball));
        // The old block deactivates itself within 0.3 s of a ball hit; after reactivation, 1.6 s
        // brings its scale, colour and collider back to normal.
        Play.Run(0.3f);
        Assert.False(old.activeSelf);
        old.SetActive(true);
        Play.Run(1.6f);
        Assert.Equal(Vector3.one, old.transform.localScale);
        Assert.Equal(Color.white, old.GetComponent<SpriteRenderer>().color);
        Assert.True(old.GetComponent<Collider2D>().enabled);

        // Warn takes effect on the next frame, switching the collider off and growing the block
        // past scale 1; 1.6 s later it is back to scale one with the collider on.
        old.GetComponent<OldBlock>().Warn();
        Play.Frame();
        Assert.False(old.GetComponent<Collider2D>().enabled);
        Assert.True(old.transform.localScale.x > 1f);
        Play.Run(1.6f);
        Assert.Equal(Vector3.one, old.transform.localScale);
        Assert.True(old.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void MovingBlocksMoveAlongTheirAxisMirrorAndTurnBackOnABlock()
    {
        Play.Start(2);
        GameObject primary = new GameObject("Primary", typeof(MovingBlock)), opposite = new GameObject("Opposite", typeof(MovingBlock));
        opposite.GetComponent<MovingBlock>().startDirection = -1;
        new GameObject("Mover").AddComponent<MovingBlockController>().Set("primaryBody", primary.transform).Set("oppositeBody", opposite.transform).Set("moveSpeed", 2f);
        // At moveSpeed 2 for 1 s, the primary body ends at x −2 and the opposite one, started with
        // direction −1, at +2.
        Play.Run(1f);
        Assert.Equal(-2f, primary.transform.position.x, 3);
        Assert.Equal(2f, opposite.transform.position.x, 3);
        GameObject wall = new GameObject("Wall");
        wall.tag = "Block";
        // The wall is tagged Block so the hit turns the pair; another second at speed 2 brings
        // both back to x 0.
        primary.SendMessage("OnCollisionEnter2D", HitBy(wall));
        Play.Run(1f);
        Assert.Equal(0f, primary.transform.position.x, 3);
        Assert.Equal(0f, opposite.transform.position.x, 3);
    }

    [Fact]
    public void ARotatingBlockTurnsAndKeepsItsConnectedBlocksAngle()
    {
        Play.Start(2);
        GameObject main = new GameObject("Main", typeof(Rigidbody2D)), connected = new GameObject("Connected");
        main.transform.eulerAngles = new Vector3(0, 0, 30f);
        connected.transform.eulerAngles = new Vector3(0, 0, 10f);
        GameObject rotor = new GameObject("Rotor");
        // The rotor stays inactive while its fields are set, so it becomes active with speed and
        // objects already in place.
        rotor.SetActive(false);
        rotor.AddComponent<RotatingBlock>().Set("rotateSpeed", 90f).Set("mainObject", main.transform).Set("connectedObject", connected.transform);
        rotor.SetActive(true);
        Play.Run(1f);
        // A 30° start plus 90°/s for 1 s gives 120°.
        Assert.Equal(120f, main.transform.eulerAngles.z, 2);
        main.SetActive(false);
        connected.transform.eulerAngles = new Vector3(0, 0, 50f);
        Play.Frame();
        // With main inactive, one frame later main sits at connected's new 50°, plus the 20° gap
        // it had at the start (30 − 10), plus one frame's turn of 90 × FrameTime.
        Assert.Equal(50f + 20f + 90f * EngineHost.FrameTime, main.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void AHittingBlockSwingsEveryHitTimeAndSwingsBack()
    {
        Play.Start(2);
        GameObject hitter = new GameObject("Hitter", typeof(HittingBlock));
        hitter.transform.eulerAngles = new Vector3(0, 0, 10f);
        hitter.GetComponent<HittingBlock>().Set("hitSpeed", -5f).Set("hitAngle", 30f).Set("nextHitTime", 1f);
        Rigidbody2D rb = hitter.GetComponent<Rigidbody2D>();
        // Until nextHitTime at 1 s the hitter stays still; 0.04 s later it turns at the expected
        // angular velocity.
        Play.Run(1f);
        Assert.Equal(0f, rb.angularVelocity);
        Play.Run(0.04f);
        Assert.Equal(-50f / 999f, rb.angularVelocity, 5);
        hitter.transform.eulerAngles = new Vector3(0, 0, 357.9f); // turned clockwise past 0 by the torque, as the physics would
        Play.Frame();
        Assert.Equal(-50f / 999f, rb.angularVelocity, 5);
        // 335° is 35° clockwise of the 10° start, beyond hitAngle 30. Here the swing is expected
        // to stop, and 0.5 s later the hitter is back at exactly 10°.
        hitter.transform.eulerAngles = new Vector3(0, 0, 335f);
        Play.Frame();
        Assert.Equal(0f, rb.angularVelocity);
        Play.Frame();
        Assert.InRange(hitter.transform.eulerAngles.z, 335f, 360f);
        Play.Run(0.5f);
        Assert.Equal(10f, hitter.transform.eulerAngles.z);
    }

    [Fact]
    public void APortalMovesTheBallToTheExitWithItsVelocityTurned()
    {
        Play.Start(2);
        Transform exit = new GameObject("Exit").transform;
        exit.position = new Vector3(2f, 2f);
        exit.eulerAngles = new Vector3(0, 0, 90f);
        new GameObject("Point").transform.SetParent(new GameObject("Pivot").transform);
        GameObject.Find("Pivot").transform.SetParent(exit, false);
        GameObject portal = new GameObject("Portal", typeof(AudioSource), typeof(Portal));
        portal.transform.position = new Vector3(0, 1f);
        portal.GetComponent<Portal>().Set("portalOut", exit);
        Play.Frame();
        GameObject ball = Play.Ball;
        // The expected values match the ball's offset from the portal, (0.5, 0), and its velocity,
        // (2, 0), both turned by −90°. That gives (0, −0.5) added to the exit at (2, 2), so (2,
        // 1.5), and a velocity of (0, −2).
        ball.transform.position = new Vector3(0.5f, 1f);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(2f, 0f);
        portal.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
        Assert.Equal(new Vector2(2f, 1.5f), (Vector2)ball.transform.position);
        Assert.Equal(new Vector2(0f, -2f), ball.GetComponent<Rigidbody2D>().velocity);
        // The ball is hidden on teleport and shown again within 0.2 s.
        Assert.False(ball.GetComponent<SpriteRenderer>().enabled);
        Play.Run(0.2f);
        Assert.True(ball.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void AFreeBallKeepsItsDirectionAndBouncesOffAContact()
    {
        Play.Start(2);
        GameObject ball = new GameObject("Free", typeof(Rigidbody2D), typeof(BallMovement));
        GameObject other = new GameObject("Other Free", typeof(Rigidbody2D), typeof(BallMovement));
        ball.GetComponent<BallMovement>().movementDirection = new Vector3(0.1f, 0.05f);
        other.GetComponent<BallMovement>().movementDirection = new Vector3(0f, -0.1f);
        // One frame moves each free ball by exactly its movementDirection.
        Play.Frame();
        Assert.Equal(new Vector2(0.1f, 0.05f), (Vector2)ball.transform.position);
        Assert.Equal(new Vector2(0f, -0.1f), (Vector2)other.transform.position);
        // A contact with normal left mirrors the x part, so (0.1, 0.05) becomes (−0.1, 0.05) and
        // the next frame takes the ball from (0.1, 0.05) to (0, 0.1).
        ball.SendMessage("OnCollisionEnter2D", HitBy(new GameObject("Wall"), Vector2.left));
        Play.Frame();
        Assert.Equal(new Vector2(0f, 0.1f), (Vector2)ball.transform.position);
        Assert.Equal(new Vector2(0f, -0.2f), (Vector2)other.transform.position);
        // With 0.01 s frames, 0.04 s moves the other ball by 0.2, from −0.2 to −0.4, as two 0.02 s
        // frames would; so the step follows elapsed time, not the frame count. FrameTime is
        // static, so finally restores it for later tests.
        EngineHost.FrameTime = 0.01f;
        try { Play.Run(0.04f); }
        finally { EngineHost.FrameTime = 0.02f; }
        Assert.Equal(new Vector2(0f, -0.4f), (Vector2)other.transform.position);
    }
}
