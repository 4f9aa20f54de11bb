// The Alpha Log Viewer program's part for the regex columniser plug-in; its SettingsManager stands in for that program's settings manager.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Xml.Linq;
using AlphaLog.Columniser;
using AlphaLog.RegexColumniser;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.UI.Common;

namespace RegexColumniserHost
{
    /// <summary>
    ///     Does the host program's part for the regex columniser plug-in: settings, composition, and showing the rows
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: RegexColumniserHost.exe SETTINGS_XML LOG_FILE");
                return 2;
            }

            var database = new RegexDatabase();
            database.Initialize(XElement.Load(args[0]));

            // a TypeCatalog, since an AssemblyCatalog would load the plug-in's WPF view
            var container = new CompositionContainer(new TypeCatalog(typeof(RegexDescriptor)));
            container.ComposeExportedValue<ISettingsManager>(new SettingsManager(database));
            var descriptor = container.GetExportedValue<IColumnizerDescriptor>();

            if (!descriptor.CanColumnize(args[1]))
            {
                Console.Error.WriteLine("No stored regular expression fits the first line of {0}", args[1]);
                return 1;
            }

            using (var columnizer = descriptor.Create(args[1]))
            {
                Console.WriteLine(columnizer.Name);
                foreach (var column in columnizer.GetColumns())
                {
                    Console.WriteLine("  {0}: {1}", column.Key, column.Value.Name);
                }

                var rows = Observer.Create<Dictionary<string, object>>(row =>
                    Console.WriteLine(string.Join(" | ", row.Values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
                using (columnizer.Subscribe(rows))
                {
                    columnizer.Update();
                }
            }
            return 0;
        }
    }

    /// <summary>
    ///     Stands in for the host program's settings manager: hands out the settings objects it was given
    /// </summary>
    public class SettingsManager : ISettingsManager
    {
        private readonly object[] _settings;

        public SettingsManager(params object[] settings)
        {
            _settings = settings;
        }

        public T GetsSetting<T>()
        {
            return _settings.OfType<T>().Single();
        }
    }
}
