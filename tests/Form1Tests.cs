using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;

namespace EasyMiner.Tests
{
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own random folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private Form1 form;

        public Form1Tests()
        {
            Directory.CreateDirectory(folder);
            // Relative paths such as config.json and the stats files resolve against this folder,
            // both here and in the form.
            Directory.SetCurrentDirectory(folder);
            long lastShare = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
            // Worked values: 152500000 shows as "152.5 MH", pending (1500000000 + 1000000000) /
            // 1e9 shows as "2.5000", paid 7250000000 shows as "7.2500", and a share 60 seconds old
            // shows as "Ns. ago".
            File.WriteAllText("full", "{currentHashrate:152500000,hashrate:1500000,paymentsTotal:3,workersTotal:2,stats:{blocksFound:1,immature:1500000000,balance:1000000000,paid:7250000000,lastShare:" + lastShare + "}}");
            // Pending is 3000000000 / 1e9 = "3.0000" with immature null; fields absent here must
            // leave earlier label values untouched.
            File.WriteAllText("partial", "{currentHashrate:1500000,hashrate:0,stats:{immature:null,balance:3000000000}}");
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
        }

        private void Show(Config config)
        {
            // Gives a file URI ending in '/', so the folder serves as the API base.
            config.server.api_url = new Uri(folder + "/").AbsoluteUri;
            File.WriteAllText("config.json", JsonConvert.SerializeObject(config));
            form = new Form1();
            form.Show();
        }

        private T Get<T>(string name) where T : Control
        {
            // Searches nested controls too; [0] throws when no control has that name.
            return (T)form.Controls.Find(name, true)[0];
        }

        private static void Pump(int milliseconds)
        {
            // Runs DoEvents every 20 ms until the deadline, so timer ticks and handlers run on
            // this thread.
            for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(20))
            {
                Application.DoEvents();
            }
        }

        [Fact]
        public void PoolStatsFillLabelsThenGpuTable()
        {
            // Two names give two table rows.
            Environment.SetEnvironmentVariable("GPUS", "RX 580;GTX 1070");
            Show(new Config { address = "full" });
            Get<Button>("button1").PerformClick();
            Assert.Equal("152.5 MH", Get<Label>("labelHashrate30m").Text);
            Assert.Equal("1", Get<Label>("labelBlocksFound").Text);
            Assert.Equal("3", Get<Label>("labelPaymentsTotal").Text);
            Assert.Equal("2.5000", Get<Label>("labelPending").Text);
            Assert.Matches(@"^\d+s\. ago$", Get<Label>("labelLastShare").Text);
            Assert.Equal("7.2500", Get<Label>("labelPaidTotal").Text);
            Assert.Equal("2", Get<Label>("labelWorkersTotal").Text);
            Assert.Equal(2, Get<DataGridView>("dataGridView1").Rows.Count);

            Get<TextBox>("textBox_address").Text = "partial";
            Get<Button>("button1").PerformClick();
            Assert.Equal("3.0000", Get<Label>("labelPending").Text);
            Assert.Equal("7.2500", Get<Label>("labelPaidTotal").Text);
            Assert.Equal("1", Get<Label>("labelBlocksFound").Text);
        }

        [Fact]
        public void MiningStartsPollsAndStops()
        {
            // Points four levels up from the build output to the stub miner.
            Show(new Config { address = "partial", miner = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/miner")) });
            Button startMining = Get<Button>("startMining");
            startMining.PerformClick();
            // Lasts longer than the 5000 ms timer interval, so at least one poll runs.
            Pump(6000);
            Assert.False(startMining.Enabled);
            Assert.Equal("1.5 MH", Get<Label>("labelHashrate30m").Text);
            Assert.Equal("3.0000", Get<Label>("labelPending").Text);

            Get<Button>("stopMining").PerformClick();
            Pump(5500);
            Assert.Contains("Process not running!", Get<TextBox>("textBox1").Text);
            Assert.True(startMining.Enabled);
        }

        [Fact]
        public void SettingsAreSavedAndRestoredAtStart()
        {
            Show(new Config());
            Get<TextBox>("textBox_address").Text = "0xabc";
            Get<CheckBox>("checkBox_startMinimized").Checked = true;
            Config saved = JsonConvert.DeserializeObject<Config>(File.ReadAllText("config.json"));
            Assert.Equal("0xabc", saved.address);
            Assert.True(saved.startMinimized);

            form.Dispose();
            // Reads config.json in the constructor without Show, so start-minimized applies.
            form = new Form1();
            Assert.Equal(FormWindowState.Minimized, form.WindowState);
            Assert.Equal("0xabc", Get<TextBox>("textBox_address").Text);
            Assert.True(Get<CheckBox>("checkBox_startMinimized").Checked);
        }

        [Fact]
        public void StartWithWindowsAddsAndRemovesTheRunEntry()
        {
            Show(new Config());
            const string run = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
            Get<CheckBox>("checkBox_autostartApp").Checked = true;
            // The Run key value named EasyMiner holds the executable path.
            Assert.Equal(Application.ExecutablePath, Registry.GetValue(run, "EasyMiner", null));
            Get<CheckBox>("checkBox_autostartApp").Checked = false;
            Assert.Null(Registry.GetValue(run, "EasyMiner", null));
        }
    }
}
