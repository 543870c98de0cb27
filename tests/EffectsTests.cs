/*
 * Runs the game's effect scripts while game time passes through Wait, then checks their meshes,
 * transforms, colours and physics against numbers worked out from the inputs. The first test takes
 * Line, MotherShip, WarpJump, VELTEREL_BallBounce2D and OrbitRenderer in turn. The second checks
 * the lightning bolt that Line builds by splitting segments round after round, and then its reset.
 * Several components are added to an inactive object, and their fields are assigned before it is
 * activated, so the code that runs on activation already sees those fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    /// <summary>
    /// The parent sits above the line so the tests can see where Line moves it. A width of 0.2 puts
    /// each edge vertex 0.1 off the centre line, which gives the -0.1 and 0.1 checked below.
    /// </summary>
    static Line NewLine(out GameObject parent)
    {
        parent = new GameObject("LineParent");
        GameObject lineObj = new GameObject("Line");
        lineObj.transform.SetParent(parent.transform);
        Line line = lineObj.AddComponent<Line>();
        line.LineWidth = 0.2f;
        return line;
    }

    [Fact]
    public void EffectsRunThroughTheirOwnCode()
    {
        // Line: a quad strip between two objects that wiggles, scrolls its UVs and follows them.
        GameObject parent;
        Line line = NewLine(out parent);
        line.WiggleEffect = true;
        line.WiggleVariations = 10;
        line.WiggleUpdateRate = 0.1f;
        line.TextureOffsetEffect = true;
        line.TextureOffsetUpdateRate = 0.1f;
        GameObject from = new GameObject("From");
        GameObject to = new GameObject("To");
        to.transform.position = new Vector3(0, 4, 0);
        // Eight segments give nine points of two vertices each, so 18 vertices, and eight quads of
        // two triangles of three indices each, so 48 indices. The parent moves to the midpoint of
        // (0,0,0) and (0,4,0), which is (0,2,0).
        line.DrawLine(from, to, 8);
        Mesh mesh = line.GetComponent<MeshFilter>().mesh;
        Assert.Equal(18, mesh.vertices.Length);
        Assert.Equal(48, mesh.triangles.Length);
        Assert.Equal(new Vector3(0, 2, 0), parent.transform.position);
        float firstV = mesh.uv[0].y;
        Wait(0.5f);
        // Every vertex stays within 0.2 of the axis while vertex 0 stays at exactly -0.1, so the
        // wiggle leaves the first end in place. The changed V coordinate shows that the texture
        // offset has scrolled.
        Assert.All(mesh.vertices, v => Assert.InRange(System.Math.Abs(v.x), 0f, 0.2001f));
        Assert.Equal(-0.1f, mesh.vertices[0].x, 4);
        Assert.NotEqual(firstV, mesh.uv[0].y);
        // Moving one end shows that the line keeps following: the parent goes to the new midpoint,
        // (2,0,0).
        to.transform.position = new Vector3(4, 0, 0);
        Wait(0.5f);
        Assert.Equal(new Vector3(2, 0, 0), parent.transform.position);

        // MotherShip: its lights fade out and back in every two seconds.
        GameObject ship = new GameObject("MotherShip");
        tk2dSprite lights = ship.AddComponent<tk2dSprite>();
        ship.AddComponent<MotherShip>().Lights = lights;
        ship.SetActive(false);
        ship.SetActive(true);
        Wait(1f);
        Assert.InRange(lights.color.a, 0f, 0.05f);
        Wait(1f);
        Assert.InRange(lights.color.a, 0.95f, 1f);

        // WarpJump: a warped enemy loses its collider, grows back from nothing and gets it back.
        GameObject warpObj = new GameObject("Warp");
        warpObj.SetActive(false);
        warpObj.AddComponent<ParticleSystem>();
        WarpJump warp = warpObj.AddComponent<WarpJump>();
        warp.wormholeParticleEffect = warpObj.GetComponent<ParticleSystem>();
        warpObj.SetActive(true);
        GameObject enemy = new GameObject("Enemy");
        CircleCollider2D enemyCollider = enemy.AddComponent<CircleCollider2D>();
        warp.EnterWarp(enemy);
        Assert.False(enemyCollider.enabled);
        Assert.Equal(Vector3.zero, enemy.transform.localScale);
        Wait(0.6f);
        Assert.True(enemyCollider.enabled);
        Assert.Equal(Vector3.one, enemy.transform.localScale);
        Assert.False(warp.wormholeParticleEffect.isPlaying);

        // BallBounce2D: a ball hitting a tagged collider leaves along the reflection at speed 5.
        GameObject ball = new GameObject("Ball");
        ball.SetActive(false);
        Rigidbody2D body = ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>();
        VELTEREL_BallBounce2D bounce = ball.AddComponent<VELTEREL_BallBounce2D>();
        GameObject wall = new GameObject("Wall");
        wall.tag = "Enemy";
        wall.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
        wall.transform.position = new Vector3(0, -3, 0);
        bounce.Target = ball;
        bounce.collisionTags = new List<Tags.GameTags> { Tags.GameTags.Enemy };
        ball.SetActive(true);
        // (1,-1)*5 is about 7.07 long, so a speed of exactly 5 afterwards shows that the bounce
        // sets the speed rather than keeping it. Bouncing off the wide wall below flips only the y
        // part, so x stays positive.
        body.velocity = new Vector2(1, -1) * 5;
        Wait(1f);
        Assert.Equal(5f, body.velocity.magnitude, 3);
        Assert.True(body.velocity.y > 0 && body.velocity.x > 0);

        // OrbitRenderer: a closed ring of segments + 1 points at its radius, starting at 20 degrees.
        GameObject orbit = new GameObject("Orbit");
        LineRenderer ring = orbit.AddComponent<LineRenderer>();
        orbit.SetActive(false);
        OrbitRenderer orbitRenderer = orbit.AddComponent<OrbitRenderer>();
        orbitRenderer.OrbitRadius = 10;
        orbitRenderer.segments = 36;
        orbit.SetActive(true);
        // 36 segments give 37 points because the last point repeats the first to close the ring.
        // Point 0's x is sin 20° × 10, about 3.420.
        orbitRenderer.Initialize();
        Assert.Equal(37, ring.positionCount);
        Assert.Equal(ring.GetPosition(0), ring.GetPosition(36));
        Assert.Equal(Mathf.Sin(20 * Mathf.Deg2Rad) * 10, ring.GetPosition(0).x, 3);
        Assert.All(Enumerable.Range(0, 37), i => Assert.Equal(10f, ring.GetPosition(i).magnitude, 3));
    }

    [Fact]
    public void LightningBoltKeepsItsEndsAndSortedPointsThenResets()
    {
        GameObject parent;
        Line line = NewLine(out parent);
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(0, 8, 0);
        line.LightningBoltToObject(target, Vector3.zero, 1f);
        Vector3[] vertices = line.GetComponent<MeshFilter>().mesh.vertices;
        // 130 vertices are 65 points of two vertices each, that is 64 segments, or six rounds of
        // splitting. The ends lie at -4 and 4, each half of the 8 between the start and the
        // target, on either side of the parent.
        Assert.Equal(130, vertices.Length);
        for (int i = 2; i < vertices.Length; i += 2)
        {
            Assert.True(vertices[i].y >= vertices[i - 2].y);
        }
        Assert.Equal(-4f, vertices[0].y, 3);
        Assert.Equal(4f, vertices[vertices.Length - 1].y, 3);
        Assert.Equal(-0.1f, vertices[0].x, 4);
        Assert.Equal(0.1f, vertices[vertices.Length - 1].x, 4);
        // Each round splits every segment once: a point sits between the two it split, off by at
        // most that round's sideways move (2, halved each round).
        float[] x = Enumerable.Range(0, 65).Select(m => (vertices[2 * m].x + vertices[2 * m + 1].x) / 2).ToArray();
        for (int step = 32, round = 0; step >= 1; step /= 2, round++)
        {
            for (int m = step; m < 64; m += 2 * step)
                Assert.InRange(System.Math.Abs(x[m] - (x[m - step] + x[m + step]) / 2), 0f, 2f / (1 << round) + 1e-4f);
        }
        // Once the 1 s duration has passed, the mesh falls back to 4 vertices and the parent sits
        // at local (100,100,0).
        Wait(1.1f);
        Assert.Equal(4, line.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(new Vector3(100, 100, 0), parent.transform.localPosition);
    }
}
