using UnityEngine;
using Xunit;

public class SmokeTest
{
    [Fact]
    public void Builds()
    {
        Engine.Reset();
        Assert.NotNull(new GameObject("x").AddComponent<ConnectMenu>());
    }
}
