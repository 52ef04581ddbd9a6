using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TutorialScratch
{
    readonly ITestOutputHelper _o;
    public TutorialScratch(ITestOutputHelper o) { _o = o; }

    [Fact]
    public void Scratch()
    {
        Host host = Play.Fresh();
        foreach (string line in File.ReadAllLines("/tmp/scratch.txt"))
        {
            if (line.StartsWith("$done")) { RCPrefs.SetEncryptedInt("TutorialCompleted", 1); continue; }
            if (line.StartsWith("$seed")) { UnityEngine.Random.InitState(int.Parse(line.Substring(6))); continue; }
            if (line.StartsWith("$grep "))
            {
                string pat = line.Substring(6);
                foreach (string l in host.Command("show").Split('\n')) if (l.Contains(pat)) _o.WriteLine(l);
                continue;
            }
            string r = host.Command(line);
            if (r.Length > 0) _o.WriteLine(r);
        }
    }
}
