using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SecureMagDemo.Tests
{
    // Drives Form1 as Program starts it, on the stand-in reader of stubs/. The tests share that one
    // reader, so they stay in this one class and run one after another.
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// A fresh name per run, so two test runs never write into each other's reader.
        /// </summary>
        static readonly string SwipePipe = Path.Combine(Path.GetTempPath(), "reader-swipe-" + Guid.NewGuid().ToString("N"));
        private readonly Form1 form = new Form1();

        static Form1Tests()
        {
            // Set before any Form1 exists, because each test instance builds its form at
            // construction.
            Environment.SetEnvironmentVariable("READER_SWIPE_PIPE", SwipePipe);
        }

        public Form1Tests()
        {
            form.Show();
        }

        public void Dispose()
        {
            // Leaves the shared reader closed, so the next test starts from the state
            // Start_ListsTheReaderWithTheGroupsDisabled expects.
            if (Get<Button>("btn_OpenClose").Text == "CloseDevice")
            {
                Click("btn_OpenClose");
            }
            form.Close();
        }

        private T Get<T>(string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private void Click(string name)
        {
            Get<Button>(name).PerformClick();
        }

        // Lets the form handle its messages until the condition holds or 5 s have passed.
        private void WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private string WaitForReceived(string text)
        {
            TextBox received = Get<TextBox>("tx_ReceiveData");
            WaitUntil(() => received.Text.Contains(text));
            return received.Text;
        }

        private void Open()
        {
            ComboBox devices = Get<ComboBox>("cbb_devlist");
            // The list is filled again when it drops down, as for a person picking the reader.
            devices.DroppedDown = true;
            devices.DroppedDown = false;
            // Single throws unless exactly one listed device contains 0acd.
            devices.SelectedItem = devices.Items.Cast<string>().Single(d => d.Contains("0acd"));
            Click("btn_OpenClose");
        }

        private void Swipe(string line)
        {
            WaitUntil(() => File.Exists(SwipePipe));
            using (FileStream pipe = new FileStream(SwipePipe, FileMode.Open, FileAccess.Write))
            {
                byte[] bytes = Encoding.ASCII.GetBytes(line + "\n");
                pipe.Write(bytes, 0, bytes.Length);
            }
        }

        [Fact]
        public void Start_ListsTheReaderWithTheGroupsDisabled()
        {
            Assert.Contains(Get<ComboBox>("cbb_devlist").Items.Cast<string>(), d => d.StartsWith(@"\\?\hid#vid_0acd&"));
            Assert.False(Get<GroupBox>("groupBox2").Enabled);
            Assert.False(Get<GroupBox>("groupBox5").Enabled);
        }

        [Fact]
        public void OpenAndClose_EnableThenDisableTheGroups()
        {
            Open();
            Assert.Equal("CloseDevice", Get<Button>("btn_OpenClose").Text);
            Assert.True(Get<GroupBox>("groupBox2").Enabled);
            Assert.True(Get<GroupBox>("groupBox5").Enabled);

            Click("btn_OpenClose");
            Assert.Equal("OpenDevice", Get<Button>("btn_OpenClose").Text);
            Assert.False(Get<GroupBox>("groupBox5").Enabled);
        }

        [Fact]
        public void Send_TypedHexCommand_IsFramedAndAnswered()
        {
            Open();
            Get<CheckBox>("checkBox_Output").Checked = true;
            Get<ComboBox>("cbb_CmdInput").Text = "52 22";
            Click("btn_Send");

            // Waits for the reply before asserting, since it arrives after the send line.
            string received = WaitForReceived("Recv:\r\n02 06 ");
            // The last byte is the XOR of every byte before it: 02^52^22^03 = 71.
            Assert.Contains("Send:02 52 22 03 71 \r\n", received);
            Assert.Contains("Recv:\r\n02 06 ", received);
        }

        [Fact]
        public void Send_WithSISO_FramesAndAnswersInSISO()
        {
            Open();
            Get<CheckBox>("checkBox_Output").Checked = true;
            Get<RadioButton>("rbtnSI").Checked = true;
            Get<ComboBox>("cbb_CmdInput").Text = "53 1a 01 31";
            Click("btn_Send");

            string received = WaitForReceived("Recv:\r\n0F 06 0E 07 \r\n");
            // SI mode swaps 02/03 for 0F/0E; the XOR still covers all bytes: 0F^53^1A^01^31^0E =
            // 78.
            Assert.Contains("Send:0F 53 1A 01 31 0E 78 \r\n", received);
            Assert.Contains("Recv:\r\n0F 06 0E 07 \r\n", received);
        }

        [Fact]
        public void ReadFW_ShowsTheVersionAnswerInTheTextView()
        {
            Open();
            Click("btn_ReadFW");

            string received = WaitForReceived("Recv:\r\n[02][06]");
            // Bytes outside 0x20..0x7E show as [XX].
            Assert.Contains("Send:[02]R\"[03]q\r\n", received);
            Assert.Matches(@"Recv:\r\n\[02\]\[06\][ -~]+\[03\]", received);
        }

        [Fact]
        public void ModeButton_SendsTheModeAndClosesTheDevice()
        {
            Open();
            Get<CheckBox>("checkBox_Output").Checked = true;
            Click("btn_UsbHid");

            // The mode command closes the device before any answer is read, so only the send line
            // is checked.
            Assert.Contains("Send:02 53 23 01 31 03 41 \r\n", Get<TextBox>("tx_ReceiveData").Text);
            Assert.Equal("OpenDevice", Get<Button>("btn_OpenClose").Text);
            Assert.False(Get<GroupBox>("groupBox2").Enabled);

            // Reopened, it shows a swipe once.
            Open();
            Swipe("%B5500000000000004^ROE/JANE^2612101?");
            WaitForReceived("^2612101?");
            // Gives a doubled swipe time to show before the count.
            Thread.Sleep(100);
            Application.DoEvents();
            Assert.Single(Regex.Matches(Get<TextBox>("tx_ReceiveData").Text, "ROE/JANE").Cast<Match>());
        }

        [Fact]
        public void LoadSN_SendsSerialNumberFramedWithSTX()
        {
            Open();
            Get<CheckBox>("checkBox_Output").Checked = true;
            // Even with SI chosen, the serial number load is framed with 02 and 03.
            Get<RadioButton>("rbtnSI").Checked = true;
            Get<TextBox>("txtLoadSN").Text = "123";
            Click("btnLoadSN");

            string received = WaitForReceived("Recv:\r\n02 06 03 07 \r\n");
            // XOR check: 02^53^4E^0A^31^32^33^03 = 26.
            Assert.Contains("Send:02 53 4E 0A 31 32 33 03 26 \r\n", received);
            Assert.Contains("Recv:\r\n02 06 03 07 \r\n", received);
        }

        [Fact]
        public void Swipe_ShowsTheTrackTextFromFirstStartSentinelToLastQuestionMark()
        {
            Open();
            // The TLV before the first '%' is dropped, and each card ends with an empty line.
            Swipe("TLV%B4111111111111111^DOE/JOHN^2512101?;4111111111111111=2512101?\r");

            string firstCard = "%B4111111111111111^DOE/JOHN^2512101?;4111111111111111=2512101?\r\n\r\n";
            Assert.Equal(firstCard, WaitForReceived("=2512101?"));

            // A card with no track 1 starts at track 2's sentinel.
            Swipe("TLV;5500000000000004=2612101?\r");
            // Earlier cards stay in the box, so the second is appended to the first.
            Assert.Equal(firstCard + ";5500000000000004=2612101?\r\n\r\n", WaitForReceived("=2612101?"));
        }
    }
}
