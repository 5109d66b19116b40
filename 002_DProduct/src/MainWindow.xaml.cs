using System;
using System.Windows;
using Lorrenia.CRUD.Models;
using System.Security.Principal;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Window = System.Windows.Window;
using Lorrenia.CRUD.Filters;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using System.Net.Http;
using Lorrenia.Helpers;
using System.Windows.Media.Animation;

namespace D_Product
{
    /// <summary>
    /// EntryPoint definition class
    /// </summary>
    public class EntryPoint
    {
        /// <summary>
        /// WPF needs the single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Startup goes through the wrapper so that only one instance of the client runs.
            SingleInstanceApplicationWrapper wrapper = new SingleInstanceApplicationWrapper();
            wrapper.Run(args);
        }
    }
}
