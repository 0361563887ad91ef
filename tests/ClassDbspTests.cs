/*
 * Builds Class_DBSP request frames and feeds them straight back to ReadReply. It checks that a
 * frame keeps its register, read/write byte and payload on the way back, and that a frame with a
 * flipped bit or one byte too few is refused.
 */
using Protect.DeviceCommunication;
using Protect.DeviceCommunication.Architecture.Models.Enums;
using Xunit;

namespace Protect.Tests;

public class ClassDbspTests
{
    private readonly Class_DBSP dbsp = new();

    [Fact]
    public void BuiltFrameIsReadBackWithRegisterAndPayload()
    {
        byte[] payload = { 7, 0, 255, 42 };
        structMessageRequest request = dbsp.BuildMessage(1, (byte)FcRegisters.FCConfigShots, (byte)FcUartDataProtocol.WRITE, payload, (ushort)payload.Length);

        structMessageReply reply = dbsp.ReadReply(request.u8Data, (ushort)request.s32Length);

        Assert.True(reply.bValid);
        Assert.False(reply.bTransmissionError);
        Assert.False(reply.bApplicationError);
        Assert.Equal((byte)FcRegisters.FCConfigShots, reply.u8Register);
        Assert.Equal((byte)FcUartDataProtocol.WRITE, reply.u8RW);
        Assert.Equal(payload, reply.u8Data);
        // The payload starts at byte 5 of the built frame, so payload[2] is at index 7.
        Assert.Equal(payload[2], request.u8Data[5 + 2]);
    }

    [Fact]
    public void DamagedOrShortReplyIsRefused()
    {
        byte[] payload = { 1, 2, 3 };
        structMessageRequest request = dbsp.BuildMessage(1, (byte)FcRegisters.FCDataRTC, 0, payload, 3);

        byte[] damaged = (byte[])request.u8Data.Clone();
        // Flipping one bit of a payload byte must come back as a transmission error, not as a
        // valid reply.
        damaged[6] ^= 0x10;
        structMessageReply corrupted = dbsp.ReadReply(damaged, (ushort)request.s32Length);
        Assert.True(corrupted.bTransmissionError);

        // A length one byte shorter than the built frame does not give a valid reply.
        structMessageReply truncated = dbsp.ReadReply(request.u8Data, (ushort)(request.s32Length - 1));
        Assert.False(truncated.bValid);
    }
}
