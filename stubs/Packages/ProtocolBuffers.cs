// Stand-in for the Google.ProtocolBuffers library (no NuGet package serves it): the registry that generated
// files add their extensions to.
namespace Google.ProtocolBuffers
{
    public sealed class ExtensionRegistry { }
}
