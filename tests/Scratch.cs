using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Scratch
{
    static void Log(string s) { File.AppendAllText("/tmp/scr/log.txt", s + "\n"); }
    [Fact]
    public void Explore()
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        using (var world = new World())
        {
            Log("start " + sw.ElapsedMilliseconds);
            world.Run("wait 10");
            Log("menu wait10 " + sw.ElapsedMilliseconds);
            world.Run("click UIController OneOnOneButtonClick", "click UIController OneOnOnePlayButtonClick room0");
            world.Run("wait 5");
            Log("t5 " + sw.ElapsedMilliseconds);
            world.Run("wait 10");
            Log("t10 " + sw.ElapsedMilliseconds);
            Log(world.Run("table"));
            world.Run("wait 10");
            Log("t10 " + sw.ElapsedMilliseconds);
            Log(world.Run("table"));
        }
    }
}
