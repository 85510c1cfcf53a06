/*
 * Saves a list of strings as one text file, one entry per line, returning whether the write
 * succeeded; the main view model uses it for the scanner log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Shapes;
using XCplusDeviceSearch.Communication.Device;
using WinForms = System.Windows.Forms;

namespace XCplusDeviceSearch
{
    internal class DataExporter
    {
        public static bool StoreStringList(string filePath, List<string> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            StringBuilder strBuilder = new StringBuilder();

            foreach (string str in list)
            {
                strBuilder.Append(str);
                // Every entry, the last one too, ends with CRLF, so ["a","b"] becomes "a\r\nb\r\n"
                // and an empty list gives an empty file.
                strBuilder.Append("\r\n");
            }

            try
            {
                string folder = System.IO.Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
                System.IO.File.WriteAllText(filePath, strBuilder.ToString());
            }
            catch (Exception)
            {
                // Any failure while creating the folder or writing the file is reported only as
                // false.
                return false;
            }
            return true;
        }
    }
}
