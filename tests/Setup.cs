using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty engine with its own data folder.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    protected static void Run(float seconds)
    {
        for (float t = 0f; t < seconds - 0.001f; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }
}
