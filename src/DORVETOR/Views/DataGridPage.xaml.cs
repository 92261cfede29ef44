using SOLVORIO.CommInterface;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace DORVETOR.Views
{
    /// <summary>
    /// Pager under a DataGrid: shows one page of a DataTable at a time, as DataRowViews with the
    /// table's own columns.
    /// </summary>
    public partial class DataGridPage : UserControl
    {
        private DataGrid _grid;
        private DataTable _table;
        private int _pageSize = 1;
        private int _pageIndex;
        private string _pageFormat = "{0} / {1}";

        public DataGridPage()
        {
            InitializeComponent();
            ShowPage();
        }

        private int PageCount => _table == null || _table.Rows.Count == 0 ? 1 : (_table.Rows.Count + _pageSize - 1) / _pageSize;

        /// <summary>
        /// Starts paging the table in the grid at its first page.
        /// </summary>
        public void ShowPages(DataGrid grid, DataTable table, int pageSize)
        {
            _grid = grid;
            _table = table;
            _pageSize = Math.Max(1, pageSize);
            _pageIndex = 0;
            ShowPage();
        }

        public void ChangeLanguage(LanguageEnum language)
        {
            switch (language)
            {
                case LanguageEnum.Chinese:
                    BtnPrevious.Content = "上一页";
                    BtnNext.Content = "下一页";
                    _pageFormat = "第 {0} / {1} 页";
                    break;
                case LanguageEnum.English:
                    BtnPrevious.Content = "Previous";
                    BtnNext.Content = "Next";
                    _pageFormat = "{0} / {1}";
                    break;
            }
            ShowPage();
        }

        private void ShowPage()
        {
            if (_grid != null && _table != null)
            {
                // A copy of the page's rows keeps the original columns, so the grid's rows stay
                // DataRowViews whose ItemArray has the table's column order.
                DataTable page = _table.Clone();
                int first = _pageIndex * _pageSize;
                for (int i = first; i < Math.Min(first + _pageSize, _table.Rows.Count); i++)
                {
                    page.ImportRow(_table.Rows[i]);
                }
                _grid.ItemsSource = page.DefaultView;
            }
            TbPage.Text = string.Format(_pageFormat, _pageIndex + 1, PageCount);
            BtnPrevious.IsEnabled = _pageIndex > 0;
            BtnNext.IsEnabled = _pageIndex < PageCount - 1;
        }

        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (_pageIndex > 0)
            {
                _pageIndex--;
                ShowPage();
            }
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (_pageIndex < PageCount - 1)
            {
                _pageIndex++;
                ShowPage();
            }
        }
    }
}
