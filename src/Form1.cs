using System;
using System.Linq;
using System.Net;
using System.Management;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EasyMiner
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Polling handler: while the miner process runs it refreshes the views and pool figures,
        /// otherwise it resets the controls and stops the timer that calls it.
        /// </summary>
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
                            // The wallet address is appended straight to the pool API URL, so
                            // api_url must end where the address belongs.
                            var json = client.DownloadString(dataServer.api_url + textBox_address.Text);
                            // Deserialized without a type, so dataPoolAPI is dynamic and a missing
                            // field only fails when it is read.
                            dataPoolAPI = JsonConvert.DeserializeObject(json.ToString());
                            labelHashrate30m.Text = (dataPoolAPI.currentHashrate / 1000000).ToString() + " MH";
                            labelHashrate3h.Text = (dataPoolAPI.hashrate / 1000000).ToString() + " MH";
                            if (dataPoolAPI.stats.blocksFound != null)
                            {
                                labelBlocksFound.Text = dataPoolAPI.stats.blocksFound.ToString();
                            }
                            if (dataPoolAPI.paymentsTotal != null)
                            {
                                labelPaymentsTotal.Text = dataPoolAPI.paymentsTotal.ToString();
                            }
                            // caulcuate pending - valid for Nanopool, add for pools
                            if (dataPoolAPI.stats.immature != null || dataPoolAPI.stats.balance != null)
                            {
                                // Both casts run even if only one value is present, so a null
                                // immature or balance throws and the catch logs it.
                                labelPending.Text = (((double)dataPoolAPI.stats.immature + (double)dataPoolAPI.stats.balance) / 1000000000).ToString("F4");
                            }
                            if (dataPoolAPI.stats.lastShare != null)
                            {
                                // lastShare is Unix seconds; if now is 1700000100 and lastShare is
                                // 1700000040, the label shows "60s. ago".
                                labelLastShare.Text = ((int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - (int)dataPoolAPI.stats.lastShare).ToString() + "s. ago";
                            }
                            if (dataPoolAPI.stats.paid != null)
                            {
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
                    // Any download, parse or field error is only logged, so the timer keeps
                    // polling on the next tick.
                    textBox1.Text += ex.Message + "\r\n";
                }
            }
            else
            {
                progressBar1.Style = ProgressBarStyle.Continuous;
                textBox1.Text += "Process not running!\r\n";
                // Stopping the timer here ends polling until mining is started again.
                timer1.Stop();
                startMining.Enabled = true;
                stopMining.Enabled = false;
                webBrowser1.Visible = false;
            }

        }
    }
}
