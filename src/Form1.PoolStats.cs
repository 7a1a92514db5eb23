/*
 * Fetches pool statistics for the typed address from a JSON web API and shows them in the form's
 * labels, then refreshes the GPU table. The response is kept in the dynamic field dataPoolAPI, and
 * each optional stat updates its label only when present, so absent values leave the label's
 * previous text.
 */
namespace EasyMiner {
    public partial class Form1 : System.Windows.Forms.Form {
           private void button1_Click(object sender, System.EventArgs e)
           {
               using (var client = new System.Net.WebClient())
               {
                   // The address text is appended directly to api_url, and nothing in this method
                   // catches download or parse errors.
                   string result = client.DownloadString(dataServer.api_url + textBox_address.Text);
                   dataPoolAPI = Newtonsoft.Json.JsonConvert.DeserializeObject(result);
                   // dataPoolAPI is dynamic, so the hashrate is cast to double: 1500000 shows "1.5 MH".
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

                   if (dataPoolAPI.stats.immature != null || dataPoolAPI.stats.balance != null)
                   {
                       // A missing or null immature or balance counts as 0.
                       double unverifiedBalance = (double?)dataPoolAPI.stats.immature ?? 0;
                       unverifiedBalance += (double?)dataPoolAPI.stats.balance ?? 0;

                       // Pending is shown in whole units with four decimals: 1500000000 becomes
                       // "1.5000".
                       labelPending.Text = (unverifiedBalance / 1000000000).ToString("F4");
                   }

                   if (dataPoolAPI.stats.lastShare != null)
                   {
                       // Age is Unix seconds now minus lastShare: now 1000 and lastShare 970 gives
                       // "30s. ago".
                       labelLastShare.Text = (((int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds) - (int)dataPoolAPI.stats.lastShare).ToString() + "s. ago";

                   }

                   if (dataPoolAPI.stats.paid != null)
                   {
                       // Uses the same divisor and format as the pending balance.
                       labelPaidTotal.Text = ((double)dataPoolAPI.stats.paid / 1000000000).ToString("F4");
                   }

                   if (dataPoolAPI.workersTotal != null)
                   {
                       labelWorkersTotal.Text = dataPoolAPI.workersTotal.ToString();
                   }

                   // The GPU table is refreshed last, after all labels are set.
                   fillGpusTableView(sender, e);
               }
           }
    }
}
