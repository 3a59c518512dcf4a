/*
 * Builds a compiled 8901 configuration by hand, lays its sections into one byte array at the
 * device addresses, and checks those bytes, the read-back path and the CRC. Compiled supplies the
 * frames. DeviceImage places basic info, sensors, function blocks, CRC and firmware version into
 * one array, and Bytes cuts ranges out of it. The tests feed those ranges back through
 * CStructCover.SetValue and rebuild the image, so writing and reading are checked against each
 * other. Get78CRC reflects edits made in place after the cover is built, and the CRC test relies
 * on that when it mutates fields between calls.
 */
using System;
using System.Linq;
using LocalTool.BaseINotify;
using SaftyRelay8901.Complier;
using SaftyRelay8901.Database;
using Xunit;

namespace SafConfig.Tests
{
    /// <summary>
    /// SaftyRelay8901's device image (R11): the sections CComplier_8901.ComplieToUart fills, their bytes at
    /// the device addresses, reading them back, and the CRC. The check rules, ComplieToUart/DeComplieFromUart
    /// and the simulator work on the modules, which are WPF controls, and are followed by reading; the
    /// addresses below are the ones CModCollection gives (constants, so no module type is loaded).
    /// </summary>
    public class SaftyRelayCompilerTests
    {
        // what ComplieToUart makes of: input ports 1, 2 -> And (Y -> output 0); its X and sensor 2 -> second block
        private static CCommData_Config_8901.CStructCover Compiled()
        {
            var cover = new CCommData_Config_8901.CStructCover();
            // Multi-byte fields go high byte first: the password 0x1F90 shows up as 0x1F, 0x90 at
            // address 0x00, and the slave address 0x99 lands at 0x08.
            cover.classMainBoardBasicConfig = new CCommData_Config_8901.CStructBasicInfo { m_Password = 0x1F90, m_ConfigId = 2, m_MbSlaveAddr = 0x99, m_pulseDetectionGap = 5 };
            cover.arrSensorFrame = new CCommData_Config_8901.CStructSensorsFrame
            {
                frame = new[] { Sensor(0x03, CModCollection.ADDR_Sensor), Sensor(0x04, CModCollection.ADDR_Sensor + 1) },
            };
            // The first block's positions 300 and 420 become 0x01,0x2C and 0x01,0xA4 in the image.
            // The second block's first input is the combined constant ADDR_FB | ADDR_X, and its
            // output is ADDR_None.
            cover.arrFBsFrame = new CCommData_Config_8901.CStructArrayFBsFrame
            {
                frame = new[]
                {
                    new CCommData_Config_8901.CStructFBsFrame { m_TypeCode = 0x05, m_IndexIn1 = 0, m_IndexIn2 = 1, m_IndexIn3 = CModCollection.ADDR_None, m_IndexIn4 = CModCollection.ADDR_None, m_IndexOut = 0, m_PositionX = 300, m_PositionY = 420 },
                    new CCommData_Config_8901.CStructFBsFrame { m_TypeCode = 0x08, m_IndexIn1 = CModCollection.ADDR_FB | CModCollection.ADDR_X, m_IndexIn2 = CModCollection.ADDR_Sensor + 1, m_IndexIn3 = CModCollection.ADDR_None, m_IndexIn4 = CModCollection.ADDR_None, m_IndexOut = CModCollection.ADDR_None, m_PositionX = 0x1234, m_PositionY = 0x0102 },
                },
            };
            cover.verInfo = new CCommData_Config_8901.CStructFirmwareVer { m_FirmwareVer = 0x21 };
            return cover;
        }

        /// <summary>
        /// Builds a frame with exactly one type and one address. The address is cast to byte, so
        /// only its low 8 bits are kept.
        /// </summary>
        private static CCommData_Config_8901.CStructSensorsFrame Sensor(byte type, int address)
        {
            return new CCommData_Config_8901.CStructSensorsFrame { m_arraySensorType = new[] { type }, m_arraySensorAddr = new[] { (byte)address } };
        }

