/*
 * Checks that booting with no saved progress opens the story scene, and that with the story seen
 * it opens home with both managers present.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void LoadsStoryWithoutSaveAndHomeOnceTheStoryWasSeen()
    {
        World.Boot();
        Assert.Equal("5.Story", SceneManager.GetActiveScene().name);

        World.Boot(("Story", 1));
        Assert.Equal("2.Home", SceneManager.GetActiveScene().name);
        Assert.NotNull(UIHomeHandle.Instance);
        Assert.NotNull(GameManager.Instance);
    }
}
