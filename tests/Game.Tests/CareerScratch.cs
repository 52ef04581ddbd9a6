using System;
using System.Diagnostics;
using Xunit;
using Xunit.Abstractions;
public class CareerScratch
{
    readonly ITestOutputHelper o;
    public CareerScratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Timing()
    {
        Host h = Play.Fresh();
        h.Run("send __MenuControllers NewCareer");
        var sw = Stopwatch.StartNew(); h.Run("wait 60"); o.WriteLine("start1 " + sw.ElapsedMilliseconds);
        h = Host.Start();
        sw.Restart(); h.Run("wait 60"); o.WriteLine("start2 " + sw.ElapsedMilliseconds);
        h = Host.Start();
        sw.Restart(); h.Run("wait 60"); o.WriteLine("start3 " + sw.ElapsedMilliseconds);
        var f = typeof(Messenger).GetField("GenericEventOccurred", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        var d = f?.GetValue(null) as Delegate;
        o.WriteLine("listeners " + (d == null ? -1 : d.GetInvocationList().Length));
    }
}
