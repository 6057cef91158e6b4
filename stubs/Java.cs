// Stand-in das ligações Java do Xamarin.Android (Java.Lang, Java.Interop, Android.Runtime): só o que o app usa.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose() { }
    }

    public interface IRunnable
    {
        void Run();
    }
}

namespace Java.Interop
{
    public class ExportAttribute : Attribute { }
}

namespace Android.Runtime
{
    public class GeneratedEnumAttribute : Attribute { }
}
