/*
 * Holds scheduled-task settings: frequency, start time, schedule type and the task collection.
 * Each setter notifies under its property name on every assignment.
 */
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace SOLVORIO.WEBQA.Client.ViewModels.ScheduleTask
{
    public class ScheduleTaskViewModel : ViewModelBase
    {
        private ScheduleFrequencyEnum frequency;
        public ScheduleFrequencyEnum Frequency
        {
            get { return frequency; }
            set
            {
                frequency = value;
                NotifyPropertyChanged("Frequency");
            }
        }

        private DateTime starttime;
        public DateTime StartTime
        {
            get { return starttime; }
            set
            {
                starttime = value;
                // Stored as a DateTime with no time-zone change or validation.
                NotifyPropertyChanged("StartTime");
            }
        }

        private ScheduleType scheduleType;

        public ScheduleType ScheduleType
        {
            get { return scheduleType; }
            set
            {
                scheduleType = value;
                NotifyPropertyChanged("ScheduleType");
            }
        }


        /// <summary>
        /// Starts as an empty collection, so reading it is safe until someone assigns null. Adding
        /// or removing items raises the collection's own change events; replacing the collection
        /// raises ScheduleTasks.
        /// </summary>
        private ObservableCollection<Models.ScheduleTask> scheduleTasks = new ObservableCollection<Models.ScheduleTask>();

        public ObservableCollection<Models.ScheduleTask> ScheduleTasks
        {
            get { return scheduleTasks; }
            set
            {
                scheduleTasks = value;
                NotifyPropertyChanged("ScheduleTasks");
            }
        }
    }
}
