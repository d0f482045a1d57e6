/*
 * Drives a card-reader test window that talks to one device at a time, over a serial COM port or
 * over HID; which one depends on whether the selected device name starts with "COM". Commands from
 * the buttons or from typed hex are framed by RespToUsb (start byte, payload, end byte, XOR
 * checksum) and written to that link. Replies arrive three ways: the serial DataReceived event,
 * the HID dataReceived event with swipe data, and a background thread polling HID feature reports
 * every 20 ms. Each of them writes text to the receive box through SetRecvBoxSafe, which marshals
 * to the UI thread. The open/close button caption holds the connection state.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SecureMagDemo
{
    public partial class Form1 : Form
    {
        

        #region Const Define

        /// <summary>
        /// Used only by btn_Send_Click to turn the typed command text into bytes.
        /// </summary>
        private MyLib mylib = new MyLib();
        /// <summary>
        /// Size of the frame buffer in RespToUsb. Three bytes go to framing, so a payload longer
        /// than 2045 bytes would index past the end.
        /// </summary>
        const int MAX_BUFF_SIZE = 2048;
        /// <summary>
        /// The STX/ETX pair frames a command when rbtnSTX is checked; otherwise the SI/SO pair is
        /// used.
        /// </summary>
        const int STX = 0x02;
        const int ETX = 0x03;
        const int SI = 0x0f;
        const int SO = 0x0e;
        const int SETCOMMAND = 0x53;
        const int READCOMMAND = 0x52;
        const int ACK = 0x06;
        const int NAK = 0x15;

        #endregion

        /// <summary>
        /// HID link, used whenever the selected device name does not start with "COM".
        /// </summary>
        private Hid myHid = new Hid();
        /// <summary>
        /// Stays null until a COM device is first opened. It is disposed and replaced on every
        /// open.
        /// </summary>
        private SerialPort comport;

        /// <summary>
        /// Only started for HID devices; serial replies come through the port's DataReceived event
        /// instead.
        /// </summary>
        private Thread readFeatureThread;
        public Form1()
        {
            InitializeComponent();
        }


        //Set InputBox Data with Multiple Thread
        public void SetRecvBoxSafe(string text)
        {
            // Invoke is synchronous, so a worker thread calling this waits until the text has been
            // appended on the UI thread.
            if (this.tx_ReceiveData.InvokeRequired)//InvokeRequired compares the control's thread ID with the calling thread's ID; if they are not the same it returns true
            {
                // Re-enters this same method through a delegate on the UI thread, where
                // InvokeRequired is false and the else branch runs.
                SetRecvBoxSafeCallback d = new SetRecvBoxSafeCallback(SetRecvBoxSafe);//recursive
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.tx_ReceiveData.AppendText(text);
            }
        }

        public void SetButtonSafe(string text)
        {
            if (this.btn_OpenClose.InvokeRequired)
            {
                SetButtonSafeCallback d = new SetButtonSafeCallback(SetButtonSafe);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.btn_OpenClose.Text = text;
            }
        }

        /// <summary>
        /// The caption doubles as connection state. btn_OpenClose_Click compares it with
        /// "OpenDevice", so changing the captions set through SetButtonSafe changes that logic.
        /// </summary>
        public string GetButton()
        {
            return this.btn_OpenClose.Text;
        }

        /// <summary>
        /// Builds the frame [start][payload][end][XOR]. For example, payload 52 22 with STX/ETX
        /// gives 02 52 22 03, then XOR 02^52^22^03 = 71, so 5 bytes go out.
        /// </summary>
        private void RespToUsb(Byte[] datas, int len)
        {
            Byte[] sendBuff = new Byte[MAX_BUFF_SIZE];
            int uLen = 0;
            if (rbtnSTX.Checked)
            {
                sendBuff[0] = STX;
            }
            else
            {
                sendBuff[0] = SI;
            }
            Array.Copy(datas, 0, sendBuff, 1, len);

            if (rbtnSTX.Checked)
            {
                sendBuff[1 + len] = ETX;
            }
            else
            {
                sendBuff[1 + len] = SO;
            }
            // The checksum covers every byte before it, including the start and end bytes.
            sendBuff[2 + len] = CalcXOR(sendBuff, 2 + len);
            uLen = 3 + len;
            SetRecvBoxSafe("\r\nSend:");
            // The sent frame is echoed to the receive box before it is written, in whichever
            // format the hex checkbox selects.
            if (checkBox_Output.Checked)
            {
                PrintHexBuff(sendBuff, 0, uLen);
            }
            else
            {
                PrintAscAndBcd(sendBuff, 0, uLen);
            }
            //if the device is vcom
            if (cbb_devlist.Text.Length >= 3 && cbb_devlist.Text[0] == 'C' && cbb_devlist.Text[1] == 'O' && cbb_devlist.Text[2] == 'M')
            {
                comport.Write(sendBuff, 0, uLen);
                return;
            }
            myHid.ControlTransfer(sendBuff, uLen);



        }

        //caculate xor
        private byte CalcXOR(byte[] datas, int len)
        {
            int i = 0;
            byte XOR = 0;
            for (i = 0; i < len; i++)
            {
                XOR ^= datas[i];
            }
            return XOR;
        }

        private void PrintHexBuff(byte[] buff, int len)
        {
            string tString = null;
            for (int i = 0; i < len; i++)
            {
                tString += buff[i].ToString("X02");
                tString += " ";
            }
            tString += "\r\n";

        }

        private void PrintHexBuff(byte[] buff, int offset, int len)
        {
            string tString = null;
            for (int i = offset; i < (offset + len); i++)
            {
                tString += buff[i].ToString("X02");
                tString += " ";
            }
            tString += "\r\n";
            SetRecvBoxSafe(tString);
        }
        /// <summary>
        /// Prints bytes 0x20 to 0x7E as characters, CR as a line break and all other bytes as
        /// bracketed hex. For example, 02 41 0D 03 prints as "[02]A", a line break, then "[03]".
        /// </summary>
        public void PrintAscAndBcd(byte[] buff, int offset, int len)
        {

            string tString = string.Empty;
            for (int i = offset; i < (offset + len); i++)
            {
                if ((buff[i] < 0x20) || (buff[i] > 0x7E))
                {
                    if (buff[i] == 0x0D)
                    {
                        tString += "\r\n";
                    }
                    else
                    {
                        tString += "[" + buff[i].ToString("X02") + "]";
                    }
                }
                else
                {
                    tString += Convert.ToChar(buff[i]);
                }
            }
            tString += "\r\n";
            SetRecvBoxSafe(tString);
        }

        /// <summary>
        /// Runs on readFeatureThread until aborted, polling Hid.ReadFeature every 20 ms and
        /// printing only polls that return a positive count.
        /// </summary>
        public void ReadFeature()
        {
            while (true)
            {
                int count;
                Byte[] datas = Hid.ReadFeature(out count);
                if (count > 0)
                {
                    SetRecvBoxSafe("\r\nRecv:\r\n");
                    if (checkBox_Output.Checked)
                    {
                        PrintHexBuff(datas, 0, count);
                    }
                    else
                    {
                        PrintAscAndBcd(datas, 0, count);
                    }

                }
                // Zeroes the returned array after each poll.
                Array.Clear(datas, 0, datas.Length);
                Thread.Sleep(20);

            }
        }

        private void btn_OpenClose_Click(object sender, EventArgs e)
        {
            // The caption is the state: "OpenDevice" means nothing is open, and any other text
            // takes the close branch.
            if (GetButton() == "OpenDevice")
            {
                if ((this.cbb_devlist.Text.Length >= 3) && (this.cbb_devlist.Text[0] == 'C') && (this.cbb_devlist.Text[1] == 'O') && (this.cbb_devlist.Text[2] == 'M'))
                {
                    try
                    {
                        //if the port is open,close it
                        if (comport != null)
                        {
                            // Releases a port left from an earlier open before the same or another
                            // name is opened again.
                            comport.Dispose();
                        }
                        //Set the comport's property
                        comport = new SerialPort(cbb_devlist.SelectedItem.ToString(), 115200, Parity.None, 8, StopBits.One);
                        comport.Handshake = Handshake.None;
                        if (!comport.IsOpen)
                        {
                            comport.Open();
                        }
                        this.groupBox2.Enabled = true;
                        this.groupBox5.Enabled = true;
                        SetButtonSafe("CloseDevice");



                        // The handler is attached to the new SerialPort object only, so a port
                        // disposed earlier raises nothing into this form.
                        comport.DataReceived += new SerialDataReceivedEventHandler(comport_DataReceived);//订阅事件，当接收到数据时触发

                    }
                    catch (System.IO.IOException ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                    }

                }
                else
                {

                    // Clears the list entries before the open; the device path is read from the
                    // combo box text on the next line.
                    cbb_devlist.Items.Clear();
                    //Open device success
                    myHid.OpenDevice(cbb_devlist.Text, true);
                    if (myHid.deviceConnected)
                    {
                        //enable command and function groupbox
                        this.groupBox2.Enabled = true;
                        this.groupBox5.Enabled = true;

                        SetButtonSafe("CloseDevice");
                        myHid.dataReceived += new Hid.dataReceivedEvent(device_dataReceived);

                        //Start the thread which Read Feature
                        readFeatureThread = new Thread(this.ReadFeature);
                        // A background thread does not keep the process alive after the form
                        // closes.
                        readFeatureThread.IsBackground = true;
                        readFeatureThread.Start();

                    }
                    else
                    {
                        MessageBox.Show("Open device error!");
                    }
                }
            }
            else//CloseDevice
            {
                // Unsubscribes before closing, so swipe events stop reaching the form.
                myHid.dataReceived -= device_dataReceived;
                this.groupBox2.Enabled = false;
                this.groupBox5.Enabled = false;
                SetButtonSafe("OpenDevice");
                myHid.CloseDevice();
                if (comport != null)
                {
                    comport.Dispose();
                }
                if (readFeatureThread != null)
                {
                    readFeatureThread.Abort();
                }


            }
        }


        public delegate void Display();

        /// <summary>
        /// Reads only the bytes buffered at the moment it runs; bytes that arrive later raise
        /// another DataReceived.
        /// </summary>
        private void DisplayText()
        {
            byte[] datas = new byte[comport.BytesToRead];

            //读取数据
            comport.Read(datas, 0, datas.Length);

            //显示数据
            SetRecvBoxSafe("\r\nRecv:\r\n");
            if (checkBox_Output.Checked)
            {
                PrintHexBuff(datas, 0, datas.Length);
            }
            else
            {
                PrintAscAndBcd(datas, 0, datas.Length);
            }
        }
        private void comport_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // DataReceived is raised on a secondary thread, so the read and the printing are
            // pushed to the UI thread through Invoke.
            if (comport.BytesToRead > 0)
            {
                Display d = new Display(DisplayText);
                this.Invoke(d);
            }
        }


        private delegate void SetRecvBoxSafeCallback(string text);
        private delegate void SetButtonSafeCallback(string text);

        private void btn_Send_Click(object sender, EventArgs e)
        {
            string inputData = cbb_CmdInput.Text;
            if (inputData.Length == 0)
            {
                MessageBox.Show("Please input command!");
            }
            else
            {
                // Buffer holds half the input length plus one. Only the count returned by
                // GetHexFromString is framed and sent, not the whole array.
                System.Byte[] byteRet = new System.Byte[inputData.Length / 2 + 1];
                int len = mylib.GetHexFromString(inputData, byteRet);
                RespToUsb(byteRet, len);
            }

        }
        //receive hid data event
        /*
         * parameter data[] don't include data generation route and len.
         * data[0] contains 0x09,data[1]~datar[3] contains 13~26h bytes of track report
         * data[4]~data[datar.lenght-1] contain data of TLV%XX^...?
         */
        private void device_dataReceived(byte[] data)
        {
            // Expects at least 4 bytes. The slice runs from the first '%' to the last '?'
            // inclusive. A card with no track 1 starts at the first ';'; with neither, the slice
            // starts at the beginning, and with no '?' after its start it runs to the end.
            byte[] tracksdata = new byte[data.Length - 4];
            // Skips the first four bytes, which the comment above describes as a header. For
            // example, if the rest reads "ab%B1?;45?zz", then i = 2 and j = 10, so "%B1?;45?" is
            // shown.
            Array.Copy(data, 4, tracksdata, 0, data.Length - 4);
            string tString = Encoding.ASCII.GetString(tracksdata);
            int i = tString.IndexOf('%');
            if (i < 0)
            {
                i = Math.Max(tString.IndexOf(';'), 0);
            }
            int j = tString.LastIndexOf('?') + 1;
            string szResponse = tString.Substring(i, (j > i ? j : tString.Length) - i)+"\r\n\r\n";
            SetRecvBoxSafe(szResponse);
        }

        /// <summary>
        /// Lists every COM port, then at most one HID path: the first one containing "0acd" or
        /// "6352". The method returns as soon as it finds that path. The open button is enabled
        /// only if at least one entry was added, and the first entry is selected.
        /// </summary>
        public void RefreshDevice()
        {
            List<string> hidPaths = new List<string>();
            //Get Hid Device
            myHid.GetHidDeviceList(ref hidPaths);
            // Blanks the text so a stale selection does not remain when the list is rebuilt.
            this.cbb_devlist.Text = "";
            //Get Vcom Device
            string[] portNames = System.IO.Ports.SerialPort.GetPortNames();
            for (int i = 0; i < portNames.Count(); i++)
            {
                cbb_devlist.Items.Add(portNames[i]);
                this.btn_OpenClose.Enabled = true;
                cbb_devlist.SelectedIndex = 0;
            }

            //Pick out the supported HID devices
            for (int i = 0; i < hidPaths.Count; i++)
            {
                if (hidPaths[i].Contains("0acd"))
                {
                    cbb_devlist.Items.Add(hidPaths[i]);
                    this.btn_OpenClose.Enabled = true;
                    cbb_devlist.SelectedIndex = 0;
                    return;
                }
                else//VID_6352&PID_FC8E.ref  _class_guid_00000028#8
                {
                    if ((hidPaths[i].Contains("6352")))
                    {
                        cbb_devlist.Items.Add(hidPaths[i]);
                        this.btn_OpenClose.Enabled = true;
                        cbb_devlist.SelectedIndex = 0;
                        return;
                    }
                }
            }

        }


        /// <summary>
        /// Both command groups stay disabled until btn_OpenClose_Click succeeds in opening a
        /// device.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            cbb_devlist.Items.Clear();
            RefreshDevice();
            this.groupBox2.Enabled = false;
            this.groupBox5.Enabled = false;
        }

        private void btn_SetDefault_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[2];
            // The fixed-command buttons below each build a short payload starting with SETCOMMAND
            // or READCOMMAND and leave all framing to RespToUsb.
            sendBuf[0] = SETCOMMAND;//Column.COMMAND
            sendBuf[1] = 0x18;//Column.COMMANDDATA
            RespToUsb(sendBuf, sendBuf.Length);
        }

        private void btn_ReadFW_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[2];
            sendBuf[0] = READCOMMAND;//Column.COMMAND
            sendBuf[1] = 0x22;//Column.COMMANDDATA
            RespToUsb(sendBuf, sendBuf.Length);
        }

        private void btn_ReadCurrentConfiguration_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[2];
            sendBuf[0] = READCOMMAND;//Column.COMMAND
            sendBuf[1] = 0x1f;//Column.COMMANDDATA
            RespToUsb(sendBuf, sendBuf.Length);
        }


        /// <summary>
        /// Sends the same command as btn_Disable_Click; the two differ only in the last byte, 0x31
        /// against 0x30.
        /// </summary>
        private void btn_MSR_Enable_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x1a;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x31;

            RespToUsb(sendBuf, sendBuf.Length);
        }

        private void btn_Disable_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x1a;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x30;
            RespToUsb(sendBuf, sendBuf.Length);
        }

        /// <summary>
        /// The three beep buttons send command 0x11 and differ only in the last byte: 0x30, 0x31 or
        /// 0x32.
        /// </summary>
        private void btn_BeepOff_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x11;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x30;
            RespToUsb(sendBuf, sendBuf.Length);
        }

        private void btn_BeepLow_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x11;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x31;
            RespToUsb(sendBuf, sendBuf.Length);
        }

        private void btn_BeepHigh_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x11;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x32;
            RespToUsb(sendBuf, sendBuf.Length);
        }

        /// <summary>
        /// After sending, the device is closed through btn_OpenClose_Click. This button sits in
        /// groupBox2, which is enabled only while a device is open, so that call always takes the
        /// close branch.
        /// </summary>
        private void btn_UsbHid_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x23;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x31;
            RespToUsb(sendBuf, sendBuf.Length);
            btn_OpenClose_Click(sender, e);
        }

        private void btn_UsbKb_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x23;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x30;
            RespToUsb(sendBuf, sendBuf.Length);
            btn_OpenClose_Click(sender, e);

        }

        /// <summary>
        /// Like btn_UsbHid_Click and btn_UsbKb_Click, it sends command 0x23 with its own last byte
        /// and then closes the current device.
        /// </summary>
        private void btn_UsbVCOM_Click(object sender, EventArgs e)
        {
            System.Byte[] sendBuf = new System.Byte[4];
            sendBuf[0] = SETCOMMAND;
            sendBuf[1] = 0x23;
            sendBuf[2] = 0x01;
            sendBuf[3] = 0x32;
            RespToUsb(sendBuf, sendBuf.Length);
            btn_OpenClose_Click(sender, e);
        }

        private void btn_Clear_Click(object sender, EventArgs e)
        {
            this.tx_ReceiveData.Text = "";
        }

        private void cbb_devlist_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the device list each time the drop-down opens, so newly attached ports and HID
        /// devices appear.
        /// </summary>
        private void cbb_devlist_DropDown(object sender, EventArgs e)
        {
            this.cbb_devlist.Items.Clear();
            RefreshDevice();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            myHid.CloseDevice();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Application.Restart();
        }

        /// <summary>
        /// Forces STX/ETX framing and prefixes the typed text with "SNt". The third byte, the 't',
        /// is then overwritten with 10 before sending.
        /// </summary>
        private void btnLoadSN_Click(object sender, EventArgs e)
        {
            this.rbtnSTX.Checked = true;
            string strSN = "SNt" + this.txtLoadSN.Text;
            Byte[] Data = System.Text.Encoding.Default.GetBytes(strSN);

            Data[2] = 10;

            RespToUsb(Data, Data.Length);
            // Blocks the UI thread for half a second after the send.
            System.Threading.Thread.Sleep(500);
        }
    }
}
