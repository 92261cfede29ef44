/*
 * Edits the user's profile, server address, history path, e-mail alerts and the default QA error
 * standard and sensor type. Page_Loaded copies the current values from the static services into
 * SettingsViewModel and the checkboxes. It also fills the two combo boxes and the name-to-object
 * maps behind them. SubmitBtn_Click runs CheckSave, which reports through Flags.IsUserInfoCanSave.
 * If the input passes, it writes the values back, saves each service and pushes the chosen sensor
 * and error standard to every monitor handler. ChangeLanguage swaps the string resources and the
 * alert texts that these handlers show through the shared MessageTips dialog.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using static SOLVORIO.WEBQA.Client.AppServiceProxy;
using SOLVORIO.WEBQA.Client.Application.Settings;
using SOLVORIO.WEBQA.Client.Common;
using static SOLVORIO.WEBQA.Client.Flags;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using SOLVORIO.WEBQA.Client.ViewModels.Settings;
using DORVETOR.Views;
using System.Windows.Forms;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using TextBox = System.Windows.Controls.TextBox;

#endregion
namespace DORVETOR
{
    /// <summary>
    /// SettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
            // The dialog is created before any handler can run, because every validation and
            // submit path calls FillMessage and ShowDialog on it.
            messageTips = new MessageTips();
            SettingsViewModel = new SettingsViewModel();
            _errorStandardsByName = new Dictionary<string, QaErrorStandard>();
            _sensorTypesByName = new Dictionary<string, QaSensorType>();
            // Setting the view model as DataContext lets the XAML bindings for the text fields and
            // Path read and write SettingsViewModel.
            DataContext = SettingsViewModel;
        }

        /// <summary>
        /// Becomes true only at the end of Page_Loaded, after the controls hold the stored
        /// settings.
        /// </summary>
        private bool IsInitialed;
        public SettingsViewModel SettingsViewModel { get; set; }

        /// <summary>
        /// The alert texts start in English and are replaced as a set by ChangeLanguage, so
        /// messages shown later follow the last language chosen.
        /// </summary>
        string alartSubmitMessage = "Submit failed, please check the input of settings.";
        string alartMessage = "You has choose to send E-mail, so this selection can't be unchecked.";
        string alartUserNameMessage = "You has choose to send E-mail, so User Name can't be empty.";
        string alartEmailMessage = "You has choose to send E-mail, so User Email can't be empty.";
        string alartCanIp = "Server IP Address input failed, please re-enter.";
        string alartCanSaveHospital = "Hospital input failed, please re-enter.";
        string alartCanSaveDepartment = "Department input failed, please re-enter.";
        string alartCanSavePostcode = "User Postcode input failed, please re-enter.";
        string alartCanSaveUserName = "User Name input failed, please re-enter.";
        string alartCanSaveUserAddress = "User Address input failed, please re-enter.";
        string alartCanSaveUserPhone = "User Phone input failed, please re-enter.";
        string alartCanSaveUserEmail = "User Email input failed, please re-enter.";
        string alartSubmitMessageSucess = "Submit Succeed!";
        private MessageTips messageTips;
        /// <summary>
        /// Kept so that child windows, such as the PACS editor, open in the same language as this
        /// view.
        /// </summary>
        private LanguageEnum _language = LanguageEnum.English;
        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="language"></param>
        public void ChangeLanguage(LanguageEnum language)
        {
            _language = language;
            // The merged dictionaries are copied into a separate list so the lookup below does not
            // walk the live collection that is about to be changed.
            var mergedDictionary = new List<ResourceDictionary>();
            foreach (var rd in Resources.MergedDictionaries)
            {
                mergedDictionary.Add(rd);
            }
            // Stays empty for any language other than the two handled below, and then no
            // dictionary's Source matches it.
            string requestedCulture = string.Empty;

            switch (language)
            {
                case LanguageEnum.Chinese:
                    messageTips?.ChangeLanguage(language);
                    requestedCulture = @"..\Resources\Styles\StringResource.zh-CN.xaml";

                    alartMessage = "您选择了发送邮件提醒，所以该选项不可取消。";
                    alartUserNameMessage = "您选择了发送邮件提醒，所以用户名称不能为空。";
                    alartEmailMessage = "您选择了发送邮件提醒，所以用户邮箱不能为空。";
                    alartSubmitMessage = "提交失败，请检查设置项是否填写正确。";
                    alartSubmitMessageSucess = "提交成功！";

                    alartCanIp = "服务器IP地址输入有误，请重新输入。";
                    alartCanSaveHospital = "医院信息输入失败，请重新输入。";
                    alartCanSaveDepartment = "科室信息输入失败，请重新输入。";
                    alartCanSavePostcode = "邮政编码信息输入失败，请重新输入。";
                    alartCanSaveUserName = "用户名信息输入失败，请重新输入。";
                    alartCanSaveUserAddress = "用户地址信息输入失败，请重新输入。";
                    alartCanSaveUserPhone = "用户电话信息输入失败，请重新输入。";
                    alartCanSaveUserEmail = "用户邮箱输入失败，请重新输入。";
                    break;
                case LanguageEnum.English:
                    messageTips?.ChangeLanguage(language);
                    requestedCulture = @"..\Resources\Styles\StringResource.en-US.xaml";

                    alartMessage = "You has choose to send E-mail, so this selection can't be unchecked.";
                    alartUserNameMessage = "You has choose to send E-mail, so User Name can't be empty.";
                    alartEmailMessage = "You has choose to send E-mail, so User Email can't be empty.";
                    alartSubmitMessage = "Submit failure, please check the input of settings.";
                    alartSubmitMessageSucess = "Submit Succeed!";

                    alartCanIp = "Server IP Address input failed, please re-enter.";
                    alartCanSaveHospital = "Hospital input failed, please re-enter.";
                    alartCanSaveDepartment = "Department input failed, please re-enter.";
                    alartCanSavePostcode = "User Postcode input failed, please re-enter.";
                    alartCanSaveUserName = "User Name input failed, please re-enter.";
                    alartCanSaveUserAddress = "User Address input failed, please re-enter.";
                    alartCanSaveUserPhone = "User Phone input failed, please re-enter.";
                    alartCanSaveUserEmail = "User Email input failed, please re-enter.";
                    break;
            }
            // The match is by the dictionary's Source string, so the path must be written exactly
            // as the XAML declares it, relative form included.
            var dictionaryToRemove = mergedDictionary.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            // Removing and re-adding the dictionary moves it to the end of MergedDictionaries. WPF
            // resolves a key from the last merged dictionary first, so its strings override those
            // of the other language.
            this.Resources.MergedDictionaries.Remove(dictionaryToRemove);
            this.Resources.MergedDictionaries.Add(dictionaryToRemove);
        }

        /// <summary>
        /// Runs on each load and refreshes every control from the services, so edits that were not
        /// submitted are discarded when the page is shown again.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            SettingsViewModel.Hospital = UserAppService.UserInformationModel.Hospital;
            SettingsViewModel.Department = UserAppService.UserInformationModel.Organization;
            SettingsViewModel.UserEmail = UserAppService.UserInformationModel.EmailAddress;
            SettingsViewModel.UserName = UserAppService.UserInformationModel.Name;
            SettingsViewModel.UserAddr = UserAppService.UserInformationModel.Address;
            SettingsViewModel.UserCode = UserAppService.UserInformationModel.Postcode;
            SettingsViewModel.UserPhone = UserAppService.UserInformationModel.PhoneNumber;
            SettingsViewModel.IPAddress = ConnectToServerService.ToServerSettingsModel.IPAddress;
            SettingsViewModel.Path = SettingsAppService.AllSettingsModel.HistorySaveSettings.Path;

            // The checkboxes are set directly rather than through the view model, and
            // SubmitBtn_Click reads them back from the controls.
            IsAutoSave.IsChecked = SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave;
            cbbIsPassedSendEmail.IsChecked = SettingsAppService.AllSettingsModel.EmailNotifierSettings.IsPassedSendMail;
            cbbIsFailedSendEmail.IsChecked = SettingsAppService.AllSettingsModel.EmailNotifierSettings.IsFailedSendMail;
            // The Items.Count guard fills the combo box and its map only once. A second load would
            // otherwise add every name again, and Dictionary.Add throws ArgumentException on a key
            // it already holds.
            if (cbErrorStandard.Items.Count == 0)
                SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandards?.ForEachEx(item => cbErrorStandard.Dispatcher.Invoke(() =>
                    {
                        // A null name is stored as the empty string, so two standards without
                        // names would collide on the same key.
                        string key = item.Name ?? "";
                        cbErrorStandard.Items.Add(key);
                        _errorStandardsByName.Add(key, item);
                    }));
            // Selection is by display name. If the stored standard is null, the empty string is
            // selected; that matches no item unless a standard with a null or empty name was
            // added.
            cbErrorStandard.SelectedItem = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard?.Name ?? "";
            if (cbSensorType.Items.Count == 0)
                SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorTypes?.ForEachEx(item => cbSensorType.Dispatcher.Invoke(() =>
                    {
                        string key = item.Name ?? "";
                        cbSensorType.Items.Add(key);
                        _sensorTypesByName.Add(key, item);
                    }));
            cbSensorType.SelectedItem = SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType?.Name ?? "";
            // Set only after both combo boxes and their maps are filled.
            IsInitialed = true;
        }

        /// <summary>
        /// Map each combo box name back to its object so that SubmitBtn_Click can store the full
        /// QaErrorStandard or QaSensorType, not just the text.
        /// </summary>
        Dictionary<string, QaErrorStandard> _errorStandardsByName;
        Dictionary<string, QaSensorType> _sensorTypesByName;

        /// <summary>
        /// Checks the trimmed text of each box in a fixed order: IP, hospital, department,
        /// postcode, name, address, phone, e-mail. It stops at the first failure, shows the general
        /// failure text plus that field's message, and sets Flags.IsUserInfoCanSave to false. The
        /// flag becomes true only when every check passes.
        /// </summary>
        private void CheckSave()
        {
            // The IP is the only field that may not be empty. An empty string is not "localhost"
            // and must match IPRegex or NameRegex to pass.
            string ipAddress = txtIpAddress.Text.Trim();
            if (!ipAddress.Equals("localhost") && !IPRegex.IsMatch(ipAddress) && !NameRegex.IsMatch(ipAddress))
            {
                messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanIp);
                messageTips.ShowDialog();
                Flags.IsUserInfoCanSave = false;
                return;
            }

            // Empty optional fields skip the length check. For example, "  A  " trims to "A",
            // whose length of 1 is then compared with NumberOfHospital's Minimum and Maximum.
            var hospital = tbxHospital.Text.Trim();
            if (!string.IsNullOrEmpty(hospital))
            {
                if (hospital.Length < NumberOfHospital.Minimum || hospital.Length > NumberOfHospital.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveHospital);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            var department = tbxDepartment.Text.Trim();
            if (!string.IsNullOrEmpty(department))
            {
                if (department.Length < NumberOfDepartment.Minimum || department.Length > NumberOfDepartment.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveDepartment);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            var userCode = tbxUserCode.Text.Trim();
            if (!string.IsNullOrEmpty(userCode))
            {
                if (userCode.Length < NumberOfPostcode.Minimum || userCode.Length > NumberOfPostcode.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSavePostcode);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            var userName = tbxUserName.Text.Trim();
            if (!string.IsNullOrEmpty(userName))
            {
                if (userName.Length < NumberOfUserName.Minimum || userName.Length > NumberOfUserName.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveUserName);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            var userAddr = tbxUserAddr.Text.Trim();
            if (!string.IsNullOrEmpty(userAddr))
            {
                if (userAddr.Length < NumberOfUserAddress.Minimum || userAddr.Length > NumberOfUserAddress.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveUserAddress);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            var userPhone = tbxUserPhone.Text.Trim();
            if (!string.IsNullOrEmpty(userPhone))
            {
                if (userPhone.Length < NumberOfUserPhone.Minimum || userPhone.Length > NumberOfUserPhone.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveUserPhone);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            var userEmail = tbxUserEmail.Text.Trim();
            if (!string.IsNullOrEmpty(userEmail))
            {
                if (userEmail.Length < NumberOfUserEmail.Minimum || userEmail.Length > NumberOfUserEmail.Maximum)
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveUserEmail);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
                // The e-mail must pass both the length range and the pattern; the literal
                // "localhost" is accepted without a pattern match.
                if (!userEmail.Equals("localhost") && !EmailRegex.IsMatch(userEmail))
                {
                    messageTips.FillMessage(alartSubmitMessage + "\n" + alartCanSaveUserEmail);
                    messageTips.ShowDialog();
                    Flags.IsUserInfoCanSave = false;
                    return;
                }
            }

            // Validation uses the trimmed text box contents, while the values saved afterwards
            // come from the view model bindings.
            Flags.IsUserInfoCanSave = true;
        }

        /// <summary>
        /// Saves only when CheckSave leaves Flags.IsUserInfoCanSave true. Any exception in the save
        /// sequence is logged and shown as the general failure message.
        /// </summary>
        private void SubmitBtn_Click(object sender, RoutedEventArgs e)
        {
            CheckSave();
            if (Flags.IsUserInfoCanSave)
            {
                // Either e-mail alert requires history auto save and a user name and e-mail, so
                // auto save is switched on before those fields are checked. A return here saves
                // nothing.
                if (cbbIsPassedSendEmail.IsChecked.Value || cbbIsFailedSendEmail.IsChecked.Value)
                {
                    IsAutoSave.IsChecked = true;
                    if (string.IsNullOrEmpty(SettingsViewModel.UserName))
                    {
                        messageTips.FillMessage(alartUserNameMessage);
                        messageTips.ShowDialog();
                        return;
                    }
                    if (string.IsNullOrEmpty(SettingsViewModel.UserEmail))
                    {
                        messageTips.FillMessage(alartEmailMessage);
                        messageTips.ShowDialog();
                        return;
                    }
                }

                // The three services are saved one after another. An exception in a later step
                // leaves the earlier saves in place, for example the user profile saved before a
                // sensor name fails to parse.
                try
                {
                    UserAppService.UserInformationModel.Hospital = SettingsViewModel.Hospital;
                    UserAppService.UserInformationModel.Organization = SettingsViewModel.Department;
                    UserAppService.UserInformationModel.EmailAddress = SettingsViewModel.UserEmail;
                    UserAppService.UserInformationModel.Name = SettingsViewModel.UserName;
                    UserAppService.UserInformationModel.Address = SettingsViewModel.UserAddr;
                    UserAppService.UserInformationModel.Postcode = SettingsViewModel.UserCode;
                    UserAppService.UserInformationModel.PhoneNumber = SettingsViewModel.UserPhone;
                    UserAppService.Save();

                    // Only the history path is copied here; the remaining settings are set below
                    // before the single SettingsAppService.Save call.
                    SettingsAppService.AllSettingsModel.HistorySaveSettings.Path = SettingsViewModel.Path;

                    // If no item is selected or no key matches, FirstOrDefault returns a default
                    // pair, so the stored standard becomes null and no exception is raised.
                    SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard = _errorStandardsByName.Where(s => s.Key == cbErrorStandard.SelectedItem?.ToString()).FirstOrDefault().Value;
                    SettingsAppService.AllSettingsModel.QaStandardSettings.QaSensorType = _sensorTypesByName.Where(s => s.Key == cbSensorType.SelectedItem?.ToString()).FirstOrDefault().Value;
                    SettingsAppService.AllSettingsModel.EmailNotifierSettings.IsPassedSendMail = cbbIsPassedSendEmail.IsChecked.Value;
                    SettingsAppService.AllSettingsModel.EmailNotifierSettings.IsFailedSendMail = cbbIsFailedSendEmail.IsChecked.Value;
                    // Auto save is stored as the checkbox shows; either e-mail option has checked it
                    // above.
                    SettingsAppService.AllSettingsModel.HistorySaveSettings.IsAutoSave = IsAutoSave.IsChecked.Value;
                    SettingsAppService.Save();

                    ConnectToServerService.ToServerSettingsModel.IPAddress = SettingsViewModel.IPAddress;
                    ConnectToServerService.Apply();

                    // The selected combo box text must be the name of a SensorHelper.SensorType
                    // member. Enum.Parse throws on a null or unknown name, which sends control to
                    // the catch block after the settings above are already saved.
                    SensorAppService.SetDefaultSensor((SensorHelper.SensorType)Enum.Parse(typeof(SensorHelper.SensorType), cbSensorType.SelectedItem?.ToString()));
                    // The newly selected sensor is pushed into six managers of every monitor
                    // handler so that later checks and calibrations measure with it without
                    // reloading.
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CheckBrightnessAppService.CheckBrightnessManager.SensorHelper = SensorAppService.SelectedSensor);
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CheckGsdfAppService.CheckGsdfManager.SensorHelper = SensorAppService.SelectedSensor);
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CheckUniformityAppService.CheckUniformityManager.SensorHelper = SensorAppService.SelectedSensor);
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CalibrationAppService.CalibrationManager.SensorHelper = SensorAppService.SelectedSensor);
                    AppServiceProxy.MonitorHandlers?.ForEach(m => m.Calibration3DLutAppService.Calibration3DLutManager.SensorHelper = SensorAppService.SelectedSensor);
                    AppServiceProxy.MonitorHandlers?.ForEach(m => m.CheckOneKeyRunAppService.CheckOneKeyRunManager.SensorHelper = SensorAppService.SelectedSensor);

                    // Only the brightness, GSDF and uniformity managers receive the error
                    // standard; a null standard from an unmatched selection is passed on as null.
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CheckBrightnessAppService.CheckBrightnessManager.QaErrorStandard = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard);
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CheckGsdfAppService.CheckGsdfManager.QaErrorStandard = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard);
                    AppServiceProxy.MonitorHandlers.ForEach(m => m.CheckUniformityAppService.CheckUniformityManager.QaErrorStandard = SettingsAppService.AllSettingsModel.QaStandardSettings.QaErrorStandard);
                    messageTips.FillMessage(alartSubmitMessageSucess);
                    messageTips.ShowDialog();
                }
                catch (Exception error)
                {
                    // The exception goes to the log under the "BtnSubmit" tag; the user sees only
                    // the general failure text.
                    LogHelper.WriteLog("BtnSubmit", error);
                    messageTips.FillMessage(alartSubmitMessage);
                    messageTips.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 修改PACS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditPacsManagerBten_Cliked(object sender, RoutedEventArgs e)
        {
            // The editor is shown modally, so this view waits until it closes.
            PacsManagerEditWindow window = new PacsManagerEditWindow(_language);
            window.ShowDialog();
        }

        private void BtnChangePath_Click(object sender, RoutedEventArgs e)
        {
            // Uses the WinForms folder dialog. A cancelled dialog leaves Path unchanged, and a
            // chosen folder goes through the view model so the bound path display updates.
            var dlg = new FolderBrowserDialog();
            if (!(dlg.ShowDialog() == DialogResult.OK))
                return;
            SettingsViewModel.Path = dlg.SelectedPath;
        }

        /// <summary>
        /// Caps typed input at the 253 characters of a host name and lets through only the
        /// characters of an IPv4 address or a host name; CheckSave tests the whole address.
        /// </summary>
        private void IP_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // For example, with 253 characters already in the box, every further keystroke is
            // rejected before the pattern is tested.
            int limitNumber = 253;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
                return;
            }
            // e.Text is the text being entered, which may be more than one character. Every
            // character in it must be a digit, a letter of any case, a dot or a hyphen, or the
            // whole input is rejected.
            Regex regex = new Regex(@"(?i)^[0-9A-Z.-]+$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// The length-limit handlers below all work the same way. With 20 characters in the box,
        /// the next input is rejected; with 19, one more chunk is accepted, even a multi-character
        /// one, so the text can end up a little past the limit.
        /// </summary>
        private void Hospital_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // CheckSave still enforces the NumberOfHospital range at submit, independently of this
            // typing limit.
            int limitNumber = 20;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }

        private void Orgnization_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            int limitNumber = 20;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }

        private void PostCode_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // The postcode box stops accepting typed input at 10 characters.
            int limitNumber = 10;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }

        private void UserName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            int limitNumber = 20;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }

        private void Address_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // The address box stops accepting typed input at 50 characters.
            int limitNumber = 50;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }

        private void UserPhone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // The phone box stops accepting typed input at 30 characters.
            int limitNumber = 30;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }

        private void UserEmail_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            // The e-mail box stops accepting typed input at 30 characters; the pattern itself is
            // checked only in CheckSave.
            int limitNumber = 30;
            if (tb.Text.Length >= limitNumber)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// When either e-mail option is on, sets auto save to checked and shows the message that
        /// the selection cannot be removed. Otherwise it leaves the state as it is.
        /// </summary>
        private void IsAutoSave_Checked(object sender, RoutedEventArgs e)
        {
            if (cbbIsPassedSendEmail.IsChecked.Value || cbbIsFailedSendEmail.IsChecked.Value)
            {
                IsAutoSave.IsChecked = true;
                messageTips.FillMessage(alartMessage);
                messageTips.ShowDialog();
            }
        }

        /// <summary>
        /// Turning on the passed-result e-mail also turns on auto save, so SubmitBtn_Click never
        /// stores an e-mail alert without history saving.
        /// </summary>
        private void cbbIsPassedSendEmail_Checked(object sender, RoutedEventArgs e)
        {
            if (cbbIsPassedSendEmail.IsChecked.Value)
            {
                IsAutoSave.IsChecked = true;
            }
        }

        /// <summary>
        /// Same rule for the failed-result e-mail: checking it forces auto save on.
        /// </summary>
        private void cbbIsFailedSendEmail_Checked(object sender, RoutedEventArgs e)
        {
            if (cbbIsFailedSendEmail.IsChecked.Value)
            {
                IsAutoSave.IsChecked = true;
            }
        }
    }
}
