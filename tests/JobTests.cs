using Xunit;

public class JobTests
{
    [Fact]
    public void FirstStartOpensAvatarSelection()
    {
        using (var world = new World(null))
        {
            Assert.Contains("avSel_window", world.Run("show"));
        }
    }
}
