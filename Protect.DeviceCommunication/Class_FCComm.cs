/*
 * Keeps local copies of a serially connected device's status, configuration, identity and event
 * log. USBConn_task is a blocking loop, run until Exit or cancellation, that walks a connection
 * state machine: find and open a port, ping, queue the first reads, then about once a second queue
 * a batch of status reads, or run a firmware update. Public Set and Read methods only validate,
 * enqueue request frames and update local copies. The loop alone drains the shared static queue,
 * writes each frame, waits for its reply and decodes it into the static objects the getters
 * return.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Protect.DeviceCommunication.Architecture.Models;
using Protect.DeviceCommunication.Architecture.Models.Enums;
using Protect.Architecture.Models.Enums;

namespace Protect.DeviceCommunication
{
  /// <summary>
  /// Nearly every field is static, so all instances share the outgoing queue, the decoded data, the
  /// timers and the log ring. The instance fields hold the port and its name, the message buffer,
  /// the version bytes, the MAC flag and the exit flag.
  /// </summary>
  public class Class_FCComm : IClass_FCComm
  {
    private readonly ILogger<Class_FCComm> logger;

    /// <summary>
    /// Raised on every assignment to ConnectionState, even when the value does not change. The
    /// argument is true only when the state is CONNECTED and at least one periodic read batch has
    /// been queued since the last ping.
    /// </summary>
    public event EventHandler<bool>? ConnectionStateChanged;

    // TASK TIME out
    public const ushort u16TaskTime_ms = 10;

    /// <summary>
    /// Set by Exit and tested only at the top of the task loop, so the loop finishes its current
    /// state step and its 10 ms sleep before it stops.
    /// </summary>
    private bool bExitApp;
    /// <summary>
    /// Snapshot of port names, first taken when the object is built and replaced on every
    /// NO_CONNECTION pass. A port counts as newly attached when its name is missing from this
    /// snapshot, so a port already present at construction is not picked up as new.
    /// </summary>
    private string[] arrPortsAvailable = SerialPort.GetPortNames();

    // COM port serial
    private SerialPort serialPort_FC = new SerialPort();
    /// <summary>
    /// "NA" marks that no port is chosen. RESTART waits until it holds that value, and
    /// NO_CONNECTION sets it before searching for a new port.
    /// </summary>
    private String strPortName = "NA";

    // Communication message struct
    private structMessageRequest sMsg;
    // FC COM port communicaiton active flag
    private static UsbConnectionState connectionState;
    public UsbConnectionState ConnectionState
    {
      get => connectionState;
      // Private setter, so every state change goes through here and reaches listeners.
      // USBConn_task also assigns CONNECTED a second time after the first read batch, just to
      // raise the event again.
      private set
      {
        connectionState = value;
        // Example: right after the handshake iDataUpdatesCount is 0, so the event carries false.
        // On the first periodic batch the count becomes 1, and the repeated CONNECTED assignment
        // sends true.
        ConnectionStateChanged?.Invoke(this, connectionState == UsbConnectionState.CONNECTED && !(iDataUpdatesCount < 1));
      }
    }

    // SW version
    private byte u8SW_Version_Major = 0;
    /// <summary>
    /// The three version bytes come from the FCDataVersion reply and stay 0 until it is decoded.
    /// The CONNECTED batch compares them to decide which extra registers to read, so before that
    /// reply only the ungated reads are queued.
    /// </summary>
    private byte u8SW_Version_Minor = 0;
    private byte u8SW_Version_Build = 0;

    /// <summary>
    /// Set from the FCConfigIPRead reply: true when the reported MAC starts with the expected three
    /// bytes. While false, a batch after the first tries once to program a MAC derived from the
    /// serial number, then sets it true either way.
    /// </summary>
    private bool bIPMAC_Valid = false;

    /// <summary>
    /// Countdown for the periodic batch. CONNECTED subtracts 10 each iteration and queues a batch
    /// when it reaches 0 or below, then reloads 1000, so a batch comes every 100 iterations. Each
    /// iteration lasts at least 10 ms plus the time spent draining the queue. It is static and is
    /// not reset on reconnect.
    /// </summary>
    private static int iFCComm_timer_1_sec = 1000;
    /// <summary>
    /// Millisecond counter for the firmware update substeps. It is zeroed at each substep change
    /// and advanced by 10 at the end of every UPDATE_FIRMWARE and UPDATE_APPLICATION iteration, so
    /// 3000 means 300 iterations.
    /// </summary>
    private static int iTimer_ms = 0;

    /// <summary>
    /// Read-back delay after SetShotConfig. A value of 0 or more rises by 10 per CONNECTED
    /// iteration in which no batch is due, and at 500 the shot, tamper, fireblock and power-save
    /// configs are re-read once; -1 switches it off. Starting at 255 gives one such read-back about
    /// 25 counted iterations after the first connection.
    /// </summary>
    private static int iReadShotConfigVerification_timer = 255;
    /// <summary>
    /// Same scheme for SetHeatDisable, re-reading only the power-save setting. Its branch runs only
    /// once the shot read-back timer is negative.
    /// </summary>
    private static int iReadPowerSaving_timer = 255;

    // App message passing
    private static structMessageRequest_RetryCopy sMsg_RetryCopy = new structMessageRequest_RetryCopy();
    // Message queue
    private static ConcurrentQueue<structMessageRequest> sMessagesOutQ = new ConcurrentQueue<structMessageRequest>();
    /// <summary>
    /// Byte count that WaitForReply found stable when it returned 0. ProcesOutgoingMessages clears
    /// it before each wait.
    /// </summary>
    private byte u8LastReceivedMsgLength = 0;

    // App firmware update
    private static structFirmwareInfo sFirmwareInfo = new structFirmwareInfo();
    /// <summary>
    /// Raw firmware file as read by readAppFile, header included. The header fields are parsed from
    /// its first 28 bytes, and the application image is copied out of it.
    /// </summary>
    private static byte[] byteAPP_Content = new byte[2 * 1024 * 1024];

    // Download log struct
    private static MachineData sFc = new MachineData();
    /// <summary>
    /// Status decoded from replies and returned by GetFCStatus. Its trigger timestamp arrays are
    /// reset on every handshake.
    /// </summary>
    private static DataStatus sFCStatusData = new DataStatus();
    /// <summary>
    /// Configuration decoded from replies, and also written by the setters before the device
    /// confirms. ShotConfig has four slots: index 0 is the mandatory shot and 1 to 3 are the
    /// optional ones.
    /// </summary>
    private static DataConfig sFCConfigData = new DataConfig();
    /// <summary>
    /// Builds the request frames and parses the reply frames of the device protocol.
    /// </summary>
    private Class_DBSP myDBSP = new Class_DBSP();
    /// <summary>
    /// Mirror of the device's event log as a 1024-slot ring, indexed like the device log pointer.
    /// orderEventLog copies it into sFc.EventLogs, newest first.
    /// </summary>
    private static EventLogData[] sEventLogComplete_arr = new EventLogData[1024];
    /// <summary>
    /// Next ring slot for FCDataLogWhole replies; it advances by 8 per reply.
    /// </summary>
    private static int iReadCompleteLog_index = 0;
    /// <summary>
    /// True while the 128 block reads queued by ReadLogComplete are outstanding. It pauses the
    /// periodic batch and the read-back timers.
    /// </summary>
    private static bool bReadingCompleteLog = false;
    /// <summary>
    /// Set once all 1024 slots have been filled. From then on each batch polls the log pointer to
    /// follow new entries.
    /// </summary>
    private static bool bCompleteLogHasBeenRead = false;
    /// <summary>
    /// Device log pointer from the latest FCDataLogPointer reply. 0xffff means no pointer has been
    /// seen since the handshake.
    /// </summary>
    private static ushort u16CurrentLogIndex = 0xffff;
    /// <summary>
    /// Next slot to fetch with FCDataLog. It chases u16CurrentLogIndex one entry per pointer reply
    /// and wraps from 1023 to 0; 0xffff means copying has not started.
    /// </summary>
    private static ushort u16CurrentLogIndex_last = 0xffff;

    /// <summary>
    /// Number of ordered entries from the last orderEventLog run, returned by NumberOfEventLogs.
    /// </summary>
    private static ushort u16NumberOfEvents = 0;

    private static Boolean bWriteCommands = true;

    /// <summary>
    /// Periodic batches since the last ping. It is reset in the handshake and feeds the
    /// ConnectionStateChanged argument.
    /// </summary>
    private static int iDataUpdatesCount = 0;

    /// <summary>
    /// Counts batches from 0 to 59. Lifetime statistics are queued when it is 0, so on the first
    /// batch and then on every 60th.
    /// </summary>
    private static int iOneMinuteCounter = 0;
    /// <summary>
    /// True until the end of the first batch after a handshake. It gates the one-time serial number
    /// and IP reads.
    /// </summary>
    private static bool bReadOnceAfterConnect = true;

    /// <summary>
    /// Input byte from the previous StatusInput reply, compared bit by bit to timestamp changes.
    /// 0xff, set at handshake, means there is no earlier reply to compare with.
    /// </summary>
    private static Byte u8TriggerStatusLast = 0xff;
    /// <summary>
    /// Previous shot-triggered flags, used for the same edge detection on the four shots.
    /// </summary>
    private static bool ShotTriggered_Mandatory_last;
    private static bool ShotTriggered_Optional_1_last;
    private static bool ShotTriggered_Optional_2_last;
    private static bool ShotTriggered_Optional_3_last;

    /// <summary>
    /// Set by BootloaderStart. It suppresses the periodic batch and moves CONNECTED to
    /// UPDATE_FIRMWARE once no read-back branch is taken. Cleared by the next handshake.
    /// </summary>
    private static bool bBootloaderActive;
    /// <summary>
    /// Update progress reported by BootloaderGetProgress: 0 when idle, 10 to 100 while updating, -1
    /// after a failure.
    /// </summary>
    private static int iBootloaderProgresPct;

    /// <summary>
    /// Set true whenever ProcesOutgoingMessages returns 0 during UPDATE_APPLICATION, which includes
    /// iterations with nothing queued. Cleared just before the descriptor and before each package
    /// is queued.
    /// </summary>
    private static bool bOutgoingMessageACK = false;
    /// <summary>
    /// Image bytes still to send; it starts at u32APP_Length.
    /// </summary>
    private static uint u32RemainingBytes;
    /// <summary>
    /// Size of the package being sent, at most 4096.
    /// </summary>
    private static ushort u16NumOfBytes;
    /// <summary>
    /// Packages sent so far; multiplied by 4096 it gives the offset of the next package in the
    /// image.
    /// </summary>
    private static ushort u16NumOfBlocksSent;

    /// <summary>
    /// Only the shot array, the initial state and the logger are set here; everything else keeps
    /// its field initializer, and static fields keep values from earlier instances.
    /// </summary>
    public Class_FCComm(ILogger<Class_FCComm> logger)
    {
      // The slots start null, and UpdateAvailableTriggers does nothing until FCConfigShots replies
      // have filled all four. Because sFCConfigData is static, each new instance replaces the
      // array for every instance.
      sFCConfigData.ShotConfig = new ShotConfig[4]; // 0 mandtory, 1 optional_1, 2 optional_2, 3 optional_3

      // This assignment raises ConnectionStateChanged, but no handler can have been attached yet.
      ConnectionState = UsbConnectionState.NO_CONNECTION;
      this.logger = logger;
    }

    // Try to open com port from service mode
    public void TryOpenComPort(string portName)
    {
      // Blank or whitespace names are ignored. Otherwise the name is stored and the state becomes
      // OPENING_COMPORT, which the task loop picks up on its next iteration, whatever state it was
      // in.
      if (String.IsNullOrWhiteSpace(portName))
      {
        return;
      }
      strPortName = portName;
      ConnectionState = UsbConnectionState.OPENING_COMPORT;
    }

    /// <summary>
    /// Polls the port every 20 ms and treats a reply as complete once the pending byte count is
    /// above zero and unchanged between two polls. Returns 0 with the count stored in
    /// u8LastReceivedMsgLength, 1 if that never happens within the timeout, and 2 if reading the
    /// port throws, for example after it was closed.
    /// </summary>
    private byte WaitForReply(int iTimeout_ms)
    {
      byte WaitForReplyReturn = 1;
      var iTimer = 0;
      var receivedCount = 0;
      var previousReceivedCount = 0;

      // Only the sleeps are counted, so with 100 ms there are six polls, at 0, 20 and on up to
      // 100, and the real wait is a little longer.
      while (iTimer <= iTimeout_ms)
      {
        try
        {
          receivedCount = serialPort_FC.BytesToRead;
          if (receivedCount > 0)
          {
            // Example: 12 bytes, then 12 again 20 ms later, ends the wait; 12 then 30 waits for
            // another poll, since the reply is still arriving.
            if (receivedCount == previousReceivedCount)
            {
              WaitForReplyReturn = 0;
              u8LastReceivedMsgLength = (byte)receivedCount;
              break;
            }
            else
            {
              previousReceivedCount = receivedCount;
            }
          }
          Thread.Sleep(20);
          iTimer += 20;
        }
        catch (Exception)
        {
          WaitForReplyReturn = 2;
          break;
        }
      }

      return WaitForReplyReturn;
    }

    /// <summary>
    /// Runs until Exit or cancellation, one state step per iteration followed by a 10 ms sleep.
    /// mySMState is the substep inside OPENING_CONNECTION, UPDATE_FIRMWARE and UPDATE_APPLICATION.
    /// It is set back to 0 on every state change, so each state starts at its first substep.
    /// </summary>
    public void USBConn_task(CancellationToken cancelToken)
    {
      byte u8WaitForReply_retVal;

      // A local variable, so substeps are not kept between separate runs of this method.
      byte mySMState = 0;

      while (!bExitApp && !cancelToken.IsCancellationRequested)
      {
        switch (ConnectionState)
        {
          // Leaves for NO_CONNECTION only when strPortName is "NA"; otherwise it stays here until
          // TryOpenComPort selects a port.
          case UsbConnectionState.RESTART: // Kind of idle
            if (strPortName == "NA")
            {
              ConnectionState = UsbConnectionState.NO_CONNECTION;
              mySMState = 0;
            }
            break;

          // no connection
          case UsbConnectionState.NO_CONNECTION:
            // Port discovery. If the list grew since the last pass, the first name absent from the
            // previous snapshot is opened; if every name was already known, the last name in the
            // list is used. Otherwise a saved last port of four or more characters is retried on
            // every pass, until a failed open clears it. Example: previous [COM1], now [COM1,
            // COM7] picks COM7.
            String[] arrPortsAvailable_now = SerialPort.GetPortNames();
            String strBootloaderComPort = DeviceComSettings.Default.LastKnownComPort;
            if ((arrPortsAvailable_now.Length > arrPortsAvailable.Length))
            {
              strPortName = "NA";
              for (int i = 0; i < arrPortsAvailable_now.Length; ++i)
              {
                // Array.Find returns null when no earlier name equals this one, which marks the
                // port as newly attached.
                if (Array.Find(arrPortsAvailable, delegate (string element)
                {
                  return element.Equals(arrPortsAvailable_now[i].ToString());
                }) == null)
                {
                  strPortName = arrPortsAvailable_now[i];
                  ConnectionState = UsbConnectionState.OPENING_COMPORT;
                  mySMState = 0;
                  break;
                }
              }
              if (strPortName == "NA")
              {
                // Fallback for a list that grew although every name was known before.
                strPortName = arrPortsAvailable_now[(arrPortsAvailable_now.Length - 1)];
                ConnectionState = UsbConnectionState.OPENING_COMPORT;
                mySMState = 0;
              }
            }
            else if (strBootloaderComPort.Length >= 4)
            {
              // A name such as COM3 has four characters; this branch reopens the port that last
              // completed a handshake.
              strPortName = strBootloaderComPort;
              ConnectionState = UsbConnectionState.OPENING_COMPORT;
              mySMState = 0;
            }
            // Saved on every pass, so the same new port is not seen as new again on the next pass.
            arrPortsAvailable = arrPortsAvailable_now;
            break;

          // open com port
          case UsbConnectionState.OPENING_COMPORT:
            // Closing first lets a port left open by a failed handshake be reconfigured: 115200
            // baud, 8 data bits, no parity, one stop bit, 500 ms read and 100 ms write timeouts.
            // Success goes to the ping substep. Failure clears the saved port name, so
            // NO_CONNECTION stops retrying it, and returns to the search.
            try
            {
              serialPort_FC.Close(); // a failed connection setup may have left it open
              serialPort_FC.BaudRate = 115200;
              serialPort_FC.DataBits = 8;
              serialPort_FC.Parity = Parity.None;
              serialPort_FC.StopBits = StopBits.One;
              serialPort_FC.PortName = strPortName;
              serialPort_FC.ReadTimeout = 500;
              serialPort_FC.WriteTimeout = 100;
              serialPort_FC.Open();
              ConnectionState = UsbConnectionState.OPENING_CONNECTION;
              mySMState = 0;
            }
            catch (Exception)
            {
              Console.WriteLine("Error opening COM port");
              // Progress between 1 and 99 means an update is under way. Once iTimer_ms is past
              // 5000 the update is reported as failed with -1.
              if ((iBootloaderProgresPct > 0) && (iBootloaderProgresPct < 100))
              {
                if (iTimer_ms > 5000)
                {
                  iBootloaderProgresPct = -1; // In case of error we shut the progress down
                }
              }
              // The cleared name is shorter than four characters, so this port is not retried by
              // name until a later handshake on it saves it again.
              DeviceComSettings.Default.LastKnownComPort = "";
              DeviceComSettings.Default.Save();
              ConnectionState = UsbConnectionState.NO_CONNECTION;
              mySMState = 0;
            }
            break;

          // open and sett up connecection
          case UsbConnectionState.OPENING_CONNECTION:
            switch (mySMState)
            {
              // request acknowledge from application or bootloader
              // fall thru here
              ///////////////////
              case 0:
                // Substep 0 of the handshake. The counters are reset so listeners get false until
                // the first new batch, and the ping is written straight to the port, not through
                // the queue. If the write fails, the substep stays at 0 and is tried again on the
                // next iteration.
                iDataUpdatesCount = 0;
                iOneMinuteCounter = 0;
                sMsg = myDBSP.BuildMessage(1, (byte)FcRegisters.FCPing, 0, null, 0);
                try
                {
                  serialPort_FC.Write(sMsg.u8Data, 0, sMsg.s32Length);
                  mySMState = 1;
                }
                catch (Exception e) when (e is System.IO.IOException || e is TimeoutException)
                {
                  Console.WriteLine("Error request SN command");
                }
                break;

              // check if ptluse or error
              // fall thru here
              ///////////////////
              case 1:
                // Waits up to about 100 ms for the ping reply. Any reply that matches neither
                // pattern leaves the substep at 1, so the next iteration waits again without
                // resending and then reopens the port. No reply at all closes the port and reopens
                // it, which sends a new ping.
                u8WaitForReply_retVal = WaitForReply(100);
                if (u8WaitForReply_retVal == 0)
                {
                  try
                  {
                    // Read may return fewer bytes than were pending, so the count it returns
                    // replaces the first one.
                    sMsg.s32Length = serialPort_FC.BytesToRead;
                    sMsg.s32Length = serialPort_FC.Read(sMsg.u8Data, 0, sMsg.s32Length);
                    if (sMsg.s32Length >= 15)
                    {
                      // A reply of at least 15 bytes is compared at bytes 5 to 11 against two
                      // fixed patterns. The first continues to setup; the second is the bootloader
                      // reply handled below.
                      if ((sMsg.u8Data[5] == 65) && (sMsg.u8Data[6] == 67) && (sMsg.u8Data[7] == 75) &&
                        (sMsg.u8Data[8] == 95) && (sMsg.u8Data[9] == 65) && (sMsg.u8Data[10] == 80) && (sMsg.u8Data[11] == 80))
                      {
                        mySMState = 2;
                      }
                      else if ((sMsg.u8Data[5] == 65) && (sMsg.u8Data[6] == 67) && (sMsg.u8Data[7] == 75) &&
                        (sMsg.u8Data[8] == 95) && (sMsg.u8Data[9] == 66) && (sMsg.u8Data[10] == 84) && (sMsg.u8Data[11] == 76))
                      {
                        // In bootloader
                        if (sFirmwareInfo.u32HeaderLength == 0)
                        {
                          // Ok, we don't have firmware loaded
                          var bootloaderFirmare_uri = getFirmwarePath();
                          // getFirmwarePath returns "NA" when no .app file is found, and the
                          // search restarts. If the folder itself is missing it throws, and the
                          // catch below returns to NO_CONNECTION.
                          if (bootloaderFirmare_uri != "NA")
                          {
                            // readAppFile fills sFirmwareInfo, so a later bootloader reply skips
                            // the search because u32HeaderLength is then nonzero.
                            readAppFile(bootloaderFirmare_uri);
                            ConnectionState = UsbConnectionState.UPDATE_APPLICATION;
                            mySMState = 0;
                          }
                          else
                          {
                            // Found no firmare in the Resources/firmwares dialog
                            ConnectionState = UsbConnectionState.NO_CONNECTION;
                            mySMState = 0;
                          }
                        }
                        else
                        {
                          // Firmware is already loaded as alfa version
                          ConnectionState = UsbConnectionState.UPDATE_APPLICATION;
                          // A nonzero header length means a file was loaded earlier, by
                          // BootloaderStart or by a previous bootloader reply, so it is sent
                          // without another search.
                          mySMState = 0;
                        }
                      }
                    }
                  }
                  catch (Exception)
                  {
                    ConnectionState = UsbConnectionState.NO_CONNECTION;
                    mySMState = 0;
                  }
                }
                else
                {
                  // Returning to OPENING_COMPORT repeats the full open and ping, so a silent
                  // device is polled about every 100 ms plus the time to open the port.
                  mySMState = 0;
                  try
                  {
                    serialPort_FC.Close();
                  }
                  catch (System.IO.IOException)
                  {
                    Console.WriteLine("Error close COM port");
                  }
                  ConnectionState = UsbConnectionState.OPENING_COMPORT;
                  mySMState = 0;
                }
                break;

              // we are just starting, set up connection
              // fall thru here
              /////////////////////
              case 2:
                // Setup substep. It clears all log-following and trigger state from any earlier
                // session, then queues the initial configuration reads. Nothing is sent here: the
                // queue is drained by the CONNECTED iterations that follow, in this order.
                try
                {
                  iReadCompleteLog_index = 0;
                  bReadingCompleteLog = false;
                  bCompleteLogHasBeenRead = false;
                  u16CurrentLogIndex = 0xffff;
                  u16CurrentLogIndex_last = 0xffff;
                  u16NumberOfEvents = 0;
                  sFCStatusData.BatteryDetected = false;
                  sFCStatusData.FluidStatus = (int)FluidLevelStatus.NEVER_SEEN;
                  iBootloaderProgresPct = 0;
                  bBootloaderActive = false;
                  // Blanks the text of all 1024 entries shown to callers.
                  ClearEventLog();

                  byte[] u8_methodData = new byte[4];
                  u8TriggerStatusLast = 0xff;
                  // The 18 cells are 6 inputs by 3 columns (second, minute, hour): ii % 6 picks
                  // the input and ii / 6 the column, so ii = 7 is cell [1, 1]. 0xff marks that no
                  // change has been seen yet.
                  for (int ii = 0; ii < 18; ii++)
                  {
                    sFCStatusData.TriggerChangeTimestamp[ii % 6, ii / 6] = 0xff;
                  }
                  // Same layout for the four shots: 12 cells, with ii % 4 the shot and ii / 4 the
                  // column.
                  for (int ii = 0; ii < 12; ii++)
                  {
                    sFCStatusData.ShotTriggeredChangeTimestamp[ii % 4, ii / 4] = 0xff;
                  }
                  ShotTriggered_Mandatory_last = false;
                  ShotTriggered_Optional_1_last = false;
                  ShotTriggered_Optional_2_last = false;
                  ShotTriggered_Optional_3_last = false;

                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigHardware, 0, null, 0));

                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigInputPol, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigLED, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigBuzzer, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigPowerSave, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataVersion, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigFireblock, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigTamper, 0, null, 0));

                  // The one-byte argument selects the record: service dates 0 to 2, ID labels 0 to
                  // 3 and shots 0 to 3. This matches the selector the decoder reads from byte 0 of
                  // each reply.
                  u8_methodData[0] = 0;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigService, 0, u8_methodData, 1));
                  u8_methodData[0] = 1;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigService, 0, u8_methodData, 1));
                  u8_methodData[0] = 2;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigService, 0, u8_methodData, 1));

                  u8_methodData[0] = 0;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 0, u8_methodData, 1));
                  u8_methodData[0] = 1;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 0, u8_methodData, 1));
                  u8_methodData[0] = 2;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 0, u8_methodData, 1));
                  u8_methodData[0] = 3;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 0, u8_methodData, 1));

                  u8_methodData[0] = 0;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                  u8_methodData[0] = 1;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                  u8_methodData[0] = 2;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                  u8_methodData[0] = 3;
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));

                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.MachineSerialNumber, 0, null, 0));
                  mySMState = 0;
                  // Makes the first batch also queue the one-time serial number and IP reads.
                  bReadOnceAfterConnect = true;
                  ConnectionState = UsbConnectionState.CONNECTED;
                  // Saving the port name lets NO_CONNECTION retry it directly after a later
                  // disconnect.
                  DeviceComSettings.Default.LastKnownComPort = serialPort_FC.PortName;
                  DeviceComSettings.Default.Save();
                }
                catch (Exception)
                {
                  // Any exception during setup drops the connection and starts a new search.
                  mySMState = 0;
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                }
                break;
            }
            break;

          // Firmware update entered from CONNECTED. The bootloader request is queued, then the
          // loop waits 3000 ms, closes the port, waits another 3000 ms and returns to
          // OPENING_COMPORT. If the ping there gets the bootloader reply, the file already loaded
          // by BootloaderStart leads straight to UPDATE_APPLICATION.
          case UsbConnectionState.UPDATE_FIRMWARE:
            switch (mySMState)
            {
              // request FW update 
              // fall thru here
              //////////////////////
              case 0:
                byte[] u8PrepareFWupdate = new byte[8 * 2];
                // Only this first byte of the 16 is sent, since the length passed is 1.
                u8PrepareFWupdate[0] = 0xaa;
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCBootLoader, 0x01, u8PrepareFWupdate, 1));
                iBootloaderProgresPct = 10;
                iTimer_ms = 0;
                mySMState++;
                break;

              // wait for app boot response
              // fall thru here
              //////////////////////////////
              case 1:
                // The request is drained in the same iteration it was queued, so this wait starts
                // after its reply or its failure.
                if (iTimer_ms >= 3000)
                {
                  mySMState++;
                  iBootloaderProgresPct = 20;
                }
                break;

              // close port
              // fall thru here
              /////////////////////
              case 2:
                // Close errors are only printed; progress moves on to 30 either way.
                try
                {
                  serialPort_FC.Close();
                }
                catch (System.IO.IOException)
                {
                  Console.WriteLine("Error close COM port");
                }
                iBootloaderProgresPct = 30;
                iTimer_ms = 0;
                mySMState++;
                logger.LogDebug("BL progress: " + iBootloaderProgresPct);
                break;

              // wait for port release
              // fall thru here
              //////////////////
              case 3:
                if (iTimer_ms >= 3000)
                {
                  // Progress 40 is reported while the port is reopened, and iTimer_ms is zeroed
                  // again.
                  iBootloaderProgresPct = 40;
                  // Jump back to search for bootloader
                  ConnectionState = UsbConnectionState.OPENING_COMPORT;
                  iTimer_ms = 0;
                  mySMState = 0;
                }
                break;
            }

            // Process outgoing messages
            int ProcesOutgoingRV_update = ProcesOutgoingMessages();

            // The queue is drained on every iteration of this state. With -1 the state ends as
            // OPENING_COMPORT whether or not Close throws. Any other nonzero result clears the
            // queue, closes the port and reports the update as failed with -1.
            switch (ProcesOutgoingRV_update)
            {
              case -1:
                try
                {
                  serialPort_FC.Close(); // something must be wrong
                }
                catch (System.IO.IOException)
                {
                  iBootloaderProgresPct = -1; // In case of error we shut the progress down
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                  mySMState = 0;
                  Console.WriteLine("Error processing outgoing message");
                }
                ConnectionState = UsbConnectionState.OPENING_COMPORT;
                mySMState = 0;
                break;
              case 0:
                break;
              default:
                // Clear
                sMessagesOutQ.Clear();
                try
                {
                  serialPort_FC.Close(); // something must be wrong
                }
                catch (System.IO.IOException)
                {
                  iBootloaderProgresPct = -1; // In case of error we shut the progress down
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                  mySMState = 0;
                  Console.WriteLine("Error processing outgoing message");
                }
                iBootloaderProgresPct = -1; // In case of error we shut the progress down
                ConnectionState = UsbConnectionState.NO_CONNECTION;
                mySMState = 0;
                break;
            }
            // Advanced after the drain, so the substep timers count iterations of this state only.
            iTimer_ms += u16TaskTime_ms;
            break;

          // Sends the application image to the bootloader: a 20-byte descriptor, then packages of
          // up to 4096 bytes, each waiting for a drain result of 0, then a final wait before
          // closing. Progress runs from 50 after the descriptor to 100 after the last package. A
          // missed acknowledgement within 1000 ms, or a failed drain, closes the port, sets
          // progress to -1 and returns to NO_CONNECTION.
          case UsbConnectionState.UPDATE_APPLICATION:
            switch (mySMState)
            {
              // request FW update 
              // fall thru here
              //////////////////////
              case 0:
                byte[] u8PrepareAppFWupdate = new byte[128];
                // Each 32-bit header value goes out least significant byte first: a length of
                // 0x00012345 gives 45 23 01 00.
                u8PrepareAppFWupdate[0] = (byte)(sFirmwareInfo.u32BIN_Length);
                u8PrepareAppFWupdate[1] = (byte)(sFirmwareInfo.u32BIN_Length >> 8);
                u8PrepareAppFWupdate[2] = (byte)(sFirmwareInfo.u32BIN_Length >> 16);
                u8PrepareAppFWupdate[3] = (byte)(sFirmwareInfo.u32BIN_Length >> 24);

                u8PrepareAppFWupdate[4] = (byte)(sFirmwareInfo.u32BIN_Checksum);
                u8PrepareAppFWupdate[5] = (byte)(sFirmwareInfo.u32BIN_Checksum >> 8);
                u8PrepareAppFWupdate[6] = (byte)(sFirmwareInfo.u32BIN_Checksum >> 16);
                u8PrepareAppFWupdate[7] = (byte)(sFirmwareInfo.u32BIN_Checksum >> 24);

                u8PrepareAppFWupdate[8] = (byte)(sFirmwareInfo.u32SW_Version);
                u8PrepareAppFWupdate[9] = (byte)(sFirmwareInfo.u32SW_Version >> 8);
                u8PrepareAppFWupdate[10] = (byte)(sFirmwareInfo.u32SW_Version >> 16);
                u8PrepareAppFWupdate[11] = (byte)(sFirmwareInfo.u32SW_Version >> 24);

                u8PrepareAppFWupdate[12] = (byte)(sFirmwareInfo.u32HW_Version);
                u8PrepareAppFWupdate[13] = (byte)(sFirmwareInfo.u32HW_Version >> 8);
                u8PrepareAppFWupdate[14] = (byte)(sFirmwareInfo.u32HW_Version >> 16);
                u8PrepareAppFWupdate[15] = (byte)(sFirmwareInfo.u32HW_Version >> 24);

                u8PrepareAppFWupdate[16] = (byte)(sFirmwareInfo.u32UID);
                u8PrepareAppFWupdate[17] = (byte)(sFirmwareInfo.u32UID >> 8);
                u8PrepareAppFWupdate[18] = (byte)(sFirmwareInfo.u32UID >> 16);
                u8PrepareAppFWupdate[19] = (byte)(sFirmwareInfo.u32UID >> 24);

                // Cleared before queuing, so only a later drain result can set it.
                bOutgoingMessageACK = false;
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FWdescr, 0x01, u8PrepareAppFWupdate, 20));
                mySMState++;
                iBootloaderProgresPct = 50;
                iTimer_ms = 0;
                break;

              // wait for app boot response
              // fall thru here
              //////////////////////////////
              case 1:
                // Needs both a full 1000 ms and a successful drain. At exactly 1000 ms without the
                // flag nothing happens, and the next iteration, at 1010 ms, fails.
                if ((iTimer_ms >= 1000) && bOutgoingMessageACK)
                {
                  // The transfer starts at the first byte of the copied image.
                  u32RemainingBytes = sFirmwareInfo.u32APP_Length;
                  u16NumOfBlocksSent = 0;

                  mySMState++;
                }
                else if (iTimer_ms > 1000)
                {
                  iBootloaderProgresPct = -1; // In case of error we shut the progress down
                  //Clear
                  try
                  {
                    serialPort_FC.Close(); // something must be wrong
                  }
                  catch (System.IO.IOException)
                  {
                    Console.WriteLine("Error processing outgoing message");
                  }
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                  mySMState = 0;
                }
                break;

              case 2:
                // Build next package
                byte[] u8UpdateAppFW = new byte[4096];
                // Determine number of bytes in package
                if (u32RemainingBytes >= 4096)
                {
                  // Full 4096-byte packages until the tail: a 10000-byte image goes out as 4096,
                  // 4096 and 1808 bytes.
                  u16NumOfBytes = 4096;
                }
                else
                {
                  u16NumOfBytes = (ushort)u32RemainingBytes;
                }
                // Copy bytes in data buffer
                Array.Copy(sFirmwareInfo.byteAPP_file_content, (u16NumOfBlocksSent * 4096), u8UpdateAppFW, 0, u16NumOfBytes);
                // Send it
                bOutgoingMessageACK = false;
                // Only u16NumOfBytes is passed as the length, so the zero padding of the last
                // package lies beyond it.
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FWpackage, 0x01, u8UpdateAppFW, u16NumOfBytes));
                // Update counters and store it
                u16NumOfBlocksSent++;
                u32RemainingBytes -= u16NumOfBytes;
                if (u32RemainingBytes == 0)
                {
                  iBootloaderProgresPct = 100;
                }
                else
                {
                  // Second half of the progress scale. With a 10000-byte image, the first package
                  // gives 4096 / 10000 × 100 / 2 + 50 = 70.48, shown as 70; the second gives 90;
                  // the last sets exactly 100.
                  iBootloaderProgresPct = (int)(((((float)(u16NumOfBlocksSent * 4096) / sFirmwareInfo.u32APP_Length) * 100) / 2) + 50);
                }
                iTimer_ms = 0;
                mySMState = 3;
                break;

              // Each package waits at least 100 ms and for a successful drain before the next one;
              // 1000 ms without that fails. A 10000-byte image therefore takes at least three such
              // waits.
              case 3:
                // Wait for reply...
                if ((iTimer_ms >= 100) && bOutgoingMessageACK)
                {
                  if (u32RemainingBytes > 0)
                  {
                    iTimer_ms = 0;
                    mySMState = 2;
                  }
                  else
                  {
                    iTimer_ms = 0;
                    mySMState = 4;
                  }
                }
                else if (iTimer_ms >= 1000)
                {
                  iBootloaderProgresPct = -1; // In case of error we shut the progress down
                  // Clear
                  try
                  {
                    serialPort_FC.Close(); // something must be wrong
                  }
                  catch (System.IO.IOException)
                  {
                    Console.WriteLine("Error processing outgoing message");
                  }
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                  mySMState = 0;
                }
                break;

              // Waits 1000 ms after the last package, then closes the port and restarts the search
              // so the updated device can be found again.
              case 4:
                if (iTimer_ms >= 1000)
                {
                  serialPort_FC.Close();
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                  mySMState = 0;
                }
                break;
            }

            // Process outgoing messages
            int ProcesOutgoingRV_update_app = ProcesOutgoingMessages();

            // 0 acknowledges whatever was sent in this iteration. -1 and a failed register both
            // end the transfer with progress -1 and NO_CONNECTION; the latter also clears the
            // queue.
            switch (ProcesOutgoingRV_update_app)
            {
              case 0:
                bOutgoingMessageACK = true;
                break;

              case -1:
                // Clear
                try
                {
                  serialPort_FC.Close(); // something must be wrong
                }
                catch (System.IO.IOException)
                {
                  iBootloaderProgresPct = -1; // In case of error we shut the progress down
                  ConnectionState = UsbConnectionState.NO_CONNECTION;
                  mySMState = 0;
                  Console.WriteLine("Error processing outgoing message");
                }
                iBootloaderProgresPct = -1; // In case of error we shut the progress down
                ConnectionState = UsbConnectionState.NO_CONNECTION;
                mySMState = 0;
                break;
              default:
                logger.LogDebug("ProcesOutgoingMessage TIMEOUT");
                // Clear
                sMessagesOutQ.Clear();
                try
                {
                  serialPort_FC.Close(); // something must be wrong
                }
                catch (System.IO.IOException)
                {
                  Console.WriteLine("Error processing outgoing message");
                }

                iBootloaderProgresPct = -1; // In case of error we shut the progress down
                ConnectionState = UsbConnectionState.NO_CONNECTION;
                mySMState = 0;
                break;
            }
            iTimer_ms += u16TaskTime_ms;
            break;

          // Each iteration takes at most one of four branches, in this priority: the periodic
          // batch when the countdown has run out, the shot read-back timer, the power-save
          // read-back timer, or the switch to UPDATE_FIRMWARE. The batch and both timers are held
          // off while the complete log is being read, and the batch also while an update is
          // pending. The queue is drained at the end of every iteration.
          case UsbConnectionState.CONNECTED:
            if ((iFCComm_timer_1_sec <= 0) && !bReadingCompleteLog && !bBootloaderActive)
            {
              iDataUpdatesCount++;
              // The first batch after a handshake repeats the CONNECTED assignment so that
              // ConnectionStateChanged fires with true.
              if (iDataUpdatesCount == 1)
              {
                ConnectionState = UsbConnectionState.CONNECTED; // tells the listeners, now that data updates run
              }

              // These ten reads are queued in every batch, whatever the firmware version.
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataErrorWarning, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataLogFluid, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataLogTemp, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.StatusBattery, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.StatusInput, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.StatusOutput, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.StatusMisc, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataRTC, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigDIP, 0, null, 0));
              AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCServicemode, 0, null, 0));
              // Example: 1.16.1 fails all three tests; 1.16.2 passes the last, 1.17.0 the second
              // and 2.0.0 the first.
              if ((u8SW_Version_Major > 1) ||
                  ((u8SW_Version_Major == 1) && (u8SW_Version_Minor > 16))
                  || ((u8SW_Version_Major == 1) && (u8SW_Version_Minor == 16) && (u8SW_Version_Build >= 2)))
              {
                // Zero cross diagnostics exist from 1.16.2 onwards.
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ZERO_CROSS_STATS, 0, null, 0));
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.HeaterThermalDiagnostics, 0, null, 0));
              }
              // Example: 0.1.59 and 0.3.60 pass, but 0.3.10 does not, because with major version 0
              // the build must also be at least 59. Any major version of 1 or higher passes.
              if ((u8SW_Version_Major == 0 && u8SW_Version_Minor >= 1 && u8SW_Version_Build >= 59) || (u8SW_Version_Major >= 1))
              {
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigHardware2, 0, null, 0));
              }
              // From 1.2 on: the machine serial number once per connection, and the lifetime
              // statistics on every 60th batch.
              if (u8SW_Version_Major > 1 || (u8SW_Version_Major == 1 && u8SW_Version_Minor >= 2))
              {
                if (bReadOnceAfterConnect)
                {
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FC_MACHINE_SERIAL_NUMBER_ADRESS, 0, null, 0));
                }
                if (iOneMinuteCounter == 0)
                {
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCLifetimeStats, 0, null, 0));
                }
              }
              // From 1.9 on, the first batch reads the IP config and status. Later batches act on
              // the MAC check or, in network mode 0 while the connection status is 0, keep polling
              // the IP status.
              if (u8SW_Version_Major > 1 || (u8SW_Version_Major == 1 && u8SW_Version_Minor >= 9)) // new ethernet version
              {
                if (bReadOnceAfterConnect)
                {
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIPRead, 0, null, 0));
                  AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCStatusIP, 0, null, 0));
                }
                else
                {
                  // If MAC is invalid, we have to take action here!
                  if (bIPMAC_Valid == false)
                  {
                    // getMissingMAC returns six zero bytes when the serial number is outside its
                    // range; checking the three prefix bytes tells a derived MAC from that.
                    var myMAC = getMissingMAC(sFc.SerialNumber);
                    if ((myMAC[0] == 0xC0) && (myMAC[1] == 0x48) && (myMAC[2] == 0x2f))
                    {
                      // We found a valid MAC address...
                      byte[] u8_FCConfigIP_Data = new byte[7];
                      // Call method
                      u8_FCConfigIP_Data[0] = 6; // Register
                      // Selector 6 followed by the six MAC bytes, as one 7-byte FCConfigIP write,
                      // followed by a restart request.
                      u8_FCConfigIP_Data[1] = myMAC[0];
                      u8_FCConfigIP_Data[2] = myMAC[1];
                      u8_FCConfigIP_Data[3] = myMAC[2];
                      u8_FCConfigIP_Data[4] = myMAC[3];
                      u8_FCConfigIP_Data[5] = myMAC[4];
                      u8_FCConfigIP_Data[6] = myMAC[5];
                      AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_FCConfigIP_Data, 7));

                      // Restart application
                      u8_FCConfigIP_Data[0] = 0xAA; // Register
                      AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.RESTART, 1, u8_FCConfigIP_Data, 1));

                      // Set in both branches, so each failed check leads to at most one
                      // programming attempt.
                      bIPMAC_Valid = true;
                    }
                    else
                    {
                      // Programaming missing...
                      bIPMAC_Valid = true;
                    }
                  }
                  else
                  {
                    if (sFCConfigData.u8IP_NetworkMode == 0)
                    {
                      if (sFCStatusData.u8IP_ConnectionStatus == 0)
                      {
                        AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCStatusIP, 0, null, 0));
                      }
                    }
                  }
                }
              }
              // Once the whole log is mirrored, the pointer is polled in every batch; its reply
              // queues the next FCDataLog read.
              if (bCompleteLogHasBeenRead)
              {
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataLogPointer, 0, null, 0));
              }
              // Reloaded to 1000 and then reduced by 10 per iteration, so the next batch is 100
              // iterations away.
              iFCComm_timer_1_sec = 1000;
              iOneMinuteCounter++;
              if (iOneMinuteCounter >= 60)
              {
                iOneMinuteCounter = 0;
              }

              // Cleared after the first batch, so the one-time reads are not repeated.
              bReadOnceAfterConnect = false;
            }
            else if ((iReadShotConfigVerification_timer >= 0) && !bReadingCompleteLog)
            {
              // After a SetShotConfig write, the timer reaches 500 about 50 iterations later. The
              // four shot configs and the tamper, fireblock and power-save settings are then read
              // back, replacing the locally set values with what the device holds.
              if (iReadShotConfigVerification_timer >= 500)
              {
                // Wait a little, so FC has updated the data first
                // Read all Shots
                byte[] u8_methodData = new byte[2];
                u8_methodData[0] = 0;
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                u8_methodData[0] = 1;
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                u8_methodData[0] = 2;
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                u8_methodData[0] = 3;
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 0, u8_methodData, 1));
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigTamper, 0, null, 0));
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigFireblock, 0, null, 0));
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigPowerSave, 0, null, 0));
                iReadShotConfigVerification_timer = -1;
              }
              else
              {
                iReadShotConfigVerification_timer += u16TaskTime_ms;
              }
            }
            else if ((iReadPowerSaving_timer >= 0) && !bReadingCompleteLog)
            {
              // Same delay before re-reading only the power-save level after SetHeatDisable.
              if (iReadPowerSaving_timer >= 500)
              {
                // Wait a little, so FC has updated the data first
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigPowerSave, 0, null, 0));
                iReadPowerSaving_timer = -1;
              }
              else
              {
                iReadPowerSaving_timer += u16TaskTime_ms;
              }
            }
            else if (bBootloaderActive)
            {
              // Taken when bBootloaderActive is set and neither read-back branch ran, which
              // includes the case where a complete log read is still under way.
              ConnectionState = UsbConnectionState.UPDATE_FIRMWARE;
              mySMState = 0;
            }
            // The countdown keeps running during a log read or a pending update, so it goes
            // negative and the batch follows at once when they end.
            iFCComm_timer_1_sec -= u16TaskTime_ms;

            // Process outgoing messages
            int ProcesOutgoingRV = ProcesOutgoingMessages();

            // -1 closes and reopens the port. A failed register clears the queue and repeats the
            // ping handshake on the open port, which also queues the initial reads again.
            switch (ProcesOutgoingRV)
            {
              case 0:
                break;
              case -1:
                try
                {
                  serialPort_FC.Close();  // something must be wrong
                }
                catch (System.IO.IOException)
                {
                  Console.WriteLine("Error processing outgoing message");
                }
                ConnectionState = UsbConnectionState.OPENING_COMPORT;
                mySMState = 0;
                break;
              default:
                // Clear
                sMessagesOutQ.Clear();
                ConnectionState = UsbConnectionState.OPENING_CONNECTION;
                mySMState = 0;
                break;
            }
            break;
        }
        // delay
        Thread.Sleep(u16TaskTime_ms);
      }
    }

    /// <summary>
    /// Sends each queued frame in turn on the task thread, with up to three attempts each. An
    /// attempt fails when no stable reply arrives within about 500 ms, or when ProcesIncomingReply
    /// rejects it. Returns 0 for an empty queue or a successful last frame, -1 when the port is
    /// unusable, such as not open, and otherwise byte 1 of sMsg's buffer after the final failed
    /// attempt. A failed frame does not stop later ones unless the port throws, which also empties
    /// the queue.
    /// </summary>
    int ProcesOutgoingMessages() // 0 OK, -1 error, else register of the failed message
    {
      int msgStatus = 0;
      int retries = 0;
      // Needed because ProcesIncomingReply reads the reply into sMsg's own buffer and overwrites
      // the request that a retry would resend.
      var u8_ArrayCopy = new byte[Class_DBSP.BufferSize];

      // Count is read on every pass, so frames queued while draining, such as the FCDataLog reads
      // that pointer replies add, are sent in the same call.
      while (sMessagesOutQ.Count > 0)
      {
        msgStatus = 0;
        retries = 0;

        // Get the next message in the queue
        sMessagesOutQ.TryDequeue(out sMsg);

        // Make a copy of send data
        for (Int32 i = 0; i < sMsg.s32Length; i++)
        {
          u8_ArrayCopy[i] = sMsg.u8Data[i];
        }
        // The length is kept for the same reason, since reading the reply replaces s32Length.
        Int32 s32LengthCopy = sMsg.s32Length;

        // Loop for retries
        while (retries < 3)
        {
          try
          {
            // Send message out...
            if (retries == 0)
            {
              serialPort_FC.Write(sMsg.u8Data, 0, sMsg.s32Length);
            }
            else
            {
              // Write to port
              for (Int32 i = 0; i < sMsg.s32Length; i++)
              {
                // Restores the request bytes and length overwritten by the previous reply.
                sMsg.u8Data[i] = u8_ArrayCopy[i];
              }
              sMsg.s32Length = s32LengthCopy;
              serialPort_FC.Write(sMsg.u8Data, 0, sMsg.s32Length);
            }
            // Cleared so the stored byte count belongs to this reply.
            u8LastReceivedMsgLength = 0;
            byte myRetReplyWait = WaitForReply(500);
            if (myRetReplyWait == 0)
            {
              if (ProcesIncomingReply())
              {
                msgStatus = 0;
                break;
              }
              else
              {
                retries++;
                // After a rejected reply the buffer holds the reply bytes, so this takes byte 1 of
                // the reply.
                msgStatus = sMsg.u8Data[1];
              }
            }
            else if (myRetReplyWait == 1)
            {
              // A missing reply uses up an attempt; the status is set only after the third.
              retries++;
              if (retries >= 3)
              {
                msgStatus = sMsg.u8Data[1];
              }
            }
            else if (myRetReplyWait == 2)
            {
              // Error....
              sMessagesOutQ.Clear();
              msgStatus = -1;
            }
          }
          catch (Exception e) when (e is System.IO.IOException || e is TimeoutException)
          {
            // A write timeout or I/O error gives up on this frame and drops everything still
            // queued.
            msgStatus = sMsg.u8Data[1];
            sMessagesOutQ.Clear();
            break;
          }
          catch (InvalidOperationException)
          {
            // Thrown when the port is not open. All queued frames are dropped and -1 is reported.
            sMessagesOutQ.Clear();
            msgStatus = -1;
            break;
          }
        }
      }
      return msgStatus;
    }

    /// <summary>
    /// Reads all pending bytes into sMsg's buffer and lets myDBSP parse the frame. Only a valid
    /// reply without an application or transmission error changes state. Reads are decoded by
    /// register into the static status, config and machine objects; writes are accepted without
    /// changes. Returns false for rejected frames, unknown registers and out-of-range or too-short
    /// payloads, which makes ProcesOutgoingMessages retry.
    /// </summary>
    bool ProcesIncomingReply()
    {
      var success = true;

      // Get the reply...
      sMsg.s32Length = serialPort_FC.BytesToRead;
      sMsg.s32Length = serialPort_FC.Read(sMsg.u8Data, 0, sMsg.s32Length);

      // Process it
      structMessageReply sMsgReply;
      // Scratch buffer for text fields. It is fresh and zero-filled on every call, so decoded
      // strings end in NUL padding that TrimEnd removes.
      byte[] u8CharData = new byte[65]; // 2*4, 15chars, 1 char extra for nullpointer
      sMsgReply = myDBSP.ReadReply(sMsg.u8Data, (UInt16)sMsg.s32Length);
      if ((sMsgReply.bValid) && (sMsgReply.bApplicationError == false) && (sMsgReply.bTransmissionError == false))
      {
        if (sMsgReply.u8RW == (byte)FcUartDataProtocol.READ)
        {
          switch (sMsgReply.u8Register)
          {
            case (byte)FcRegisters.FCDataLogTemp: // Log temp
              // Two little-endian bytes in tenths: 0xE8, 0x03 is 1000, which gives 100.0.
              sFCStatusData.TemperatureHeater = ((sMsgReply.u8Data[0] + (sMsgReply.u8Data[1] << 8))) / 10.0;
              sFCStatusData.TemperaturePcb = (sMsgReply.u8Data[2] + (sMsgReply.u8Data[3] << 8)) / 10.0;
              break;

            case (byte)FcRegisters.StatusBattery: // Log battery
              {
                // Millivolt values are little-endian 16-bit numbers. Charging and detected are
                // true for any nonzero byte.
                sFCStatusData.BatteryVoltageMv = ((sMsgReply.u8Data[0] + (sMsgReply.u8Data[1] << 8)));
                sFCStatusData.BatteryCharging = !sMsgReply.u8Data[2].Equals(0);
                sFCStatusData.BatteryHealth = sMsgReply.u8Data[3];
                sFCStatusData.BatteryDetected = !sMsgReply.u8Data[4].Equals(0);
                sFCStatusData.BatteryLoadTest_Vdiff_mV = (sMsgReply.u8Data[5] + (sMsgReply.u8Data[6] << 8));
                sFCStatusData.BatteryLoadTest_Vload_mV = (sMsgReply.u8Data[7] + (sMsgReply.u8Data[8] << 8));
                sFCStatusData.BatteryLoadTest_Vfloat_mV = (sMsgReply.u8Data[9] + (sMsgReply.u8Data[10] << 8));
              }
              break;

            case (byte)FcRegisters.StatusInput:
              {
                // Bit n of byte 0 means input n+1 is active, and bit n of byte 1 means voltage is
                // applied to it. For example, 0x05 in byte 0 marks inputs 1 and 3.
                if ((sMsgReply.u8Data[0] & 0x01) != 0)
                {
                  sFCStatusData.DigIn1Active = true;
                }
                else
                {
                  sFCStatusData.DigIn1Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x02) != 0)
                {
                  sFCStatusData.DigIn2Active = true;
                }
                else
                {
                  sFCStatusData.DigIn2Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x04) != 0)
                {
                  sFCStatusData.DigIn3Active = true;
                }
                else
                {
                  sFCStatusData.DigIn3Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x08) != 0)
                {
                  sFCStatusData.DigIn4Active = true;
                }
                else
                {
                  sFCStatusData.DigIn4Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x10) != 0)
                {
                  sFCStatusData.DigIn5Active = true;
                }
                else
                {
                  sFCStatusData.DigIn5Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x20) != 0)
                {
                  sFCStatusData.DigIn6Active = true;
                }
                else
                {
                  sFCStatusData.DigIn6Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x40) != 0)
                {
                  sFCStatusData.DigIn7Active = true;
                }
                else
                {
                  sFCStatusData.DigIn7Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x80) != 0)
                {
                  sFCStatusData.DigIn8Active = true;
                }
                else
                {
                  sFCStatusData.DigIn8Active = false;
                }
                if ((sMsgReply.u8Data[1] & 0x01) != 0)
                {
                  sFCStatusData.DigIn1VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn1VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x02) != 0)
                {
                  sFCStatusData.DigIn2VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn2VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x04) != 0)
                {
                  sFCStatusData.DigIn3VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn3VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x08) != 0)
                {
                  sFCStatusData.DigIn4VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn4VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x10) != 0)
                {
                  sFCStatusData.DigIn5VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn5VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x20) != 0)
                {
                  sFCStatusData.DigIn6VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn6VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x40) != 0)
                {
                  sFCStatusData.DigIn7VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn7VoltageApplied = false;
                }
                if ((sMsgReply.u8Data[1] & 0x80) != 0)
                {
                  sFCStatusData.DigIn8VoltageApplied = true;
                }
                else
                {
                  sFCStatusData.DigIn8VoltageApplied = false;
                }
                // Bytes 2 to 7 are the function codes of the six inputs, and bytes 10 to 13 are
                // the shot-triggered flags. Bytes 8 and 9 are not read here.
                sFCStatusData.InputDisableFunctionality = sMsgReply.u8Data[2];
                sFCStatusData.InputPrimaryFunctionality = sMsgReply.u8Data[3];
                sFCStatusData.InputSecondaryFunctionality = sMsgReply.u8Data[4];
                sFCStatusData.InputFireFunctionality = sMsgReply.u8Data[5];
                sFCStatusData.InputTamperFunctionality = sMsgReply.u8Data[6];
                sFCStatusData.InputAUXFunctionality = sMsgReply.u8Data[7];
                if (sMsgReply.u8Data[10] == 0)
                {
                  sFCStatusData.ShotTriggered_Mandatory = false;
                }
                else
                {
                  sFCStatusData.ShotTriggered_Mandatory = true;
                }
                if (sMsgReply.u8Data[11] == 0)
                {
                  sFCStatusData.ShotTriggered_Optional_1 = false;
                }
                else
                {
                  sFCStatusData.ShotTriggered_Optional_1 = true;
                }
                if (sMsgReply.u8Data[12] == 0)
                {
                  sFCStatusData.ShotTriggered_Optional_2 = false;
                }
                else
                {
                  sFCStatusData.ShotTriggered_Optional_2 = true;
                }
                if (sMsgReply.u8Data[13] == 0)
                {
                  sFCStatusData.ShotTriggered_Optional_3 = false;
                }
                else
                {
                  sFCStatusData.ShotTriggered_Optional_3 = true;
                }

                // Change timestamps use this PC's clock (second, minute, hour), and only the first
                // six input bits are tracked. The first reply after a handshake only records the
                // baseline.
                if (u8TriggerStatusLast != 0xff)
                {
                  for (int ii = 0; ii < 6; ii++)
                  {
                    if ((sMsgReply.u8Data[0] & (0x01 << ii)) != (u8TriggerStatusLast & (0x01 << ii)))
                    {
                      sFCStatusData.TriggerChangeTimestamp[ii, 0] = (byte)DateTime.Now.Second;
                      sFCStatusData.TriggerChangeTimestamp[ii, 1] = (byte)DateTime.Now.Minute;
                      sFCStatusData.TriggerChangeTimestamp[ii, 2] = (byte)DateTime.Now.Hour;
                    }
                  }
                  if (ShotTriggered_Mandatory_last != sFCStatusData.ShotTriggered_Mandatory)
                  {
                    sFCStatusData.ShotTriggeredChangeTimestamp[0, 0] = (byte)DateTime.Now.Second;
                    sFCStatusData.ShotTriggeredChangeTimestamp[0, 1] = (byte)DateTime.Now.Minute;
                    sFCStatusData.ShotTriggeredChangeTimestamp[0, 2] = (byte)DateTime.Now.Hour;
                  }
                  if (ShotTriggered_Optional_1_last != sFCStatusData.ShotTriggered_Optional_1)
                  {
                    sFCStatusData.ShotTriggeredChangeTimestamp[1, 0] = (byte)DateTime.Now.Second;
                    sFCStatusData.ShotTriggeredChangeTimestamp[1, 1] = (byte)DateTime.Now.Minute;
                    sFCStatusData.ShotTriggeredChangeTimestamp[1, 2] = (byte)DateTime.Now.Hour;
                  }
                  if (ShotTriggered_Optional_2_last != sFCStatusData.ShotTriggered_Optional_2)
                  {
                    sFCStatusData.ShotTriggeredChangeTimestamp[2, 0] = (byte)DateTime.Now.Second;
                    sFCStatusData.ShotTriggeredChangeTimestamp[2, 1] = (byte)DateTime.Now.Minute;
                    sFCStatusData.ShotTriggeredChangeTimestamp[2, 2] = (byte)DateTime.Now.Hour;
                  }
                  if (ShotTriggered_Optional_3_last != sFCStatusData.ShotTriggered_Optional_3)
                  {
                    sFCStatusData.ShotTriggeredChangeTimestamp[3, 0] = (byte)DateTime.Now.Second;
                    sFCStatusData.ShotTriggeredChangeTimestamp[3, 1] = (byte)DateTime.Now.Minute;
                    sFCStatusData.ShotTriggeredChangeTimestamp[3, 2] = (byte)DateTime.Now.Hour;
                  }
                }
                // Stored after the comparison, so the next reply is compared with this one.
                u8TriggerStatusLast = sMsgReply.u8Data[0];

                ShotTriggered_Mandatory_last = sFCStatusData.ShotTriggered_Mandatory;
                ShotTriggered_Optional_1_last = sFCStatusData.ShotTriggered_Optional_1;
                ShotTriggered_Optional_2_last = sFCStatusData.ShotTriggered_Optional_2;
                ShotTriggered_Optional_3_last = sFCStatusData.ShotTriggered_Optional_3;
              }
              break;

            case (byte)FcRegisters.StatusOutput: // Log output
              {
                // Bit n of byte 0 is output n+1.
                if ((sMsgReply.u8Data[0] & 0x01) != 0)
                {
                  sFCStatusData.DigOut1Active = true;
                }
                else
                {
                  sFCStatusData.DigOut1Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x02) != 0)
                {
                  sFCStatusData.DigOut2Active = true;
                }
                else
                {
                  sFCStatusData.DigOut2Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x04) != 0)
                {
                  sFCStatusData.DigOut3Active = true;
                }
                else
                {
                  sFCStatusData.DigOut3Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x08) != 0)
                {
                  sFCStatusData.DigOut4Active = true;
                }
                else
                {
                  sFCStatusData.DigOut4Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x10) != 0)
                {
                  sFCStatusData.DigOut5Active = true;
                }
                else
                {
                  sFCStatusData.DigOut5Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x20) != 0)
                {
                  sFCStatusData.DigOut6Active = true;
                }
                else
                {
                  sFCStatusData.DigOut6Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x40) != 0)
                {
                  sFCStatusData.DigOut7Active = true;
                }
                else
                {
                  sFCStatusData.DigOut7Active = false;
                }
                if ((sMsgReply.u8Data[0] & 0x80) != 0)
                {
                  sFCStatusData.DigOut8Active = true;
                }
                else
                {
                  sFCStatusData.DigOut8Active = false;
                }
              }
              break;

            case (byte)FcRegisters.StatusMisc: // Log system
              sFCStatusData.StatusMain = sMsgReply.u8Data[0];
              sFCStatusData.StatusFog = sMsgReply.u8Data[1];

              // Bit 0 of byte 2 is heater active and bit 1 is mains. The internal tamper state is
              // true only for the value 1.
              sFCStatusData.HeaterActive = !(sMsgReply.u8Data[2] & 0x01).Equals(0);
              sFCStatusData.Mains = !(sMsgReply.u8Data[2] & 0x02).Equals(0);
              sFCStatusData.PumpPower = sMsgReply.u8Data[3];
              sFCStatusData.InternalTamperState = sMsgReply.u8Data[4].Equals(1);
              sFCStatusData.HeaterPower = sMsgReply.u8Data[5];
              // The batch checks this connection status before polling FCStatusIP.
              sFCStatusData.u8IP_ConnectionStatus = sMsgReply.u8Data[6];
              break;

            case (byte)FcRegisters.ZERO_CROSS_STATS: // Zero-cross diagnostics
              // Fields are set only when at least 13 bytes arrived, and the simulation fields only
              // with 27; bytes 13 to 22 are skipped. BitConverter uses host byte order, which is
              // little-endian on the usual .NET platforms.
              if (sMsgReply.u16DataLength >= 13)
              {
                sFCStatusData.ZeroCrossLastCount = BitConverter.ToUInt16(sMsgReply.u8Data, 0);
                sFCStatusData.ZeroCrossMinCount = BitConverter.ToUInt16(sMsgReply.u8Data, 2);
                sFCStatusData.ZeroCrossMaxCount = BitConverter.ToUInt16(sMsgReply.u8Data, 4);
                sFCStatusData.ZeroCrossInvalidWindows = BitConverter.ToUInt16(sMsgReply.u8Data, 6);
                sFCStatusData.ZeroCrossTotalCount = BitConverter.ToUInt32(sMsgReply.u8Data, 8);
                sFCStatusData.ZeroCrossStable = sMsgReply.u8Data[12] != 0;
                if (sMsgReply.u16DataLength >= 27)
                {
                  sFCStatusData.ZeroCrossSimulationActive = sMsgReply.u8Data[23] != 0;
                  sFCStatusData.ZeroCrossSimulationProfile = sMsgReply.u8Data[24];
                  sFCStatusData.ZeroCrossSimulationRemainingSeconds = sMsgReply.u8Data[25];
                  sFCStatusData.ZeroCrossTriacOffDelayTicks = sMsgReply.u8Data[26];
                }
                // Marks the diagnostics as present only after a long enough reply.
                sFCStatusData.ZeroCrossDiagnosticsAvailable = true;
              }
              break;

            case (byte)FcRegisters.HeaterThermalDiagnostics: // Heater thermal diagnostics
              // Needs 6 bytes; the 16-bit measurement sequence is read only when 8 arrived.
              if (sMsgReply.u16DataLength >= 6)
              {
                sFCStatusData.HeaterLastTemperatureRise_x10 = BitConverter.ToInt16(sMsgReply.u8Data, 0);
                sFCStatusData.HeaterLastTemperatureRisePowerPercent = sMsgReply.u8Data[2];
                sFCStatusData.HeaterSlowHeatRetryCount = sMsgReply.u8Data[3];
                sFCStatusData.HeaterSlowHeatRetryMaximum = sMsgReply.u8Data[4];
                sFCStatusData.HeaterLastTemperatureRiseValid = sMsgReply.u8Data[5] != 0;
                if (sMsgReply.u16DataLength >= 8)
                {
                  sFCStatusData.HeaterMeasurementSequence = BitConverter.ToUInt16(sMsgReply.u8Data, 6);
                }
                sFCStatusData.HeaterThermalDiagnosticsAvailable = true;
              }
              break;

            // Log pointer
            case (byte)FcRegisters.FCDataLogPointer:
              // A pointer of 1024 or more cannot index the ring, so the reply is rejected and
              // retried.
              if ((sMsgReply.u8Data[0] + (sMsgReply.u8Data[1] * 256)) >= sEventLogComplete_arr.Length)
              {
                success = false;
                break;
              }
              u16CurrentLogIndex = (ushort)(sMsgReply.u8Data[0] + (sMsgReply.u8Data[1] * 256));
              // The first pointer seen after the handshake becomes the copy start, so only entries
              // written from now on are fetched one by one. The ring already filled by
              // ReadLogComplete is ordered and the report rebuilt once.
              if (u16CurrentLogIndex_last == 0xffff)
              {
                // First time -> start copying on this value
                u16CurrentLogIndex_last = u16CurrentLogIndex;
                u16NumberOfEvents = orderEventLog();

                sFc.strSystemReportText = CreateSystemReportText();
                sFc.iNewSystemReportAvailable++;
              }

              // Example: with the copy position at 1022 and the pointer at 1, this reply asks for
              // slot 1022. That reply is drained in the same call and moves the position to 1023.
              // Each later batch's pointer reply then fetches one more slot, 1023 and then 0,
              // until the position equals 1.
              if (u16CurrentLogIndex != u16CurrentLogIndex_last)
              {
                // Get next events,
                byte[] u8_methodLog = new byte[2];
                u8_methodLog[0] = (byte)u16CurrentLogIndex_last;
                u8_methodLog[1] = (byte)(u16CurrentLogIndex_last >> 8);
                AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataLog, 0, u8_methodLog, 2));
              }
              break;

            // Log data
            case (byte)FcRegisters.FCDataLog:
              // Each entry is 16 bytes: type, hour, minute, second, day, month, year offset, main
              // and fog state, inputs, outputs, heater temperature, then two little-endian 16-bit
              // values.
              sEventLogComplete_arr[u16CurrentLogIndex_last].LogType = sMsgReply.u8Data[0];
              sEventLogComplete_arr[u16CurrentLogIndex_last].RTC_Hour = sMsgReply.u8Data[1];
              sEventLogComplete_arr[u16CurrentLogIndex_last].RTC_Minute = sMsgReply.u8Data[2];
              sEventLogComplete_arr[u16CurrentLogIndex_last].RTC_Second = sMsgReply.u8Data[3];
              sEventLogComplete_arr[u16CurrentLogIndex_last].RTC_Day = sMsgReply.u8Data[4];
              sEventLogComplete_arr[u16CurrentLogIndex_last].RTC_Month = sMsgReply.u8Data[5];
              // The year byte is an offset from 2000: 24 gives 2024.
              sEventLogComplete_arr[u16CurrentLogIndex_last].RTC_Year = (ushort)(sMsgReply.u8Data[6] + 2000);
              sEventLogComplete_arr[u16CurrentLogIndex_last].State_Main = sMsgReply.u8Data[7];
              sEventLogComplete_arr[u16CurrentLogIndex_last].State_Fog = sMsgReply.u8Data[8];
              sEventLogComplete_arr[u16CurrentLogIndex_last].DigitalInputs = sMsgReply.u8Data[9];
              sEventLogComplete_arr[u16CurrentLogIndex_last].DigitalOutputs = sMsgReply.u8Data[10];
              sEventLogComplete_arr[u16CurrentLogIndex_last].HeaterTemperature = sMsgReply.u8Data[11];
              // The stored value is doubled: a byte of 45 becomes 90.
              sEventLogComplete_arr[u16CurrentLogIndex_last].HeaterTemperature = (ushort)(sEventLogComplete_arr[u16CurrentLogIndex_last].HeaterTemperature << 1);

              sEventLogComplete_arr[u16CurrentLogIndex_last].Value_1 = sMsgReply.u8Data[12];
              sEventLogComplete_arr[u16CurrentLogIndex_last].Value_1 += (ushort)(sMsgReply.u8Data[13] * 256);
              sEventLogComplete_arr[u16CurrentLogIndex_last].Value_2 = sMsgReply.u8Data[14];
              sEventLogComplete_arr[u16CurrentLogIndex_last].Value_2 += (ushort)(sMsgReply.u8Data[15] * 256);
              // Advances the copy position, wrapping from 1023 to 0 like the device pointer.
              u16CurrentLogIndex_last++;
              if (u16CurrentLogIndex_last >= 1024)
              {
                u16CurrentLogIndex_last = 0;
              }

              // Every new entry reorders the whole ring and rebuilds the report text.
              u16NumberOfEvents = orderEventLog();

              sFc.strSystemReportText = CreateSystemReportText();
              sFc.iNewSystemReportAvailable++;  // Let end user no, that if relevant a new system report text is available

              break;

            // RTC variables
            case (byte)FcRegisters.FCDataRTC:
              sFCStatusData.RtcSecond = sMsgReply.u8Data[0];
              sFCStatusData.RtcMinute = sMsgReply.u8Data[1];
              sFCStatusData.RtcHour = sMsgReply.u8Data[2];
              sFCStatusData.RtcWeekday = sMsgReply.u8Data[3];
              sFCStatusData.RtcDay = sMsgReply.u8Data[4];
              sFCStatusData.RtcMonth = sMsgReply.u8Data[5];
              // The year is an offset from 2000, as in log entries.
              sFCStatusData.RtcYear = (ushort)(sMsgReply.u8Data[6] + 2000);
              break;

            case (byte)FcRegisters.FCDataErrorWarning: // Error and warnings
              // 32-bit little-endian bit masks; GetErrorsString and GetWarningsString list their
              // set bits.
              sFCStatusData.Errors = (UInt32)sMsgReply.u8Data[0] + ((UInt32)sMsgReply.u8Data[1] << 8) + ((UInt32)sMsgReply.u8Data[2] << 16) + ((UInt32)sMsgReply.u8Data[3] << 24);
              sFCStatusData.Warnings = (UInt32)sMsgReply.u8Data[4] + ((UInt32)sMsgReply.u8Data[5] << 8) + ((UInt32)sMsgReply.u8Data[6] << 16) + ((UInt32)sMsgReply.u8Data[7] << 24);
              break;

            // StatusFluid
            case (byte)FcRegisters.FCDataLogFluid:
              // Fluid level as a little-endian 16-bit value, then the fluid status code and one
              // shots-left byte for each of the four shots.
              sFCStatusData.FluidLevel = sMsgReply.u8Data[0] + sMsgReply.u8Data[1] * 256;
              sFCStatusData.FluidStatus = (sMsgReply.u8Data[2]);
              sFCStatusData.ShotsLeft_Mandatory = sMsgReply.u8Data[3];
              sFCStatusData.ShotsLeft_AUX_1 = sMsgReply.u8Data[4];
              sFCStatusData.ShotsLeft_AUX_2 = sMsgReply.u8Data[5];
              sFCStatusData.ShotsLeft_AUX_3 = sMsgReply.u8Data[6];
              break;

            // Config DIP
            case (byte)FcRegisters.FCConfigDIP:
              sFCConfigData.Dip = (UInt16)(sMsgReply.u8Data[0] + (sMsgReply.u8Data[1] * 256));
              // DIP control is reported when byte 2 is 0. The DIP value itself is a little-endian
              // 16-bit number.
              sFCConfigData.ControlledByDip = sMsgReply.u8Data[2].Equals(0);
              break;

            // Servicemode
            case (byte)FcRegisters.FCServicemode:
              sFCStatusData.ServiceMode = false;
              if (sMsgReply.u8Data[0] != 0)
              {
                sFCStatusData.ServiceMode = true;
              }
              break;

            // Service date
            case (byte)FcRegisters.FCConfigService:
              // Byte 0 selects the record the request asked for: 0 service, 1 fluid change, 2
              // battery change. Other selectors change nothing but still count as success. Years
              // are offsets from 2000.
              if (sMsgReply.u8Data[0] == 0)
              {
                sFCStatusData.LastService_Year = (UInt32)(sMsgReply.u8Data[1] + 2000);
                sFCStatusData.LastService_Month = (UInt32)sMsgReply.u8Data[2];
                sFCStatusData.LastService_Day = (UInt32)sMsgReply.u8Data[3];
              }
              else if (sMsgReply.u8Data[0] == 1)
              {
                sFCStatusData.LastFluidChange_Year = (UInt32)(sMsgReply.u8Data[1] + 2000);
                sFCStatusData.LastFluidChange_Month = (UInt32)sMsgReply.u8Data[2];
                sFCStatusData.LastFluidChange_Day = (UInt32)sMsgReply.u8Data[3];
              }
              else if (sMsgReply.u8Data[0] == 2)
              {
                sFCStatusData.LastBatteryChange_Year = (UInt32)(sMsgReply.u8Data[1] + 2000);
                sFCStatusData.LastBatteryChange_Month = (UInt32)sMsgReply.u8Data[2];
                sFCStatusData.LastBatteryChange_Day = (UInt32)sMsgReply.u8Data[3];
              }
              break;

            // Whole log
            case (byte)FcRegisters.FCDataLogWhole:
              // Ignored unless ReadLogComplete has started a read. Each reply holds 8 entries of
              // 16 bytes, in the FCDataLog layout, written to the next 8 ring slots in arrival
              // order. The reply's own index is not checked, so this depends on the queue sending
              // the requests in order.
              if (bReadingCompleteLog)
              {
                Console.WriteLine("Log");
                for (int ii = 0; ii < 8; ii++)
                {
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].LogType = sMsgReply.u8Data[(ii * 16)];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].RTC_Hour = sMsgReply.u8Data[(ii * 16) + 1];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].RTC_Minute = sMsgReply.u8Data[(ii * 16) + 2];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].RTC_Second = sMsgReply.u8Data[(ii * 16) + 3];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].RTC_Day = sMsgReply.u8Data[(ii * 16) + 4];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].RTC_Month = sMsgReply.u8Data[(ii * 16) + 5];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].RTC_Year = (ushort)(sMsgReply.u8Data[(ii * 16) + 6] + 2000);
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].State_Main = sMsgReply.u8Data[(ii * 16) + 7];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].State_Fog = sMsgReply.u8Data[(ii * 16) + 8];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].DigitalInputs = sMsgReply.u8Data[(ii * 16) + 9];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].DigitalOutputs = sMsgReply.u8Data[(ii * 16) + 10];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].HeaterTemperature = sMsgReply.u8Data[(ii * 16) + 11];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].HeaterTemperature = (ushort)(sEventLogComplete_arr[ii + iReadCompleteLog_index].HeaterTemperature << 1);

                  sEventLogComplete_arr[ii + iReadCompleteLog_index].Value_1 = sMsgReply.u8Data[(ii * 16) + 12];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].Value_1 += (ushort)(sMsgReply.u8Data[(ii * 16) + 13] * 256);
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].Value_2 = sMsgReply.u8Data[(ii * 16) + 14];
                  sEventLogComplete_arr[ii + iReadCompleteLog_index].Value_2 += (ushort)(sMsgReply.u8Data[(ii * 16) + 15] * 256);
                }
                // Example: the fifth reply fills slots 32 to 39, and the 128th reaches 1024 and
                // ends the read.
                iReadCompleteLog_index += 8;
                if (iReadCompleteLog_index >= 1024) // Done
                {
                  bReadingCompleteLog = false;
                  bCompleteLogHasBeenRead = true;
                }
              }
              break;

            // Machine Lifetime Statistics
            case (byte)FcRegisters.FCLifetimeStats:
              sFCStatusData.Lifetime_ON_Seconds = BitConverter.ToUInt32(sMsgReply.u8Data, 0);
              // An all-ones counter value is shown as 0.
              if (sFCStatusData.Lifetime_ON_Seconds == 0xffffffff)
              {
                sFCStatusData.Lifetime_ON_Seconds = 0;
              }
              sFCStatusData.Lifetime_Heat_Seconds = BitConverter.ToUInt32(sMsgReply.u8Data, 4);
              if (sFCStatusData.Lifetime_Heat_Seconds == 0xffffffff)
              {
                sFCStatusData.Lifetime_Heat_Seconds = 0;
              }
              // The shot count is a little-endian 16-bit value.
              sFCStatusData.Lifetime_Shots = (UInt16)((sMsgReply.u8Data[8]) + (sMsgReply.u8Data[9] << 8));
              break;

            // HW config
            case (byte)FcRegisters.FCConfigHardware:
              // Fixed byte offsets in a long hardware reply; multi-byte values are little-endian.
              // Bytes 0, 1, 11, 19, 30, 31 and 64 to 167 are not read.
              sFc.MachineId = sMsgReply.u8Data[2];
              sFc.PcbId = sMsgReply.u8Data[3];
              sFc.HeatRodPowerW = (ushort)(sMsgReply.u8Data[4] + (sMsgReply.u8Data[5] * 256));
              sFc.StandbyPowerW = sMsgReply.u8Data[6];
              sFc.MainsPowerVac = sMsgReply.u8Data[7];
              sFc.FluidUsedFullShotMl = (ushort)(sMsgReply.u8Data[8] + (sMsgReply.u8Data[9] * 256));
              sFc.FluidType = sMsgReply.u8Data[10];
              sFc.MaxFogVolumeStdShotM3 = (ushort)(sMsgReply.u8Data[12] + (sMsgReply.u8Data[13] * 256));
              sFc.FluidVolume = (ushort)(sMsgReply.u8Data[14] + (sMsgReply.u8Data[15] * 256));
              sFc.HeatingTimeFromColdMin = sMsgReply.u8Data[16];
              sFc.HeatingTimeFromMaxShotMin = sMsgReply.u8Data[17];
              sFc.ShotTimeStdShotSec = sMsgReply.u8Data[18];
              sFc.TempSetpoint = (ushort)((sMsgReply.u8Data[20]) + (sMsgReply.u8Data[21] * 256));
              sFc.TempStartReg = (ushort)((sMsgReply.u8Data[22]) + (sMsgReply.u8Data[23] * 256));
              sFc.TempStopReg = (ushort)((sMsgReply.u8Data[24]) + (sMsgReply.u8Data[25] * 256));
              sFc.TempMaxFog = (ushort)((sMsgReply.u8Data[26]) + (sMsgReply.u8Data[27] * 256));
              sFc.TempMaxAlarm = (ushort)((sMsgReply.u8Data[28]) + (sMsgReply.u8Data[29] * 256));
              sFc.Dip0FogAmount = sMsgReply.u8Data[32];
              sFc.Dip1FogAmount = sMsgReply.u8Data[33];
              sFc.Dip2FogAmount = sMsgReply.u8Data[34];
              sFc.Dip3FogAmount = sMsgReply.u8Data[35];
              sFc.Dip4FogAmount = sMsgReply.u8Data[36];
              sFc.Dip5FogAmount = sMsgReply.u8Data[37];
              sFc.Dip6FogAmount = sMsgReply.u8Data[38];
              sFc.Dip7FogAmount = sMsgReply.u8Data[39];
              sFc.DipTurbo = sMsgReply.u8Data[40];
              sFc.DipMisc = sMsgReply.u8Data[41];
              sFc.PulseTime_DIP_6 = sMsgReply.u8Data[42];
              sFc.PulseTime_DIP_7 = sMsgReply.u8Data[43];
              sFc.HeatDisableLowStandbyPowerW = sMsgReply.u8Data[44];
              sFc.HeatDisableLowStandbyHeatupTimeMin = sMsgReply.u8Data[45];
              sFc.HeatDisableLowestStandbyPowerW = sMsgReply.u8Data[46];
              sFc.HeatDisableLowestStandbyHeatupTimeMin = sMsgReply.u8Data[47];
              // Machine name: 16 bytes from offset 48, with the 16th forced to 0, so at most 15
              // characters.
              for (int ii = 0; ii < 16; ii++)
              {
                u8CharData[ii] = sMsgReply.u8Data[48 + ii];
              }
              u8CharData[15] = 0; // Just in case string not properly ended
              // Encoding.Default is the platform's default encoding, and TrimEnd removes the NUL
              // padding.
              sFc.MachineName = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              sFc.MaxVolumeShotType_Standard = (ushort)(sMsgReply.u8Data[168] + (ushort)(sMsgReply.u8Data[169] * 256));
              sFc.MaxVolumeShotType_Turbo = (ushort)(sMsgReply.u8Data[170] + (ushort)(sMsgReply.u8Data[171] * 256));
              sFc.MaxVolumeShotType_Panic = (ushort)(sMsgReply.u8Data[172] + (ushort)(sMsgReply.u8Data[173] * 256));
              sFc.MaxVolumeShotType_Warning = (ushort)(sMsgReply.u8Data[174] + (ushort)(sMsgReply.u8Data[175] * 256));
              sFc.MaxVolumeShotType_Future_1 = (ushort)(sMsgReply.u8Data[176] + (ushort)(sMsgReply.u8Data[177] * 256));
              sFc.MaxVolumeShotType_Future_2 = (ushort)(sMsgReply.u8Data[178] + (ushort)(sMsgReply.u8Data[179] * 256));
              sFc.MaxVolumeShotType_Future_3 = (ushort)(sMsgReply.u8Data[180] + (ushort)(sMsgReply.u8Data[181] * 256));
              sFc.MaxVolumeShotType_Future_4 = (ushort)(sMsgReply.u8Data[182] + (ushort)(sMsgReply.u8Data[183] * 256));
              break;

            case (byte)FcRegisters.ConfigInputPol: // Polarity
              sFCConfigData.InputTriggerPol = sMsgReply.u8Data[0];
              break;

            // ID Labels
            case (byte)FcRegisters.FcConfigIDLabel:
              // Byte 0 of the payload is the label index, and the label starts at byte 1. The
              // payload length includes the index byte, so copying that many bytes takes one byte
              // past the label, and that last copied byte is set to 0. The count is also capped by
              // both buffers. Example: an index plus "ABC" is 4 bytes; u8Data[1..4] are copied,
              // the fourth becomes 0, and "ABC" remains.
              int labelLength = Math.Min((int)sMsgReply.u16DataLength, Math.Min(u8CharData.Length, sMsgReply.u8Data.Length - 1));
              for (int ii = 0; ii < labelLength; ii++)
              {
                u8CharData[ii] = sMsgReply.u8Data[ii + 1];
              }
              if (labelLength > 0)
              {
                u8CharData[labelLength - 1] = 0;
              }
              // Selectors other than 0 to 3 are decoded and then dropped.
              if (sMsgReply.u8Data[0] == 0)
              {
                sFCConfigData.MachineId1 = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              }
              else if (sMsgReply.u8Data[0] == 1)
              {
                sFCConfigData.MachineId2 = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              }
              else if (sMsgReply.u8Data[0] == 2)
              {
                sFCConfigData.MachineId3 = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              }
              else if (sMsgReply.u8Data[0] == 3)
              {
                sFCConfigData.MachineId4 = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              }
              break;

            // Shots
            case (byte)FcRegisters.FCConfigShots:
              // Only indices 0 to 3 fit the shot array; larger ones reject the reply.
              if (sMsgReply.u8Data[0] >= sFCConfigData.ShotConfig.Length)
              {
                success = false;
                break;
              }
              var newConfigShot = new ShotConfig();
              newConfigShot.ShotType = sMsgReply.u8Data[1];
              newConfigShot.ShotTriggerInputs = sMsgReply.u8Data[2];
              newConfigShot.ShotDisableInput = sMsgReply.u8Data[3];
              newConfigShot.ShotTriggerRemote = sMsgReply.u8Data[4];
              newConfigShot.ShotCfgVolumeM3 = (UInt16)(sMsgReply.u8Data[5] + (sMsgReply.u8Data[6] * 256));
              newConfigShot.ShotCfgPulseDuration = sMsgReply.u8Data[7];
              // Visibility arrives in units of 10 cm: 15 becomes 150 cm, the inverse of the
              // division in SetShotConfig.
              newConfigShot.ShotCfgVisibilityCm = (UInt16)(sMsgReply.u8Data[8] * 10);
              newConfigShot.ShotCfgTurbo = sMsgReply.u8Data[9];
              newConfigShot.ShotDelay = sMsgReply.u8Data[10];
              newConfigShot.ShotCfgVolumeM3_max = (ushort)(sMsgReply.u8Data[16] + (sMsgReply.u8Data[17] * 256));
              // A new object replaces the slot, so values set locally by SetShotConfig are
              // overwritten by what the device reports.
              sFCConfigData.ShotConfig[sMsgReply.u8Data[0]] = newConfigShot;

              // Recomputed on each shot reply; it returns early until all four slots are set.
              UpdateAvailableTriggers();
              break;

            case (byte)FcRegisters.ConfigLED: // Led
              // Any nonzero byte means the LED is off.
              sFCConfigData.LedOff = !sMsgReply.u8Data[0].Equals(0);
              break;

            case (byte)FcRegisters.ConfigBuzzer: // Buzzer
              sFCConfigData.BuzzerOff = !sMsgReply.u8Data[0].Equals(0);
              break;

            case (byte)FcRegisters.ConfigPowerSave: // Power save
              // Raw level byte, shown as text by GetPowerSavingText.
              sFCConfigData.HeatDisableLevel = sMsgReply.u8Data[0];
              break;

            case (byte)FcRegisters.ConfigFireblock: // Fireblock
              sFCConfigData.FireBlockEnabled = false;
              if (sMsgReply.u8Data[0] != 0)
              {
                sFCConfigData.FireBlockEnabled = true;
              }
              break;

            case (byte)FcRegisters.FCConfigTamper: // External tamper
              sFCConfigData.TamperInput = sMsgReply.u8Data[0];
              break;

            case (byte)FcRegisters.FCConfigHardware2: // IR tamper
              sFCConfigData.IRTamperInput = sMsgReply.u8Data[0];
              break;

            case (byte)FcRegisters.FCConfigIPRead: // IP config
              // Byte 0 is the network mode and byte 1 is skipped. The four-byte addresses from
              // byte 2 on are written as dotted decimal.
              sFCConfigData.u8IP_NetworkMode = sMsgReply.u8Data[0];

              sFCConfigData.strIP_IP = sMsgReply.u8Data[2].ToString() + "." + sMsgReply.u8Data[3].ToString() + "." + sMsgReply.u8Data[4].ToString() + "." + sMsgReply.u8Data[5].ToString();
              sFCConfigData.strIP_Netmask = sMsgReply.u8Data[6].ToString() + "." + sMsgReply.u8Data[7].ToString() + "." + sMsgReply.u8Data[8].ToString() + "." + sMsgReply.u8Data[9].ToString();
              sFCConfigData.strIP_Gateway = sMsgReply.u8Data[10].ToString() + "." + sMsgReply.u8Data[11].ToString() + "." + sMsgReply.u8Data[12].ToString() + "." + sMsgReply.u8Data[13].ToString();
              sFCConfigData.strIP_DNS_1 = sMsgReply.u8Data[14].ToString() + "." + sMsgReply.u8Data[15].ToString() + "." + sMsgReply.u8Data[16].ToString() + "." + sMsgReply.u8Data[17].ToString();
              sFCConfigData.strIP_DNS_2 = sMsgReply.u8Data[18].ToString() + "." + sMsgReply.u8Data[19].ToString() + "." + sMsgReply.u8Data[20].ToString() + "." + sMsgReply.u8Data[21].ToString();
              // The six MAC bytes are also joined with dots, in decimal rather than hex.
              sFCConfigData.strIP_MAC = sMsgReply.u8Data[22].ToString() + "." + sMsgReply.u8Data[23].ToString() + "." + sMsgReply.u8Data[24].ToString() + "." + sMsgReply.u8Data[25].ToString() + "." + sMsgReply.u8Data[26].ToString() + "." + sMsgReply.u8Data[27].ToString();

              // Permissions are a little-endian 16-bit value.
              sFCConfigData.u16IP_Permissions = (UInt16)(sMsgReply.u8Data[28] + (ushort)(sMsgReply.u8Data[29] * 256));

              // Password: up to 15 bytes from offset 30, stopping at the first NUL; byte 15 of the
              // buffer is forced to 0.
              for (int ii = 0; ii < 15; ii++)
              {
                u8CharData[ii] = sMsgReply.u8Data[30 + ii];
                if (u8CharData[ii] == 0)
                {
                  break;
                }
              }
              u8CharData[15] = 0; // Just in case string not properly ended
              sFCConfigData.strIP_Password = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');

              // The MAC is accepted when its first three bytes are 192, 72 and 47, the same prefix
              // getMissingMAC uses in hex.
              bIPMAC_Valid = true;
              if ((sMsgReply.u8Data[22] == 192) && (sMsgReply.u8Data[23] == 72) && (sMsgReply.u8Data[24] == 47))
              {
                // Ok!
              }
              else
              {
                bIPMAC_Valid = false;
              }
              break;

            case (byte)FcRegisters.FCStatusIP: // Status IP
              // Same address fields as FCConfigIPRead, but starting one byte earlier, right after
              // the connection status byte. They overwrite the configured addresses with the
              // reported ones.
              sFCStatusData.u8IP_ConnectionStatus = sMsgReply.u8Data[0];
              sFCConfigData.strIP_IP = sMsgReply.u8Data[1].ToString() + "." + sMsgReply.u8Data[2].ToString() + "." + sMsgReply.u8Data[3].ToString() + "." + sMsgReply.u8Data[4].ToString();
              sFCConfigData.strIP_Netmask = sMsgReply.u8Data[5].ToString() + "." + sMsgReply.u8Data[6].ToString() + "." + sMsgReply.u8Data[7].ToString() + "." + sMsgReply.u8Data[8].ToString();
              sFCConfigData.strIP_Gateway = sMsgReply.u8Data[9].ToString() + "." + sMsgReply.u8Data[10].ToString() + "." + sMsgReply.u8Data[11].ToString() + "." + sMsgReply.u8Data[12].ToString();
              sFCConfigData.strIP_DNS_1 = sMsgReply.u8Data[13].ToString() + "." + sMsgReply.u8Data[14].ToString() + "." + sMsgReply.u8Data[15].ToString() + "." + sMsgReply.u8Data[16].ToString();
              sFCConfigData.strIP_DNS_2 = sMsgReply.u8Data[17].ToString() + "." + sMsgReply.u8Data[18].ToString() + "." + sMsgReply.u8Data[19].ToString() + "." + sMsgReply.u8Data[20].ToString();
              break;

            // PCB serial number
            case (byte)FcRegisters.MachineSerialNumber:
              // A payload of one byte or less is rejected. Characters are copied until the first
              // byte that is not an ASCII digit or letter, which is replaced by 0 and ends the
              // string: "AB12" followed by a space yields "AB12".
              if (sMsgReply.u16DataLength > 1)
              {
                int pcbSerialLength = Math.Min((int)sMsgReply.u16DataLength, Math.Min(u8CharData.Length, sMsgReply.u8Data.Length));
                for (int ii = 0; ii < pcbSerialLength; ii++)
                {
                  u8CharData[ii] = sMsgReply.u8Data[ii];
                  if ((u8CharData[ii] >= 48) && (u8CharData[ii] <= 57))
                  {
                    // 0-9
                  }
                  else if ((u8CharData[ii] >= 65) && (u8CharData[ii] <= 90))
                  {
                    // A-Z
                  }
                  else if ((u8CharData[ii] >= 97) && (u8CharData[ii] <= 122))
                  {
                    // a-z
                  }
                  else
                  {
                    u8CharData[ii] = 0;
                    break;
                  }
                }
                sFc.SerialNumber = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              }
              else
              {
                success = false;
              }
              break;

            // Machine serial number
            case (byte)FcRegisters.FC_MACHINE_SERIAL_NUMBER_ADRESS:
              // Same rules, for the machine serial number.
              if (sMsgReply.u16DataLength > 1)
              {
                int machineSerialLength = Math.Min((int)sMsgReply.u16DataLength, Math.Min(u8CharData.Length, sMsgReply.u8Data.Length));
                for (int ii = 0; ii < machineSerialLength; ii++)
                {
                  u8CharData[ii] = sMsgReply.u8Data[ii];
                  if ((u8CharData[ii] >= 48) && (u8CharData[ii] <= 57))
                  {
                    // 0-9
                  }
                  else if ((u8CharData[ii] >= 65) && (u8CharData[ii] <= 90))
                  {
                    // A-Z
                  }
                  else if ((u8CharData[ii] >= 97) && (u8CharData[ii] <= 122))
                  {
                    // a-z
                  }
                  else
                  {
                    u8CharData[ii] = 0;
                    break;
                  }
                }
                sFc.MachineSerialNumber = System.Text.Encoding.Default.GetString(u8CharData).TrimEnd('\0');
              }
              else
              {
                success = false;
              }
              break;

            // Version info
            case (byte)FcRegisters.FCDataVersion:
              // Byte 0 overwrites the machine ID that FCConfigHardware also sets.
              sFc.MachineId = sMsgReply.u8Data[0];
              if (sMsgReply.u8Data[3] != 0)
              {
                sFc.SoftwareVersion = string.Format("{0}.{1}.{2}", sMsgReply.u8Data[1], sMsgReply.u8Data[2], sMsgReply.u8Data[3]);
              }
              else
              {
                sFc.SoftwareVersion = string.Format("{0}.{1}.{2}", sMsgReply.u8Data[1], sMsgReply.u8Data[2], sMsgReply.u8Data[3]);
              }

              // Kept as numbers for the version tests in the CONNECTED batch: bytes 1 to 3 are
              // major, minor and build.
              u8SW_Version_Major = sMsgReply.u8Data[1];
              u8SW_Version_Minor = sMsgReply.u8Data[2];
              u8SW_Version_Build = sMsgReply.u8Data[3];

              sFc.HardwareVersion = sMsgReply.u8Data[4];
              break;

            // Unknown register
            default:
              // An unknown register counts as a failure and causes a retry.
              success = false;
              break;
          }
        }
        else if (sMsgReply.u8RW == (byte)FcUartDataProtocol.WRITE)
        {
        }
      }
      else
      {
        // Failed - timeout...
        success = false;
      }
      return success;
    }

    /// <summary>
    /// Frames wait in the queue until USBConn_task drains it in CONNECTED or one of the update
    /// states. Callers here ignore the return value.
    /// </summary>
    private bool AddMessageToQueue(structMessageRequest sMsg)
    {
      var success = true;
      try
      {
        sMessagesOutQ.Enqueue(sMsg);
      }
      catch (Exception)
      {
        success = false;
      }

      return success;
    }

    /// <summary>
    /// Stops the task loop after its current iteration; the port is not closed here.
    /// </summary>
    public void Exit()
    {
      this.bExitApp = true;
    }

    /// <summary>
    /// Returns the shared status object that the task loop keeps updating as replies are decoded.
    /// </summary>
    public DataStatus GetFCStatus()
    {
      return sFCStatusData;
    }

    public DataConfig GetFCConfig()
    {
      return sFCConfigData;
    }

    public MachineData GetMachineData()
    {
      return sFc;
    }

    /// <summary>
    /// Checks the connection, device ID 1 and the ranges, then queues a 13-byte FCConfigShots
    /// write, starts the read-back timer and updates the local copy at once.
    /// </summary>
    public FcCommRetVal SetShotConfig(ushort u16FCNetworkID,
                                      byte u8ShotIndex,
                                      byte u8ShotType,
                                      byte u8ShotTriggerInputs,
                                      byte u8ShotDisableInput, byte u8ShotTriggerRemote,
                                      ushort u16ShotCfgVolume_m3, byte u8ShotCfgPulseDuration_min,
                                      ushort u16ShotCfgVisibility_cm, byte u8ShotCfgTurbo, byte u8ShotDelay_sec)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          // The disable input and the remote trigger must each have at most one bit set. x & (x −
          // 1) clears the lowest set bit, so 0x04 passes and 0x05 fails. Pulse duration is at most
          // 30, visibility at least 50 cm and delay at most 10.
          if (u8ShotIndex > 3 || u8ShotType >= (byte)ShotTypes.SHOTTYPE_NUM || (u8ShotDisableInput & (u8ShotDisableInput - 1)) != 0 || (u8ShotTriggerRemote & (u8ShotTriggerRemote - 1)) != 0 || u8ShotCfgPulseDuration_min > 30 || u16ShotCfgVisibility_cm < 50 || u8ShotDelay_sec > 10)
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
          else
          {
            byte[] u8_methodData = new byte[13];
            // Construct message
            u8_methodData[0] = u8ShotIndex;
            u8_methodData[1] = u8ShotType;
            u8_methodData[2] = u8ShotTriggerInputs;
            u8_methodData[3] = u8ShotDisableInput;
            u8_methodData[4] = u8ShotTriggerRemote;
            u8_methodData[5] = (byte)(u16ShotCfgVolume_m3);
            u8_methodData[6] = (byte)(u16ShotCfgVolume_m3 >> 8);
            u8_methodData[7] = u8ShotCfgPulseDuration_min;
            // Sent in units of 10 cm, truncated: 155 cm goes out as 15 and reads back as 150.
            u8_methodData[8] = (byte)(u16ShotCfgVisibility_cm / 10);
            u8_methodData[9] = u8ShotCfgTurbo;
            u8_methodData[10] = u8ShotDelay_sec;
            // Bytes 11 and 12 are always sent as zeros.
            u8_methodData[11] = 0;
            u8_methodData[12] = 0;
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigShots, 1, u8_methodData, 13));

            // Set up read back (verification)
            iReadShotConfigVerification_timer = 0;

            // Update local values
            sFCConfigData.ShotConfig[u8ShotIndex].ShotType = u8ShotType;
            // The local copy is updated before the device confirms; the read-back about 50
            // iterations later replaces it.
            sFCConfigData.ShotConfig[u8ShotIndex].ShotTriggerInputs = u8ShotTriggerInputs;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotDisableInput = u8ShotDisableInput;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotTriggerRemote = u8ShotTriggerRemote;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotCfgVolumeM3 = u16ShotCfgVolume_m3;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotCfgPulseDuration = u8ShotCfgPulseDuration_min;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotCfgVisibilityCm = u16ShotCfgVisibility_cm;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotCfgTurbo = u8ShotCfgTurbo;
            sFCConfigData.ShotConfig[u8ShotIndex].ShotDelay = u8ShotDelay_sec;

            UpdateAvailableTriggers();
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    /// <summary>
    /// Each label must be 1 to 29 characters. They go out as four FcConfigIDLabel writes, with the
    /// index in byte 0 and the label after it.
    /// </summary>
    public FcCommRetVal SetMachineData_ID(ushort u16FCNetworkID, string strID_1, string strID_2, string strID_3, string strID_4)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          if (strID_1.Length > 0 && strID_1.Length < 30 && strID_2.Length > 0 && strID_2.Length < 30 && strID_3.Length > 0 && strID_3.Length < 30 && strID_4.Length > 0 && strID_4.Length < 30)
          {
            byte[] u8_methodData = new byte[32];

            // Build 1
            u8_methodData[0] = 0;
            for (int i = 0; i < strID_1.Length; i++)
            {
              // Each char is cast to a byte, keeping its low 8 bits, so only characters below 256
              // go out unchanged.
              u8_methodData[i + 1] = (byte)strID_1[i];
            }
            // The length includes the index byte, so a 29-character label uses 30 of the 32 buffer
            // bytes.
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 1, u8_methodData, (ushort)(strID_1.Length + 1)));

            // Build 2
            u8_methodData[0] = 1;
            for (int i = 0; i < strID_2.Length; i++)
            {
              u8_methodData[i + 1] = (byte)strID_2[i];
            }
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 1, u8_methodData, (ushort)(strID_2.Length + 1)));

            // Build 3
            u8_methodData[0] = 2;
            for (int i = 0; i < strID_3.Length; i++)
            {
              u8_methodData[i + 1] = (byte)strID_3[i];
            }
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 1, u8_methodData, (ushort)(strID_3.Length + 1)));

            // Build 4
            u8_methodData[0] = 3;
            for (int i = 0; i < strID_4.Length; i++)
            {
              u8_methodData[i + 1] = (byte)strID_4[i];
            }
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FcConfigIDLabel, 1, u8_methodData, (ushort)(strID_4.Length + 1)));

            // Update local values
            sFCConfigData.MachineId1 = strID_1;
            sFCConfigData.MachineId2 = strID_2;
            sFCConfigData.MachineId3 = strID_3;
            sFCConfigData.MachineId4 = strID_4;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal SetProductionPcbSerialNumber(ushort u16FCNetworkID, string pcbSerialNumber)
        => SetProductionSerialNumber(u16FCNetworkID, FcRegisters.MachineSerialNumber, pcbSerialNumber);

    public FcCommRetVal SetProductionMachineSerialNumber(ushort u16FCNetworkID, string machineSerialNumber)
        => SetProductionSerialNumber(u16FCNetworkID, FcRegisters.FC_MACHINE_SERIAL_NUMBER_ADRESS, machineSerialNumber);

    /// <summary>
    /// Checks run in this order: connection, device ID, serial format. The ASCII bytes are then
    /// written to the given register.
    /// </summary>
    private FcCommRetVal SetProductionSerialNumber(
        ushort u16FCNetworkID,
        FcRegisters register,
        string serialNumber
        )
    {
        if (this.ConnectionState != UsbConnectionState.CONNECTED)
        {
            return FcCommRetVal.DISCONNECTED;
        }
        if (u16FCNetworkID != 1)
        {
            return FcCommRetVal.WRONG_ID;
        }
        if (!IsValidProductionSerialNumber(serialNumber))
        {
            return FcCommRetVal.VALIDATE_ERROR;
        }

        byte[] payload = System.Text.Encoding.ASCII.GetBytes(serialNumber);
        AddMessageToQueue(myDBSP.BuildMessage(1, (byte)register, 1, payload, (ushort)payload.Length));

        return FcCommRetVal.OK;
    }

    private static bool IsValidProductionSerialNumber(string serialNumber)
    {
        // 10 to 15 characters, each an ASCII digit or letter: "AB12345678" passes, "AB-1234567"
        // fails.
        if (serialNumber.Length < 10 || serialNumber.Length > 15)
        {
            return false;
        }
        foreach (char c in serialNumber)
        {
            bool isDigit = c >= '0' && c <= '9';
            bool isUppercase = c >= 'A' && c <= 'Z';
            bool isLowercase = c >= 'a' && c <= 'z';
            if (!isDigit && !isUppercase && !isLowercase)
            {
                return false;
            }
        }

        return true;
    }

    public FcCommRetVal SetLED_mode(ushort u16FCNetworkID, IndicatorModes eMode)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          // Modes above IND_MODE_OFF are rejected.
          if (eMode <= IndicatorModes.IND_MODE_OFF)
          {
            byte[] u8_methodData = new byte[32];
            // Construct message
            u8_methodData[0] = (byte)eMode;

            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigLED, 1, u8_methodData, 1));

            // Locally the LED counts as off only for IND_MODE_OFF.
            sFCConfigData.LedOff = false;
            if (eMode == IndicatorModes.IND_MODE_OFF)
            {
              sFCConfigData.LedOff = true;
            }
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal SetBuzzer_mode(ushort u16FCNetworkID, IndicatorModes eMode)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          // The mode byte is sent as given.
          byte[] u8_methodData = new byte[32];
          // Construct message
          u8_methodData[0] = (byte)eMode;

          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigBuzzer, 1, u8_methodData, 1));

          sFCConfigData.BuzzerOff = false;
          if (eMode == IndicatorModes.IND_MODE_OFF)
          {
            sFCConfigData.BuzzerOff = true;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal SetExternalTamper_mode(ushort u16FCNetworkID, Boolean bUseExternalTamper)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[32];
          // Construct message
          u8_methodData[0] = Convert.ToByte(bUseExternalTamper);

          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigTamper, 1, u8_methodData, 1));

          // Stored as 0 or 1, the same byte that was sent.
          sFCConfigData.TamperInput = Convert.ToByte(bUseExternalTamper);
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal SetIRTamper_mode(ushort u16FCNetworkID, Boolean bUseIRTamper)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[32];
          // Construct message
          u8_methodData[0] = Convert.ToByte(bUseIRTamper);

          // Written to FCConfigHardware2, the register the batch reads back for firmware from
          // 0.1.59 or major version 1 on.
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigHardware2, 1, u8_methodData, 1));

          sFCConfigData.IRTamperInput = Convert.ToByte(bUseIRTamper);
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }


    /// <summary>
    /// All five addresses are validated first, so nothing is queued if any of them is invalid. It
    /// then queues the network mode with selector 0, each address with selectors 1 to 5 as four
    /// bytes, and a restart request. The local copies are updated as each is queued.
    /// </summary>
    public FcCommRetVal SetIPConfig(ushort u16FCNetworkID, Byte u8NetworkMode, String strIP_address, String strSubnetMask, String strGateway, String strDNS1, String strDNS2)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[16];
          byte[] u8_ipAddress = new byte[4];

          // Nothing is sent while one of the addresses is not valid
          if (AnyAddressInvalid(strIP_address, strSubnetMask, strGateway, strDNS1, strDNS2))
          {
            return FcCommRetVal.VALIDATE_ERROR;
          }

          // Network mode
          u8_methodData[0] = 0;
          // Selector 0 carries the network mode in the second byte.
          u8_methodData[1] = u8NetworkMode;
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 2));
          sFCConfigData.u8IP_NetworkMode = u8NetworkMode;

          // IP
          if (strIP_address.Length >= 7 && strIP_address.Length <= 15)
          {
            u8_methodData[0] = 1;
            u8_ipAddress = System.Net.IPAddress.Parse(strIP_address).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_IP = strIP_address;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // Subnet mask
          if (strSubnetMask.Length >= 7 && strSubnetMask.Length <= 15)
          {
            u8_methodData[0] = 2;
            u8_ipAddress = System.Net.IPAddress.Parse(strSubnetMask).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_Netmask = strSubnetMask;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // Gateway
          if (strGateway.Length >= 7 && strGateway.Length <= 15)
          {
            u8_methodData[0] = 3;
            u8_ipAddress = System.Net.IPAddress.Parse(strGateway).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_Gateway = strGateway;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // DNS 1
          if (strDNS1.Length >= 7 && strDNS1.Length <= 15)
          {
            u8_methodData[0] = 4;
            u8_ipAddress = System.Net.IPAddress.Parse(strDNS1).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_DNS_1 = strDNS1;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // DNS 2
          if (strDNS2.Length >= 7 && strDNS2.Length <= 15)
          {
            u8_methodData[0] = 5;
            u8_ipAddress = System.Net.IPAddress.Parse(strDNS2).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_DNS_2 = strDNS2;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // Restart...
          u8_methodData[0] = 0xAA; // Register
          // The restart uses the same 0xAA byte as RestartDevice.
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.RESTART, 1, u8_methodData, 1));
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }


    /// <summary>
    /// Same as the other overload, except that the restart is queued only when shouldRestart is
    /// true.
    /// </summary>
    public FcCommRetVal SetIPConfig(ushort u16FCNetworkID, Byte u8NetworkMode, String strIP_address, String strSubnetMask, String strGateway, String strDNS1, String strDNS2, bool shouldRestart)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[16];
          byte[] u8_ipAddress = new byte[4];

          // Nothing is sent while one of the addresses is not valid
          if (AnyAddressInvalid(strIP_address, strSubnetMask, strGateway, strDNS1, strDNS2))
          {
            return FcCommRetVal.VALIDATE_ERROR;
          }

          // Network mode
          u8_methodData[0] = 0;
          u8_methodData[1] = u8NetworkMode;
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 2));
          sFCConfigData.u8IP_NetworkMode = u8NetworkMode;

          // IP
          if (strIP_address.Length >= 7 && strIP_address.Length <= 15)
          {
            u8_methodData[0] = 1;
            u8_ipAddress = System.Net.IPAddress.Parse(strIP_address).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_IP = strIP_address;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // Subnet mask
          if (strSubnetMask.Length >= 7 && strSubnetMask.Length <= 15)
          {
            u8_methodData[0] = 2;
            u8_ipAddress = System.Net.IPAddress.Parse(strSubnetMask).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_Netmask = strSubnetMask;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // Gateway
          if (strGateway.Length >= 7 && strGateway.Length <= 15)
          {
            u8_methodData[0] = 3;
            u8_ipAddress = System.Net.IPAddress.Parse(strGateway).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_Gateway = strGateway;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // DNS 1
          if (strDNS1.Length >= 7 && strDNS1.Length <= 15)
          {
            u8_methodData[0] = 4;
            u8_ipAddress = System.Net.IPAddress.Parse(strDNS1).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_DNS_1 = strDNS1;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          // DNS 2
          if (strDNS2.Length >= 7 && strDNS2.Length <= 15)
          {
            u8_methodData[0] = 5;
            u8_ipAddress = System.Net.IPAddress.Parse(strDNS2).GetAddressBytes();
            u8_methodData[1] = u8_ipAddress[0];
            u8_methodData[2] = u8_ipAddress[1];
            u8_methodData[3] = u8_ipAddress[2];
            u8_methodData[4] = u8_ipAddress[3];
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigIP, 1, u8_methodData, 5));
            sFCConfigData.strIP_DNS_2 = strDNS2;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }

          if (shouldRestart)
          {
            // Restart...
            u8_methodData[0] = 0xAA; // Register
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.RESTART, 1, u8_methodData, 1));
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    // An address is valid with 7 to 15 characters that parse as an IP address
    private static bool AnyAddressInvalid(params string[] addresses)
    {
      return addresses.Any(address => address.Length < 7 || address.Length > 15 || !System.Net.IPAddress.TryParse(address, out _));
    }

    /// <summary>
    /// No connection or ID check: the restart is queued even while disconnected and is sent the
    /// next time the loop drains in CONNECTED or an update state.
    /// </summary>
    public FcCommRetVal RestartDevice()
    {
      byte[] data = new byte[1];
      data[0] = 0xAA;
      AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.RESTART, 1, data, 1));

      return FcCommRetVal.OK;
    }

    public FcCommRetVal SetFireBlockInput_mode(ushort u16FCNetworkID, Boolean bUseFireBlock)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[32];
          // Construct message
          u8_methodData[0] = Convert.ToByte(bUseFireBlock);

          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigFireblock, 1, u8_methodData, 1));

          sFCConfigData.FireBlockEnabled = bUseFireBlock;
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal SetHeatDisable(ushort u16FCNetworkID, HeatDisableLevels eHeatDisableLevel)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          // Levels at or above HeatDisableLevels.MAX are rejected.
          if (eHeatDisableLevel < HeatDisableLevels.MAX)
          {
            byte[] u8_methodData = new byte[2];
            // Construct message
            u8_methodData[0] = (byte)eHeatDisableLevel;

            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigPowerSave, 1, u8_methodData, 1));

            // Starts the power-save read-back, which runs once the shot read-back timer is idle.
            iReadPowerSaving_timer = 0;

            sFCConfigData.HeatDisableLevel = (byte)eHeatDisableLevel;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal SetInputLevel(ushort u16FCNetworkID, byte u8InputLevel)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          // Any byte but 255 is accepted; GetInputPolaritiesText reads bits 0 to 4.
          if (u8InputLevel < 255)
          {
            byte[] u8_methodData = new byte[2];
            // Construct message
            u8_methodData[0] = u8InputLevel;

            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.ConfigInputPol, 1, u8_methodData, 1));

            sFCConfigData.InputTriggerPol = u8InputLevel;
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }


    public FcCommRetVal SetZeroCrossSimulation(ushort u16FCNetworkID, byte profile, byte durationSeconds)
    {
      if (this.ConnectionState != UsbConnectionState.CONNECTED)
      {
        return FcCommRetVal.DISCONNECTED;
      }

      if (u16FCNetworkID != 1)
      {
        return FcCommRetVal.WRONG_ID;
      }

      // Two forms are accepted. Profile 0 with 0 seconds is sent as the single byte 0; profile 1
      // to 4 with 10 to 60 seconds is sent as two bytes. Example: (2, 30) sends 2, 30, and (0, 30)
      // is rejected.
      bool clear = profile == 0 && durationSeconds == 0;
      bool activate = profile >= 1 && profile <= 4 &&
                      durationSeconds >= 10 && durationSeconds <= 60;
      if (!clear && !activate)
      {
        return FcCommRetVal.VALIDATE_ERROR;
      }

      byte[] data = clear
        ? new byte[] { 0 }
        : new byte[] { profile, durationSeconds };
      this.AddMessageToQueue(myDBSP.BuildMessage(
        1, (byte)FcRegisters.ZERO_CROSS_SIMULATION, 1, data, (ushort)data.Length));

      return FcCommRetVal.OK;
    }

    public FcCommRetVal SetClock(ushort u16FCNetworkID, byte u8Second, byte u8Minute, byte u8Hour, byte u8Weekday, byte u8Day, byte u8Month, byte u8Year)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          // The year is a two-digit offset from 2000, from 22 to 59, matching how the decoder adds
          // 2000.
          if (u8Year >= 22 && u8Year < 60 && u8Month <= 12 && u8Day <= 31 && u8Hour <= 23 && u8Minute <= 59 && u8Second <= 59)
          {
            byte[] u8_methodData = new byte[7];
            // Construct message
            u8_methodData[0] = u8Second;
            u8_methodData[1] = u8Minute;
            u8_methodData[2] = u8Hour;
            u8_methodData[3] = u8Weekday;
            u8_methodData[4] = u8Day;
            u8_methodData[5] = u8Month;
            u8_methodData[6] = u8Year;

            // The local clock fields are not changed; the next batch reads the clock back from the
            // device.
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataRTC, 1, u8_methodData, 7));
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal StartTestShot(ushort u16FCNetworkID, byte u8Start)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[1];
          // Construct message
          u8_methodData[0] = u8Start;
          // The start byte is passed through as given.
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCTestFogg, 1, u8_methodData, 1));
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }

      return FcCommRetVal;
    }

    public FcCommRetVal RelayTest(ushort u16FCNetworkID, byte u8Relay)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[2];
          // Construct message
          u8_methodData[0] = u8Relay;
          // The second byte is always 5.
          u8_methodData[1] = 5;
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCRelayTest, 1, u8_methodData, 2));
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }
      return FcCommRetVal;
    }

    public FcCommRetVal SetServiceMode(ushort u16FCNetworkID, Boolean bServiceMode)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[1];
          // Construct message
          u8_methodData[0] = Convert.ToByte(bServiceMode);
          // The device's actual service mode comes back with the next batch.
          this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCServicemode, 1, u8_methodData, 1));
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }
      return FcCommRetVal;
    }

    /// <summary>
    /// Type 0 is the service date, 1 the fluid change and 2 the battery change, as in the decoder.
    /// Years below 2000 become 2000 and are sent as an offset byte: 2024 goes out as 24.
    /// </summary>
    public FcCommRetVal WriteServiceDate(ushort u16FCNetworkID, byte u8ServiceDateType, ushort u16Year, byte u8Month, byte u8Day)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[4];
          // Construct message

          if (u8ServiceDateType <= 2) // Just to be save
          {
            u8_methodData[0] = u8ServiceDateType;
            if (u16Year < 2000)
            {
              u16Year = 2000;
            }
            u8_methodData[1] = (byte)(u16Year - 2000);
            u8_methodData[2] = u8Month;
            u8_methodData[3] = u8Day;
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCConfigService, 1, u8_methodData, 4));
          }
          else
          {
            FcCommRetVal = FcCommRetVal.VALIDATE_ERROR;
          }
          // The local copy is updated only for types 0 to 2, with the clamped year.
          if (u8ServiceDateType == 0)
          {
            sFCStatusData.LastService_Year = u16Year;
            sFCStatusData.LastService_Month = u8Month;
            sFCStatusData.LastService_Day = u8Day;
          }
          else if (u8ServiceDateType == 1)
          {
            sFCStatusData.LastFluidChange_Year = u16Year;
            sFCStatusData.LastFluidChange_Month = u8Month;
            sFCStatusData.LastFluidChange_Day = u8Day;
          }
          else if (u8ServiceDateType == 2)
          {
            sFCStatusData.LastBatteryChange_Year = u16Year;
            sFCStatusData.LastBatteryChange_Month = u8Month;
            sFCStatusData.LastBatteryChange_Day = u8Day;
          }
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }
      return FcCommRetVal;
    }

    /// <summary>
    /// Queues 128 block reads at indices 0, 8 and on up to 1016, each answered with 8 entries, to
    /// refill the whole 1024-slot ring. The flag set afterwards pauses the periodic batches until
    /// the last reply arrives.
    /// </summary>
    public FcCommRetVal ReadLogComplete(ushort u16FCNetworkID)
    {
      FcCommRetVal FcCommRetVal = FcCommRetVal.OK;

      // Check input parameters
      if (this.ConnectionState == UsbConnectionState.CONNECTED)
      {
        if (u16FCNetworkID == 1)
        {
          byte[] u8_methodData = new byte[2];
          ushort u16_logIndex = 0;

          // Construct message
          for (ushort ii = 0; ii < 128; ii++)
          {
            u8_methodData[0] = (byte)u16_logIndex;
            u8_methodData[1] = (byte)(u16_logIndex >> 8);
            this.AddMessageToQueue(myDBSP.BuildMessage(1, (byte)FcRegisters.FCDataLogWhole, 0, u8_methodData, 2));
            u16_logIndex += 8;
          }
          bReadingCompleteLog = true;
          iReadCompleteLog_index = 0;
        }
        else
        {
          FcCommRetVal = FcCommRetVal.WRONG_ID;
        }
      }
      else
      {
        FcCommRetVal = FcCommRetVal.DISCONNECTED;
      }
      return FcCommRetVal;
    }

    /// <summary>
    /// The device ID is not used. The returned entries are those ordered by the last orderEventLog
    /// run.
    /// </summary>
    public EventLogData[] ReadEventLog(ushort u16FCNetworkID)
    {
      return sFc.EventLogs;
    }

    public void ClearEventLog()
    {
      // Expects sFc.EventLogs to hold at least 1024 entries.
      for (int ii = 0; ii < 1024; ii++)
      {
        sFc.EventLogs[ii].EventLogText = "";
      }
    }

    public ushort NumberOfEventLogs()
    {
      return u16NumberOfEvents;
    }

    /// <summary>
    /// Copies the ring into sFc.EventLogs newest first, starting at the slot before
    /// u16CurrentLogIndex_last and walking backwards with wrap, and formats each entry's text. It
    /// stops after copying the entry whose older neighbour has type 0 or Empty, and returns how
    /// many entries were copied, up to 1024.
    /// </summary>
    ushort orderEventLog()
    {
      var iCount = 0;

      var u16_logIndex_currentLast = 0;
      // The newest filled slot is the one before the copy position; at 0 it wraps to 1023.
      if (u16CurrentLogIndex_last == 0)
      {
        u16_logIndex_currentLast = 1023;
      }
      else
      {
        u16_logIndex_currentLast = (ushort)(u16CurrentLogIndex_last - 1);
      }

      // Count all events
      iCount = 0;

      for (; iCount < 1024; iCount++)
      {
        // 0 is newest
        sFc.EventLogs[iCount] = sEventLogComplete_arr[u16_logIndex_currentLast];

        sFc.EventLogs[iCount].EventLogText = CreateEventLogText(sFc.EventLogs[iCount]);

        if (u16_logIndex_currentLast > 0)
        {
          u16_logIndex_currentLast--;
        }
        else
        {
          u16_logIndex_currentLast = 1023;
        }

        // Example: with the copy position at 5, slots 0 to 4 filled and slot 1023 empty, it copies
        // 4, 3, 2, 1 and 0, then finds 1023 empty and returns 5.
        if (sEventLogComplete_arr[u16_logIndex_currentLast].LogType == 0
                        || sEventLogComplete_arr[u16_logIndex_currentLast].LogType == (byte)LogType.Empty)
        {
          iCount++; // the entry copied above
          break;
        }
      }

      // Entries beyond the count keep whatever earlier runs put there.
      return (ushort)iCount;
    }

    public Boolean LogReading()
    {
      return bReadingCompleteLog;
    }

    /// <summary>
    /// UpdateAvailableTriggers
    /// 
    /// Iterates through the ShotConfig for all available shots, 
    /// creates a combination of the available triggers and updates the
    /// AvailableTriggers.
    /// 
    /// If any shot config is missing, AvailableTriggers will not be updated.
    /// </summary>
    public void UpdateAvailableTriggers()
    {
      // Assert we have proper data to base our logic on
      if ((from x in sFCConfigData.ShotConfig where x == null == true select x).Any()) return;

      // Take the logic sum of availabe trigger outputs as the definition of all triggers
      byte AllTriggers = (byte)(sFCConfigData.ShotConfig[0].ShotTriggerInputs |
                                sFCConfigData.ShotConfig[1].ShotTriggerInputs |
                                sFCConfigData.ShotConfig[2].ShotTriggerInputs |
                                sFCConfigData.ShotConfig[3].ShotTriggerInputs);

      //Update AvailableTriggers accordingly (this is the same for all troughs)
      sFCConfigData.AvailableTriggers[0] = (byte)~AllTriggers;
      // Example: trigger masks 0x01, 0x02, 0x00 and 0x04 combine to 0x07, so every slot gets 0xF8.
      sFCConfigData.AvailableTriggers[1] = (byte)~AllTriggers;
      sFCConfigData.AvailableTriggers[2] = (byte)~AllTriggers;
      sFCConfigData.AvailableTriggers[3] = (byte)~AllTriggers;
    }

    /// <summary>
    /// Builds one fixed-width log line from an entry, in the columns of EventLogHeader: date, time,
    /// event text, signed value, main state text, heater temperature and the input and output
    /// marks.
    /// </summary>
    public string CreateEventLogText(EventLogData sEventlog)
    {
      var sText = "";
      var sType = "NA";
      var sValue = "NA";
      var sState = "NA";

      // Unknown types are shown by their number.
      switch (sEventlog.LogType)
      {
        case (byte)LogType.Event_Power_Up:
          sType = "Power up *********************";
          break;
        case (byte)LogType.Event_Main_Change:
          sType = "Main state change";
          break;
        case (byte)LogType.Event_Fog_Change:
          sType = "Fog state change";
          break;
        case (byte)LogType.Event_Battery_Detected:
          sType = "Battery detected";
          break;
        case (byte)LogType.Event_Battery_Low_Voltage:
          sType = "Battery low voltage (W4)";
          break;
        case (byte)LogType.Event_Battery_Charge_Failed:
          sType = "Battery charge failed (W5)";
          break;
        case (byte)LogType.Event_Battery_Low_Capacity:
          sType = "Battery low capacity (W6)";
          break;
        case (byte)LogType.Event_Ext_Power_OK:
          sType = "External power OK (E9)";
          break;
        case (byte)LogType.Event_Ext_Power_Fail:
          sType = "External power fail (E9)";
          break;
        case (byte)LogType.Event_Mains_Power_Ok:
          sType = "Mains power OK (W1)";
          break;
        case (byte)LogType.Event_Mains_Power_Fail:
          sType = "Mains power fail (W1)";
          break;
        case (byte)LogType.Event_Change_of_disable_input:
          sType = "Disable input changed";
          break;
        case (byte)LogType.Event_Change_of_input:
          sType = "Input changed";
          break;
        case (byte)LogType.Event_Change_of_output:
          sType = "Output changed";
          break;
        case (byte)LogType.Event_User_Reset:
          sType = "User reset";
          break;
        case (byte)LogType.Event_Fluid_Tag_Changed:
          sType = "Fluid changed";
          break;
        case (byte)LogType.Event_Fluid_Tag_Detected:
          sType = "Fluid detected";
          break;
        case (byte)LogType.Event_Fluid_Tag_Missing:
          sType = "Fluid missing (W8)";
          break;
        case (byte)LogType.Event_Fluid_Tag_Used:
          sType = "Fluid used";
          break;
        case (byte)LogType.Event_Fluid_Tag_Updated:
          sType = "Fluid level updated";
          break;
        case (byte)LogType.Event_Fog_Start:
          sType = "Fog start";
          break;
        case (byte)LogType.Event_Fog_Stop:
          sType = "Fog stop";
          break;
        case (byte)LogType.Event_Status_Disabled:
          sType = "Disabled";
          break;
        case (byte)LogType.Event_Status_Enabled:
          sType = "Enabled";
          break;
        case (byte)LogType.Event_Status_Ready:
          sType = "Ready";
          break;
        case (byte)LogType.Event_Status_Timeout:
          sType = "Pulse periode ended";
          break;
        case (byte)LogType.Event_Warning_Low_Temp_Fog_Stop:
          sType = "Fog stop, low temperature";
          break;
        case (byte)LogType.Event_Warning_Low_Temp:
          sType = "Temperature low";
          break;
        case (byte)LogType.Event_Error_No_Fluid_Fog_Stop:
          sType = "Fog stop, no fluid (E1)";
          break;
        case (byte)LogType.Event_Service_Mode_Start:
          sType = "Service mode start";
          break;
        case (byte)LogType.Event_Service_Mode_Stop:
          sType = "Service mode stop";
          break;
        case (byte)LogType.Event_Service_Mode_TestFog:
          sType = "Fog test";
          break;
        case (byte)LogType.Event_Fluid_Level_Low:
          sType = "Fluid level low (W2)";
          break;
        case (byte)LogType.Event_Fluid_Level_OK:
          sType = "Fluid level OK (W2)";
          break;
        case (byte)LogType.Event_BatLoadTestCircuit_Stop:
          sType = "Battery load test circuit (W7)";
          break;
        case (byte)LogType.Event_FwUpdate:
          sType = "Firmware update";
          break;
        case (byte)LogType.Event_DeepSleep:
          sType = "Enter deep sleep (low bat.)";
          break;
        case (byte)LogType.Event_Bat_Fully_Charged:
          sType = "Battery fully charged";
          break;
        case (byte)LogType.Event_DIP_Changed:
          sType = "DIP settings changed";
          break;
        case (byte)LogType.Event_PC_DIP_Jumper_Changed:
          sType = "PC/DIP jumper changed (W10)";
          break;
        case (byte)LogType.Event_DIP_6_Panic_Activate:
          sType = "DIP Panic activated (W11)";
          break;
        case (byte)LogType.Event_Pump_Not_Detected:
          sType = "Pump not detected (E4)";
          break;
        case (byte)LogType.Event_Too_Low_Fluid_Consumption:
          sType = "Too low fluid consumption (E1)";
          break;
        case (byte)LogType.Event_Fluid_Detected_During_Shot:
          sType = "Fluid detected during shot";
          break;
        case (byte)LogType.Event_Fire_input_active_Off:
          sType = "Fire input active (E3)";
          break;
        case (byte)LogType.Event_Fire_input_inactive_Off:
          sType = "Fire input not active (E3)";
          break;
        case (byte)LogType.Event_Board_Temp_Sensor_Malfunctions_Fault:
          sType = "NTC sensor error (E7)";
          break;
        case (byte)LogType.Event_Board_Temp_Too_High_Low_Shutdown:
          sType = "Board temp. too high or low (E8)";
          break;
        case (byte)LogType.Event_Board_Temp_Rising_To_Slow_Fault:
          sType = "Temp. increasing slow (E6)";
          break;
        case (byte)LogType.Event_Board_Temp_NTC_Heater_Error_Fault:
          sType = "Heater temp. sensor (E5)";
          break;
        case (byte)LogType.Event_Board_Temp_Too_Low_To_High_Stop_Charge:
          sType = "Temp. too low/high to charge";
          break;
        case (byte)LogType.Event_Battery_Detected_By_Start:
          sType = "Battery not detected";
          break;
        case (byte)LogType.Event_Tamper_Active:
          sType = "Cover open (W3)";
          break;
        case (byte)LogType.Event_Tamper_Inactive:
          sType = "Cover closed (W3)";
          break;
        case (byte)LogType.Event_External_Tamper_Active:
          sType = "External tamper active (W3)";
          break;
        case (byte)LogType.Event_External_Tamper_Inactive:
          sType = "External tamper OK (W3)";
          break;
        case (byte)LogType.Event_CRC32_Error:
          sType = "Config data check failed (E10)";
          break;
        case (byte)LogType.Event_CRC32_OK:
          sType = "Config data check OK (E10)";
          break;
        case (byte)LogType.Event_FluidTagUID_notMatching:
          sType = "Fluid tag UID mismatch (E12)";
          break;
        case (byte)LogType.Event_FluidTagDataCorrupt:
          sType = "Fluid tag data corrupt (E13)";
          break;
        case (byte)LogType.Event_FluidTagID_notMatching:
          sType = "Fluid tag ID mismatch";
          break;
        case (byte)LogType.Event_BatTest:
          sType = "Battery test";
          break;
        case (byte)LogType.Event_StartFogDelay:
          sType = "Fog delayed start";
          break;
        case (byte)LogType.Event_EvBatCharging:
          sType = "Battery charging";
          break;
        case (byte)LogType.Event_Debug:
          sType = "Debug";
          break;
        case (byte)LogType.Event_Machine_Variant_NA:
          sType = "Machine variant NA";
          break;
        default:
          sType = string.Format("Event number: {0}", sEventlog.LogType);
          break;
      }
      // Unknown main states are shown by their number.
      switch (sEventlog.State_Main)
      {
        case (byte)MainStates.Main_Setup:
          sState = "Init";
          break;
        case (byte)MainStates.Main_Disabled:
          sState = "Disabled";
          break;
        case (byte)MainStates.Main_Enabled_WarmUp:
          sState = "Enabled, warm up";
          break;
        case (byte)MainStates.Main_Enabled_Heated:
          sState = "Enabled, ready";
          break;
        case (byte)MainStates.Main_FogActive:
          sState = "Fog active";
          break;
        case (byte)MainStates.Main_FireActive:
          sState = "Fire input active";
          break;
        case (byte)MainStates.Main_ServiceMode:
          sState = "Service mode";
          break;
        case (byte)MainStates.Main_Error_Blocking:
          sState = "Error";
          break;
        case (byte)MainStates.Main_Error_BatteryStop:
          sState = "Power down";
          break;
        case (byte)MainStates.Sys_Reset:
          sState = "System reset";
          break;
        default:
          sState = string.Format("State: {0}", sEventlog.State_Main);
          break;
      }

      // Inputs
      var sInput = "";
      // Six input bits become 4-character columns with an x for each set bit; the last column is 2
      // characters wide.
      if ((sEventlog.DigitalInputs & (1 << 0)) > 0)
      {
        sInput += " x  ";
      }
      else
      {
        sInput += "    ";
      }
      if ((sEventlog.DigitalInputs & (1 << 1)) > 0)
      {
        sInput += " x  ";
      }
      else
      {
        sInput += "    ";
      }
      if ((sEventlog.DigitalInputs & (1 << 2)) > 0)
      {
        sInput += " x  ";
      }
      else
      {
        sInput += "    ";
      }
      if ((sEventlog.DigitalInputs & (1 << 3)) > 0)
      {
        sInput += " x  ";
      }
      else
      {
        sInput += "    ";
      }
      if ((sEventlog.DigitalInputs & (1 << 4)) > 0)
      {
        sInput += " x  ";
      }
      else
      {
        sInput += "    ";
      }
      if ((sEventlog.DigitalInputs & (1 << 5)) > 0)
      {
        sInput += " x";
      }
      else
      {
        sInput += "  ";
      }

      // Outputs
      var sOutput = "";
      // Four output bits are shown the same way; a set mark in the last column is 2 characters
      // wide.
      if ((sEventlog.DigitalOutputs & (1 << 0)) > 0)
      {
        sOutput += " x  ";
      }
      else
      {
        sOutput += "    ";
      }

      if ((sEventlog.DigitalOutputs & (1 << 1)) > 0)
      {
        sOutput += " x  ";
      }
      else
      {
        sOutput += "    ";
      }

      if ((sEventlog.DigitalOutputs & (1 << 2)) > 0)
      {
        sOutput += " x  ";
      }
      else
      {
        sOutput += "    ";
      }
      if ((sEventlog.DigitalOutputs & (1 << 3)) > 0)
      {
        sOutput += " x";
      }
      else
      {
        sOutput += "    ";
      }

      int ival;
      // Value_1 is read as a signed 16-bit number: 65535 gives -1 and 100 stays 100.
      if (sEventlog.Value_1 > 32767)
      {
        ival = sEventlog.Value_1 - 65536;
      }
      else
      {
        ival = (short)sEventlog.Value_1;
      }

      // Empty entries print as a single dash.
      if (sEventlog.LogType == (byte)LogType.Empty)
      {
        sText = "-";
      }
      else
      {
        // Day and month have two digits; the event text is padded to 30 characters and the state
        // to 17.
        sText = string.Format("{0,2:D2}.{1,2:D2}.{2,4} - {3,2:D2}:{4,2:D2}:{5,2:D2}   {6,-30}   {7,6}  {8,-17}   {10,5}    {11,11}    {12,7}"
                    , sEventlog.RTC_Day, sEventlog.RTC_Month, sEventlog.RTC_Year
                    , sEventlog.RTC_Hour, sEventlog.RTC_Minute, sEventlog.RTC_Second
                    , sType, ival, sState, sValue, sEventlog.HeaterTemperature, sInput, sOutput);
      }


      return sText;
    }

    public string EventLogHeader
    {
      get { return "Date         Time       Event                             Value  Main status           Temp.  DIS PRI SEC FIR TAM AUX   FOG FLU ERR TAM"; }
    }

    /// <summary>
    /// Builds the identification, status and configuration sections from the latest decoded data
    /// and ends with the EVENT LOG heading; the log lines themselves are not added here. ShotConfig
    /// must hold all four entries, because the fire delay and the shot summary read them directly.
    /// </summary>
    public string CreateSystemReportText()
    {
      var sSR_Text = "";
      // The timestamp uses the PC clock and the current culture.
      sSR_Text += "Report date: " + System.DateTime.Now.ToString() + "\r\n\r\n";
      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "IDENTIFICATION\r\n";
      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "Site location:           " + sFCConfigData.MachineId1 + "\r\n";
      sSR_Text += "Machine location:        " + sFCConfigData.MachineId2 + "\r\n";
      sSR_Text += "Street:                  " + sFCConfigData.MachineId3 + "\r\n";
      sSR_Text += "City:                    " + sFCConfigData.MachineId4 + "\r\n";
      sSR_Text += "\r\n";
      sSR_Text += "Model:                   " + sFc.MachineName + "\r\n";
      sSR_Text += "Firmware:                " + sFc.SoftwareVersion + "\r\n";
      sSR_Text += "PCB SN:                  " + sFc.SerialNumber + "\r\n";
      sSR_Text += "Machine SN:              " + sFc.MachineSerialNumber + "\r\n";
      sSR_Text += "\r\n";
      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "STATUS\r\n";
      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "Machine status:          " + GetStatusString() + "\r\n";
      sSR_Text += "Errors:                  " + GetErrorsString() + "\r\n";
      sSR_Text += "Warnings:                " + GetWarningsString() + "\r\n";
      // Adding 0.5 before the cast rounds half up for positive values: 21.5 shows 22.
      sSR_Text += "Heater temperature:      " + ((int)(sFCStatusData.TemperatureHeater + 0.5)).ToString() + "\r\n";
      sSR_Text += "Board temperature:       " + sFCStatusData.TemperaturePcb.ToString() + "\r\n";
      sSR_Text += "Fluid amount:            " + sFCStatusData.FluidLevel.ToString() + "\r\n";
      sSR_Text += "Fluid tag status:        " + GetFluidStatusText() + "\r\n";
      sSR_Text += "Battery health:          " + GetBatteryHealthText() + "\r\n";
      // Millivolts to volts in the current culture's number format: 12345 shows 12.35.
      sSR_Text += "Battery voltage:         " + string.Format("{0:N2}", (sFCStatusData.BatteryVoltageMv / 1000.0)) + "\r\n";
      sSR_Text += "Battery load test Vdiff: " + string.Format("{0:N3}", (sFCStatusData.BatteryLoadTest_Vdiff_mV / 1000.0)) + "\r\n";
      sSR_Text += "Battery load test Vload: " + string.Format("{0:N2}", (sFCStatusData.BatteryLoadTest_Vload_mV / 1000.0)) + "\r\n";
      // Seconds to whole days by integer division: 200000 shows 2.
      sSR_Text += "Lifetime ON:             " + (sFCStatusData.Lifetime_ON_Seconds / 86400).ToString() + "\r\n";
      sSR_Text += "Lifetime Heat:           " + (sFCStatusData.Lifetime_Heat_Seconds / 86400).ToString() + "\r\n";
      sSR_Text += "Lifetime Shots:          " + sFCStatusData.Lifetime_Shots.ToString() + "\r\n";

      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "CONFIGURATION\r\n";
      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "Configuration approach:  " + GetConfigurationApproachText() + "\r\n";
      sSR_Text += "\r\n";

      // Trigger configuration
      sSR_Text += GetTriggerConfigurationText() + "\r\n";

      // Shot configuration
      sSR_Text += GetShotConfigurationText() + "\r\n";

      // Input polarity
      sSR_Text += GetInputPolaritiesText() + "\r\n";

      // Power saving
      sSR_Text += "Power saving:              " + GetPowerSavingText() + "\r\n";
      sSR_Text += "\r\n";

      // The fire delay shown is that of the mandatory shot.
      sSR_Text += "Fire delay:                " + sFCConfigData.ShotConfig[0].ShotDelay + " seconds\r\n";
      sSR_Text += "Fire blocking:             " + sFCConfigData.FireBlockEnabled + "\r\n";
      sSR_Text += "\r\n";

      // Tamper switches
      sSR_Text += "Use external tamper:       " + sFCConfigData.TamperInput + "\r\n";
      sSR_Text += "Use on-board tamper:       " + sFCConfigData.IRTamperInput + "\r\n";

      sSR_Text += "_________________________________________________________\r\n";
      sSR_Text += "EVENT LOG\r\n";
      sSR_Text += "_________________________________________________________\r\n";
      return sSR_Text;
    }

    private string GetStatusString()
    {
      // Codes without a case show NA.
      switch (sFCStatusData.StatusMain)
      {
        case (int)MainStates.Main_Setup:
          return "Unknown";
        case (int)MainStates.Main_Disabled:
          return "Disabled";
        case (int)MainStates.Main_Enabled_WarmUp:
          return "WarmUp";
        case (int)MainStates.Main_Enabled_Heated:
          return "ReadyToShoot";
        case (int)MainStates.Main_FogActive:
          return "FogActive";
        case (int)MainStates.Main_FireActive:
          return "FireActive";
        case (int)MainStates.Main_ServiceMode:
          return "ServiceMode";
        case (int)MainStates.Main_Error_Blocking:
          return "Error";
        case (int)MainStates.Main_Error_BatteryStop:
          return "BatteryLowNoFog";
        case (int)MainStates.Main_PowerDown:
          return "PowerDown";
        case (int)MainStates.Main_EOLWait:
          return "EOLWait";
        case (int)MainStates.Main_EOLSelftest:
          return "EOLSelftest";
        case (int)MainStates.Main_EOLSelftestOK:
          return "EOLSelftestOK";
        case (int)MainStates.Main_EOLTest:
          return "EOLTest";
        default:
          return "NA";
      }
    }

    /// <summary>
    /// Lists each set bit as E plus its bit number: 0x0A gives "E1, E3".
    /// </summary>
    private string GetErrorsString()
    {
      string errors = "";
      Boolean bAddComma = false;

      // Create desription of error - based on bit mask
      for (int ii = 0; ii < 32; ii++)
      {
        if ((sFCStatusData.Errors & (1L << ii)) != 0)
        {
          if (bAddComma)
          {
            errors += ", ";
          }
          errors += "E" + ii.ToString();
          bAddComma = true;
        }
      }
      return errors;
    }

    /// <summary>
    /// Same as for errors, with W: 0x11 gives "W0, W4".
    /// </summary>
    private string GetWarningsString()
    {
      string warnings = "";
      Boolean bAddComma = false;

      // Create desription of warning - based on bit mask
      for (int ii = 0; ii < 32; ii++)
      {
        if ((sFCStatusData.Warnings & (1L << ii)) != 0)
        {
          if (bAddComma)
          {
            warnings += ", ";
          }
          warnings += "W" + ii.ToString();
          bAddComma = true;
        }
      }
      return warnings;
    }

    /// <summary>
    /// Unmatched codes give an empty string.
    /// </summary>
    private string GetFluidStatusText()
    {
      string fluidStatus = "";
      if (sFCStatusData.FluidStatus == (int)FluidLevelStatus.NEVER_SEEN)
      {
        fluidStatus = "NeverSeen";
      }
      else if (sFCStatusData.FluidStatus == (int)FluidLevelStatus.SEEN_BUT_MISSING)
      {
        fluidStatus = "SeenButMissing";
      }
      else if (sFCStatusData.FluidStatus == (int)FluidLevelStatus.IS_OK)
      {
        fluidStatus = "OK";
      }
      return fluidStatus;
    }

    private string GetBatteryHealthText()
    {
      string BatteryHealthText = "";
      switch (sFCStatusData.BatteryHealth)
      {
        case (int)BatteryHealth.BATTERY_HEALTH_NA:
          BatteryHealthText = "Unknown";
          break;

        case (int)BatteryHealth.BATTERY_HEALTH_DEAD:
          BatteryHealthText = "Dead";
          break;

        case (int)BatteryHealth.BATTERY_HEALTH_POOR:
          BatteryHealthText = "Poor";
          break;

        case (int)BatteryHealth.BATTERY_HEALTH_OK:
          BatteryHealthText = "OK";
          break;

        case (int)BatteryHealth.BATTERY_HEALTH_EXCELLENT:
          BatteryHealthText = "Excellent";
          break;

        default:
          BatteryHealthText = "NA";
          break;
      }
      return BatteryHealthText;
    }

    /// <summary>
    /// Follows byte 2 of the DIP reply, decoded into ControlledByDip.
    /// </summary>
    private string GetConfigurationApproachText()
    {
      string ConfigText = "";
      if (sFCConfigData.ControlledByDip)
      {
        ConfigText = "DIP";
      }
      else
      {
        ConfigText = "IntelliSuite 2";
      }
      return ConfigText;
    }

    /// <summary>
    /// One line per input function, as reported by the latest StatusInput reply.
    /// </summary>
    private string GetTriggerConfigurationText()
    {
      string TriggerConfigText = "";

      // Trigger configuration
      TriggerConfigText += "INPUT:                   " + "CONFIGURATION:" + "\r\n";
      TriggerConfigText += "Disable                  " + GetTriggerFunctionalityText(sFCStatusData.InputDisableFunctionality) + "\r\n";
      TriggerConfigText += "Primary                  " + GetTriggerFunctionalityText(sFCStatusData.InputPrimaryFunctionality) + "\r\n";
      TriggerConfigText += "Secondary                " + GetTriggerFunctionalityText(sFCStatusData.InputSecondaryFunctionality) + "\r\n";
      TriggerConfigText += "Fire                     " + GetTriggerFunctionalityText(sFCStatusData.InputFireFunctionality) + "\r\n";
      TriggerConfigText += "Tamper                   " + GetTriggerFunctionalityText(sFCStatusData.InputTamperFunctionality) + "\r\n";
      TriggerConfigText += "AUX                      " + GetTriggerFunctionalityText(sFCStatusData.InputAUXFunctionality) + "\r\n";

      return TriggerConfigText;
    }

    private string GetTriggerFunctionalityText(int iInputFunctionality)
    {
      string TriggerFunctionality = "";
      switch (iInputFunctionality)
      {
        case (int)InputFunctionality.NotUsed:
          TriggerFunctionality = "Not used";
          break;
        case (int)InputFunctionality.Disable:
          TriggerFunctionality = "Disable";
          break;
        case (int)InputFunctionality.MandatoryShot:
          TriggerFunctionality = "Mandatory shot";
          break;
        case (int)InputFunctionality.OptionalShot1:
          TriggerFunctionality = "Optional shot 1";
          break;
        case (int)InputFunctionality.OptionalShot2:
          TriggerFunctionality = "Optional shot 2";
          break;
        case (int)InputFunctionality.OptionalShot3:
          TriggerFunctionality = "Optional shot 3";
          break;
        case (int)InputFunctionality.Fire:
          TriggerFunctionality = "Fire";
          break;
        case (int)InputFunctionality.Tamper:
          TriggerFunctionality = "Tamper";
          break;
        default:
          TriggerFunctionality = "NA";
          break;
      }

      return TriggerFunctionality;
    }

    /// <summary>
    /// Inactive shots show only their type; the others add volume and visibility.
    /// </summary>
    private string GetShotConfigurationText()
    {
      string ShotConfigurationText = "";

      ShotConfigurationText += "SHOT:                    " + "TYPE:" + "\r\n";
      ShotConfigurationText += "Mandatory                " + GetShotTypeText(sFCConfigData.ShotConfig[0].ShotType);
      if (sFCConfigData.ShotConfig[0].ShotType != (byte)ShotType.Inactive)
      {
        ShotConfigurationText += " (" + sFCConfigData.ShotConfig[0].ShotCfgVolumeM3 + "m3" + " / " + sFCConfigData.ShotConfig[0].ShotCfgVisibilityCm + "cm" + " )";
      }

      ShotConfigurationText += "\r\n";
      ShotConfigurationText += "Optional 1               " + GetShotTypeText(sFCConfigData.ShotConfig[1].ShotType);
      if (sFCConfigData.ShotConfig[1].ShotType != (byte)ShotType.Inactive)
      {
        ShotConfigurationText += " (" + sFCConfigData.ShotConfig[1].ShotCfgVolumeM3 + "m3" + " / " + sFCConfigData.ShotConfig[1].ShotCfgVisibilityCm + "cm" + " )";
      }

      ShotConfigurationText += "\r\n";
      ShotConfigurationText += "Optional 2               " + GetShotTypeText(sFCConfigData.ShotConfig[2].ShotType);
      if (sFCConfigData.ShotConfig[2].ShotType != (byte)ShotType.Inactive)
      {
        ShotConfigurationText += " (" + sFCConfigData.ShotConfig[2].ShotCfgVolumeM3 + "m3" + " / " + sFCConfigData.ShotConfig[2].ShotCfgVisibilityCm + "cm" + " )";
      }

      ShotConfigurationText += "\r\n";
      ShotConfigurationText += "Optional 3               " + GetShotTypeText(sFCConfigData.ShotConfig[3].ShotType);
      if (sFCConfigData.ShotConfig[3].ShotType != (byte)ShotType.Inactive)
      {
        ShotConfigurationText += " (" + sFCConfigData.ShotConfig[3].ShotCfgVolumeM3 + "m3" + " / " + sFCConfigData.ShotConfig[3].ShotCfgVisibilityCm + "cm" + " )";
      }

      ShotConfigurationText += "\r\n";

      return ShotConfigurationText;
    }

    string GetShotTypeText(int iShotType)
    {
      string shotTypeText = "";
      switch (iShotType)
      {
        case (int)ShotType.Inactive:
          shotTypeText = "Inactive";
          break;

        case (int)ShotType.Standard:
          shotTypeText = "Standard";
          break;

        case (int)ShotType.Turbo:
          shotTypeText = "Turbo";
          break;

        case (int)ShotType.Panic:
          shotTypeText = "Panic";
          break;

        case (int)ShotType.Warning:
          shotTypeText = "Warning";
          break;

        default:
          shotTypeText = "NA";
          break;
      }

      return shotTypeText;
    }

    /// <summary>
    /// Bits 0 to 4 of the polarity byte: 0x05 marks primary and fire as "12V / Normally open".
    /// </summary>
    string GetInputPolaritiesText()
    {
      string InputPolaritiesText = "";

      InputPolaritiesText += "INPUT POLARITIES:\r\n";
      InputPolaritiesText += "Primary:                  ";
      if ((sFCConfigData.InputTriggerPol & (1 << 0)) != 0x00)
      {
        InputPolaritiesText += "12V / Normally open\r\n";
      }
      else
      {
        InputPolaritiesText += "Open circuit / Normally closed\r\n";
      }

      InputPolaritiesText += "Secondary:                ";
      if ((sFCConfigData.InputTriggerPol & (1 << 1)) != 0x00)
      {
        InputPolaritiesText += "12V / Normally open\r\n";
      }
      else
      {
        InputPolaritiesText += "Open circuit / Normally closed\r\n";
      }

      InputPolaritiesText += "Fire:                     ";
      if ((sFCConfigData.InputTriggerPol & (1 << 2)) != 0x00)
      {
        InputPolaritiesText += "12V / Normally open\r\n";
      }
      else
      {
        InputPolaritiesText += "Open circuit / Normally closed\r\n";
      }

      InputPolaritiesText += "Tamper:                   ";
      if ((sFCConfigData.InputTriggerPol & (1 << 3)) != 0x00)
      {
        InputPolaritiesText += "12V / Normally open\r\n";
      }
      else
      {
        InputPolaritiesText += "Open circuit / Normally closed\r\n";
      }

      InputPolaritiesText += "AUX:                      ";
      if ((sFCConfigData.InputTriggerPol & (1 << 4)) != 0x00)
      {
        InputPolaritiesText += "12V / Normally open\r\n";
      }
      else
      {
        InputPolaritiesText += "Open circuit / Normally closed\r\n";
      }

      return InputPolaritiesText;
    }

    /// <summary>
    /// Unmatched levels show NA.
    /// </summary>
    string GetPowerSavingText()
    {
      string PowerSaving = "";
      switch (sFCConfigData.HeatDisableLevel)
      {
        case (byte)HeatDisableLevels.Disable:
          PowerSaving = "No power saving";
          break;

        case (byte)HeatDisableLevels.AutodisableOffFrost:
          PowerSaving = "Partly power saving";
          break;

        case (byte)HeatDisableLevels.AutodisableOffFrostWarm:
          PowerSaving = "Max power saving";
          break;

        default:
          PowerSaving = "NA";
          break;
      }

      return PowerSaving;
    }

    /// <summary>
    /// The file is loaded first, so a missing file throws before anything changes. The flag then
    /// makes CONNECTED switch to UPDATE_FIRMWARE once no read-back branch is taken. Progress stays
    /// 0 until that state sets it to 10.
    /// </summary>
    public void BootloaderStart(string firmwarePath)
    {
      readAppFile(firmwarePath);

      bBootloaderActive = true;
      iBootloaderProgresPct = 0;
    }

    public int BootloaderGetProgress()
    {
      return iBootloaderProgresPct;
    }

    /// <summary>
    /// Reads the whole file into byteAPP_Content and parses seven little-endian 32-bit header
    /// fields from bytes 0 to 27. It then copies u32APP_Length bytes, starting at u32HeaderLength,
    /// into a fresh 2 MiB array. Returns true or throws.
    /// </summary>
    public Boolean readAppFile(string firmwarePath)
    {
      var success = true;

      using (System.IO.FileStream firmwareFile = new System.IO.FileStream(firmwarePath, System.IO.FileMode.Open))
      {
        firmwareFile.Seek(0, System.IO.SeekOrigin.Begin);
        // The file must fit in the 2 MiB buffer; a longer file makes Read throw.
        firmwareFile.Read(byteAPP_Content, 0, (int)firmwareFile.Length);

        sFirmwareInfo.u32HeaderLength = BitConverter.ToUInt32(byteAPP_Content, 0);
        sFirmwareInfo.u32BIN_Length = BitConverter.ToUInt32(byteAPP_Content, 4);
        sFirmwareInfo.u32BIN_Checksum = BitConverter.ToUInt32(byteAPP_Content, 8);
        sFirmwareInfo.u32SW_Version = BitConverter.ToUInt32(byteAPP_Content, 12);
        sFirmwareInfo.u32HW_Version = BitConverter.ToUInt32(byteAPP_Content, 16);
        sFirmwareInfo.u32UID = BitConverter.ToUInt32(byteAPP_Content, 20);
        sFirmwareInfo.u32APP_Length = BitConverter.ToUInt32(byteAPP_Content, 24);

        sFirmwareInfo.byteAPP_file_content = new Byte[2 * 1024 * 1024];
        // Example: a header length of 64 and an app length of 100000 copy file bytes 64 to 100063.
        Array.Copy(byteAPP_Content, sFirmwareInfo.u32HeaderLength, sFirmwareInfo.byteAPP_file_content, 0, sFirmwareInfo.u32APP_Length);
      }
      return success;
    }

    /// <summary>
    /// Looks in Resources\Firmwares under the current directory and returns the first file ending
    /// in .app, in the order Directory.GetFiles lists them, or "NA" if there is none. Throws if the
    /// folder does not exist.
    /// </summary>
    static string getFirmwarePath()
    {
      var bootloaderFirmare_uri = "NA";
      var resourcesPath = @"Resources\Firmwares";
      //Get the full path
      var directoryPath = Path.GetFullPath(Path.Combine(Directory.GetCurrentDirectory(), resourcesPath));

      var files = Directory.GetFiles(directoryPath).Select(x => new FileInfo(x));

      foreach (var file in files)
      {
        if (file.Name.EndsWith(".app"))
        {
          bootloaderFirmare_uri = Path.Combine(directoryPath, file.Name);
          break;
        }
      }

      return bootloaderFirmare_uri;
    }

    /// <summary>
    /// Derives a MAC from a numeric serial number inside a fixed range by adding the serial's
    /// digits from index 11 on to a fixed base. Returns six zero bytes when the serial does not
    /// parse or lies outside the range.
    /// </summary>
    private byte[] getMissingMAC(string strMySN)
    {
      var u8MAC = new byte[6];
      ulong u64_MAC = 0xC0482F000000;
      ulong u64_ULN = 0;
      if (!ulong.TryParse(strMySN, out u64_ULN))
      {
        return u8MAC;
      }

      if (u64_ULN >= 240100019500001 && u64_ULN <= 240700019500650)
      {
        // For a 15-digit serial these are the last four digits: 240100019500123 gives 123.
        ushort u16_index = ushort.Parse(strMySN.Substring(11));

        u64_MAC += u16_index;

        // BitConverter puts the least significant byte first on little-endian hosts, so the bytes
        // are reversed here. The base plus 123 becomes C0 48 2F 00 00 7B.
        var incrementData = BitConverter.GetBytes(u64_MAC);
        u8MAC[5] = incrementData[0];
        u8MAC[4] = incrementData[1];
        u8MAC[3] = incrementData[2];
        u8MAC[2] = incrementData[3];
        u8MAC[1] = incrementData[4];
        u8MAC[0] = incrementData[5];
      }
      return u8MAC;
    }
  }
}
