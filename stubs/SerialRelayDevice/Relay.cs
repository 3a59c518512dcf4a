// Stand-in for the 8901/8902 safety relay that the SaftyRelay8901 plug-in downloads to, uploads from
// and monitors over a serial line (no such device here). It keeps the memory of its two MCUs and
// answers the frames documented at the top of SaftyRelay8901/src/UartProtocal/CProtocalProcess.cs:
// a read returns the bytes at the address, a write stores them and the MCU recalculates the CRC of its
// configuration, a write into flash commits the configuration when the CRC written at 0xCC is the
// one the MCU calculated. Monitor data (0xD2 operate, 0xEA status) is served from memory; the
// configuration area is the only one a frame may write. Frames for another MCU id are not answered.
// It checks no password.
using System;
using System.IO;
using System.Threading;

namespace SerialRelayDevice
{
    public class Relay : IDisposable
    {
        // memory map of each MCU (see the data classes in SaftyRelay8901/src/Complier)
        private const int SIZE = 0x100;
        private const int ADDRESS_BasicInfo = 0x00, ADDRESS_Sensors = 0x0C, ADDRESS_FBs = 0x18;
        private const int ADDRESS_CrcWrite = 0xCC, ADDRESS_Operate = 0xD2, ADDRESS_Status = 0xEA, ADDRESS_CrcRead = 0xFA;

        // frames
        private const byte HEAD_TX = 0xA5, HEAD_RX = 0x5A;
        private const byte FUNC_Read = 0x00, FUNC_Write = 0x01, FUNC_WriteIntoFlash = 0x02;
        private const ushort RES_OK = 0, RES_FrameCrc = 1, RES_Address = 2, RES_FlashCrc = 3;

        /// <summary>Working memory of MCU1 and MCU2.</summary>
        public readonly byte[][] Ram = { new byte[SIZE], new byte[SIZE] };
        /// <summary>What each MCU committed to flash (the configuration area below 0xD2).</summary>
        public readonly byte[][] Flash = { new byte[ADDRESS_Operate], new byte[ADDRESS_Operate] };
        /// <summary>A file the flash is kept in between runs (none: it lives as long as the program).</summary>
        internal string FlashFile { get; set; }

        private Stream line;
        private Thread thread;
        private volatile bool stopped;

        public Relay()
        {
            for (int mcu = 0; mcu < 2; mcu++)
            {
                Array.Fill(Flash[mcu], (byte)0xFF); // erased
                // status: MCU address, no fault, LED word 0x0001, temperature, PowerIn, PowerCoil and
                // VREFINT readings with the calibration values of the chip (about 35 °C, 2.4 V, 2.0 V)
                byte[] status = { (byte)(mcu + 1), 0x00, 0x00, 0x03, 0x91, 0x0B, 0xA2, 0x01, 0x09, 0xB2, 0x05, 0xDC, 0x05, 0xDC, 0x03, 0xAC };
                Array.Copy(status, 0, Ram[mcu], ADDRESS_Status, status.Length);
            }
        }

        /// <summary>Answers the frames that arrive on the line, on a thread of its own.</summary>
        internal void Serve(Stream stream)
        {
            if (FlashFile != null && File.Exists(FlashFile))
            {
                byte[] saved = File.ReadAllBytes(FlashFile);
                Array.Copy(saved, 0, Flash[0], 0, ADDRESS_Operate);
                Array.Copy(saved, ADDRESS_Operate, Flash[1], 0, ADDRESS_Operate);
            }
            for (int mcu = 0; mcu < 2; mcu++)
            {
                Array.Copy(Flash[mcu], Ram[mcu], ADDRESS_Operate);
                Calculate(Ram[mcu]);
            }
            line = stream;
            thread = new Thread(Listen) { IsBackground = true, Name = "SerialRelayDevice" };
            thread.Start();
        }

        /// <summary>Creates a pseudo-terminal (Linux), links <paramref name="link"/> to it and serves it.</summary>
        public void ServePty(string link)
        {
            Serve(PtyStream.Open(link));
        }

        public void Dispose()
        {
            stopped = true;
            line?.Dispose();
        }

        private void Listen()
        {
            byte[] head = new byte[9];
            try
            {
                while (!stopped)
                {
                    if (!ReadAll(head, 0, 1) || head[0] != HEAD_TX)
                        continue; // wait for the start of a frame
                    if (!ReadAll(head, 1, 8))
                        break;
                    int length = head[1] == FUNC_Write ? head[8] : 0;
                    byte[] frame = new byte[9 + length + 2];
                    Array.Copy(head, frame, 9);
                    if (!ReadAll(frame, 9, length + 2))
                        break;
                    byte[] answer = Answer(frame);
                    if (answer != null)
                    {
                        line.Write(answer, 0, answer.Length);
                        line.Flush();
                    }
                }
            }
            catch (Exception) when (stopped)
            {
                // the line was closed by Dispose
            }
        }

