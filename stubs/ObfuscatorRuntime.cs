// Stand-in for the obfuscator's runtime that the first commit calls but does not hold: `hm` (the decoder of the
// embedded resource behind src/ResourceArrays.cs) and `StringResolver` / `StringLookup` (about 1,000 hidden strings).
// The hidden values are not part of this build: nothing here decodes anything or holds their text.
using System;
using System.IO;

public static class hm
{
    /// <summary>Would decode the hidden resource stream; the resource is not part of this build.</summary>
    public static Stream osy(Stream stream)
    {
        throw new NotSupportedException("hidden resource, not part of this build");
    }
}

public static class StringResolver
{
    /// <summary>Holds no text: returns the marker "#" + id so that callers run.</summary>
    public static string GetString(int id)
    {
        return "#" + id;
    }
}

/// <summary>The same hidden-string lookup under the name DesignProperties/TestTree.cs calls.</summary>
public static class StringLookup
{
    public static string GetString(int id) => StringResolver.GetString(id);
}
