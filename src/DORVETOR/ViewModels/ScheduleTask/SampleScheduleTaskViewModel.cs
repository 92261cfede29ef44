/*
 * Supplies a fixed list of three schedule tasks plus three standalone bindable settings for
 * frequency, start time and schedule type. The constructor fills the list once, with tasks that
 * all run every day and differ only in check type and in a start time read from the clock at
 * construction. The three settings sit in their own fields and are not linked to any list entry.
 */
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace DORVETOR.ViewModels.ScheduleTask
{
    public class SampleScheduleTaskViewModel : ViewModelBase
    {
        /// <summary>
        /// Each setter below stores the value first and then calls NotifyPropertyChanged with its
        /// property name, so every write notifies, even one that repeats the value.
        /// </summary>
        private ScheduleFrequencyEnum frequency;
        private DateTime starttime;
        private ScheduleType scheduleType;


        public ScheduleFrequencyEnum Frequency
        {
            get { return frequency; }
            set { frequency = value;
                NotifyPropertyChanged("Frequency");
            }
        }
       
        public DateTime StartTime
        {
            get { return starttime; }
            set {
                starttime = value;
                NotifyPropertyChanged("StartTime");
            }
        }

        public ScheduleType ScheduleType
        {
            get { return scheduleType; }
            set {
                scheduleType = value;
                NotifyPropertyChanged("ScheduleType");
            }
        }


       /// <summary>
       /// Created when the field is initialised so that the constructor can add to it. Adding items
       /// raises the collection's own change events, while replacing the whole collection through
       /// ScheduleTasks notifies by property name.
       /// </summary>
       private ObservableCollection<global::SOLVORIO.WEBQA.Client.Models.ScheduleTask> scheduleTasks = new ObservableCollection<SOLVORIO.WEBQA.Client.Models.ScheduleTask>();

        public SampleScheduleTaskViewModel() 
        {
            // The task's StartTime is a string, so times are formatted in the current culture. The
            // three entries are now, now plus one day and now minus one day.
            scheduleTasks.Add(new SOLVORIO.WEBQA.Client.Models.ScheduleTask() { Name = "Time", ScheduleType = SOLVORIO.WEBQA.Client.Models.ScheduleType.CheckBrightness, Frequency = SOLVORIO.WEBQA.Client.Models.ScheduleFrequencyEnum.EveryDay,StartTime=DateTime.Now.ToString() });
            scheduleTasks.Add(new SOLVORIO.WEBQA.Client.Models.ScheduleTask() { Name = "Time",ScheduleType = SOLVORIO.WEBQA.Client.Models.ScheduleType.CheckGsdf,Frequency= SOLVORIO.WEBQA.Client.Models.ScheduleFrequencyEnum.EveryDay,StartTime=DateTime.Now.AddDays(1).ToString() }); 
            scheduleTasks.Add(new SOLVORIO.WEBQA.Client.Models.ScheduleTask() { Name = "Time", ScheduleType = SOLVORIO.WEBQA.Client.Models.ScheduleType.CheckSensors, Frequency = SOLVORIO.WEBQA.Client.Models.ScheduleFrequencyEnum.EveryDay,StartTime=DateTime.Now.AddDays(-1).ToString() }); 

        }
        public ObservableCollection<global::SOLVORIO.WEBQA.Client.Models.ScheduleTask> ScheduleTasks { 
            get { return scheduleTasks; }
           set {scheduleTasks = value;
                NotifyPropertyChanged("ScheduleTasks");
            }
        }
        

       

    }
}
