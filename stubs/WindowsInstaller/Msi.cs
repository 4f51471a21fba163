// Stands in for the Windows Installer engine: databases, views, summary information and sessions,
// read for real from the package through libmsi (libmsi.so.0) and handed out as COM proxies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Proxies;

namespace WindowsInstaller
{
    /// <summary>
    /// Opens the package read-only through libmsi and hands out each database, view, summary
    /// information and session as a proxy that Mono treats as a COM object, with Com mapping each
    /// proxy back to the object that does the work. Native.Check turns a GError, a null pointer or
    /// a false result into a COMException, and the database, view and summary information objects
    /// release their libmsi handles with g_object_unref in their finalizers.
    /// </summary>
    internal static class Native
    {
        private const string Msi = "libmsi.so.0";

        [DllImport(Msi)] internal static extern IntPtr libmsi_database_new(string path, uint flags, string persist, ref IntPtr error);
        [DllImport(Msi)] internal static extern IntPtr libmsi_query_new(IntPtr db, string sql, ref IntPtr error);
        [DllImport(Msi)] internal static extern bool libmsi_query_execute(IntPtr query, IntPtr record, ref IntPtr error);
        [DllImport(Msi)] internal static extern IntPtr libmsi_query_fetch(IntPtr query, ref IntPtr error);
        [DllImport(Msi)] internal static extern bool libmsi_query_close(IntPtr query, ref IntPtr error);
        [DllImport(Msi)] internal static extern IntPtr libmsi_record_new(uint count);
        [DllImport(Msi)] internal static extern bool libmsi_record_set_string(IntPtr record, uint field, string value);
        [DllImport(Msi)] internal static extern IntPtr libmsi_record_get_string(IntPtr record, uint field);
        [DllImport(Msi)] internal static extern int libmsi_record_get_int(IntPtr record, uint field);
        [DllImport(Msi)] internal static extern bool libmsi_record_is_null(IntPtr record, uint field);
        [DllImport(Msi)] internal static extern uint libmsi_record_get_field_count(IntPtr record);
        [DllImport(Msi)] internal static extern IntPtr libmsi_summary_info_new(IntPtr db, uint updateCount, ref IntPtr error);
        [DllImport(Msi)] internal static extern int libmsi_summary_info_get_property_type(IntPtr si, int property, ref IntPtr error);
        [DllImport(Msi)] internal static extern IntPtr libmsi_summary_info_get_string(IntPtr si, int property, ref IntPtr error);
        [DllImport(Msi)] internal static extern int libmsi_summary_info_get_int(IntPtr si, int property, ref IntPtr error);
        [DllImport("libc")] internal static extern int statvfs(string path, byte[] buffer);
        [DllImport("libgobject-2.0.so.0")] internal static extern void g_object_unref(IntPtr obj);
        [DllImport("libglib-2.0.so.0")] internal static extern void g_free(IntPtr p);
        [DllImport("libglib-2.0.so.0")] internal static extern void g_error_free(IntPtr error);

        internal delegate T Call<T>(ref IntPtr error);

        /// <summary>
        /// Runs a libmsi call taking a GError**; a GError, a null pointer or false throws a
        /// COMException carrying the message Windows Installer gives for that call.
        /// </summary>
        internal static T Check<T>(string failMessage, Call<T> call)
        {
            IntPtr error = IntPtr.Zero;
            T result = call(ref error);
            if (error != IntPtr.Zero) g_error_free(error);
            if (error != IntPtr.Zero || result is IntPtr p && p == IntPtr.Zero || result is false) throw new COMException(failMessage);
            return result;
        }
    }

    /// <summary>
    /// Makes the proxies Mono counts as COM objects and maps them back to their implementations.
    /// </summary>
    internal static class Com
    {
        private static readonly ConditionalWeakTable<object, object> impls = new ConditionalWeakTable<object, object>();
        private static readonly MethodInfo getProxy = typeof(object).Assembly.GetType("Mono.Interop.ComInteropProxy")
            .GetMethod("GetProxy", BindingFlags.NonPublic | BindingFlags.Static);

        internal static T Wrap<T>(object impl) where T : class
        {
            IntPtr unknown = Marshal.GetComInterfaceForObject(impl, typeof(T));
            var proxy = (T)((RealProxy)getProxy.Invoke(null, new object[] { unknown, typeof(T) })).GetTransparentProxy();
            Marshal.Release(unknown);
            impls.Add(proxy, impl);
            return proxy;
        }

        internal static TImpl Impl<TImpl>(object proxy) where TImpl : class
        {
            if (proxy == null) throw new NullReferenceException();
            return impls.TryGetValue(proxy, out var impl) ? (TImpl)impl : throw new InvalidCastException("Not a Windows Installer object");
        }
    }

    internal sealed class MsiDatabase : Database
    {
        internal readonly IntPtr Handle;

        internal MsiDatabase(string path, MsiOpenDatabaseMode mode)
        {
            // Windows Installer also opens databases in transacted, direct and create modes; this
            // stub throws NotSupportedException for every mode but read-only.
            if (mode != MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly) throw new NotSupportedException("Only read-only databases");
            Handle = Native.Check("OpenDatabase,DatabasePath,OpenMode", (ref e) => Native.libmsi_database_new(path, 1, null, ref e));
        }

        ~MsiDatabase() { if (Handle != IntPtr.Zero) Native.g_object_unref(Handle); }
    }

