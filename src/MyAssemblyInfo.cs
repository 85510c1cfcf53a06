using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace XCplusDeviceSearch
{
    /// <summary>
    /// Class to access entry assembly properties
    ///
    /// Example use:
    /// string rootPath = MyAssemblyInfo.ApplicationDataPath();
    /// string logFilePath = Path.Combine(rootPath, @"LogData\App.LOG");
    /// 
    /// </summary>
    internal static class MyAssemblyInfo
    {
        /// <summary>
        /// Gets the product name
        /// </summary>
        public static string ProductName()
        {
            Assembly asm = Assembly.GetEntryAssembly();

            object[] attributes = asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            AssemblyProductAttribute productAttribute = attributes[0] as AssemblyProductAttribute;
            if (productAttribute != null)
            {
                return productAttribute.Product;
            }
            throw new InvalidOperationException("productAttribute");
        }

        /// <summary>
        /// Gets the path for the application data to this assembly.
        /// Typically "ApplicationData\<CompanyName>\<AssemblyName>\<AssemblyVersion>"
        /// </summary>
        public static string ApplicationDataPath()
        {
            Assembly entryAsm = Assembly.GetEntryAssembly();
            AssemblyName asmName = entryAsm.GetName();
            object[] attrCompany = entryAsm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            AssemblyCompanyAttribute companyAttribute = attrCompany[0] as AssemblyCompanyAttribute;

            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                @"\" + companyAttribute.Company + @"\" + asmName.Name + @"\" + asmName.Version.ToString();
            return path;
        }

        /// <summary>
        /// Gets the path for the product data to this assembly.
        /// Typically "ApplicationData\<CompanyName>\<ProductName>\<AssemblyVersion>"
        /// </summary>
        public static string ProductDataPath()
        {
            Assembly entryAsm = Assembly.GetEntryAssembly();
            AssemblyName asmName = entryAsm.GetName();
            object[] attrCompany = entryAsm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            AssemblyCompanyAttribute companyAttribute = attrCompany[0] as AssemblyCompanyAttribute;
            object[] attrProduct = entryAsm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            AssemblyProductAttribute productAttribute = attrProduct[0] as AssemblyProductAttribute;

            string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                @"\" + companyAttribute.Company + @"\" + productAttribute.Product + @"\" + asmName.Version.ToString();
            return path;
        }

        /// <summary>
        /// Gets the path for the executing assembly.
        /// </summary>
        public static string ExecutionPath()
        {
            return Path.GetDirectoryName(Application.ResourceAssembly.Location);
        }
    }
}