        private bool ReadAll(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = line.Read(buffer, offset, count);
                if (n <= 0)
                    return false;
                offset += n;
                count -= n;
            }
            return true;
        }

        /// <summary>The answer to one frame, or null when it is for another MCU.</summary>
        private byte[] Answer(byte[] frame)
        {
            byte func = frame[1], mcuId = frame[2];
            int address = frame[6] << 8 | frame[7], length = frame[8];
            if (mcuId < 1 || mcuId > 3)
                return null;
            if (Crc(frame, 0, frame.Length - 2) != (frame[^2] << 8 | frame[^1]))
                return Reply(frame, RES_FrameCrc, null);
            lock (Ram)
            {
                byte[] mcu = Ram[mcuId == 2 ? 1 : 0];
                switch (func)
                {
                    case FUNC_Read:
                        if (address + length > SIZE)
                            return Reply(frame, RES_Address, null);
                        byte[] data = new byte[length];
                        Array.Copy(mcu, address, data, 0, length);
                        return Reply(frame, RES_OK, data);
                    case FUNC_Write:
                        if (address + length > ADDRESS_Operate)
                            return Reply(frame, RES_Address, null); // only the configuration area is written
                        for (int i = 0; i < 2; i++)
                        {
                            if (mcuId == 3 || mcuId == i + 1)
                            {
                                Array.Copy(frame, 9, Ram[i], address, length);
                                Calculate(Ram[i]);
                            }
                        }
                        return Reply(frame, RES_OK, null);
                    case FUNC_WriteIntoFlash:
                        if (mcu[ADDRESS_CrcWrite] != mcu[ADDRESS_CrcRead] || mcu[ADDRESS_CrcWrite + 1] != mcu[ADDRESS_CrcRead + 1])
                            return Reply(frame, RES_FlashCrc, null);
                        int index = mcuId == 2 ? 1 : 0;
                        Array.Copy(mcu, Flash[index], ADDRESS_Operate);
                        if (FlashFile != null)
                        {
                            byte[] both = new byte[2 * ADDRESS_Operate];
                            Array.Copy(Flash[0], both, ADDRESS_Operate);
                            Array.Copy(Flash[1], 0, both, ADDRESS_Operate, ADDRESS_Operate);
                            File.WriteAllBytes(FlashFile, both);
                        }
                        return Reply(frame, RES_OK, null);
                    default:
                        return Reply(frame, RES_Address, null);
                }
            }
        }

        /// <summary>
        /// The MCU's CRC of its configuration, kept at 0xFA: the FB area, then the sensors, then the
        /// basic information.
        /// </summary>
        private static void Calculate(byte[] mcu)
        {
            byte[] data = new byte[ADDRESS_CrcWrite];
            Array.Copy(mcu, ADDRESS_FBs, data, 0, ADDRESS_CrcWrite - ADDRESS_FBs);
            Array.Copy(mcu, ADDRESS_Sensors, data, ADDRESS_CrcWrite - ADDRESS_FBs, ADDRESS_FBs - ADDRESS_Sensors);
            Array.Copy(mcu, ADDRESS_BasicInfo, data, ADDRESS_CrcWrite - ADDRESS_Sensors, ADDRESS_Sensors);
            ushort crc = Crc(data, 0, data.Length);
            mcu[ADDRESS_CrcRead] = (byte)(crc >> 8);
            mcu[ADDRESS_CrcRead + 1] = (byte)crc;
        }

        private static byte[] Reply(byte[] frame, ushort result, byte[] data)
        {
            int length = data?.Length ?? 0;
            byte[] reply = new byte[9 + length + 2];
            reply[0] = HEAD_RX;
            Array.Copy(frame, 1, reply, 1, 3); // function, MCU id, index
            reply[4] = (byte)(result >> 8);
            reply[5] = (byte)result;
            Array.Copy(frame, 6, reply, 6, 3); // address, length
            if (data != null)
                Array.Copy(data, 0, reply, 9, length);
            ushort crc = Crc(reply, 0, reply.Length - 2);
            reply[^2] = (byte)(crc >> 8);
            reply[^1] = (byte)crc;
            return reply;
        }

        /// <summary>CRC-16/CCITT: polynomial 0x1021, initial value 0xFFFF, no reflection.</summary>
        private static ushort Crc(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
