using DORVETOR;
using SOLVORIO.CommInterface;
using System;
using System.Windows;
using UIShell.OSGi;

namespace Host
{
    /// <summary>
    /// Does what the host application does for the bundle: registers its services in a bundle
    /// context, starts the bundle, sets its language and shows it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application();
            var host = new HostWindow();
            var context = new BundleContext();
            context.AddService<ICommInterface>(host);
            context.AddService<IMonitorInterface>(host);
            context.AddService<IFunctionConflict>(host);

            new DORVETOR.Activator().Start(context);
            context.GetService<ILanguageSet>()?.ForEach(languageSet => languageSet.SetLanguage(LanguageEnum.English));

            host.Content = QA.Instance;
            application.Run(host);
        }
    }
}
