/*
 * Checks the lightweight logger and the JSON node helpers. The logging test captures console
 * output while it writes at several levels, then reads the private queue by reflection to count
 * the stored lines. The JSON test covers nullable fallbacks, a callback that runs on some failed
 * conversions, and a bit-test helper.
 */
using System.Reflection;
using System.Text.Json.Nodes;
using JalteNo.Extensions;
using JalteNo.Logging.LightWeight;

namespace Tests.Library;

public class JalteNoTests
{
    [Fact]
    public void L21_Logging_keeps_a_bounded_store_and_prints_from_debug()
    {
        var log = new WasmLogging();
        // _logs is private, so reflection is the only way to see the store; renaming that field
        // breaks this test.
        var store = (Queue<LogLine>)typeof(WasmLogging).GetField("_logs", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(log)!;
        var console = Console.Out;
        var output = new StringWriter();
        // Console output is redirected here and restored in finally, so later tests write to the
        // real console again.
        Console.SetOut(output);
        try
        {
            log.LogTrace("hidden");
            log.LogDebug("shown");
            log.LogError("disk full", new IOException("io"));
            // 1100 more lines push the store past its limit. The test expects 1000 kept, with the
            // oldest one still at Debug level.
            for (int i = 0; i < 1100; i++) log.LogDebug("n" + i);
        }
        finally
        {
            Console.SetOut(console);
        }
        var lines = output.ToString().Split(Environment.NewLine);

        // Trace is not printed. An error prints only its message, without the exception text,
        // after the level name padded inside brackets.
        Assert.Equal("[Debug      ] shown", lines[0]);
        Assert.Equal("[Error      ] disk full", lines[1]);
        Assert.DoesNotContain(lines, l => l.Contains("hidden") || l.Contains("io"));
        Assert.Equal(1000, store.Count);
        Assert.Equal(LogLevel.Debug, store.Peek().Level);
        // GetInstance hands back the same object on every call.
        Assert.Same(WasmLogging.GetInstance(), WasmLogging.GetInstance());
    }

    [Fact]
    public void L21_Json_node_values_fall_back_and_bits_test()
    {
        var node = JsonNode.Parse("""{"n":5,"s":"x","o":{"a":1},"nul":null}""");
        bool called = false;

        Assert.Equal(5, node.GetValueOrNull<int?>("n"));
        Assert.Null(node.GetValueOrNull<int?>("missing"));
        // A JSON null read as a non-nullable int gives 0 instead of throwing.
        Assert.Equal(0, node.GetValueOrNull<int>("nul"));
        // A string that cannot convert returns the fallback 7 without running the callback. An
        // object in the same call returns 9 and does run it.
        Assert.Equal(7, node.GetValue_WithCallBack("s", 7, () => called = true));
        Assert.False(called);
        Assert.Equal(9, node.GetValue_WithCallBack("o", 9, () => called = true));
        Assert.True(called);
        // With no fallback given, asking for a list from an object throws ArgumentException.
        Assert.Throws<ArgumentException>(() => node.GetValue_WithCallBack<List<int>>("o"));

        // 6 is binary 110, so bit 1 is set and bit 0 is not. The test expects bit 32 of 1 to read
        // as set, the same as bit 0.
        Assert.True(6.IsBitSet(1));
        Assert.False(6.IsBitSet(0));
        Assert.True(1.IsBitSet(32));
    }
}
