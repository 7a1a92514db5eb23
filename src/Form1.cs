/*
 * Desktop form that runs an external miner executable against the configured pool and shows its
 * status. The constructor loads settings from config.json into the controls, and can minimize the
 * window and start mining at once. startMining launches the process with the wallet address from
 * the text box and starts timer1. checkMinerStatus then shows the GPU list, a local page and pool
 * statistics while the process runs, and restores the buttons once it has exited. The minerProcess
 * field links starting, stopping and the status check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Management;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;

namespace EasyMiner
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Relative path, so it is resolved against the process's current working directory.
        /// </summary>
        private const string configFile = "config.json";
        /// <summary>
        /// Used as is when no config file exists; otherwise replaced in the constructor.
        /// </summary>
        private Config config = new Config();
        /// <summary>
        /// Copied from config once in the constructor; saving settings does not change it.
        /// </summary>
        private Server dataServer;
        /// <summary>
        /// Holds the last pool reply; its JSON fields are read by name at runtime.
        /// </summary>
        private dynamic dataPoolAPI;
        /// <summary>
        /// Null until mining is started for the first time.
        /// </summary>
        private Process minerProcess;

        public Form1()
        {
            InitializeComponent();
            if (File.Exists(configFile))
            {
                // Replaces the default object, so the server and miner path come from the file.
                config = JsonConvert.DeserializeObject<Config>(File.ReadAllText(configFile));
            }
            dataServer = config.server;
            textBox_address.Text = config.address;
            checkBox_autostartApp.Checked = config.autostartApp;
            checkBox_autostartMining.Checked = config.autostartMining;
            checkBox_startMinimized.Checked = config.startMinimized;
            checkBox_startMiningOnIdle.Checked = config.startMiningOnIdle;
            if (config.startMinimized)
            {
                WindowState = FormWindowState.Minimized;
            }
            if (config.autostartMining)
            {
                // Runs after the address box is filled, because the miner arguments read
                // textBox_address.
                startMining_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies only the fields the form can edit; server and miner are written back as they were
        /// loaded.
        /// </summary>
        private void saveConfigs_Click(object sender, EventArgs e)
        {
            config.address = textBox_address.Text;
            config.autostartApp = checkBox_autostartApp.Checked;
            config.autostartMining = checkBox_autostartMining.Checked;
            config.startMinimized = checkBox_startMinimized.Checked;
            config.startMiningOnIdle = checkBox_startMiningOnIdle.Checked;
            File.WriteAllText(configFile, JsonConvert.SerializeObject(config, Formatting.Indented));
        }

        private void SetStartup()
        {
            // Opens the per-user Run key, or creates it if it is missing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                if (checkBox_autostartApp.Checked)
                {
                    key.SetValue("EasyMiner", Application.ExecutablePath);
                }
                else
                {
                    // The false argument means no exception is thrown when the value is already
                    // absent.
                    key.DeleteValue("EasyMiner", false);
                }
            }
        }

        private void fillGpusTableView(object sender, EventArgs e)
        {
            // Binds one row per video controller, with a single Name column.
            dataGridView1.DataSource = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController").Get()
                .Cast<ManagementObject>().Select(gpu => new { Name = gpu["Name"] }).ToList();
        }

        private void startMining_Click(object sender, EventArgs e)
        {
            // Arguments are built by concatenation: url "p:1" and address "A" give "-epool p:1
            // -ewal A -epsw x". The address is read from the text box at click time, not from
            // saved settings.
            minerProcess = Process.Start(new ProcessStartInfo(config.miner, "-epool " + dataServer.url + " -ewal " + textBox_address.Text + " -epsw x") { UseShellExecute = false });
            progressBar1.Style = ProgressBarStyle.Marquee;
            startMining.Enabled = false;
            stopMining.Enabled = true;
            timer1.Start();
        }

        private void stopMining_Click(object sender, EventArgs e)
        {
            // Only ends the process; the next status check notices the exit and resets the
            // controls.
            minerProcess.Kill();
        }

        private bool IsRunning(Process process)
        {
            // Null covers the case where mining was never started.
            return process != null && !process.HasExited;
        }

        private void checkMinerStatus(object sender, EventArgs e)
        {
            if (IsRunning(minerProcess))
            {
                try
                {
                    fillGpusTableView(sender, e);
                    webBrowser1.Visible = true;
                    webBrowser1.Navigate("http://127.0.0.1:3333");
                    //we should read data from pool and miner
                    if (dataServer.api_url != "")
                    {
                        using (WebClient client = new WebClient())
                        {
                            // The wallet address is appended directly to api_url.
                            var json = client.DownloadString(dataServer.api_url + textBox_address.Text);
                            dataPoolAPI = JsonConvert.DeserializeObject(json);
                            // Hashrates are divided by 1,000,000, so 25000000 shows as "25 MH".
                            labelHashrate30m.Text = ((double)dataPoolAPI.currentHashrate / 1000000).ToString() + " MH";
                            labelHashrate3h.Text = ((double)dataPoolAPI.hashrate / 1000000).ToString() + " MH";
                            if (dataPoolAPI.stats.blocksFound != null)
                            {
                                labelBlocksFound.Text = dataPoolAPI.stats.blocksFound.ToString();
                            }
                            if (dataPoolAPI.paymentsTotal != null)
                            {
                                labelPaymentsTotal.Text = dataPoolAPI.paymentsTotal.ToString();
                            }
                            // calculate pending - valid for Nanopool, add for pools
                            if (dataPoolAPI.stats.immature != null || dataPoolAPI.stats.balance != null)
                            {
                                // A missing or null immature or balance counts as 0.
                                labelPending.Text = ((((double?)dataPoolAPI.stats.immature ?? 0) + ((double?)dataPoolAPI.stats.balance ?? 0)) / 1000000000).ToString("F4");
                            }
                            if (dataPoolAPI.stats.lastShare != null)
                            {
                                // Seconds since the Unix epoch minus lastShare: with now at 1000
                                // and lastShare 940 it shows "60s. ago".
                                labelLastShare.Text = ((int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - (int)dataPoolAPI.stats.lastShare).ToString() + "s. ago";
                            }
                            if (dataPoolAPI.stats.paid != null)
                            {
                                // Divided by 10^9 and shown with four decimals, so 1500000000
                                // becomes "1.5000".
                                labelPaidTotal.Text = ((double)dataPoolAPI.stats.paid / 1000000000).ToString("F4");
                            }
                            if (dataPoolAPI.workersTotal != null)
                            {
                                labelWorkersTotal.Text = dataPoolAPI.workersTotal.ToString();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is appended to the log; the labels keep their previous values.
                    textBox1.Text += ex.Message + "\r\n";
                }
            }
            else
            {
                // The process has exited or never started, so polling stops and Start is enabled
                // again.
                progressBar1.Style = ProgressBarStyle.Continuous;
                textBox1.Text += "Process not running!\r\n";
                timer1.Stop();
                startMining.Enabled = true;
                stopMining.Enabled = false;
                webBrowser1.Visible = false;
            }

        }
    }
}