        // the configuration as the device holds it (0x00 to the firmware version): each section's bytes at its address
        internal static byte[] DeviceImage(CCommData_Config_8901.CStructCover cover)
        {
            // The array is sized ADDRESS_FirmwareVer + 1 so that the version byte is the last one.
            // Any byte that no section writes stays 0.
            byte[] image = new byte[CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer + 1];
            cover.classMainBoardBasicConfig.GetValue().CopyTo(image, CCommData_Config_8901.CStructBasicInfo.ADDRESS_BasicInfo);
            cover.arrSensorFrame.GetValue().CopyTo(image, CCommData_Config_8901.CStructSensorsFrame.ADDRESS_Sensors);
            // GetAreaValue returns the whole function-block area, not just the used frames. The
            // test expects the unused slots to be 0xFF from 0x2C to 0xCC.
            cover.arrFBsFrame.GetAreaValue().CopyTo(image, CCommData_Config_8901.CStructFBsFrame.ADDRESS_FB);
            // The CRC goes to ADDRESS_Crc_Write, two bytes with the high byte first, as the CRC
            // test checks at 0xCC..0xCE.
            new CCommData_Config_8901().TransCRC_Uint16ToBytes(cover.Get78CRC()).CopyTo(image, CCommData_Config_8901.ADDRESS_Crc_Write);
            image[CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer] = cover.verInfo.m_FirmwareVer;
            return image;
        }

        /// <summary>
        /// Returns the half-open range [from, to); Bytes(image, 0x00, 0x0C) gives the 12 basic-info
        /// bytes.
        /// </summary>
        private static byte[] Bytes(byte[] image, int from, int to)
        {
            return image.Skip(from).Take(to - from).ToArray();
        }

        [Fact]
        public void CompiledImage_HoldsEachSectionAtItsAddress_AndReadsBackByteForByte()
        {
            // The cover passes through the CCommData_Config_8901 constructor and GetDataStream.
            // The layout is therefore checked on what the data class hands back, not only on what
            // Compiled built.
            byte[] image = DeviceImage((CCommData_Config_8901.CStructCover)new CCommData_Config_8901(Compiled()).GetDataStream());

            Assert.Equal(new byte[] { 0x1F, 0x90, 0, 0, 0, 0, 2, 0, 0x99, 0, 5, 0 }, Bytes(image, 0x00, 0x0C));
            // The sensor area holds the types, then 0xFF, then the addresses, then 0xFF, and zeros
            // after that.
            Assert.Equal(new byte[] { 3, 4, 0xFF, 36, 37, 0xFF, 0, 0, 0, 0, 0, 0 }, Bytes(image, 0x0C, 0x18));
            Assert.Equal(new byte[] { 0x05, 0, 1, 0xFF, 0xFF, 0, 0x01, 0x2C, 0x01, 0xA4 }, Bytes(image, 0x18, 0x22));
            // 0x86 is ADDR_FB | ADDR_X as written in Compiled. Position 0x1234 is stored as 0x12,
            // 0x34.
            Assert.Equal(new byte[] { 0x08, 0x86, 37, 0xFF, 0xFF, 0xFF, 0x12, 0x34, 0x01, 0x02 }, Bytes(image, 0x22, 0x2C));
            // The block area runs from 0x18 to 0xCC, which is 180 bytes at 10 per block, so 18
            // slots. Only the first two slots are used here.
            Assert.All(Bytes(image, 0x2C, 0xCC), b => Assert.Equal(0xFF, b));
            Assert.Equal(0x21, image[0xCE]);

            // the sections read from the device give the same frames and the same image
            var back = new CCommData_Config_8901.CStructCover();
            // Each section is restored by its address, and the function blocks get the full
            // 180-byte area. The CRC is not fed back; DeviceImage recomputes it, so the image
            // comparison also proves the CRC is reproduced from the read frames.
            back.SetValue(CCommData_Config_8901.CStructBasicInfo.ADDRESS_BasicInfo, Bytes(image, 0x00, 0x0C));
            back.SetValue(CCommData_Config_8901.CStructSensorsFrame.ADDRESS_Sensors, Bytes(image, 0x0C, 0x18));
            back.SetValue(CCommData_Config_8901.CStructFBsFrame.ADDRESS_FB, Bytes(image, 0x18, 0xCC));
            back.SetValue(CCommData_Config_8901.CStructFirmwareVer.ADDRESS_FirmwareVer, new[] { image[0xCE] });
            Assert.Equal(image, DeviceImage(back));
            Assert.Equal(2, back.arrFBsFrame.frame.Length);
            Assert.Equal(0x1234, back.arrFBsFrame.frame[1].m_PositionX);
            Assert.Equal(new byte[] { 37 }, back.arrSensorFrame.frame[1].m_arraySensorAddr);
            Assert.Equal(0x99, back.classMainBoardBasicConfig.m_MbSlaveAddr);
        }

