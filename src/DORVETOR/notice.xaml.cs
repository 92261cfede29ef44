/*
 * Shows a ten-second countdown dialog and records in CheckRightNow whether to proceed: OK or the
 * countdown reaching zero sets it true, Cancel sets it false, and each closes the window. Closing
 * it any other way leaves it false.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Forms;

namespace DORVETOR
{
    /// <summary>
    /// Notice.xaml 的交互逻辑
    /// </summary>
    public partial class Notice : Window
    {
        private Timer timer;
        /// <summary>
        /// Each tick decrements first, so the label reads 9 after one second and the tenth tick
        /// closes the dialog.
        /// </summary>
        private int count = 10;

        public bool CheckRightNow { get; set; }
        public Notice()
        {
            InitializeComponent();

            this.CheckRightNow = false;

            this.timer = new Timer(); // 实例化Timer类
            this.timer.Interval = 1000; // 这里设置定时间隔(毫秒为单位)
            this.timer.Enabled = true;  // 允许Timer执行
            this.timer.Start();         // 启动Timer
            this.timer.Tick += new EventHandler(timer_Tick);  // 设置执行Timer的方法
            this.Closed += (sender, e) => this.timer.Dispose(); // 关闭时停止Timer
        }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.CheckRightNow = true;
            this.Close();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.CheckRightNow = false;
            this.Close();
        }

        private void timer_Tick(object sender, EventArgs e)
        {

            this.count--;

            // Timeout counts as consent; the timer stops before Close so no later tick runs.
            if (this.count == 0)
            {
                this.CheckRightNow = true;
                this.timer.Stop();
                this.Close();
                return;
            }

            this.LableNotice.Content = string.Format("Remote operation will be performed in {0} seconds", this.count);
        }

    }


}
