// Stand-in for the host's COM helpers. There is no COM on this machine, so a program registers itself
// under its ProgId in RunningObjects, and GetActiveObject hands out a runtime COM wrapper of a minimal
// IUnknown for it, which Marshal.ReleaseComObject accepts as it does a real one. The objects that the
// program hands out through AsDynamic come as such COM objects too.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Finkit.ManicTime.Common.Win32.COM
{
    public static class MarshalEx
    {
        private const int MkEUnavailable = unchecked((int)0x800401E3);
        private const int ENoInterface = unchecked((int)0x80004002);
        private static readonly Guid IUnknownId = new Guid("00000000-0000-0000-C000-000000000046");

        /// <summary>
        /// The running programs by ProgId.
        /// </summary>
        internal static readonly Dictionary<string, object> RunningObjects = new Dictionary<string, object>();

        // The program behind each COM object that GetActiveObject handed out.
        internal static readonly ConditionalWeakTable<object, object> Targets = new ConditionalWeakTable<object, object>();

        /// <summary>
        /// The COM objects handed out, in order.
        /// </summary>
        public static readonly List<object> HandedOut = new List<object>();

        private delegate int QueryInterfaceMethod(IntPtr self, ref Guid interfaceId, out IntPtr result);

        private delegate uint ReferenceMethod(IntPtr self);

        // Kept in fields so that the collector does not free the delegates behind the vtable.
        private static readonly QueryInterfaceMethod QueryInterfaceDelegate = QueryInterface;
        private static readonly ReferenceMethod AddRefDelegate = AddRef;
        private static readonly ReferenceMethod ReleaseDelegate = Release;
        private static readonly IntPtr VTable = CreateVTable();

        public static object GetActiveObject(string progId)
        {
            object target;
            if (!RunningObjects.TryGetValue(progId, out target))
            {
                throw new COMException("Operation unavailable (0x800401E3)", MkEUnavailable);
            }
            return Wrap(target);
        }

        internal static object Wrap(object target)
        {
            // The object is its vtable pointer followed by its reference count.
            IntPtr unknown = Marshal.AllocHGlobal(2 * IntPtr.Size);
            Marshal.WriteIntPtr(unknown, VTable);
            Marshal.WriteIntPtr(unknown, IntPtr.Size, new IntPtr(1));
            object comObject = Marshal.GetObjectForIUnknown(unknown);
            // The wrapper holds its own reference now.
            Release(unknown);
            Targets.Add(comObject, target);
            HandedOut.Add(comObject);
            return comObject;
        }

        private static IntPtr CreateVTable()
        {
            IntPtr vtable = Marshal.AllocHGlobal(3 * IntPtr.Size);
            Marshal.WriteIntPtr(vtable, 0, Marshal.GetFunctionPointerForDelegate(QueryInterfaceDelegate));
            Marshal.WriteIntPtr(vtable, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(AddRefDelegate));
            Marshal.WriteIntPtr(vtable, 2 * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(ReleaseDelegate));
            return vtable;
        }

        private static int QueryInterface(IntPtr self, ref Guid interfaceId, out IntPtr result)
        {
            if (interfaceId != IUnknownId)
            {
                result = IntPtr.Zero;
                return ENoInterface;
            }
            AddRef(self);
            result = self;
            return 0;
        }

        private static uint AddRef(IntPtr self)
        {
            long count = Marshal.ReadIntPtr(self, IntPtr.Size).ToInt64() + 1;
            Marshal.WriteIntPtr(self, IntPtr.Size, new IntPtr(count));
            return (uint)count;
        }

        private static uint Release(IntPtr self)
        {
            long count = Marshal.ReadIntPtr(self, IntPtr.Size).ToInt64() - 1;
            Marshal.WriteIntPtr(self, IntPtr.Size, new IntPtr(count));
            if (count == 0)
            {
                Marshal.FreeHGlobal(self);
            }
            return (uint)count;
        }
    }

    public static class ReflectionDynamicWrapperExtension
    {
        /// <summary>
        /// Reads the members of the object, or of the program behind a COM object, by reflection.
        /// </summary>
        public static dynamic AsDynamic(this object instance)
        {
            object target;
            bool comObject = MarshalEx.Targets.TryGetValue(instance, out target);
            return new ReflectionDynamicWrapper(comObject ? target : instance, comObject);
        }

        private class ReflectionDynamicWrapper : DynamicObject
        {
            private readonly object _instance;
            private readonly bool _comObject;

            public ReflectionDynamicWrapper(object instance, bool comObject)
            {
                _instance = instance;
                _comObject = comObject;
            }

            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                var property = _instance.GetType().GetProperty(binder.Name);
                result = property?.GetValue(_instance, null);
                // A COM program hands out its objects, though not its strings, as COM objects.
                if (_comObject && result != null && !(result is string))
                {
                    result = MarshalEx.Wrap(result);
                }
                return property != null;
            }
        }
    }
}
