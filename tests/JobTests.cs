/*
 * Drives the example scene through Program's static LoadScene and Frame and checks what it shows.
 * The constructor loads a scene for each test and keeps that load's manager. Step runs frames
 * until the shaker's shakePower rises, which is how the tests know the playhead has entered a new
 * column. The facts check the palette and grid at start, column lighting during playback, the
 * shake easing, a Space reload and an Escape quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine state is static, so the jobs stay in one class.
public class JobTests
{
    Script_PaletteManager m_manager;

    public JobTests()
    {
        Program.LoadScene();
        m_manager = Program.manager;
    }

    // Frames until the playhead enters the next column and kicks the shaker.
    static void Step()
    {
        // A rise in shakePower marks a step, since between steps it only falls to 80% per frame;
        // the 30-frame cap turns a stalled playhead into a failure rather than an endless loop.
        for (int frame = 0; frame < 30; frame++)
        {
            float power = Program.shaker.shakePower;
            Program.Frame(KeyCode.None);
            if (Program.shaker.shakePower > power)
                return;
        }
        Assert.Fail("the playhead did not step");
    }

    Color Shade(int column) => m_manager.spawnBlocks[column][0].GetComponent<Renderer>().material.color;

    [Fact]
    public void SceneStartPaintsThePaletteAndBuildsTheGrid()
    {
        List<Color> cols = m_manager.curPalette.cols;
        Assert.Equal(cols[0], m_manager.camera.GetComponent<Camera>().backgroundColor);
        Assert.Equal(cols[1], m_manager.terrain.GetComponent<Renderer>().material.color);
        Assert.Equal(cols[1], Program.shaker.GetComponent<SpriteRenderer>().color);
        Assert.Equal(cols[3], m_manager.text.GetComponent<TextMesh>().color);
        int columns = m_manager.curBlocks.Count, rows = m_manager.curBlocks[0].Count;
        Assert.InRange(columns, 5, m_manager.range.maxX);
        Assert.InRange(rows, 5, m_manager.range.maxY);
        for (int i = 0; i < columns; i++)
            for (int j = 0; j < rows; j++)
            {
                GameObject block = m_manager.spawnBlocks[i][j];
                // Columns sit 2 units apart and rows 1 apart, so column 3, row 2 is at (-16 + 6,
                // -5 + 2, 0) = (-10, -3, 0).
                Assert.Equal(m_manager.startPos + new Vector3(i * 2, j, 0), block.transform.position);
                Assert.Equal(m_manager.curBlocks[i][j].active ? cols[2] - new Color(0.2f, 0.2f, 0.2f, 0) : cols[2], block.GetComponent<Renderer>().material.color);
                // Pitch rises with the row: with 10 rows, row 5 plays at 0.5 + 0.5 = 1.0, checked
                // to 4 decimal places.
                Assert.Equal(0.5f + (float)j / rows, block.GetComponent<AudioSource>().pitch, 4);
            }
        Assert.InRange(m_manager.curTempo, m_manager.tempoRange.x, m_manager.tempoRange.y);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(16f / 9f, m_manager.GetComponent<Camera>().aspect);
    }

    [Fact]
    public void PlaybackLightsTheColumnItEntersAndLoops()
    {
        Color idle = m_manager.curPalette.cols[2];
        m_manager.curBlocks[0][0].active = m_manager.curBlocks[1][0].active = true;
        Step();
        // The first step enters column 1, whose active block takes the lit shade; after the next
        // step it falls back to the active shade.
        Assert.Equal(idle + new Color(0.3f, 0.3f, 0.3f), Shade(1));
        Step();
        Assert.Equal(idle - new Color(0.2f, 0.2f, 0.2f, 0), Shade(1));
        // Steps the rest of the way so the playhead wraps: with 8 columns that is 8 steps in all,
        // the last entering column 0.
        for (int column = 2; column < m_manager.curBlocks.Count; column++)
            Step();
        Assert.Equal(idle + new Color(0.3f, 0.3f, 0.3f), Shade(0));
    }

    [Fact]
    public void StepShakeJittersWithinItsPowerAndCalmsByAFifth()
    {
        Step();
        Transform shaker = Program.shaker.gameObject.transform;
        // The next two frames hold no step; each eases 30% toward an offset within the power.
        for (int frame = 0; frame < 2; frame++)
        {
            float power = Program.shaker.shakePower;
            Vector3 before = shaker.localPosition;
            Program.Frame(KeyCode.None);
            // Taking away 70% of the old position leaves the 30% share of the target offset, so
            // each axis stays within 0.3 × power, plus float slack.
            Vector3 jitter = shaker.localPosition - before * 0.7f;
            Assert.True(Math.Abs(jitter.x) <= 0.3f * power + 1e-4f && Math.Abs(jitter.y) <= 0.3f * power + 1e-4f);
            Assert.Equal(0.8f * power, Program.shaker.shakePower, 4);
        }
    }

    [Fact]
    public void SpaceLoadsANewSceneThatPlays()
    {
        Program.Frame(KeyCode.Space);
        Assert.NotSame(m_manager, Program.manager);
        // xUnit compares the two lists element by element, so the reload has to produce different
        // colours.
        Assert.NotEqual(m_manager.curPalette.cols, Program.manager.curPalette.cols);
        Step();
    }

    [Fact]
    public void EscapeEndsTheLoop()
    {
        Assert.True(Program.Frame(KeyCode.None));
        Assert.False(Program.Frame(KeyCode.Escape));
    }
}
