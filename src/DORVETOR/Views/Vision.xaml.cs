/*
 * Runs a manual visual check of a display: a window shows a test pattern image, outlines one area
 * at a time, and records the user's pass or fail for each area. The constructor gets the shared
 * result from the current monitor handler and clears its pattern list. It then applies the
 * language, builds the single pattern with five areas, places the first area and shows a modal
 * tip. Each button click goes through ShowParttern, which stores the verdict and moves to the next
 * area. After the last area it writes the overall judgement and time into the shared result,
 * raises CheckVisionStatusChanged and closes the window, which turns serial port control off on a
 * background task.
 */
using SOLVORIO.CommInterface;
using SOLVORIO.WEBQA.Client;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace DORVETOR
{
    /// <summary>
    /// Vision.xaml 的交互逻辑
    /// </summary>
    public partial class Vision : Window
    {
        /// <summary>
        /// Looked up again on every access through the current monitor handler, so it is null when
        /// no handler is set; ShowParttern writes the final time and pass flag through it.
        /// </summary>
        public QaResult<CheckVisionResult> CheckVisionResultModel => AppServiceProxy.CurrentMonitorHandler?.CheckVisionAppService.CheckVisionManager.QaResult;

        /// <summary>
        /// Detail of that result, captured once in the constructor; its CheckPatternResults list is
        /// the list this window fills and walks.
        /// </summary>
        public CheckVisionResult CheckVisionResult { get; private set; }

        /// <summary>
        /// Raised with Status "Doing" when a pattern other than the last is finished, and with
        /// "Finish" after the last area of the last pattern.
        /// </summary>
        public event EventHandler<CheckVisionStatus> CheckVisionStatusChanged;


        /// <summary>
        /// Positions in CheckPatterns and in the current pattern's QaAreas; ShowParttern advances
        /// them and resets both to 0 when the check finishes.
        /// </summary>
        public int _patternIndex;
        public int _areaIndex;
        /// <summary>
        /// Refers to CheckVisionResult.CheckPatternResults itself, so clearing and adding here
        /// change the shared result; it must be non-null in the constructor because InitPattern
        /// adds to it and index 0 is read right after.
        /// </summary>
        public List<CheckPattern> CheckPatterns;
        private MessageTips messageTips;
        private string notice = "Please move the vision box that will pop up to the target screen, and then follow the prompts to detect.";

        /// <summary>
        /// On-screen area texts; InitPattern copies each into an area's Description, so later
        /// changes to these fields do not reach areas already built.
        /// </summary>
        string description5 = "Two vertical bars with continuous pixel value variation for evaluating bit depth and contouring artifacts.";
        string description4 = "Contrast-detail \"QUALITY CONTROL\" letters with various contrasts at minimum, midpoint, and maximum pixel values for user-friendly low-contrast detectability at three luminance levels.";
        string description3 = "Two patches with minimum and maximum pixel value are embedded containing 13 [205], and 242 [3890] pixel value internal patches, similar to 5% and 95% areas in the SMPTE test pattern.";
        string description2 = "Sixteen 102 × 102 luminance patches with pixel values varying from 8 to 248 (in 8-bit version) for luminance response evaluation. Each patch contains four small 10 × 10 corner patches at ±4 of pixel value difference from the background, +4 in upper left and lower right, –4 in lower left and upper right. The small patches are used for visual assessment of luminance response.";
        string description1 = "Grid lines (one pixel) with thicker lines (three pixels) along periphery and around central region, for the evaluation of geometric distortions.";
        /// <summary>
        /// English texts kept in every language, used for each area's DescriptionPDF and as the
        /// English values of description1 to description5.
        /// </summary>
        List<string> description=new List<string>
            {
                "Grid lines (one pixel) with thicker lines (three pixels) along periphery and around central region, for the evaluation of geometric distortions.",
                "Sixteen 102 × 102 luminance patches with pixel values varying from 8 to 248 (in 8-bit version) for luminance response evaluation. Each patch contains four small 10 × 10 corner patches at ±4 of pixel value difference from the background, +4 in upper left and lower right, –4 in lower left and upper right. The small patches are used for visual assessment of luminance response.",
                "Two patches with minimum and maximum pixel value are embedded containing 13 [205], and 242 [3890] pixel value internal patches, similar to 5% and 95% areas in the SMPTE test pattern.",
                "Contrast-detail \"QUALITY CONTROL\" letters with various contrasts at minimum, midpoint, and maximum pixel values for user-friendly low-contrast detectability at three luminance levels.",
                "Two vertical bars with continuous pixel value variation for evaluating bit depth and contouring artifacts."
            };
        /// <summary>
        /// Turns false on the first failed area and becomes the overall result at the end.
        /// </summary>
        bool allPassed = true;

public Vision(LanguageEnum language)
        {
            InitializeComponent();

            // Created before ChangeLanguage so that the language switch also reaches the tip
            // window.
            messageTips = new MessageTips();

            CheckVisionResult = CheckVisionResultModel?.Detail;
            CheckPatterns = CheckVisionResult?.CheckPatternResults;
            // Patterns already in the shared result are dropped before the new pattern is added.
            CheckPatterns?.Clear();
            allPassed = true;
            // Must run before InitPattern: areas take the description texts when they are built,
            // so this order decides which language they show.
            ChangeLanguage(language);
            InitPattern();

            // ShowAreaBox comes before ShowMessageBox because the latter places the check panel
            // from the label's margin and size.
            imgVision.Source = new BitmapImage(new Uri(CheckPatterns[0].PatternPath, UriKind.Relative));
            ShowAreaBox(CheckPatterns[0], 0);
            ShowMessageBox(0, 0);
            messageTips.FillMessage(notice);
            // ShowDialog is modal, so the constructor waits here until the tip is closed.
            messageTips.ShowDialog();

            Closing += Window_Closing;
        }

        /// <summary>
        /// 修改语言
        /// </summary>
        /// <param name="language"></param>
        public void ChangeLanguage(LanguageEnum language)
        {
            // Copies the merged dictionaries into a list so the lookup below works on a snapshot
            // while the collection itself is changed.
            List<ResourceDictionary> languageDictionaries = new List<ResourceDictionary>();

            foreach (ResourceDictionary languageDictionary in Resources.MergedDictionaries)
            {
                languageDictionaries.Add(languageDictionary);
            }

            // Stays empty for any language other than Chinese or English, and in that case none of
            // the texts change.
            string requestedCulture = string.Empty;
            switch (language)
            {
                case LanguageEnum.Chinese:
                    messageTips?.ChangeLanguage(language);
                    requestedCulture = @"..\Resources\Styles\StringResource.zh-CN.xaml";

                    description1 = "中心区域和四个角落，有评估几何畸变的细线条(一个像素)和粗线条(三个像素)。";
                    description2 = "十六个102*102灰阶值从8到248(8bit)递增的亮度块，用于亮度相应评估。每个亮度块的四角有四个小块，左上和右下灰阶值+4,右上和左下灰阶值-4，小片用于视觉评估亮度响应。";
                    description3 = "左右两个最小灰阶值[0]和最大灰阶值[255]亮度块，中心分别内置一个13灰阶和242灰阶的，类似于最大灰阶值的5%和95%的SMPTE测试画面。";
                    description4 = "三个含有\"QUALITY CONTROL\"字母的亮度对比度对比区域，三个区域的背景亮度对应最小灰阶值[0]，中心灰阶值[128]，最大灰阶值[255]，每个字符的灰阶值各相差1。";
                    description5 = "两侧各有一个灰阶值连续变化的垂直条状区域，用于评估位深和轮廓伪影。";
                    notice = "请将即将跳出的测试图像对话框移至目标显示器，然后按提示的步骤进行检测";
                    break;
                case LanguageEnum.English:
                    messageTips?.ChangeLanguage(language);
                    requestedCulture = @"..\Resources\Styles\StringResource.en-US.xaml";

                    description1 = description[0];
                    description2 = description[1];
                    description3 = description[2];
                    description4 = description[3];
                    description5 = description[4];
                    notice = "Please move the vision dialog box that will pop up to the target screen, and then follow the prompts to detect.";
                    break;
                default:
                    break;
            }
            // Matches on the exact Source string, so these paths must match how the dictionaries
            // are declared in the window resources.
            var requestedDictionary = languageDictionaries.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
            // Removing and re-adding moves the chosen dictionary to the end of MergedDictionaries;
            // WPF resolves a duplicate key from the last merged dictionary, so its strings take
            // over.
            Resources.MergedDictionaries.Remove(requestedDictionary);
            Resources.MergedDictionaries.Add(requestedDictionary);
        }

        /// <summary>
        /// Builds the only pattern: one image shown at 1300 by 1060, with five areas whose PointX,
        /// PointY, width and height are pixel positions inside the window.
        /// </summary>
        private void InitPattern()
        {
            var pattern = new CheckPattern();
            pattern.Id = 1;
            pattern.Name = "1280x1024 TG18-QC";
            pattern.PatternPath = @"/DORVETOR;component/Resources/Image/Vision/1280x1024 TG18-QC.bmp";
            pattern.PatternWidth = 1300;
            pattern.PatternHeight = 1060;
            pattern.Description = "";
            pattern.IsPassed = true;
            pattern.QaAreas = new List<QaArea>()
        {
            new QaArea
            {
                // Description follows the chosen language, while DescriptionPDF always takes the
                // English text from the list.
                Id = 1,
                PointX = 30,
                PointY = 0,
                PointWidth = 195,
                PointHeight = 150,
                Description = description1,
                DescriptionPDF = description[0]
            },
            new QaArea(){
                Id = 2,
                PointX =336,
                PointY = 715,
                PointWidth = 102,
                PointHeight = 102,
                Description = description2,
                DescriptionPDF = description[1]
            },
            new QaArea(){
                Id = 3,
                PointX =437,
                PointY = 715,
                PointWidth = 102,
                PointHeight = 102,
                Description = description3,
                DescriptionPDF = description[2]
            },
            new QaArea(){
                Id = 4,
                PointX =335,
                PointY = 815,
                PointWidth = 616,
                PointHeight = 106,
                Description = description4,
                DescriptionPDF = description[3]
            },
            new QaArea
            {
                Id = 5,
                PointX = 43,
                PointY = 253,
                PointWidth = 65,
                PointHeight = 515,
                Description = description5,
                DescriptionPDF = description[4]
            }
        };
            CheckPatterns.Add(pattern);
        }

        private void ShowAreaBox(CheckPattern checkPattern, int areaIndex)
        {
            Thickness tlabel = new Thickness();

            // The window takes the pattern size, so both offsets below are 0 and the label margin
            // equals the area's PointX and PointY; for area 2 that gives left 336, top 715 and a
            // 102 by 102 box.
            Width = checkPattern.PatternWidth;
            Height = checkPattern.PatternHeight;
            var offsetLeft = (int)(Width - checkPattern.PatternWidth) / 2;
            var offsetTop = (int)(Height - checkPattern.PatternHeight) / 2;
            tlabel.Left = offsetLeft + checkPattern.QaAreas[areaIndex].PointX;
            tlabel.Top = offsetTop + checkPattern.QaAreas[areaIndex].PointY;
            tlabel.Right = 0;
            tlabel.Bottom = 0;
            lblShowMessage.Margin = tlabel;
            lblShowMessage.Width = checkPattern.QaAreas[areaIndex].PointWidth;
            lblShowMessage.Height = checkPattern.QaAreas[areaIndex].PointHeight;
        }

        private void ShowMessageBox(int patternIndex, int areaIndex)
        {
            Thickness tcanvas = new Thickness();
            // The check panel goes at the label's bottom-right corner when it fits inside the
            // window; otherwise it goes above and to the left of the label's top-left corner.
            if (lblShowMessage.Margin.Left + lblShowMessage.Width + cvCheck.Width > Width ||
                lblShowMessage.Margin.Top + lblShowMessage.Height + cvCheck.Height > Height)
            {
                tcanvas.Left = lblShowMessage.Margin.Left - cvCheck.Width;
                tcanvas.Top = lblShowMessage.Margin.Top - cvCheck.Height;
                tcanvas.Right = 0;
                tcanvas.Bottom = 0;
                // If that would cross the left or top edge, the panel keeps the label's left edge
                // but is still placed above the label's top.
                if (lblShowMessage.Margin.Left - cvCheck.Width < 0 ||
                    lblShowMessage.Margin.Top - cvCheck.Height < 0)
                {
                    tcanvas.Left = lblShowMessage.Margin.Left;
                    tcanvas.Top = lblShowMessage.Margin.Top - cvCheck.Height;
                    tcanvas.Right = 0;
                    tcanvas.Bottom = 0;
                }
            }
            else
            {
                tcanvas.Left = lblShowMessage.Margin.Left + lblShowMessage.Width;
                tcanvas.Top = lblShowMessage.Margin.Top + lblShowMessage.Height;
                tcanvas.Right = 0;
                tcanvas.Bottom = 0;
            }
            cvCheck.Margin = tcanvas;
            // Progress counter, for example 2/5 on the second of five areas.
            txtXh.Text = (areaIndex + 1).ToString() + "/" + CheckPatterns[patternIndex].QaAreas.Count.ToString();
            txtMessage.Text = CheckPatterns[patternIndex].QaAreas[areaIndex].Description;
        }

        private void btnPassed_Click(object sender, RoutedEventArgs e)
        {
            ShowParttern(true);
        }

        private void btnFailed_Click(object sender, RoutedEventArgs e)
        {
            ShowParttern(false);
        }

        private void ShowParttern(bool isPassed)
        {
            // A failure latches: the pattern and allPassed stay false even if later areas pass.
            CheckPatterns[_patternIndex].QaAreas[_areaIndex].IsPassed = isPassed;
            if (!isPassed)
            {
                CheckPatterns[_patternIndex].IsPassed = false;
                allPassed = false;
            }
            // There are three outcomes: the last area of the last pattern ends the check, the last
            // area of another pattern moves to the next pattern, and any other area moves to the
            // next area. With one pattern of five areas, the first four clicks take the last
            // branch and the fifth ends the check.
            if (CheckPatterns.Count == _patternIndex + 1 && CheckPatterns[_patternIndex].QaAreas.Count == _areaIndex + 1)
            {
                // The chained assignment gives the result and its detail the same timestamp.
                CheckVisionResultModel.DoActionTime = CheckVisionResult.DoActionTime = DateTime.Now;
                CheckVisionResultModel.IsPassed = allPassed;

                CheckVisionResult.Judgement = allPassed ? "Passed" : "Failed";
                CheckVisionResult.CheckPatternResults = CheckPatterns;
                // The event's IsPassed is the judgement read through the app service's
                // CheckVisionQaResultsModel, not allPassed itself.
                CheckVisionStatusChanged?.Invoke(this, new CheckVisionStatus() { Status = "Finish", IsPassed = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.CheckVisionQaResultsModel.Detail.Judgement});
                _patternIndex = 0;
                _areaIndex = 0;
                imgVision.Source = new BitmapImage(new Uri(CheckPatterns[_patternIndex].PatternPath, UriKind.Relative));
                ShowAreaBox(CheckPatterns[_patternIndex], _areaIndex);
                ShowMessageBox(_patternIndex, _areaIndex);

                Close();
            }
            else if (CheckPatterns.Count != _patternIndex + 1 && CheckPatterns[_patternIndex].QaAreas.Count == _areaIndex + 1)
            {
                // IsPassed is sent as the text of the pattern's bool, "True" or "False", together
                // with the index of the pattern just finished.
                CheckVisionStatusChanged?.Invoke(this, new CheckVisionStatus() { Status = "Doing", IsPassed = CheckPatterns[_patternIndex].IsPassed.ToString(), PatternIndex = _patternIndex });

                _patternIndex++;
                _areaIndex = 0;
                imgVision.Source = new BitmapImage(new Uri(CheckPatterns[_patternIndex].PatternPath, UriKind.Relative));
                ShowAreaBox(CheckPatterns[_patternIndex], _areaIndex);
                ShowMessageBox(_patternIndex, _areaIndex);
            }
            else
            {
                _areaIndex++;
                ShowAreaBox(CheckPatterns[_patternIndex], _areaIndex);
                ShowMessageBox(_patternIndex, _areaIndex);
            }

        }

        /// <summary>
        /// 测试结果保存并上传
        /// </summary>
        public void SaveRecords()
        {
            // The record is posted to the server only when saving returns Succeed; on any other
            // status nothing is sent.
            var status = AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.SaveRecord();
            if (status == SOLVORIO.WEBQA.Client.Models.Status.Succeed)
            {
                AppServiceProxy.PostRecordToServer(AppServiceProxy.CurrentMonitorHandler.CheckVisionAppService.Record);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Matches the pattern size set by ShowAreaBox; Topmost keeps the window above other
            // windows during the check.
            Width = 1300;
            Height = 1060;
            Topmost = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on a thread pool task that is not awaited, so closing does not wait for the
            // serial port call and its errors are not seen here.
            Task.Run(() =>
            {
                 WebqaMonitorHelper.SetSerialPortControl(false);
            });
        }
    }
}
