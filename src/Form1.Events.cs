/*
 * Settings checkboxes on the form save the configuration as soon as they change, by clicking the
 * save button in code. The autostart-app box then also calls SetStartup. The form's Dispose
 * override is here too.
 */
using System;
using System.Management;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Timers;
using System.IO.Compression;
using AutoUpdaterDotNET;

namespace EasyMiner
{
    public partial class Form1 : Form
    {

        #region Events

        //autostart app
        private void checkBox_autostartApp_CheckedChanged(object sender, EventArgs e)
        {
            // PerformClick raises the save button's Click event, so the save runs exactly as if
            // the user had pressed the button.
            saveConfigs.PerformClick();
            SetStartup();
        }

        //autostart mining
        private void checkBox_autostartMining_CheckedChanged(object sender, EventArgs e)
        {
            saveConfigs.PerformClick();
        }

        //start minimized
        private void checkBox_startMinimized_CheckedChanged(object sender, EventArgs e)
        {
            saveConfigs.PerformClick();
        }

        //start mining when idle
        private void checkBox_startMiningOnIdle_CheckedChanged(object sender, EventArgs e)
        {
            saveConfigs.PerformClick();
        }

        private void checkIdle(object sender, EventArgs e)
        {
        }

        #endregion

        //clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose, not during
            // finalization, and only when the container exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
