/*
 * Shows the user's e-mail reminders in a grid where administrators can be added, removed and
 * edited. The constructor copies each stored reminder into _reminders. Edits therefore touch only
 * the copies until BtnSave_Click puts them into the user's list and saves the user. ChangeLanguage
 * switches the texts to Chinese; for English it leaves the controls and the English field defaults
 * unchanged.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace DORVETOR.Views
{
    /// <summary>
    /// Edits the administrators who get the QA e-mails: the user's e-mail reminders. Changes are
    /// made on a copy and reach the user only on Save.
    /// </summary>
    public partial class PacsManagerEditWindow : Window
    {
        private readonly ObservableCollection<EmailReminder> _reminders = new ObservableCollection<EmailReminder>();
        /// <summary>
        /// English alert texts, replaced only when ChangeLanguage gets Chinese.
        /// </summary>
        private string _alartInput = "Please enter a name and a valid e-mail address.";
        private string _alartSaveFailed = "The administrators could not be saved.";

        public PacsManagerEditWindow(LanguageEnum language)
        {
            InitializeComponent();
            ChangeLanguage(language);
            foreach (var reminder in AppServiceProxy.UserAppService.UserInformationModel.EmailReminders)
            {
                // New objects rather than the stored ones, so closing without Save leaves the
                // user's reminders unchanged.
                _reminders.Add(new EmailReminder { Name = reminder.Name, EmailAddress = reminder.EmailAddress, IsSelected = reminder.IsSelected });
            }
            GridReminders.ItemsSource = _reminders;
        }

        private void ChangeLanguage(LanguageEnum language)
        {
            switch (language)
            {
                case LanguageEnum.Chinese:
                    Title = "PACS管理员";
                    ColSelected.Header = "选择";
                    ColName.Header = LabName.Text = "姓名";
                    ColEmail.Header = LabEmail.Text = "邮箱";
                    BtnAdd.Content = "添加";
                    BtnRemove.Content = "删除";
                    BtnSave.Content = "保存";
                    _alartInput = "请输入姓名和有效的邮箱地址。";
                    _alartSaveFailed = "管理员信息保存失败。";
                    break;
                case LanguageEnum.English:
                    break;
            }
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            string name = TbxName.Text.Trim();
            string email = TbxEmail.Text.Trim();
            // Both fields are trimmed first, so a name of only spaces counts as empty; the address
            // must match Flags.EmailRegex or nothing is added.
            if (name.Length == 0 || !Flags.EmailRegex.IsMatch(email))
            {
                MessageBox.Show(_alartInput, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // A new administrator starts selected, and the input boxes are cleared only after a
            // successful add.
            _reminders.Add(new EmailReminder { Name = name, EmailAddress = email, IsSelected = true });
            TbxName.Clear();
            TbxEmail.Clear();
        }

        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no row is selected.
            if (GridReminders.SelectedItem is EmailReminder reminder)
            {
                _reminders.Remove(reminder);
            }
        }

        /// <summary>
        /// Writes the list back into the user's own list, which the e-mail settings share, and saves
        /// the user.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Commits a cell still being edited, so its value is in _reminders before the copy
            // below.
            GridReminders.CommitEdit();
            try
            {
                var reminders = AppServiceProxy.UserAppService.UserInformationModel.EmailReminders;
                // If Save throws, the user's list already holds the new entries while the window
                // stays open with the error message.
                reminders.Clear();
                reminders.AddRange(_reminders);
                AppServiceProxy.UserAppService.Save();
                Close();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("Saving the administrators failed.", ex);
                MessageBox.Show(_alartSaveFailed, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
