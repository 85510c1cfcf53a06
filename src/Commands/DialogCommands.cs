/*
 * Provides two shared WPF routed UI commands, Ok and Cancel, built once in the static constructor
 * with display text from a localized resource table.
 */
using System.Text;

using System.Windows.Input;
using System.Resources;

namespace XCplusDeviceSearch.Commands
{
    public static class DialogCommands
    {
        static DialogCommands()
        {
            // The resource manager has to exist first because each command's text is read from it
            // as the command is built, and that text is then fixed for the rest of the run.
            _res = new ResourceManager("XCplusDeviceSearch.Resources.LanguageResources.Local.DialogCommandsRes", typeof(App).Assembly);
            _ok = new RoutedUICommand(_res.GetString("ok_Text"), "OK", typeof(DialogCommands));
            _cancel = new RoutedUICommand(_res.GetString("cancel_Text"), "Cancel", typeof(DialogCommands));
        }

        private static RoutedUICommand _ok;
        private static RoutedUICommand _cancel;
        private static ResourceManager _res;

        public static RoutedUICommand Ok
        {
            get
            {
                return _ok;
            }
        }
        public static RoutedUICommand Cancel
        {
            get
            {
                return _cancel;
            }
        }
    }
}
