/*
 * When the bundle starts, it keeps the bundle in a static property, registers the QA singleton and
 * a new LanguageSet as services, takes the communication interface whose text contains
 * "HostWindow" as the log target, and starts QA's schedule-task listening.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client.Common;
using log4net;
using System;
using System.Linq;
using UIShell.OSGi;

namespace DORVETOR
{
    public class Activator : IBundleActivator
    {
        public static IBundle Bundle { get; private set; }

        public void Start(IBundleContext context)
        {
            Bundle = context.Bundle;
            context.AddService(QA.Instance);
            context.AddService<ILanguageSet>(new LanguageSet());

            LogHelper.logInterface = Bundle?.Context?.GetService<ICommInterface>()?.Find(s => s.ToString().Contains("HostWindow"));
            QA.Instance.ListenToScheduleTaskCanExecute();

        }

        public void Stop(IBundleContext context)
        {
        }
    }
}
