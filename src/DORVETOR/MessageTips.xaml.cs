/*
 * A WPF message window shows a text in tb_tips, set at construction or later through FillMessage.
 * It switches its language by moving the chosen language resource dictionary to the end of its
 * merged dictionaries, and OK hides it rather than closing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DORVETOR
{
    /// <summary>
    /// MessageTips.xaml 的交互逻辑
    /// </summary>
    public partial class MessageTips : Window
    {
        public MessageTips()
        {
            InitializeComponent();
        }

        public MessageTips(string message)
        {
            InitializeComponent();
            // tb_tips is only created by InitializeComponent, so it must be set after that call.
            tb_tips.Text = message;
        }

        public void FillMessage(string message)
        {
            tb_tips.Text = message;
        }


        /// <summary>
        /// 语言切换
        /// </summary>
        /// <param name="language">语言</param>
        public void ChangeLanguage(SOLVORIO.CommInterface.LanguageEnum language)
        {
            List<ResourceDictionary> languageDictionarys = new List<ResourceDictionary>();

            foreach (ResourceDictionary d in Resources.MergedDictionaries)
            {
                languageDictionarys.Add(d);
            }
            string requestedCulture = string.Empty;
            switch (language)
            {
                case SOLVORIO.CommInterface.LanguageEnum.Chinese:
                    requestedCulture = @"Resources\Language\zh-CN.xaml";
                    break;
                case SOLVORIO.CommInterface.LanguageEnum.English:
                    requestedCulture = @"Resources\Language\en-US.xaml";
                    break;
            }

            // The match is an exact comparison against the relative path chosen in the switch
            // above.
            var needRemoveDictionary = languageDictionarys.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            Resources.MergedDictionaries.Remove(needRemoveDictionary);
            // WPF searches merged dictionaries from last to first, so re-adding this dictionary at
            // the end makes its keys override the other language's.
            Resources.MergedDictionaries.Add(needRemoveDictionary);
        }

        private void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            // A closed Window cannot be shown again, whereas a hidden one can be refilled and
            // shown again.
            this.Hide();
        }


    }
}
