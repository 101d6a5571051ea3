using proto;
using proto.Proto;

namespace proto
{
    namespace Proto
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.473")]
        public static class PhoneEvent
        {
            internal static readonly object Descriptor;

            static PhoneEvent()
            {
                Descriptor = null;
            }

            /// <summary>
            /// Registers all of the extensions defined in this file with the specified extension registry.
            /// </summary>
            public static void RegisterAllExtensions(Google.ProtocolBuffers.ExtensionRegistry registry)
            {
            }
        }

    }
}
