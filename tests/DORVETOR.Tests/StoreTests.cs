/*
 * Runs the settings, user, schedule task and history services against one WEBQADAL store on a temp
 * file, and checks what a fresh service or the store itself reads back. xUnit builds a new class
 * instance for each test, so each test gets its own temp file and store. The tests cover defaults
 * and save-then-reload, adding and clearing schedule tasks, and how each history search condition
 * narrows the results.
 */
using SOLVORIO.WEBQA.Client.Application;
using SOLVORIO.WEBQA.Client.Application.History;
using SOLVORIO.WEBQA.Client.Application.ScheduleTask;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System;
using System.IO;
using System.Linq;
using Xunit;
using Record = SOLVORIO.WEBQA.Client.Models.History.Record;

namespace DORVETOR.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Path.GetTempFileName creates a new empty file with a unique name, so no test sees
        /// another test's data.
        /// </summary>
        private readonly WEBQADAL _store = new WEBQADAL(Path.GetTempFileName());

        [Fact]
        public void SettingsAndUserSavedByOneServiceComeBackFromANewOne()
        {
            var settings = new SettingsAppService(_store);
            var standards = settings.AllSettingsModel.QaStandardSettings;
            // These checks show what a fresh store yields before anything is saved.
            Assert.Equal("Ca310", standards.QaSensorType.Name);
            Assert.Equal(new[] { "Ca310", "ColorMaster", "FrontSensor" }, standards.QaSensorTypes.Select(s => s.Name));
            Assert.Equal(170, standards.QaErrorStandard.MinLmax);
            Assert.True(settings.AllSettingsModel.HistorySaveSettings.IsAutoSave);
            // Picking index 1 is what the reload below expects: the standard "AAPM TG18
            // Secondary", whose MinLmax is 100.
            standards.QaErrorStandard = standards.QaErrorStandards[1];
            standards.QaSensorType = standards.QaSensorTypes[1];
            settings.AllSettingsModel.HistorySaveSettings.Path = "Reports2";
            settings.AllSettingsModel.EmailNotifierSettings.IsFailedSendMail = true;
            settings.Save();
            var user = new UserAppService(_store);
            user.UserInformationModel.Name = "Alice";
            user.UserInformationModel.EmailReminders.Add(new EmailReminder { EmailAddress = "qa@example.org", IsSelected = true });
            user.Save();

            // A new service instance over the same store, so these values must come from what Save
            // wrote, not from the edited in-memory model.
            var reloaded = new SettingsAppService(_store).AllSettingsModel;
            Assert.Equal("AAPM TG18 Secondary", reloaded.QaStandardSettings.QaErrorStandard.Name);
            Assert.Equal(100, reloaded.QaStandardSettings.QaErrorStandard.MinLmax);
            Assert.Equal("ColorMaster", reloaded.QaStandardSettings.QaSensorType.Name);
            Assert.Equal("Reports2", reloaded.HistorySaveSettings.Path);
            Assert.True(reloaded.EmailNotifierSettings.IsFailedSendMail);
            var reloadedUser = new UserAppService(_store).UserInformationModel;
            Assert.Equal("Alice", reloadedUser.Name);
            // Single fails unless exactly one reminder is still marked selected after the reload.
            Assert.Equal("qa@example.org", reloadedUser.EmailReminders.Single(r => r.IsSelected).EmailAddress);
        }

        [Fact]
        public void ScheduleTaskAddedThroughTheServiceIsReadByTheStoreUntilCleared()
        {
            var service = new ScheduleTaskAppService(_store, "");
            // On a fresh store the count is 0, so the new task gets Id 0.
            service.ScheduleTaskModel.Id = service.ScheduleTasksModel.Count;
            service.ScheduleTaskModel.Name = "0_CheckGsdf_EveryDay";
            service.ScheduleTaskModel.ScheduleType = ScheduleType.CheckGsdf;
            service.ScheduleTaskModel.Frequency = ScheduleFrequencyEnum.EveryDay;
            service.ScheduleTaskModel.StartTime = "2024-01-02 03:04:05";

            Assert.Equal(ScheduleTaskStatus.Ok, service.Add());
            Assert.Equal("0_CheckGsdf_EveryDay", service.ScheduleTaskModel.Name);
            // Single proves Add wrote exactly one task, with the fields set above.
            var stored = _store.GetScheduleTasks().Single();
            Assert.Equal(("0_CheckGsdf_EveryDay", ScheduleType.CheckGsdf, ScheduleFrequencyEnum.EveryDay, "2024-01-02 03:04:05"),
                (stored.Name, stored.ScheduleType, stored.Frequency, stored.StartTime));
            // A second service over the same store loads that one task as well.
            Assert.Single(new ScheduleTaskAppService(_store, "").ScheduleTasksModel);

            Assert.Equal(ScheduleTaskStatus.Ok, service.Clear());
            Assert.Empty(_store.GetScheduleTasks());
        }

        [Fact]
        public void SearchHonoursEachCondition()
        {
            // Reference time is 10 March 2024, 09:00; the records below fall 20 days before it, at
            // it, and 14 hours after it, at 23:00.
            var day = new DateTime(2024, 3, 10, 9, 0, 0);
            Add("Alpha", "SN1", day.AddDays(-20), ActionType.CheckSensors, "Passed");
            Add("Alpha", "SN1", day, ActionType.CheckGsdf, "Failed");
            Add("Beta", "SN2", day.AddHours(14), ActionType.CheckBrightness, "Passed");
            var history = new HistoryService(_store, "");
            var by = history.SearchByModel;
            // Runs the search and returns the ActionType of each result key, in the order Search
            // yields them.
            Func<string[]> search = () => { history.Search(); return history.RecordsModels.Keys.Select(r => r.ActionType).ToArray(); };

            Assert.Equal(new[] { "CheckBrightness", "CheckGsdf", "CheckSensors" }, search());
            by.ByDurationTime.StartDate = day.AddDays(-1);
            // A StartDate on its own still returns the record from 20 days earlier.
            Assert.Equal(3, search().Length);
            by.ByDurationTime.EndDate = day;
            // With both bounds set, the record from 20 days back is dropped, but the 23:00 record
            // is kept even though it is later than EndDate's 09:00.
            Assert.Equal(new[] { "CheckBrightness", "CheckGsdf" }, search());
            by.ByDurationTime.StartDate = by.ByDurationTime.EndDate = null;
            by.ByActionType = "CheckSensor";
            // "CheckSensor" matches "CheckSensors", so the action type does not have to match in
            // full.
            Assert.Equal(new[] { "CheckSensors" }, search());
            by.ByActionType = "";
            by.ByResultFlag = false;
            // false selects the record stored with IsPassed "Failed"; true selects the two stored
            // with "Passed".
            Assert.Equal(new[] { "CheckGsdf" }, search());
            by.ByResultFlag = true;
            Assert.Equal(new[] { "CheckBrightness", "CheckSensors" }, search());
            by.ByResultFlag = null;
            by.ByString = "sn2";
            // Lower-case "sn2" still finds the record whose Sn is "SN2".
            Assert.Equal(new[] { "CheckBrightness" }, search());
            by.IsIgnoreConditions = true;
            // All conditions are ignored, so all three come back even though ByString is still
            // set.
            Assert.Equal(3, search().Length);
        }

        /// <summary>
        /// The judgement string is stored as IsPassed as given, and Detail is an empty JSON object.
        /// </summary>
        private void Add(string name, string sn, DateTime time, ActionType actionType, string judgement)
        {
            _store.AddRecord(new Record { Name = name, DisplayName = name + " display", Sn = sn, DoAcitonTime = time, ActionType = actionType.ToString(), IsPassed = judgement, Detail = "{}" });
        }
    }
}
