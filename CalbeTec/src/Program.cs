using System;
using System.Windows.Forms;

namespace CalbeTec
{
    static class Program
    {
        /// <summary>
        /// STA is needed by the folder pickers the screens open.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainConfiguration());
        }
    }
}
