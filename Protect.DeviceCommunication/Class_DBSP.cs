using System;

namespace Protect.DeviceCommunication
{
  /// <summary>
  /// Builds and reads the frames of the device's UART data protocol.
  /// Frame: [0] address, [1] register, [2] read/write (bit 7 set in a reply: application error),
  /// [3..4] payload length (little endian), [5..] payload, then CRC-16/CCITT (little endian) over
  /// all bytes before it, and the end byte.
  /// </summary>
  public class Class_DBSP
  {
    public const int HeaderLength = 5;
    public const byte EndByte = 0x0A;
    public const byte ApplicationErrorFlag = 0x80;
    // Receive buffer size: a firmware package of 4096 bytes with its framing fits twice over.
    public const int BufferSize = 2 * 1024 * 4;

    public structMessageRequest BuildMessage(byte u8Address, byte u8Register, byte u8RW, byte[]? u8Payload, ushort u16Length)
    {
      var sMsg = new structMessageRequest { u8Data = new byte[BufferSize] };
      sMsg.u8Data[0] = u8Address;
      sMsg.u8Data[1] = u8Register;
      sMsg.u8Data[2] = u8RW;
      sMsg.u8Data[3] = (byte)u16Length;
      sMsg.u8Data[4] = (byte)(u16Length >> 8);
      if (u16Length > 0)
      {
        Array.Copy(u8Payload!, 0, sMsg.u8Data, HeaderLength, u16Length);
      }
      int crcAt = HeaderLength + u16Length;
      ushort u16Crc = Crc16(sMsg.u8Data, crcAt);
      sMsg.u8Data[crcAt] = (byte)u16Crc;
      sMsg.u8Data[crcAt + 1] = (byte)(u16Crc >> 8);
      sMsg.u8Data[crcAt + 2] = EndByte;
      sMsg.s32Length = crcAt + 3;
      return sMsg;
    }

    public structMessageReply ReadReply(byte[] u8Data, ushort u16Length)
    {
      var sReply = new structMessageReply { u8Data = Array.Empty<byte>() };
      if (u16Length < HeaderLength + 3)
      {
        return sReply;
      }
      int payloadLength = u8Data[3] | (u8Data[4] << 8);
      int crcAt = HeaderLength + payloadLength;
      if (crcAt + 3 > u16Length || u8Data[crcAt + 2] != EndByte)
      {
        return sReply;
      }
      sReply.bValid = true;
      sReply.bTransmissionError = Crc16(u8Data, crcAt) != (ushort)(u8Data[crcAt] | (u8Data[crcAt + 1] << 8));
      sReply.u8Register = u8Data[1];
      sReply.bApplicationError = (u8Data[2] & ApplicationErrorFlag) != 0;
      sReply.u8RW = (byte)(u8Data[2] & ~ApplicationErrorFlag);
      sReply.u16DataLength = (ushort)payloadLength;
      sReply.u8Data = new byte[payloadLength];
      Array.Copy(u8Data, HeaderLength, sReply.u8Data, 0, payloadLength);
      return sReply;
    }

    // CRC-16/CCITT-FALSE: polynomial 0x1021, initial value 0xFFFF.
    public static ushort Crc16(byte[] u8Data, int s32Length)
    {
      ushort u16Crc = 0xFFFF;
      for (int i = 0; i < s32Length; i++)
      {
        u16Crc ^= (ushort)(u8Data[i] << 8);
        for (int bit = 0; bit < 8; bit++)
        {
          u16Crc = (u16Crc & 0x8000) != 0 ? (ushort)((u16Crc << 1) ^ 0x1021) : (ushort)(u16Crc << 1);
        }
      }
      return u16Crc;
    }
  }

  /// <summary>A request frame ready to be written to the port; the buffer also takes the reply.</summary>
  public struct structMessageRequest
  {
    public byte[] u8Data;
    public int s32Length;
  }

  public struct structMessageRequest_RetryCopy
  {
    public byte[] u8Data;
    public int s32Length;
  }

  /// <summary>A reply read back by Class_DBSP.ReadReply; u8Data holds the payload only.</summary>
  public struct structMessageReply
  {
    public bool bValid;
    public bool bTransmissionError;
    public bool bApplicationError;
    public byte u8Register;
    public byte u8RW;
    public ushort u16DataLength;
    public byte[] u8Data;
  }

  /// <summary>Header of a firmware file (.bin) and its application content.</summary>
  public struct structFirmwareInfo
  {
    public uint u32HeaderLength;
    public uint u32BIN_Length;
    public uint u32BIN_Checksum;
    public uint u32SW_Version;
    public uint u32HW_Version;
    public uint u32UID;
    public uint u32APP_Length;
    public byte[] byteAPP_file_content;
  }

  /// <summary>The read/write byte of a frame.</summary>
  public enum FcUartDataProtocol : byte
  {
    READ = 0,
    WRITE = 1
  }
}
