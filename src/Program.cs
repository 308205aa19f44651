/*
 * Starts the Windows Forms message loop with visual styles enabled and Form1 as the main window,
 * returning when that form closes.
 */
using System;
using System.Windows.Forms;

namespace GBLibMaker
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
