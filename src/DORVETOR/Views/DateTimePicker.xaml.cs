/*
 * Fills the hour and minute lists with 00 to 23 and 00 to 59, then rebuilds textBlock1 in
 * Part_Changed from the picked date and both lists.
 */
using System;
using System.Windows.Controls;

namespace DORVETOR.Views
{
    /// <summary>
    /// Date, hour and minute picker. textBlock1 holds the chosen time as "yyyy-MM-dd HH:mm", or ""
    /// until a date is chosen.
    /// </summary>
    public partial class DateTimePicker : UserControl
    {
        public DateTimePicker()
        {
            InitializeComponent();
            for (int hour = 0; hour < 24; hour++)
            {
                cmbHour.Items.Add(hour.ToString("00"));
            }
            for (int minute = 0; minute < 60; minute++)
            {
                cmbMinute.Items.Add(minute.ToString("00"));
            }
            cmbHour.SelectedIndex = 0;
            cmbMinute.SelectedIndex = 0;
        }

        private void Part_Changed(object sender, EventArgs e)
        {
            // textBlock1 can still be null while the control is being built, and a change event at
            // that point writes nothing.
            if (textBlock1 == null)
            {
                return;
            }
            DateTime? date = datePicker.SelectedDate;
            // Each list's index equals its value, so hour index 9 with minute index 5 gives the
            // picked day at 09:05; .Date drops any time the date picker carries.
            textBlock1.Text = date == null
                ? string.Empty
                : date.Value.Date.AddHours(cmbHour.SelectedIndex).AddMinutes(cmbMinute.SelectedIndex).ToString("yyyy-MM-dd HH:mm");
        }
    }
}