    internal sealed class MsiView : View
    {
        private readonly IntPtr query;

        internal MsiView(MsiDatabase db, string sql)
        {
            query = Native.Check("OpenView,Sql", (ref e) => Native.libmsi_query_new(db.Handle, sql, ref e));
        }

        ~MsiView() { if (query != IntPtr.Zero) Native.g_object_unref(query); }

        /// <summary>
        /// Binds the record's fields to the ? markers in order.
        /// </summary>
        internal void Execute(Record parameters)
        {
            IntPtr native = IntPtr.Zero;
            if (parameters != null)
            {
                native = Native.libmsi_record_new((uint)parameters.FieldCount);
                for (int i = 1; i <= parameters.FieldCount; i++) Native.libmsi_record_set_string(native, (uint)i, parameters[i]);
            }
            try
            {
                Native.Check("Execute,Params", (ref e) => Native.libmsi_query_execute(query, native, ref e));
            }
            finally
            {
                if (native != IntPtr.Zero) Native.g_object_unref(native);
            }
        }

        /// <summary>
        /// Null after the last row. Integer columns come back as their decimal text.
        /// </summary>
        internal Record Fetch()
        {
            IntPtr error = IntPtr.Zero;
            IntPtr native = Native.libmsi_query_fetch(query, ref error);
            if (error != IntPtr.Zero) Native.g_error_free(error);
            if (native == IntPtr.Zero) return null;
            var record = new Record((int)Native.libmsi_record_get_field_count(native));
            for (uint i = 1; i <= record.FieldCount; i++)
            {
                if (Native.libmsi_record_is_null(native, i)) continue;
                IntPtr text = Native.libmsi_record_get_string(native, i);
                record[(int)i] = text != IntPtr.Zero ? Marshal.PtrToStringAnsi(text) : Native.libmsi_record_get_int(native, i).ToString();
                Native.g_free(text);
            }
            Native.g_object_unref(native);
            return record;
        }

        public void Close()
        {
            IntPtr error = IntPtr.Zero;
            Native.libmsi_query_close(query, ref error);
            if (error != IntPtr.Zero) Native.g_error_free(error);
        }
    }

    internal sealed class MsiSummaryInfo : SummaryInfo
    {
        private readonly IntPtr handle;

        internal MsiSummaryInfo(MsiDatabase db, int updateCount)
        {
            handle = Native.Check("SummaryInformation,UpdateCount", (ref e) => Native.libmsi_summary_info_new(db.Handle, (uint)updateCount, ref e));
        }

        ~MsiSummaryInfo() { if (handle != IntPtr.Zero) Native.g_object_unref(handle); }

        /// <summary>
        /// A string or an int, or null when the property is not set.
        /// </summary>
        internal object Property(int id)
        {
            int type = Native.Check("Property,Pid", (ref e) => Native.libmsi_summary_info_get_property_type(handle, id, ref e));
            switch (type)
            {
                case 0:
                    return null;
                case 1:
                    return Native.Check("Property,Pid", (ref e) => Native.libmsi_summary_info_get_int(handle, id, ref e));
                case 2:
                    return Marshal.PtrToStringAnsi(Native.Check("Property,Pid", (ref e) => Native.libmsi_summary_info_get_string(handle, id, ref e)));
                default:
                    throw new NotSupportedException("Summary property type " + type);
            }
        }
    }

    internal sealed class MsiSession : Session
    {
        private static readonly string[] costActions = { "CostInitialize", "FileCost", "CostFinalize", "InstallValidate" };
        private readonly MsiDatabase db;
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        internal MsiSession(MsiDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// A property set in this session, else "".
        /// </summary>
        public string this[string name]
        {
            // A Windows Installer session also takes its properties from the package's Property
            // table; this stub knows only the properties set through this indexer and gives "" for
            // any other.
            get { return properties.TryGetValue(name, out var value) ? value : ""; }
            set { properties[name] = value; }
        }

        /// <summary>
        /// Only the costing actions are known; they need no work here as VerifyDiskSpace costs the
        /// File table itself.
        /// </summary>
        public void DoAction(string action)
        {
            // Windows Installer runs any standard or custom action given here; this stub runs
            // nothing and throws a COMException for any name outside costActions.
            if (!costActions.Contains(action)) throw new COMException("DoAction,Action");
        }

        /// <summary>
        /// True when the File table's sizes fit the free space of the file system holding
        /// INSTALLDIR's nearest existing folder (backslashes read as separators).
        /// </summary>
        public bool VerifyDiskSpace
        {
            get
            {
                long needed = 0;
                var view = new MsiView(db, "SELECT FileSize FROM File");
                view.Execute(null);
                for (var row = view.Fetch(); row != null; row = view.Fetch()) needed += long.Parse(row[1]);
                view.Close();

                string installDir = this["INSTALLDIR"].Replace('\\', Path.DirectorySeparatorChar);
                var folder = new DirectoryInfo(installDir.Length > 0 ? installDir : Environment.CurrentDirectory);
                while (!folder.Exists) folder = folder.Parent;
                // struct statvfs: f_frsize at offset 8, f_bavail at offset 32 (64-bit glibc).
                var buffer = new byte[256];
                if (Native.statvfs(folder.FullName, buffer) != 0) throw new IOException("statvfs " + folder.FullName);
                return needed <= BitConverter.ToInt64(buffer, 8) * BitConverter.ToInt64(buffer, 32);
            }
        }
    }
}
