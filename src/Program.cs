/*
 * Runs the Windows Forms message loop with Splash as its main form.
 */
using System;
using System.Windows.Forms;

namespace DrasaDex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Splash());
        }
    }
}
