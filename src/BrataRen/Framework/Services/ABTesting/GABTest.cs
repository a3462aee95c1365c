namespace BrataRen.Framework.Services.ABTesting {
    /// <summary>
    /// An A/B test the player has entered. A struct, so it can be used as Nullable&lt;GABTest&gt;.
    /// </summary>
    public struct GABTest {
    }
}
