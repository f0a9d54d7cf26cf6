/*
 * Tests the frame behaviour of the scripts in two ways. One way runs the built example once as its
 * own dotnet process and checks its console lines. The other drives Engine in this process and
 * captures what it writes. Test parallelization is off because the tests share static state: the
 * platform, the frame count, the live behaviours and Console.Out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    class Counter : MonoBehaviour
    {
        public int updates;

        /// <summary>
        /// The stub finds this method through reflection, including non-public methods, whenever a
        /// frame runs script Update.
        /// </summary>
        void Update()
        {
            updates++;
        }
    }

    /// <summary>
    /// Because this is Lazy, the example runs at most once, and every test that reads its output
    /// shares it. A nonzero exit fails whichever test first asks for the output.
    /// </summary>
    static readonly Lazy<string[]> example = new Lazy<string[]>(() =>
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll")) { RedirectStandardOutput = true };
        start.Environment["QUERY_STRING"] = "isReplay=true";
        using var process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output.Split('\n');
    });

    static string Capture(Action action)
    {
        var standardOutput = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            // The original writer is put back even if the action throws, so later tests still
            // write to the real console.
            Console.SetOut(standardOutput);
        }
        return writer.ToString().Trim();
    }

    [Fact]
    public void AppStart_OnWebGL_TellsThePageStartOnceBeforeAnyFrame()
    {
        // The page hears Start only after both state lines and before the first Update line, and
        // it hears Start only once.
        Assert.Equal(new[] { "Record State: True", "Replay State: True", "page: Start", "page: Update 1" }, example.Value.Take(4));
        Assert.Single(example.Value, "page: Start");
    }

    [Fact]
    public void AppStart_OnOtherPlatform_OnlySetsCaptureFramerate()
    {
        // On a platform other than WebGL, loading must print nothing and only set captureFramerate
        // to 60.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Time.captureFramerate = 0;
        Assert.Empty(Capture(() => Engine.Load(typeof(PF_Record).Assembly)));
        Assert.Equal(60, Time.captureFramerate);
    }

    [Fact]
    public void EachFrame_ThePageIsToldTheActiveScene_AndZeroAfterRestart()
    {
        // The example loads scene 1 and runs three frames, then restarts and runs one more, which
        // the page reports as scene 0.
        Assert.Equal(new[] { "page: Update 1", "page: Update 1", "page: Update 1", "page: Update 0" }, example.Value.Where(line => line.StartsWith("page: Update")));
    }

    [Fact]
    public void CustomUpdate_StillRunsTheEngineScriptUpdate()
    {
        Application.platform = RuntimePlatform.WebGLPlayer;
        // Loading on WebGL swaps the player loop, yet the counter's Update must still run exactly
        // once in the next frame.
        Engine.Load(typeof(PF_Record).Assembly);
        var counter = new Counter();
        Engine.Frame();
        Assert.Equal(1, counter.updates);
    }

    [Fact]
    public void FrameMarker_AlternatesBlackAndGrey_BuildingItsTexturesOnce()
    {
        var marker = new PF_Record();
        var texture = typeof(PF_Record).GetField("tex0", BindingFlags.Instance | BindingFlags.NonPublic);
        object built = null;
        for (int frame = 0; frame < 2; frame++)
        {
            string drawn = Capture(Engine.Frame);
            built ??= texture.GetValue(marker);
            Assert.Same(built, texture.GetValue(marker));
            // Other tests have already advanced frameCount, so the expected color comes from its
            // parity. Even frames are black and odd frames are 0.13 grey.
            var color = Time.frameCount % 2 == 0 ? new Color(0, 0, 0, 1) : new Color(0.13f, 0.13f, 0.13f, 1);
            Assert.Equal("DrawTexture " + new Rect(0, 0, 10, 10) + " " + color, drawn);
        }
    }
}
