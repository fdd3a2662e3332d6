using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One Player session: a fresh engine and data folder (or a given one), started on a build index.</summary>
public sealed class Play
{
    public readonly string Data;

    public Play(int scene, string data = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("kostka-test").FullName;
        Program.Run(new StringReader(""), TextWriter.Null, new[] { scene.ToString(), "--data", Data });
    }

    /// <summary>Runs Player commands separated by ';' and returns what they print.</summary>
    public string Do(string commands)
    {
        StringWriter o = new StringWriter();
        foreach (string line in commands.Split(';')) Commands.Execute(line, o);
        return o.ToString();
    }

    public string State() => Do("state");

    /// <summary>The state line that starts with the given text.</summary>
    public string Line(string start) => State().Split('\n').FirstOrDefault(l => l.StartsWith(start))?.TrimEnd() ?? "";

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