        [Fact]
        public void BasicInfo_ClearData_LeavesAllZero()
        {
            CCommData_Config_8901.CStructBasicInfo basicInfo = Compiled().classMainBoardBasicConfig;
            basicInfo.ClearData();
            Assert.Equal(new byte[CCommData_Config_8901.CStructBasicInfo.LENGTH_BasicInfo], basicInfo.GetValue());
        }

        [Fact]
        public void Crc_IsCcittOverFunctionBlocksSensorsAndBasicInfo_AndLeavesOutTheVersion()
        {
            CCommData_Config_8901.CStructCover cover = Compiled();
            byte[] image = DeviceImage(cover);
            // The CRC covers the sections in this order: function-block area, then sensors, then
            // basic info. That is the reverse of their address order.
            byte[] covered = Bytes(image, 0x18, 0xCC).Concat(Bytes(image, 0x0C, 0x18)).Concat(Bytes(image, 0x00, 0x0C)).ToArray();
            ushort crc = new CStructCrc().CheckSum_CCITT(covered);
            Assert.Equal(crc, cover.Get78CRC());
            Assert.Equal(new[] { (byte)(crc >> 8), (byte)crc }, Bytes(image, 0xCC, 0xCE));

            // Each change touches one covered section, so each one must move the CRC.
            Action[] changes =
            {
                () => cover.arrFBsFrame.frame[1].m_PositionY++,
                () => cover.arrSensorFrame.frame[0].m_arraySensorAddr[0]++,
                () => cover.classMainBoardBasicConfig.m_pulseDetectionGap++,
            };
            foreach (Action change in changes)
            {
                ushort before = cover.Get78CRC();
                change();
                Assert.NotEqual(before, cover.Get78CRC());
            }
            ushort last = cover.Get78CRC();
            // The firmware version lies outside the covered bytes, so changing it leaves the CRC
            // as it was.
            cover.verInfo.m_FirmwareVer++;
            Assert.Equal(last, cover.Get78CRC());
        }

        [Fact]
        public void Areas_EndAtTheFirstEmptySlot_AndRefuseMoreThanTheDeviceHolds()
        {
            var sensors = new CCommData_Config_8901.CStructSensorsFrame();
            // Reading stops at the first 0xFF in the type list. The 7 followed by 0xFF gives one
            // sensor, even though 9 and 41 come after it.
            sensors.SetValueOfFrames(new byte[] { 7, 0xFF, 9, 40, 0xFF, 41, 0, 0, 0, 0, 0, 0 });
            Assert.Single(sensors.frame);
            var blocks = new CCommData_Config_8901.CStructArrayFBsFrame();
            // This area is 10 + 170 = 180 bytes. The second slot starts with 0xFF, so only one
            // block is read.
            blocks.SetAreaValue(new byte[] { 1, 0, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0 }.Concat(Enumerable.Repeat((byte)0xFF, 170)).ToArray());
            Assert.Single(blocks.frame);

            CCommData_Config_8901.CStructCover cover = Compiled();
            // One frame more than FBsMax makes Get78CRC throw instead of truncating the list. The
            // sensor case after it does the same with SensorsMax.
            cover.arrFBsFrame.frame = Enumerable.Range(0, CCommData_Config_8901.FBsMax + 1).Select(i => new CCommData_Config_8901.CStructFBsFrame()).ToArray();
            Assert.Throws<InvalidOperationException>(() => cover.Get78CRC());
            cover = Compiled();
            cover.arrSensorFrame.frame = Enumerable.Range(0, CCommData_Config_8901.SensorsMax + 1).Select(i => Sensor(1, i)).ToArray();
            Assert.Throws<InvalidOperationException>(() => cover.Get78CRC());
        }
    }
}
