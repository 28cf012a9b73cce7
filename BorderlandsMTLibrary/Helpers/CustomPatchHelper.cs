using System.Collections.Generic;

namespace BorderlandsMTLibrary.Helpers
{
    /// <summary>
    /// The custom patches the views show.
    /// </summary>
    public static class CustomPatchHelper
    {
        public static List<CustomPatchItem> PatchItems { get; } = new List<CustomPatchItem>();
    }
}
