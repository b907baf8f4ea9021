using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Xunit;

// The program keeps its forms and trays in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IceTray.Tests
{
    static class WinFormsContext
    {
        // A control made on one of xunit's threads would otherwise install the WinForms context
        // there; xunit then posts to it and waits on a loop that thread never runs.
        [ModuleInitializer]
        internal static void Off() { WindowsFormsSynchronizationContext.AutoInstall = false; }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}
