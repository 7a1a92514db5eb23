using System.Drawing;
using System.Windows.Forms;

namespace EasyMiner
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBox_address, textBox1;
        private Button button1, startMining, stopMining, saveConfigs;
        private ProgressBar progressBar1;
        private CheckBox checkBox_autostartApp, checkBox_autostartMining, checkBox_startMinimized, checkBox_startMiningOnIdle;
        private Label labelHashrate30m, labelHashrate3h, labelBlocksFound, labelPaymentsTotal, labelPending, labelLastShare, labelPaidTotal, labelWorkersTotal;
        private DataGridView dataGridView1;
        private WebBrowser webBrowser1;
        private Timer timer1;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Text = "EasyMiner";
            ClientSize = new Size(640, 480);
            Place(new Label { Text = "Wallet address:", AutoSize = true }, "labelAddress", 12, 15);
            textBox_address = Place(new TextBox { Width = 390 }, "textBox_address", 120, 12);
            button1 = Place(new Button { Text = "Pool stats", Width = 100 }, "button1", 528, 10);
            startMining = Place(new Button { Text = "Start mining", Width = 100 }, "startMining", 12, 40);
            stopMining = Place(new Button { Text = "Stop mining", Width = 100, Enabled = false }, "stopMining", 118, 40);
            saveConfigs = Place(new Button { Text = "Save", Width = 100 }, "saveConfigs", 224, 40);
            progressBar1 = Place(new ProgressBar { Width = 298 }, "progressBar1", 330, 40);
            checkBox_autostartApp = Place(new CheckBox { Text = "Start with Windows", AutoSize = true }, "checkBox_autostartApp", 12, 72);
            checkBox_autostartMining = Place(new CheckBox { Text = "Autostart mining", AutoSize = true }, "checkBox_autostartMining", 170, 72);
            checkBox_startMinimized = Place(new CheckBox { Text = "Start minimized", AutoSize = true }, "checkBox_startMinimized", 328, 72);
            checkBox_startMiningOnIdle = Place(new CheckBox { Text = "Start mining when idle", AutoSize = true }, "checkBox_startMiningOnIdle", 470, 72);
            labelHashrate30m = Pair("labelHashrate30m", "Hashrate 30m:", 0);
            labelHashrate3h = Pair("labelHashrate3h", "Hashrate 3h:", 1);
            labelBlocksFound = Pair("labelBlocksFound", "Blocks found:", 2);
            labelPaymentsTotal = Pair("labelPaymentsTotal", "Payments:", 3);
            labelPending = Pair("labelPending", "Pending:", 4);
            labelLastShare = Pair("labelLastShare", "Last share:", 5);
            labelPaidTotal = Pair("labelPaidTotal", "Paid total:", 6);
            labelWorkersTotal = Pair("labelWorkersTotal", "Workers:", 7);
            dataGridView1 = Place(new DataGridView { Size = new Size(300, 150), ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill }, "dataGridView1", 12, 196);
            webBrowser1 = Place(new WebBrowser { Size = new Size(304, 150), Visible = false }, "webBrowser1", 324, 196);
            textBox1 = Place(new TextBox { Size = new Size(616, 120), Multiline = true, ScrollBars = ScrollBars.Vertical }, "textBox1", 12, 352);
            timer1 = new Timer(components) { Interval = 5000 };
            button1.Click += button1_Click;
            startMining.Click += startMining_Click;
            stopMining.Click += stopMining_Click;
            saveConfigs.Click += saveConfigs_Click;
            checkBox_autostartApp.CheckedChanged += checkBox_autostartApp_CheckedChanged;
            checkBox_autostartMining.CheckedChanged += checkBox_autostartMining_CheckedChanged;
            checkBox_startMinimized.CheckedChanged += checkBox_startMinimized_CheckedChanged;
            checkBox_startMiningOnIdle.CheckedChanged += checkBox_startMiningOnIdle_CheckedChanged;
            timer1.Tick += checkMinerStatus;
        }

        private T Place<T>(T control, string name, int x, int y) where T : Control
        {
            control.Name = name;
            control.Location = new Point(x, y);
            Controls.Add(control);
            return control;
        }

        private Label Pair(string name, string caption, int i)
        {
            Place(new Label { Text = caption, AutoSize = true }, name + "Caption", 12 + i / 4 * 316, 108 + i % 4 * 22);
            return Place(new Label { Text = "-", AutoSize = true }, name, 132 + i / 4 * 316, 108 + i % 4 * 22);
        }
    }
}
