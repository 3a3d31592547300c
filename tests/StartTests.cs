/*
 * Plays five command lines through Play and checks the output. Banana is rejected as a key, and
 * click ExitGame sets the quit flag, so the last line, 5, is never read.
 */
using System.IO;
using Xunit;

// The stand-in's scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void CommandsPlayFramesAndPrintStatus()
    {
        StringWriter output = new StringWriter();
        new Level().Play(new StringReader("1 Alpha2\n100 RightArrow\n1 Banana\nclick ExitGame\n5\n"), output);
        string[] lines = output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);

        Assert.StartsWith("frame 1 focus BigBoye LilBoye (0.00, 0.50) BigBoye (-2.00, 0.50)", lines[0]);
        // BigBoye stops at 5.00, half a unit short of the door's face at 5.5.
        Assert.StartsWith("frame 101 focus BigBoye LilBoye (0.00, 0.50) BigBoye (5.00, 0.50)", lines[1]);
        Assert.Contains("camera (4.20, 0.50, -25.00)", lines[1]);
        Assert.Equal("Banana is no key", lines[2]);
        Assert.Equal(4, lines.Length); // quitting ends the loop
    }
}
