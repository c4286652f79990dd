/*
 * Checks that after five frames GameSettings and MRUtilities remain, the Loader is gone, and the
 * Main level's AdPanel exists.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void LoaderKeepsGameSettingsAndLoadsMain()
    {
        Start(0.1f);
        Assert.NotNull(GameObject.Find("GameSettings"));
        Assert.NotNull(GameObject.Find("MRUtilities"));
        Assert.Null(GameObject.Find("Loader"));
        Assert.NotNull(GameObject.Find("AdPanel"));
    }
}
