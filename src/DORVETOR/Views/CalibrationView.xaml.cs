/*
 * Code-behind for the calibration page. It binds a new CalibrationViewModel as the page's data
 * context and swaps in the localized string dictionary when the language changes. It also keeps
 * the "calibrate DICOM together" and "calibrate 3DLUT together" check boxes mutually exclusive, so
 * one of them stays checked. Choosing 3DLUT on a monitor that does not report 3DLUT support shows
 * a modal warning and reverts the selection to DICOM.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DORVETOR
{
    /// <summary>
    /// CalibrationView.xaml 的交互逻辑
    /// </summary>
    public partial class CalibrationView : Page
    {
        public CalibrationViewModel CalibrationViewModel { get; }
        /// <summary>
        /// 弹窗
        /// </summary>
        MessageTips messageTips;

        /// <summary>
        /// 一起校准3DLUT和DICOM 选中时提示语
        /// </summary>
        private string alartmessage = "该功能仅对病理显示器开放";

        /// <summary>
        /// A single MessageTips instance is created here and reused for every 3DLUT warning, so
        /// ChangeLanguage can relabel it ahead of time.
        /// </summary>
        public CalibrationView()
        {
            InitializeComponent();
            CalibrationViewModel = new CalibrationViewModel();
            messageTips = new MessageTips();
            DataContext = CalibrationViewModel;
        }

        /// <summary>
        /// 语言切换
        /// </summary>
        /// <param name="language"></param>
        public void ChangeLanguage(LanguageEnum language)
        {
            // The merged dictionaries are copied first so that the list can be searched while the
            // live collection is being changed below.
            var oldLanguageRDs = new List<ResourceDictionary>();
            foreach (var item in Resources.MergedDictionaries)
            {
                oldLanguageRDs.Add(item);
            }
            var requestedCulture = string.Empty;
            switch (language) //切换主窗口语言模板
            {
                case LanguageEnum.Chinese:
                    messageTips?.ChangeLanguage(LanguageEnum.Chinese);
                    requestedCulture = @"..\Resources\Styles\StringResource.zh-CN.xaml";
                    alartmessage = "该功能仅对病理显示器开放";
                    break;
                case LanguageEnum.English:
                    messageTips?.ChangeLanguage(LanguageEnum.English);
                    requestedCulture = @"..\Resources\Styles\StringResource.en-US.xaml";
                    alartmessage = "This function is only open to the pathology display";
                    break;
            }
            // Removing the matching dictionary and adding it back moves it to the end of
            // MergedDictionaries, and WPF resolves keys from the last merged dictionary first. The
            // chosen language's strings therefore win over the other language's.
            var languageRD = oldLanguageRDs.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            Resources.MergedDictionaries.Remove(languageRD);
            Resources.MergedDictionaries.Add(languageRD);
        }

        /// <summary>
        /// 选中一起校准DICOM
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsCaliDicom_Click(object sender, RoutedEventArgs e)
        {
            // Checking DICOM clears 3DLUT. Unchecking DICOM while 3DLUT is also clear re-checks
            // DICOM, so the pair never ends up with both boxes empty.
            if (IsCaliDicom.IsChecked.Value)
            {
                IsCali3DLut.IsChecked = false;
            }
            else
            {
                if (IsCali3DLut.IsChecked.Value == false)
                {
                    IsCaliDicom.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 选中一起校准3DLUT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IsCali3DLut_Click(object sender, RoutedEventArgs e)
        {
            // With no current monitor handler the support check is skipped, and the box behaves
            // like a plain exclusive toggle.
            if (AppServiceProxy.CurrentMonitorHandler != null)
            {
                //特殊判断 如果监视器不支持3DLUT并且为开启 那么就弹窗
                if (AppServiceProxy.CurrentMonitorHandler.OnlineMonitor.Monitor.FunctionList.ThreeDLut != 1)
                {                   
                    messageTips.FillMessage(alartmessage);
                    messageTips.ShowDialog();
                    // The box is forced off and DICOM on after the warning, so the code below
                    // keeps DICOM selected.
                    IsCali3DLut.IsChecked = false;
                    IsCaliDicom.IsChecked = true;
                }
            }
            // This is the same exclusive-pair rule as in IsCaliDicom_Click, applied from the 3DLUT
            // side.
            if (IsCali3DLut.IsChecked.Value)
            {
                IsCaliDicom.IsChecked = false;
            }
            else
            {
                if (IsCaliDicom.IsChecked.Value == false)
                {
                    IsCali3DLut.IsChecked = true;
                }
            }
        }
    }
}
