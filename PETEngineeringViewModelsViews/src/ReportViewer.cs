// Stand-in for the larger program's report viewer, whose reporting is not in this library:
// a plain window that only shows which report was asked for.
using System.Windows;
using System.Windows.Controls;

namespace PET.OtherForms
{
    public class ReportViewer : Window
    {
        public ReportViewer(string reportName)
        {
            Title = "Report viewer";
            Width = 400;
            Height = 150;
            Content = new TextBlock { Text = "Report: " + reportName, Margin = new Thickness(10) };
        }
    }
}
