// Stand-in for the maker's DisplayEditor.Diagnostics library, which is not to be had here:
// a plain WPF window that shows an unhandled exception and closes on a button.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DisplayEditor.Diagnostics
{
    public class ErrorWindow : Window
    {
        private string _appName;

        public ErrorWindow(Exception exception)
        {
            Button closeButton = new Button();
            closeButton.Content = "Close";
            closeButton.IsCancel = true;
            closeButton.Click += (sender, e) => Close();
            DockPanel.SetDock(closeButton, Dock.Bottom);

            TextBox exceptionText = new TextBox();
            exceptionText.Text = exception.ToString();
            exceptionText.IsReadOnly = true;
            exceptionText.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            DockPanel panel = new DockPanel();
            panel.Children.Add(closeButton);
            panel.Children.Add(exceptionText);
            Content = panel;
            Width = 600;
            Height = 400;
        }

        public string AppName
        {
            get { return _appName; }
            set
            {
                _appName = value;
                Title = value + " - Error";
            }
        }
    }
}
